/*
 * Base for the phone tests: it fills fresh databases with one restaurant, points the app's
 * settings at them, and starts the app on Phone. The constructor isolates the home folder and
 * resets shared statics. Arrancar then runs Configurar, Datos, the subclass hook MasDatos and
 * Phone.Start, in that order. PlanoTrasLicencia returns the plan page with its main panel forced
 * visible despite the refused licence. Dispose stops the phone before the databases go, then
 * removes the home folder.
 */
using System;
using System.IO;
using CashMobile.Config;
using Host;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace CashMobile.Tests
{
    /// <summary>
    /// A small restaurant as its desktop TPV would leave it on the server: handheld 1 (terminal 2,
    /// waiter 1 ANA), venue 1, two floor plans (Comedor: tables 1 and 2; Terraza: table 20),
    /// one group BEBIDAS with CAÑA 2,50 and AGUA 1,80, one extra group ACOMPAÑAR with LIMON 0,20,
    /// kitchen printer 1 (physical 7). The phone's settings
    /// (in a fresh home folder) point at the stand-in server. Each test gets its own server, data
    /// and phone.
    /// </summary>
    public abstract class Restaurante : IDisposable
    {
        protected readonly SqlServerFixture Db = new SqlServerFixture();
        protected readonly Phone Phone = new Phone();
        /// <summary>
        /// Each name carries a fresh GUID, so home folders of different tests don't clash.
        /// </summary>
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "cashmobile-home-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Written both into the handheld settings and into CfConfig, so the app finds its client
        /// row.
        /// </summary>
        public const int CodigoCliente = 4321;

        protected Restaurante()
        {
            Directory.CreateDirectory(Home);
            // The settings are stored under HOME, so each test starts with none left from earlier
            // runs.
            Environment.SetEnvironmentVariable("HOME", Home);
            // Both are statics that survive between tests, so they are set back before each app
            // starts.
            Constantes.Const_General.NumTerminal = 0;
            Config.Cfg_TimeOut.General = 10;
        }

        /// <summary>The technician's settings of the handheld, as ConfigBPPage saves them.</summary>
        protected void Configurar()
        {
            Helpers.Settings.CodigoMobile = 1;
            Helpers.Settings.CodigoCliente = CodigoCliente;
            Helpers.Settings.NombreMobile = "HT1";
            // The last two parts are the machine name, the same value that Datos writes as
            // IDTerminal in CfCashMobile.
            Helpers.Settings.Terminal = "010124120000|" + Environment.MachineName + "|" + Environment.MachineName;
            foreach (var bd in new[] { "Config", "Datos", "Impre" })
            {
                // The property names are built from each database name, e.g. ConfigSource, DatosBD
                // or ImpreUser. The target is null because the properties are static, and a
                // missing name makes GetProperty return null, so SetValue throws.
                typeof(Helpers.Settings).GetProperty(bd + "Source").SetValue(null, Db.Address);
                typeof(Helpers.Settings).GetProperty(bd + "BD").SetValue(null, bd);
                typeof(Helpers.Settings).GetProperty(bd + "User").SetValue(null, "sa");
                typeof(Helpers.Settings).GetProperty(bd + "PW").SetValue(null, "sa");
            }
        }

        /// <summary>
        /// A new object per call, so a test can change one and serialise it without affecting
        /// another.
        /// </summary>
        protected Cfg_Tpv Configuracion() => new Cfg_Tpv
        {
            CodigoLocal = 1, SerieFacturas = 1, CentroVenta = 0, NumOperador = 1, ConfigImpre = 1, Cargado = false
        };

        /// <summary>The restaurant's rows (no licence: that check stays refused).</summary>
        protected void Datos()
        {
            // NumTerminal 2 is the number this handheld blocks tables with; Actualizar 0 means no
            // reload is pending.
            Db.Execute("Config", "INSERT INTO CfCashMobile (NumeroCM, Descripcion, IDTerminal, Terminal, Activo, Licencia, ConfigTPV, NumTerminal, Actualizar, TipoConexion, Puerto) VALUES (1, 'HT1', @Id, '', 1, '', @Cfg, 2, 0, 0, 0)",
                ("@Id", Environment.MachineName), ("@Cfg", JsonConvert.SerializeObject(Configuracion())));
            // IVA0 to IVA4 hold the rates 0, 4, 10, 21 and 0, so a line with Iva 2 is taxed at 10.
            Db.Execute("Config", "INSERT INTO CfConfig (CodigoCliente, NombreCliente, Terminal, CodigoLocal, SerieFacturas, CentroVenta, ConfiguracionImpre, DecimalesCantidad, DecimalesMoneda, ArticulosMenu, ComprobaAnula, ComprobaInvita, IVA0, IVA1, IVA2, IVA3, IVA4) VALUES (@C, 'BAR PEPE', 1, 1, 1, 0, 1, 0, 2, '00000', 0, 0, 0, 4, 10, 21, 0)", ("@C", CodigoCliente));
            Db.Execute("Config", "INSERT INTO CfPlano_Ca (Sala, Descripcion, Color, Tarifa, CentroVenta) VALUES (1, 'Comedor', -1, 1, 0), (2, 'Terraza', -1, 1, 0)");
            // Table 2 sits in column 2, which gives the left edges PlanoTests checks; Terraza
            // holds only table 20.
            Db.Execute("Config", "INSERT INTO CfPlano_Cu (Sala, Posicion, Mesa, ImagenLibre, ImagenOcupada, Fila, Columna, Alto, Ancho, AlineaTexto, Color, Fuente, TextoIni, Texto) VALUES " +
                "(1, 1, 1, 'mesa_libre.png', 'mesa_ocupada.png', 0, 0, 1, 1, 4, -16777216, 14, '', 'M1'), " +
                "(1, 2, 2, 'mesa_libre.png', 'mesa_ocupada.png', 0, 2, 1, 1, 4, -16777216, 14, '', 'M2'), " +
                "(2, 1, 20, 'mesa_libre.png', 'mesa_ocupada.png', 0, 0, 1, 1, 4, -16777216, 14, '', 'T20')");
            // Bills for terminal 1, in every room from 0 to 99 and every table from 0 to 9999, go
            // to physical printer 5.
            Db.Execute("Config", "INSERT INTO CfImpreFacturas (Terminal, DesdeSala, HastaSala, DesdeMesa, HastaMesa, CodigoImpresion, FisicaFactura, CantCopiasFactura, AbrirCajon) VALUES (1, 0, 99, 0, 9999, 1, 5, 1, 0)");
            // Logical printer 1, the articles' Impresora, maps to physical printer 7 titled
            // COCINA.
            Db.Execute("Config", "INSERT INTO CfImprePedidos (CodigoImpresion, Logica, Fisica, Titulo, CantCopias, FisicaCopia, TituloCopia, CantCopiasCopia) VALUES (1, 1, 7, 'COCINA', 1, 0, '', 0)");
            Db.Execute("Config", "INSERT INTO CfImpreFisicas (Fisica, MensajeCocina) VALUES (7, 1)");

            // Personas gives the diners that a new note gets: 2 for table 1, as J10 checks.
            Db.Execute("Datos", "INSERT INTO Mesas (CodigoLocal, Sala, Mesa, Descripcion, Personas, PedirPersonas, NoSalirTPV, MostrarFormaPago, IVAIncluido, Tarifa, TipoMesa, AutoArticulo, ArticuloID, MostrarTotal, Bloqueada, Servicio, PedirServicio) VALUES " +
                "(1, 0, 1, 'MESA 1', 2, 0, 0, 0, 1, 1, 0, 0, 0, 1, 0, 0, 0), (1, 0, 2, 'MESA 2', 4, 0, 0, 0, 1, 1, 0, 0, 0, 1, 0, 0, 0), (1, 0, 20, 'TERRAZA 20', 2, 0, 0, 0, 1, 1, 0, 0, 0, 1, 0, 0, 0)");
            // ClaveAcceso 1111 and 2222 are the keys typed to switch to each waiter.
            Db.Execute("Datos", "INSERT INTO Empleado (CodigoLocal, Codigo, Nombre, ClaveAcceso, FicharTrabajar, Permisos, CentroVenta, Cajero, Activo) VALUES (1, 1, 'ANA', 1111, 0, 1, 0, 1, 1), (1, 2, 'LUIS', 2222, 0, 1, 0, 1, 1)");
            // Every TPV permission is granted; PedidoTests rewrites TPVNegativo.
            Db.Execute("Datos", "INSERT INTO Empleado_Permi (CodigoLocal, CodPermi, TPVTicket, TPVPreTicket, TPVTarifa, TPVPrecio, TPVInvita, TPVPrioridad, TPVMenu, TPVNegativo, ZoomModificar, TotalPromo, TPVDescripcion, MenuMesas, TotalSinDetalle) VALUES (1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, '1111', 1)");
            Db.Execute("Datos", "INSERT INTO ClavesTPV (CodigoLocal, Password, PortatilHT) VALUES (1, 9999, 1)");
            Db.Execute("Datos", "INSERT INTO Color (CodigoLocal, Codigo, Color, ColorTexto) VALUES (1, 1, -1, -16777216)");
            Db.Execute("Datos", "INSERT INTO Grup_Ca (CodigoLocal, Grupo, Descripcion, Color, CentroVenta, Activo) VALUES (1, 1, 'BEBIDAS', 1, 0, 1)");
            // Posi orders the boxes: CAÑA first, AGUA second.
            Db.Execute("Datos", "INSERT INTO Grup_Cu (CodigoLocal, Grupo, Posi, ArticuloID, Activo) VALUES (1, 1, 10, 100, 1), (1, 1, 20, 101, 1)");
            Db.Execute("Datos", "INSERT INTO Articulo (CodigoLocal, ArticuloID, Descripcion, Extras, CantExtras, Coste, Prioridad, Menu, TipoIva, Impresora, Impresora2, Impresora3, Impresora4, Familia, Color) VALUES " +
                "(1, 100, 'CAÑA', 0, 0, 0.5, 1, 0, 2, 1, 0, 0, 0, 1, 1), (1, 101, 'AGUA', 0, 0, 0.3, 1, 0, 2, 1, 0, 0, 0, 1, 1)");
            // LIMON is in no Grup_Cu row; it is reached through the extra group ACOMPAÑAR and, in
            // PedidoTests, by barcode.
            Db.Execute("Datos", "INSERT INTO Articulo (CodigoLocal, ArticuloID, Descripcion, Extras, CantExtras, Coste, Prioridad, Menu, TipoIva, Impresora, Impresora2, Impresora3, Impresora4, Familia, Color) VALUES (1, 200, 'LIMON', 0, 0, 0, 1, 0, 2, 1, 0, 0, 0, 9, 1)");
            Db.Execute("Datos", "INSERT INTO Tarifa_cu (CodigoLocal, ArticuloID, Tarifa, Precio) VALUES (1, 100, 1, 2.5), (1, 101, 1, 1.8), (1, 200, 1, 0.2)");
            Db.Execute("Datos", "INSERT INTO Extra_Ca (CodigoLocal, Extra, Descripcion, Color, CentroVenta, Activo) VALUES (1, 1, 'ACOMPAÑAR', 1, 0, 1)");
            Db.Execute("Datos", "INSERT INTO Extra_Cu (CodigoLocal, Extra, Posi, ArticuloID, Descripcion, Activo, Color) VALUES (1, 1, 10, 200, 'LIMON', 1, 1)");
            Db.Execute("Datos", "INSERT INTO Impresora (CodigoLocal, Codigo, Descripcion, CopiaPase) VALUES (1, 1, 'COCINA', '')");
        }

        /// <summary>Configured handheld, restaurant rows, then the app started as the phone does.</summary>
        protected void Arrancar()
        {
            Configurar();
            Datos();
            // MasDatos runs after the base rows and before Phone.Start, so its updates and deletes
            // act on those rows and the app reads the final data.
            MasDatos();
            Phone.Start(() => new App());
        }

        /// <summary>Rows a test class adds to the restaurant before the app starts.</summary>
        protected virtual void MasDatos() { }

        /// <summary>
        /// The plan as it stands once the licence check passes (it never does here: no licence
        /// is made): the tests of the jobs behind that gate start from here.
        /// </summary>
        protected PlanoMesasPage PlanoTrasLicencia()
        {
            Arrancar();
            var plano = (PlanoMesasPage)Phone.CurrentPage;
            // Done on the UI thread through Phone.Run, because the views belong to the running
            // app.
            Phone.Run(() =>
            {
                plano.FindByName<StackLayout>("slError").IsVisible = false;
                plano.FindByName<StackLayout>("slMain").IsVisible = true;
            });
            return plano;
        }

        public virtual void Dispose()
        {
            // The app is stopped before its databases are disposed. A home folder that can't be
            // deleted is left behind rather than failing the test.
            Phone.Stop();
            Db.Dispose();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }
}
