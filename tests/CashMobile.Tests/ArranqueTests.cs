/*
 * Checks how the app starts on the phone in four cases: with no configuration, with an unreachable
 * server, with a reachable server but incomplete settings, and after a retry. Each test builds its
 * state through Configurar, Datos and Db, starts App inside Phone, and asserts on the text
 * Phone.Screen() renders. The last test runs the Host assembly as a separate dotnet process and
 * drives it through standard input, so that a real process exit can be observed.
 */
using System.Diagnostics;
using System.IO;
using Xamarin.Forms;
using Xunit;

namespace CashMobile.Tests
{
    /// <summary>J1, J2, J27: the app's start on the phone, its first load and its error panel.</summary>
    public class ArranqueTests : Restaurante
    {
        [Fact]
        public void J1_SinConfiguracionNiServidor()
        {
            Phone.Start(() => new App());
            Assert.Contains("ERROR DE CONFIGURACION", Phone.Screen());
            Phone.Stop();

            // The configuration is written but the server is stopped, so startup fails at the
            // connection step and not at the configuration check.
            Configurar();
            Db.Stop();
            // A timeout of 1 keeps the failed connection attempt short.
            Config.Cfg_TimeOut.General = 1;
            Phone.Start(() => new App());
            string pantalla = Phone.Screen();
            Assert.Contains("ERROR CONEXION", pantalla);
            Assert.Contains("REINTENTAR", pantalla);
        }

        [Fact]
        public void J1_J2_CargaElPlanoYSeDetieneEnLaLicencia()
        {
            Arrancar();
            var plano = (PlanoMesasPage)Phone.CurrentPage;
            Phone.Run(() =>
            {
                Assert.Equal(new[] { "Comedor", "Terraza" }, plano.FindByName<Picker>("cbPlano").Items);
                Assert.Equal("ANA", plano.FindByName<Label>("lbCamarero").Text);
            });
            string pantalla = Phone.Screen();
            Assert.Contains("Licencia no Valida", pantalla);
            Assert.DoesNotContain("Camarero no definido", pantalla);
            // The licence column is still empty after the load, so the licence check reports it
            // instead of storing one.
            Assert.Equal("", Db.Scalar("Config", "SELECT Licencia FROM CfCashMobile WHERE NumeroCM = 1"));
        }

        [Fact]
        public void J2_ElPanelDeErrorListaLoQueFalta()
        {
            Configurar();
            Helpers.Settings.CodigoCliente = 1;
            Datos();
            // ConfigTPV holds only CodigoLocal, so each setting checked below is missing and the
            // error panel has to list every one of them.
            Db.Execute("Config", "UPDATE CfCashMobile SET ConfigTPV = @Cfg",
                ("@Cfg", Newtonsoft.Json.JsonConvert.SerializeObject(new Config.Cfg_Tpv { CodigoLocal = 1 })));
            Phone.Start(() => new App());
            string pantalla = Phone.Screen();
            foreach (var falta in new[] { "Serie Facuras no definida", "Camarero no definido", "Impresoras no definidas", "Codigo de Cliente no Valido", "Licencia no Valida" })
                Assert.Contains(falta, pantalla);
            Assert.Contains("CAMARERO", pantalla);
        }

        [Fact]
        public void J27_ReintentarCargaDeNuevo()
        {
            Configurar();
            Datos();
            Db.Stop();
            Config.Cfg_TimeOut.General = 1;
            Phone.Start(() => new App());
            Assert.Contains("ERROR CONEXION", Phone.Screen());

            // The server comes back before the tap, so the reload reaches the licence check.
            Db.Start();
            Phone.Tap("btnErrorRecargar");
            Assert.Contains("Licencia no Valida", Phone.Screen());
        }

        [Fact]
        public void J27_SalirTerminaElProceso()
        {
            string host = Path.Combine(Path.GetDirectoryName(typeof(Host.Phone).Assembly.Location), "Host.dll");
            var inicio = new ProcessStartInfo("dotnet", "\"" + host + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
            // HOME points the child process at this test's Home. No Configurar call is made here,
            // so the child starts with no configuration.
            inicio.Environment["HOME"] = Home;
            using var proceso = Process.Start(inicio);
            proceso.StandardInput.WriteLine("tap SALIR");
            // Closing standard input ends the command stream after the single tap.
            proceso.StandardInput.Close();
            // ReadToEnd returns only once the child closes its output.
            string salida = proceso.StandardOutput.ReadToEnd();
            Assert.True(proceso.WaitForExit(30000));
            Assert.Contains("ERROR DE CONFIGURACION", salida);
            Assert.NotEqual(0, proceso.ExitCode);
        }
    }
}
