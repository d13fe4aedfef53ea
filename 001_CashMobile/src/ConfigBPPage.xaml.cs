/*
 * Loads stored terminal and database connection settings into the page's entries, lets the user
 * edit them, and writes them back. Each framed button's tap awaits utils.Pulsacion on its frame
 * and button before calling a private helper. The static Settings store is the shared state:
 * CargarConfig copies Settings into the entries, GuardarConfig copies the entries into Settings,
 * and GuardarConfigBD sends Settings values to the database through BD_ConfigBP. GuardarConfig
 * must therefore run before any step that reads Settings. Most handlers catch exceptions and pass
 * them to GestorErrores instead of rethrowing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

using CashMobile.Helpers;
using CashMobile.Config;
using CashMobile.Objetos;
using CashMobile.Clases;
using CashMobile.BD;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigBPPage : ContentPage
    {
        /// <summary>
        /// Prefix put before every message passed to GestorErrores, so logged errors show which
        /// page raised them.
        /// </summary>
        private string FormError = "(Config BP) ";

        public ConfigBPPage()

        {
            InitializeComponent();
            // With the navigation bar hidden, the Salir button's PopModalAsync call is the page's
            // own way out.
            NavigationPage.SetHasNavigationBar(this, false);

            // Color
            frGrabar.BackgroundColor = Cfg_Global.ColorNaranja;
            btnGrabar.BackgroundColor = Cfg_Global.ColorNaranja;
            btnGrabar.TextColor = Cfg_Global.ColorGrisFlojo;

            // Eventos
            var _BtnGrabarTap = new TapGestureRecognizer();
            // Taps go through a TapGestureRecognizer, and each handler awaits Pulsacion with the
            // matching frame and button before doing its work.
            _BtnGrabarTap.Tapped += OnTap_BtnGrabar;
            btnGrabar.GestureRecognizers.Add(_BtnGrabarTap);

            // Color
            frLeer.BackgroundColor = Cfg_Global.ColorNaranja;
            btnLeer.BackgroundColor = Cfg_Global.ColorNaranja;
            btnLeer.TextColor = Cfg_Global.ColorGrisFlojo;

            // Eventos
            var _BtnLeerTap = new TapGestureRecognizer();
            _BtnLeerTap.Tapped += OnTap_BtnLeer;
            btnLeer.GestureRecognizers.Add(_BtnLeerTap);

            // Color
            frSalir.BackgroundColor = Cfg_Global.ColorNaranja;
            btnSalir.BackgroundColor = Cfg_Global.ColorNaranja;
            btnSalir.TextColor = Cfg_Global.ColorGrisFlojo;

            // Eventos
            var _BtnSalirTap = new TapGestureRecognizer();
            _BtnSalirTap.Tapped += OnTap_BtnSalir;
            btnSalir.GestureRecognizers.Add(_BtnSalirTap);

            // Color
            frDefecto.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            btnDefecto.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            btnDefecto.TextColor = Cfg_Global.ColorGrisFlojo;

            // Eventos
            var _BtnDefectoTap = new TapGestureRecognizer();
            _BtnDefectoTap.Tapped += OnTap_BtnDefecto;
            btnDefecto.GestureRecognizers.Add(_BtnDefectoTap);

            // Color
            frCopiarCF.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            btnCopiarCF.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            btnCopiarCF.TextColor = Cfg_Global.ColorGrisFlojo;

            // Eventos
            var _BtnCopiarCFTap = new TapGestureRecognizer();
            _BtnCopiarCFTap.Tapped += OnTap_BtnCopiarCF;
            btnCopiarCF.GestureRecognizers.Add(_BtnCopiarCFTap);

            // Color
            frTestBD.BackgroundColor = Cfg_Global.ColorNaranja;
            btnTestBD.BackgroundColor = Cfg_Global.ColorNaranja;
            btnTestBD.TextColor = Cfg_Global.ColorGrisFlojo;

            // Eventos
            var _BtnTesteoTap = new TapGestureRecognizer();
            _BtnTesteoTap.Tapped += OnTap_BtnTestBD;
            btnTestBD.GestureRecognizers.Add(_BtnTesteoTap);

            // Color
            frCopiarBD.BackgroundColor = Cfg_Global.ColorNaranja;
            btnCopiarBD.BackgroundColor = Cfg_Global.ColorNaranja;
            btnCopiarBD.TextColor = Cfg_Global.ColorGrisFlojo;

            // Eventos
            var _BtnCopiarBDTap = new TapGestureRecognizer();
            _BtnCopiarBDTap.Tapped += OnTap_BtnCopiarBD;
            btnCopiarBD.GestureRecognizers.Add(_BtnCopiarBDTap);

            // These three buttons use Pressed directly, skip Pulsacion, and query the database
            // without first saving the entries into Settings.
            btnCodMobile.Pressed += BtnCodMobile_Pressed;
            btnCodCliente.Pressed += BtnCodCliente_Pressed;
            btnNomMobile.Pressed += BtnNomMobile_Pressed;

            // Fills the entries from Settings, so the page opens showing the stored values.
            CargarConfig();
        }

        private async void BtnNomMobile_Pressed(object sender, EventArgs e)
        {
            try
            {
                // CargarNombreMobile returns "" both when the lookup finds nothing and when it
                // throws, so both cases reach the fallback branch.
                string _NombreMobile = await CargarNombreMobile();
                if (_NombreMobile != "") { edNomMobile.Text = _NombreMobile; }
                else
                {
                    // The fallback name is built from the mobile code entry; a code of 3 gives
                    // "Terminal 3".
                    edNomMobile.Text = "Terminal " + edCodMobile.Text;
                    await Mensaje("ERROR", "Codigo de Cliente no encontrado o nombre vacio", "Aceptar");
                }

            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Nombre Mobile ConfigBP", ex); }
        }

        private async void BtnCodCliente_Pressed(object sender, EventArgs e)
        {
            try
            {
                // An empty result means not found or a logged failure; in that case the entry
                // keeps its current text.
                string _CodigoCliente = await CargarCodigoCliente();
                if (_CodigoCliente != "") { edCodCliente.Text = _CodigoCliente; }
                else
                {
                    await Mensaje("ERROR", "Codigo de Cliente no encontrado", "Aceptar");
                }

            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Codigo Cliente ConfigBP", ex); }
        }

        private async void BtnCodMobile_Pressed(object sender, EventArgs e)
        {
            try
            {
                string _Texto = await CargarCodigosMobile();
                // The returned text is shown as it is, so an empty or failed query still opens an
                // empty alert.
                await Mensaje("Terminales", _Texto, "Aceptar");
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Cargar Codigos Mobile ConfigBP", ex); }
        }

        private async void OnTap_BtnLeer(object sender, EventArgs e)
        {
            try
            {
                await CashMobile.Clases.utils.Pulsacion(frLeer, btnLeer);
                // The returned text is discarded; the entries are then reloaded from Settings,
                // which replaces any unsaved edits on the page.
                await CargarCodigosMobile();
                CargarConfig();
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Leer ConfigBP", ex); }
        }

        private async void OnTap_BtnGrabar(object sender, EventArgs e)
        {
            try
            {
                await CashMobile.Clases.utils.Pulsacion(frGrabar, btnGrabar);
                // GuardarConfig rethrows on bad numeric input, so a parse failure skips
                // GuardarConfigBD and ends in the catch below; passing true also shows the
                // database's success message.
                GuardarConfig();
                await GuardarConfigBD(true);

            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Guardar ConfigBP", ex); }
        }

        private async void OnTap_BtnDefecto(object sender, EventArgs e)
        {
            try
            {
                await CashMobile.Clases.utils.Pulsacion(frDefecto, btnDefecto);
                // Only the entries change; nothing is persisted until Grabar or the connection
                // test runs.
                PorDefecto();
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Por Defecto ConfigBP", ex); }
        }

        private async void OnTap_BtnCopiarCF(object sender, EventArgs e)
        {
            try
            {
                await CashMobile.Clases.utils.Pulsacion(frCopiarCF, btnCopiarCF);
                await CopiarCF();
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Copoar CF ConfigBP", ex); }
        }

        private async void OnTap_BtnSalir(object sender, EventArgs e)
        {
            try
            {
                await CashMobile.Clases.utils.Pulsacion(frSalir, btnSalir);
                await Navigation.PopModalAsync(true);
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Salir ConfigBP", ex); }
        }

        private async void OnTap_BtnTestBD(object sender, EventArgs e)
        {
            // There is no try here because TestearBD catches its own exceptions; its bool result
            // is ignored.
            await TestearBD();
        }

        private async System.Threading.Tasks.Task<bool> TestearBD()
        {
            bool _Result = false;

            try
            {

                await CashMobile.Clases.utils.Pulsacion(frTestBD, btnTestBD);

                // The entries are saved first because the connection test reads its sources from
                // Settings; if GuardarConfig throws, the catch below logs it and the test does not
                // run.
                GuardarConfig();

                BD_ConfigBP _BD = new BD_ConfigBP();
                string _MsgTesteo = await _BD.TestearConexiones(Settings.DatosSource, Settings.ImpreSource, Settings.ConfigSource);
                // An empty message from TestearConexiones means success; only then are the mobile
                // codes queried and the result set to true.
                if (_MsgTesteo == "") { await CargarCodigosMobile(); _MsgTesteo = "Conexion Correcta"; _Result = true; }
                // Runs whether or not the test passed; false hides the success alert, but an error
                // reported by the save still shows.
                await GuardarConfigBD(false);
                await Mensaje("Testeo", _MsgTesteo, "Aceptar");

            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Testear BD ConfigBP", ex); }

            return _Result;
        }

        private async void OnTap_BtnCopiarBD(object sender, EventArgs e)
        {
            try
            {
                await CashMobile.Clases.utils.Pulsacion(frCopiarBD, btnCopiarBD);

                // Copiar
                edDatosSource.Text = edConfigSource.Text;
                edDatosUser.Text = edConfigUser.Text;
                edDatosPW.Text = edConfigPW.Text;

                edImpreSource.Text = edConfigSource.Text;
                edImpreUser.Text = edConfigUser.Text;
                edImprePW.Text = edConfigPW.Text;
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Copiar ConfigBP", ex); }
        }

        private void CargarConfig()
        {
            try
            {

                // General
                edCodCliente.Text = Settings.CodigoCliente.ToString();
                edCodMobile.Text = Settings.CodigoMobile.ToString();
                edNomMobile.Text = Settings.NombreMobile.ToString();

                // The terminal is shown in a label, not an entry; GuardarConfig sets its value
                // only when it is empty.
                lbTerminal.Text = Settings.Terminal;

                edTipoConexion.Text = Settings.TipoConexion.ToString();
                edIPConexion.Text = Settings.IPConexion;
                edPuerto.Text = Settings.PuertoConexion.ToString();


                // CfConfig Source
                edConfigSource.Text = Settings.ConfigSource;
                edConfigUser.Text = Settings.ConfigUser;
                edConfigPW.Text = Settings.ConfigPW;
                edConfigBD.Text = Settings.ConfigBD;

                // Datos Source
                edDatosSource.Text = Settings.DatosSource;
                edDatosUser.Text = Settings.DatosUser;
                edDatosPW.Text = Settings.DatosPW;
                edDatosBD.Text = Settings.DatosBD;

                // Impre Source
                edImpreSource.Text = Settings.ImpreSource;
                edImpreUser.Text = Settings.ImpreUser;
                edImprePW.Text = Settings.ImprePW;
                edImpreBD.Text = Settings.ImpreBD;


            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error al cargar Configuracion en BP", ex); }
        }

        private async System.Threading.Tasks.Task<string> CargarCodigosMobile()
        {

            string _Texto = "";

            try
            {
                BD_ConfigBP _BD = new BD_ConfigBP();
                // Queries with the device id; on an exception the error is logged and "" is
                // returned, so callers cannot tell an empty result from a failure.
                _Texto = await _BD.CargarCodigosMobile(Plugin.DeviceInfo.CrossDeviceInfo.Current.Id);
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error al Cargar Codigos de Mobile de CfCashMobile", ex); }

            return _Texto;

        }

        private async System.Threading.Tasks.Task<string> CargarCodigoCliente()
        {

            string _Texto = "";

            try
            {
                BD_ConfigBP _BD = new BD_ConfigBP();
                _Texto = await _BD.CargarCodigoCliente();
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error al Cargar Codigos de Cliente de CfConfig", ex); }

            return _Texto;

        }

        private async System.Threading.Tasks.Task<string> CargarNombreMobile()
        {

            string _Texto = "";

            try
            {
                BD_ConfigBP _BD = new BD_ConfigBP();
                // Uses the mobile code entry rather than Settings, so an unsaved code can be
                // looked up.
                _Texto = await _BD.CargarNombreMobile(edCodMobile.Text);
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error al Cargar Nombre de Mobile", ex); }

            return _Texto;
        }

        /// <summary>
        /// Builds the record from Settings, not from the entries, so it reflects the last
        /// GuardarConfig. Returns false only when the database reports a failure; an exception is
        /// logged and leaves the result true.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> GuardarConfigBD(bool _Comprobar)
        {
            bool _Result = true;

            try
            {
                // General
                Obj_ConfigHT _DatosHT = new Obj_ConfigHT();
                // Only the three source values are sent; users, passwords and database names are
                // not part of the record.
                _DatosHT.Terminal = Settings.Terminal;
                _DatosHT.CodigoMobile = Settings.CodigoMobile;
                _DatosHT.NombreMobile = Settings.NombreMobile;
                _DatosHT.TipoConexion = Settings.TipoConexion;
                _DatosHT.IPConexion = Settings.IPConexion;
                _DatosHT.PuertoConexion = Settings.PuertoConexion;
                _DatosHT.CrossDeviceInfoID = Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
                _DatosHT.DatosSource = Settings.DatosSource;
                _DatosHT.ImpreSource = Settings.ImpreSource;
                _DatosHT.ConfigSource = Settings.ConfigSource;

                BD_ConfigBP _BD = new BD_ConfigBP();
                Obj_Result_IntStr _Resultado = await _BD.GuardarConfiguracion(_DatosHT);
                _Result = _Resultado.Correcto;
                // The error alert shows whatever _Comprobar is, and the method returns early so
                // the success alert is skipped.
                if (!_Resultado.Correcto) { await Mensaje("ERROR", _Resultado.Mensaje, "Aceptar"); return _Result; }
                if (_Comprobar) { await Mensaje("ATENCION", _Resultado.Mensaje, "Aceptar"); }
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error al Guardar Condiguracion de CfCashMobile", ex); }

            return _Result;
        }

        private void GuardarConfig()
        {
            try
            {
                // Runs first so that a shortcut code typed into the config password entry is
                // replaced before it is stored.
                ConvertirPW();

                // General
                Settings.CodigoCliente = int.Parse(edCodCliente.Text);
                Settings.CodigoMobile = int.Parse(edCodMobile.Text);
                Settings.NombreMobile = edNomMobile.Text;

                Settings.TipoConexion = int.Parse(edTipoConexion.Text);
                Settings.IPConexion = edIPConexion.Text;
                Settings.PuertoConexion = int.Parse(edPuerto.Text);

                // The terminal id is created only once, from a ddMMyyHHmmss timestamp, the device
                // id and the device name joined by "|". Later saves keep it because it is then
                // non-empty.
                if (string.IsNullOrEmpty(Settings.Terminal))
                { Settings.Terminal = DateTime.Now.ToString("ddMMyyHHmmss") + "|" + Plugin.DeviceInfo.CrossDeviceInfo.Current.Id + "|" + Plugin.DeviceInfo.CrossDeviceInfo.Current.DeviceName; }

                // CfConfig Source
                Settings.ConfigSource = edConfigSource.Text;
                Settings.ConfigUser = edConfigUser.Text;
                Settings.ConfigPW = edConfigPW.Text;
                Settings.ConfigBD = edConfigBD.Text;

                // Datos Source
                Settings.DatosSource = edDatosSource.Text;
                Settings.DatosUser = edDatosUser.Text;
                Settings.DatosPW = edDatosPW.Text;
                Settings.DatosBD = edDatosBD.Text;

                // Impre Source
                Settings.ImpreSource = edImpreSource.Text;
                Settings.ImpreUser = edImpreUser.Text;
                Settings.ImprePW = edImprePW.Text;
                Settings.ImpreBD = edImpreBD.Text;

            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error al guardar Configuracion en BP", ex); throw; }
        }

        private void PorDefecto()
        {
            try
            {
                // General
                edCodCliente.Text = "0";
                edCodMobile.Text = "0";
                edNomMobile.Text = Plugin.DeviceInfo.CrossDeviceInfo.Current.DeviceName;
                lbTerminal.Text = "";

                // CfConfig Source
                edConfigSource.Text = "192.168.1.101\\SQLEXPRESS";
                edConfigUser.Text = "sa";
                edConfigPW.Text = "<DEFAULT_DB_PASSWORD>";
                edConfigBD.Text = "Config";

                // Datos Source
                edDatosSource.Text = "192.168.1.101\\SQLEXPRESS";
                edDatosUser.Text = "sa";
                edDatosPW.Text = "<DEFAULT_DB_PASSWORD>";
                edDatosBD.Text = "Datos";

                // Impre Source
                edImpreSource.Text = "192.168.1.101\\SQLEXPRESS";
                edImpreUser.Text = "sa";
                edImprePW.Text = "<DEFAULT_DB_PASSWORD>";
                edImpreBD.Text = "Impre";
            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Poner Por Defecto ConfigBP", ex); }
        }

        private async System.Threading.Tasks.Task<bool> CopiarCF()
        {
            try
            {
                // Checks the saved code in Settings, not the entry, so a code that was typed but
                // not saved still fails here.
                if (Settings.CodigoMobile == 0)
                {
                    await Mensaje("Error", "Asignar un Codigo de Mobile y guardar cambios antes de copiar la configuracion", "Aceptar");
                    return false;
                }

                string[] _Opciones = { "Si", "No" };
                var _Resultado = await DisplayActionSheet("¿Quiere cargar la configuración del TPV 1 (Easy Cash) a este Mobile? esto borrar la configuracion actual", "Cancelar", null, _Opciones);
                // IndexOf gives 0 for "Si", 1 for "No" and -1 for Cancelar or a dismissed sheet;
                // only 0 goes on to copy.
                int _Indice = Array.IndexOf(_Opciones, _Resultado);

                if (_Indice == 0)
                {
                    Cfg_Tpv _CFTpv = new Cfg_Tpv();
                    // Copies the configuration of TPV 1 onto the saved mobile code; the alert
                    // reports the bool result.
                    if (await _CFTpv.CopiarConfiguracion(1, Settings.CodigoMobile))
                    {
                        await Mensaje("Atención", "Configuración Easy Cash cargada, por favor revisela segun requiera este Mobile", "Aceptar");
                    }
                    else { await Mensaje("Atención", "Error al cargar la configuración del Easy Cash", "Aceptar"); }
                }

            }
            catch (Exception ex)
            { var _GestorError = new GestorErrores(FormError + "Error Copiar CF ConfigBP", ex); }

            // Returns true whether the user confirmed, declined or the copy failed; false comes
            // only from a missing mobile code.
            return true;
        }

        private void ConvertirPW()
        {
            if (edConfigPW.Text == "@0") { edConfigPW.Text = "<DB_PASSWORD_0>"; }
            if (edConfigPW.Text == "@1") { edConfigPW.Text = "<DEFAULT_DB_PASSWORD>"; }
            if (edConfigPW.Text == "@2") { edConfigPW.Text = "<DB_PASSWORD_2>"; }
            if (edConfigPW.Text == "@3") { edConfigPW.Text = "<DB_PASSWORD_3>"; }
            if (edConfigPW.Text == "@4") { edConfigPW.Text = "<DB_PASSWORD_4>"; }
        }

        /// <summary>
        /// Wraps DisplayAlert so callers can await a single call; it always returns true once the
        /// alert is closed.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
        {
            await DisplayAlert(_Titulo, _Mensaje, _Boton);
            return true;
        }

    }
}
