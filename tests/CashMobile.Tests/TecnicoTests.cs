/*
 * Drives the app through the scripted Phone of the Restaurante base class, starting each test at
 * the table plan after licensing. The tests open the technician's BP menu (two logo taps, then a
 * PIN built from today's date) or the Opciones menu. They check pages, dialogs, rows in the Config
 * database through Db, and the Error_CM.html log. Replies in Phone.Answers are queued before the
 * tap that raises the prompts and are consumed in order. J24 captures the mailed log with a
 * minimal SMTP server on a loopback port.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CashMobile.Helpers;
using Xamarin.Forms;
using Xunit;

namespace CashMobile.Tests
{
    /// <summary>J20, J23, J24, J25, J26: the technician's menu (logo, PIN) and the plan's service options.</summary>
    public class TecnicoTests : Restaurante
    {
        /// <summary>
        /// The error log that J23 expects to be deleted and J24 expects to be emptied after a send,
        /// holding only the note of the send.
        /// </summary>
        string Log => Path.Combine(Home, "Documents", "Error_CM.html");

        /// <summary>Two presses on the logo within one clock second, today's technician PIN (yyMMdd read backwards), then an option of the BP menu.</summary>
        void MenuBP(string opcion)
        {
            // A fresh clock second, so the first press only stores its time and the second one counts.
            for (int s = DateTime.Now.Second; s == DateTime.Now.Second;) Thread.Sleep(10);
            Phone.Tap("btnLogoCC", 2);
            string f = DateTime.Now.ToString("dd/MM/yy");
            // The PIN digits are the characters of "dd/MM/yy" taken from the last to the first,
            // skipping both slashes.
            foreach (char c in new[] { f[7], f[6], f[4], f[3], f[1], f[0] }) Phone.Tap(c.ToString());
            // Queued before the confirming tap so the menu that opens takes this option.
            Phone.Answers.Enqueue(opcion);
            Phone.Tap("calculadora_aceptar.png");
        }

        [Fact]
        public void J20_ConfiguracionTecnicoRegistraElTerminal()
        {
            PlanoTrasLicencia();
            MenuBP("Configuración");
            Assert.IsType<ConfigBPPage>(Phone.CurrentPage);
            Phone.Type("edNomMobile", "BARRA");
            Phone.Tap("btnGrabar");
            Assert.Equal("Configuracion guardada", Phone.OpenDialog.Message);
            Phone.Answer("Aceptar");
            Assert.Equal("BARRA", Settings.NombreMobile);
            // Handheld number 1 must be recorded with the typed description, the app's terminal,
            // and the machine name as IDTerminal.
            var fila = Db.Query("Config", "SELECT Descripcion, Terminal, IDTerminal FROM CfCashMobile WHERE NumeroCM = 1").Single();
            Assert.Equal(new object[] { "BARRA", Settings.Terminal, Environment.MachineName }, fila);

            // Copying the till's configuration keeps this handheld's own settings (its waiter).
            Phone.Answers.Enqueue("Si");
            // "Si" confirms the copy and this answer closes its result dialog, so the last dialog
            // is that result.
            Phone.Answers.Enqueue("Aceptar");
            Phone.Tap("btnCopiarCF");
            Assert.StartsWith("Configuración Easy Cash cargada", Phone.Dialogs.Last().Message);
            var copiada = Newtonsoft.Json.JsonConvert.DeserializeObject<Config.Cfg_Tpv>((string)Db.Scalar("Config", "SELECT ConfigTPV FROM CfCashMobile WHERE NumeroCM = 1"));
            // The copied configuration has operator 1 and 0.0 as the fifth entry of Tipo_Iva.
            Assert.Equal((1, 0.0), (copiada.NumOperador, copiada.Tipo_Iva[4]));

            // A short timeout plus a Config server on loopback port 1 make the Config test fail
            // fast, while Datos still reaches the real database.
            Config.Cfg_TimeOut.General = 1;
            Phone.Type("edConfigSource", "127.0.0.1,1");
            Phone.Answers.Enqueue("Aceptar");
            Phone.Answers.Enqueue("Aceptar");
            Phone.Tap("btnTestBD");
            var testeo = Phone.Dialogs.Last();
            Assert.Equal("Testeo", testeo.Title);
            Assert.Contains("Config = False", testeo.Message);
            Assert.Contains("Datos = True", testeo.Message);
            // The failed connection is also written to the log file, not only shown.
            Assert.Contains("ERROR DE CONEXION : Config = False", File.ReadAllText(Log));
            Phone.Tap("btnSalir");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
        }

        [Fact]
        public void J23_ErroresMuestraElLogYLoBorra()
        {
            PlanoTrasLicencia();
            MenuBP("Errores");
            Phone.Tap("btnLeer");
            // The size is read from disk before deleting, to match the byte count the label shows.
            long tamano = new FileInfo(Log).Length;
            Assert.Contains(tamano + " bytes", Phone.Screen());
            // Only the text after "web wvErrores:" is searched, so the match must come from the
            // log shown in the web view.
            Assert.Contains("Licencia no Valida", Phone.Screen().Split("web wvErrores:")[1]);
            Phone.Tap("btnBorrar");
            Assert.Contains("lbInfo: 0 bytes", Phone.Screen());
            Assert.False(File.Exists(Log));
            Phone.Tap("btnSalir");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
        }

        [Fact]
        public void J26_AcercaDeDesdeOpcionesYDesdeBP()
        {
            PlanoTrasLicencia();
            Phone.Answers.Enqueue("Versión");
            Phone.Tap("btnOpciones");
            string pantalla = Phone.Screen();
            Assert.Contains("Cash Mobile - Vr.", pantalla);
            Assert.Contains("Codigo Cliente: " + CodigoCliente, pantalla);
            Assert.Contains("Codigo Mobile: 1", pantalla);
            Phone.Tap("Salir");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
            MenuBP("Version");
            Assert.Contains("Nombre Mobile: HT1", Phone.Screen());
            Phone.Tap("Salir");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
        }
            [Fact]
        public void J24_EnviarErroresPorMail()
        {
            PlanoTrasLicencia();
            // Port 0 lets the system choose a free port, which is read back into MailPuerto.
            var servidor = new TcpListener(IPAddress.Loopback, 0);
            servidor.Start();
            var correo = Task.Run(() =>
            {
                // Greets with 220 and answers DATA with 354. It collects body lines until a lone
                // "." and answers QUIT with 221 and everything else with 250. It returns the body
                // once the client closes the connection.
                using var cliente = servidor.AcceptTcpClient();
                var lector = new StreamReader(cliente.GetStream());
                var escritor = new StreamWriter(cliente.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                var datos = new StringBuilder();
                escritor.WriteLine("220 hola");
                for (string linea; (linea = lector.ReadLine()) != null;)
                {
                    // After the body loop, linea is "." and the following write acknowledges the
                    // message with 250.
                    if (linea == "DATA") { escritor.WriteLine("354 datos"); while ((linea = lector.ReadLine()) != ".") datos.Append(linea).Append('\n'); }
                    escritor.WriteLine(linea.StartsWith("QUIT") ? "221 adios" : "250 ok");
                }
                return datos.ToString();
            });
            Settings.MailServidor = "127.0.0.1";
            Settings.MailPuerto = ((IPEndPoint)servidor.LocalEndpoint).Port;
            Settings.MailDestino = "tecnico@example.com";
            // Confirms the log holds the start entry before sending, so its later absence shows
            // the file was cleared.
            Assert.Contains("Iniciar Aplicacion", File.ReadAllText(Log));

            Phone.Answers.Enqueue("Enviar Errores");
            Phone.Tap("btnOpciones");
            // The task ends only when the app closes the connection, so this waits up to 5 seconds
            // for the whole exchange.
            Assert.True(correo.Wait(5000));
            servidor.Stop();
            string mail = correo.Result;
            Assert.Contains("CashMobile - Errores - Cliente " + CodigoCliente, mail);
            // The attachment body starts at the blank line after the part headers naming
            // Error_CM.html and ends at the next boundary line starting with "--".
            int adjunto = mail.IndexOf("\n\n", mail.IndexOf("name=Error_CM.html"));
            string base64 = mail.Substring(adjunto, mail.IndexOf("--", adjunto) - adjunto);
            // The line breaks are removed before decoding because the base64 arrives wrapped over
            // several lines.
            Assert.Contains("Iniciar Aplicacion", Encoding.UTF8.GetString(Convert.FromBase64String(base64.Replace("\n", ""))));
            // The log was deleted; it holds only the note of the send.
            string log = File.ReadAllText(Log);
            Assert.DoesNotContain("Iniciar Aplicacion", log);
            Assert.Contains("Fichero de Errores enviado por mail", log);
            Assert.Empty(Phone.Dialogs.Where(d => d.Kind == "alert"));

            // An empty server name makes the send fail, which shows the connection message
            // instead.
            Settings.MailServidor = "";
            Phone.Answers.Enqueue("Enviar Errores");
            Phone.Tap("btnOpciones");
            Assert.Equal("No se ha podido enviar fichero de errores, revise conexion a internet", Phone.OpenDialog.Message);
        }

        [Fact]
        public void J25_TestWifiCuentaLasTresBases()
        {
            PlanoTrasLicencia();
            // FEdit is cleared so the final check proves the WIFI test loop wrote it.
            Db.Execute("Config", "UPDATE CfCashMobile SET FEdit = NULL");
            MenuBP("Test WIFI");
            Assert.IsType<TestConexion>(Phone.CurrentPage);
            Phone.Set("swTestBD", "on");
            // The Phone wait is kept short around starting and stopping the loop, then restored
            // before waiting for the loop to finish.
            Phone.TimeoutMs = 1000;
            Phone.Tap("btnIniciar");
            Phone.Tap("btnDetener");
            Phone.TimeoutMs = 10000;
            Phone.WaitIdle();
            string pantalla = Phone.Screen();
            // The label is read through Phone.Run, on the app's side, to get the number of passes.
            string pasadas = Phone.Run(() => Phone.CurrentPage.FindByName<Label>("lbBucle").Text);
            Assert.True(int.Parse(pasadas) > 0);
            Assert.Contains("Señal WIFI 4 (Buena)", pantalla);
            foreach (var bd in new[] { "BD Datos  True", "BD Config True", "BD Impre  True" })
                Assert.Contains(bd + " (OK " + pasadas + ")(KO 0)", pantalla);
            Assert.NotEqual(DBNull.Value, Db.Scalar("Config", "SELECT FEdit FROM CfCashMobile WHERE NumeroCM = 1"));
            Phone.Tap("btnSalir");
            Assert.IsType<PlanoMesasPage>(Phone.CurrentPage);
        }
    }
}
