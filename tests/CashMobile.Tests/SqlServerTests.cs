// System.Data.SqlClient is what the app uses; the package marks it obsolete.
#pragma warning disable CS0618
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Xunit;

namespace CashMobile.Tests
{
    /// <summary>
    /// The SQL Server stand-in through plain SqlClient, used the way the app's ConexionBD uses it:
    /// AddWithValue parameters (numbers as double), ExecuteReaderAsync for SELECT,
    /// ExecuteNonQueryAsync for the rest, and one local transaction.
    /// </summary>
    public class SqlServerTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture sql;

        public SqlServerTests(SqlServerFixture sql) => this.sql = sql;

        private async Task<SqlConnection> OpenAsync(string database)
        {
            var connection = new SqlConnection(sql.ConnectionString(database));
            await connection.OpenAsync();
            return connection;
        }

        private static SqlCommand Command(SqlConnection connection, string text, params (string Name, object Value)[] parameters)
        {
            var command = new SqlCommand(text, connection);
            foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value);
            return command;
        }

        [Fact]
        public async Task S1_ParameterisedWritesAndReadsKeepTypesAndRowCounts()
        {
            using var cn = await OpenAsync("datos");
            const string insert = "INSERT INTO Notas_Cu (CodigoLocal, Sala, Mesa, Cuenta, Posi, Descripcion, Cantidad, IvaIncluido, Hora, Tipo)"
                                + " VALUES (@Param0, @Param1, @Param2, @Param3, @Param4, @Param5, @Param6, @Param7, @Param8, @Param9)";
            var hora = new DateTime(2024, 5, 24, 13, 45, 10, 500);
            for (int posi = 10; posi <= 20; posi += 10)
            {
                var cmd = Command(cn, insert, ("@Param0", 1d), ("@Param1", 0d), ("@Param2", 12d), ("@Param3", 1d), ("@Param4", (double)posi),
                                  ("@Param5", "Caña ñ"), ("@Param6", 1.5), ("@Param7", true), ("@Param8", hora), ("@Param9", DBNull.Value));
                Assert.Equal(1, await cmd.ExecuteNonQueryAsync());
            }
            // Names in another case, a decimal parameter, DELETE without FROM.
            Assert.Equal(2, await Command(cn, "UPDATE Notas_Cu SET Cantidad = @CANT WHERE Mesa = @param2", ("@Cant", 2.25m), ("@Param2", 12d)).ExecuteNonQueryAsync());
            Assert.Equal(0, await Command(cn, "UPDATE Notas_Cu SET Cantidad = 1 WHERE Mesa = @Param2", ("@Param2", 99d)).ExecuteNonQueryAsync());

            using (var r = await Command(cn, "SELECT Posi, Descripcion, Cantidad, IvaIncluido, Hora, Tipo FROM Notas_Cu WHERE Mesa = @Param0 AND Cantidad = @Param1 ORDER BY Posi",
                                         ("@Param0", 12d), ("@Param1", 2.25m)).ExecuteReaderAsync())
            {
                Assert.True(await r.ReadAsync());
                Assert.Equal(10, r.GetValue(0));
                Assert.Equal("Caña ñ", r.GetValue(1));
                Assert.Equal(2.25, r.GetValue(2));
                Assert.Equal("True", r.GetValue(3).ToString());
                Assert.Equal(hora, r.GetValue(4));
                Assert.True(await r.IsDBNullAsync(5));
                Assert.True(await r.ReadAsync());
                Assert.False(await r.ReadAsync());
            }
            using (var r = await Command(cn, "SELECT MAX( Posi ), SUM(Cantidad), COUNT( Posi ) FROM Notas_Cu WHERE Mesa = @Param0", ("@Param0", 12d)).ExecuteReaderAsync())
            {
                Assert.True(await r.ReadAsync());
                Assert.Equal(new object[] { 20, 4.5, 2 }, new[] { r.GetValue(0), r.GetValue(1), r.GetValue(2) });
            }
            Assert.Equal(2, await Command(cn, "DELETE Notas_Cu WHERE CodigoLocal = @Param0 AND Mesa = @Param1", ("@Param0", 1d), ("@Param1", 12d)).ExecuteNonQueryAsync());
        }

        [Fact]
        public async Task S2_LongTextsAndStatementsRoundTrip()
        {
            sql.Execute("Config", "INSERT INTO CfCashMobile (NumeroCM, Activo) VALUES (@n, @a)", ("@n", 7), ("@a", true));
            string json = "{" + new string('x', 9000) + "}";
            string padding = new string(' ', 5000); // a statement above 4000 characters travels as NTEXT
            using var cn = await OpenAsync("Config");
            Assert.Equal(1, await Command(cn, "UPDATE CfCashMobile SET ConfigTPV = @Param1" + padding + " WHERE NumeroCM = @Param0",
                                          ("@Param0", 7d), ("@Param1", json)).ExecuteNonQueryAsync());
            Assert.Equal(json, sql.Scalar("Config", "SELECT ConfigTPV FROM CfCashMobile WHERE NumeroCM = 7"));
            Assert.Equal(true, sql.Scalar("Config", "SELECT Activo FROM CfCashMobile WHERE NumeroCM = 7"));
        }

        [Fact]
        public async Task S3_RollbackIsUndoneAndCommitKept()
        {
            using var cn = await OpenAsync("Impre");
            await Command(cn, "INSERT INTO Buffer_Ultim ( CodigoImpre, NumeroPedido ) VALUES ( 0, 0 )").ExecuteNonQueryAsync();

            var tx = cn.BeginTransaction();
            var cmd = Command(cn, "UPDATE Buffer_Ultim SET CodigoImpre = CodigoImpre + 1");
            cmd.Transaction = tx;
            Assert.Equal(1, await cmd.ExecuteNonQueryAsync());
            tx.Rollback();
            Assert.Equal(0, sql.Scalar("Impre", "SELECT CodigoImpre FROM Buffer_Ultim"));

            tx = cn.BeginTransaction();
            cmd.Transaction = tx;
            await cmd.ExecuteNonQueryAsync();
            tx.Commit();
            Assert.Null(tx.Connection);
            Assert.Equal(1, sql.Scalar("Impre", "SELECT CodigoImpre FROM Buffer_Ultim"));
            sql.Execute("Impre", "DELETE FROM Buffer_Ultim");
        }

        [Fact]
        public async Task S4_ErrorsAndTimeoutsRaiseSqlExceptionAndTheConnectionGoesOn()
        {
            using var cn = await OpenAsync("Datos");
            var error = await Assert.ThrowsAsync<SqlException>(() => Command(cn, "SELECT Nada FROM Mesas").ExecuteReaderAsync());
            Assert.Contains("Nada", error.Message);

            var slow = Command(cn, "WITH RECURSIVE c(x) AS (SELECT 1 UNION ALL SELECT x + 1 FROM c WHERE x < 1000000000000) SELECT COUNT(*) FROM c");
            slow.CommandTimeout = 1;
            await Assert.ThrowsAsync<SqlException>(() => slow.ExecuteReaderAsync());

            using var r = await Command(cn, "SELECT COUNT(*) FROM Mesas").ExecuteReaderAsync();
            Assert.True(await r.ReadAsync());
            Assert.Equal(0, r.GetValue(0));
        }

        [Fact]
        public async Task S5_GetDateAndDayFirstTextDates()
        {
            using var cn = await OpenAsync("Datos");
            using (var r = await Command(cn, " SELECT GetDate() ").ExecuteReaderAsync())
            {
                Assert.True(await r.ReadAsync());
                Assert.InRange((DateTime)r.GetValue(0), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
            // As BD_Nota sends them: "30/12/1899 " + a time, and a dd/MM/yyyy date, as nvarchar.
            await Command(cn, "INSERT INTO Notas_Ca (CodigoLocal, Sala, Mesa, Cuenta, HoraApertura, HoraPedido) VALUES (1, 0, 5, 1, @Param6, @Param8)",
                          ("@Param6", "30/12/1899 9:05:03"), ("@Param8", "24/05/2024")).ExecuteNonQueryAsync();
            Assert.Equal(1, await Command(cn, "UPDATE Notas_Ca SET HoraMensaje = @Param5 WHERE Mesa = 5", ("@Param5", "30/12/1899 21:07")).ExecuteNonQueryAsync());
            using (var r = await Command(cn, "SELECT HoraApertura, HoraPedido, HoraMensaje FROM Notas_Ca WHERE HoraPedido = @Param0", ("@Param0", new DateTime(2024, 5, 24))).ExecuteReaderAsync())
            {
                Assert.True(await r.ReadAsync());
                Assert.Equal(new DateTime(1899, 12, 30, 9, 5, 3), r.GetValue(0));
                Assert.Equal(new DateTime(2024, 5, 24), r.GetValue(1));
                Assert.Equal(new DateTime(1899, 12, 30, 21, 7, 0), r.GetValue(2));
            }
            sql.Execute("Datos", "DELETE FROM Notas_Ca WHERE Mesa = @m", ("@m", 5));
        }

        [Fact]
        public async Task S6_AStoppedServerRefusesConnectionsUntilStartedAgain()
        {
            sql.Stop();
            var down = new SqlConnection(sql.ConnectionString("Datos") + ";Connect Timeout=2");
            await Assert.ThrowsAsync<SqlException>(() => down.OpenAsync());
            sql.Start();
            Assert.Equal(0, sql.Scalar("Datos", "SELECT COUNT(*) FROM Mesas"));
        }
    }
}
