/*
 * Runs the app's BD classes against the seeded Config and Datos databases. One test reads
 * configuration, plans, groups, articles, a waiter and a table, and compares whole tuples so that
 * a single assert checks every typed field. The other test drives the table lock through its
 * return codes and then stops the server to check that the failed connection is logged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CashMobile.BD;
using CashMobile.Clases;
using Xunit;

namespace CashMobile.Tests
{
    /// <summary>The app's own BD classes against the SQL stand-in: typed reads of the seeded rows, the table lock, a stopped server.</summary>
    public class BaseDatosTests : Restaurante
    {
        public BaseDatosTests()
        {
            Configurar();
            Datos();
            // The Documents folder is needed because the connection error log, Error_CM.html, is
            // written there.
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            // The app reads dates as dd/MM/yyyy: the culture the phone sets.
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        }

        [Fact]
        public async Task LasClasesBDLeenLasFilasConSusTipos()
        {
            // Actualizar is set to 1 so the assert below can show that loading the configuration
            // resets it to false.
            Db.Execute("Config", "UPDATE CfCashMobile SET Actualizar = 1");
            // Dates are stored as ISO text. The exact times compared below prove they are read
            // back correctly under es-ES.
            Db.Execute("Datos", "UPDATE Grup_Ca SET DeFecha = '2024-03-01 08:30:00', HaFecha = '2024-12-31 23:00:00'");
            var cfg = await new Config.Cfg_Tpv().CargarConfiguracionBD(1);
            // NumTerminal is a static value the configuration load sets; it is checked together
            // with the loaded fields.
            Assert.Equal((true, 1, 1, "ANA", 2), (cfg.Cargado, cfg.CodigoLocal, cfg.NumOperador, cfg.NombreOperador, Constantes.Const_General.NumTerminal));
            Assert.Equal(false, Db.Scalar("Config", "SELECT Actualizar FROM CfCashMobile"));

            var planos = new BD_Planos();
            await planos.Cargar(0);
            Assert.Equal(new[] { (1, "Comedor", -1, 1), (2, "Terraza", -1, 1) }, planos.Lis_Planos.Select(p => (p.Sala, p.Descripcion, p.Color, p.Tarifa)));

            var grupos = new BD_GrupCa();
            await grupos.Cargar(1, cfg);
            var g = grupos.Lis_GrupCa.Single();
            Assert.Equal((1, "BEBIDAS", 1, -1, -16777216), (g.Grupo, g.Descripcion, g.Activo, g.ColorFondo, g.ColorTexto));
            Assert.Equal((new DateTime(2024, 3, 1, 8, 30, 0), new DateTime(2024, 12, 31, 23, 0, 0)), (g.DeFecha, g.HaFecha));
            var articulos = new BD_GrupCu();
            await articulos.Cargar(1, cfg);
            Assert.Equal(new[] { (100, "CAÑA", 2.5, 0.5), (101, "AGUA", 1.8, 0.3) }, articulos.Lis_GrupCu.Select(a => (a.ArticuloID, a.Descripcion, a.Precio, a.Coste)));

            var camarero = new BD_Camarero();
            Assert.True(await camarero.CargaPermisos(1, 2));
            var c = camarero.Camarero;
            Assert.Equal((2, "LUIS", 2222, false, true, true, true, true), (c.Codigo, c.Nombre, c.ClaveAcceso, c.FicharTrabajar, c.Ticket, c.Anula, c.TotalSinDetalle, c.CambioMesa));

            var mesa = new BD_Mesa();
            Assert.True(await mesa.Cargar(1, 2));
            Assert.Equal(("MESA 2", 4, true, false, true), (mesa.Mesa.Descripcion, mesa.Mesa.Personas, mesa.Mesa.IVAIncluido, mesa.Mesa.PedirPersonas, mesa.Mesa.MostrarTotal));
        }

        [Fact]
        public async Task BloqueoDeMesaYServidorParado()
        {
            var mesa = new BD_Mesa();
            // Locking table 2 for waiter 2 returns 0 and stores the waiter code in Bloqueada.
            Assert.Equal(0, await mesa.Bloquear(1, 2, 2));
            Assert.Equal(2, Db.Scalar("Datos", "SELECT Bloqueada FROM Mesas WHERE Mesa = 2"));
            // A second lock by the same waiter also returns 0.
            Assert.Equal(0, await mesa.Bloquear(1, 2, 2));
            // Waiter 5 gets back 2, the code of the waiter holding the lock; table 99 does not
            // exist and gives -1.
            Assert.Equal(2, await mesa.Bloquear(1, 2, 5));
            Assert.Equal(-1, await mesa.Bloquear(1, 99, 2));
            // Unlocking by the holder returns true and resets Bloqueada to 0.
            Assert.True(await mesa.DesBloquear(1, 2, 2));
            Assert.Equal(0, Db.Scalar("Datos", "SELECT Bloqueada FROM Mesas WHERE Mesa = 2"));

            Db.Stop();
            Config.Cfg_TimeOut.General = 1;
            // With the server stopped, abrirConexion returns false and appends "Error al Abrir
            // Conexion" to the error log.
            Assert.False(await new ConexionBD(new utils().ConexionDatosTest).abrirConexion());
            Assert.Contains("Error al Abrir Conexion", File.ReadAllText(Path.Combine(Home, "Documents", "Error_CM.html")));
        }
    }
}
