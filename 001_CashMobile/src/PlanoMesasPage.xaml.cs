/*
 * Drives the table-plan screen of a Xamarin.Forms point-of-sale app. On first appearance it checks
 * the device's settings and server connection, loads the terminal configuration and catalog data,
 * and fills a picker with floor plans; choosing a plan draws its tables as tappable labels over
 * images on an absolute layout. Tapping a table, or typing its number on a keypad built in code,
 * tests the connection, asks for a lock on the table for this terminal and, if granted, pushes the
 * order page with the table's note and the loaded catalogs. The field Block is a shared busy flag:
 * the handlers that check it return at once while it is set, which also makes the picker ignore
 * selections made in code by a busy handler. A failed connection test can start a 500 ms timer
 * that retests on a pool thread and shows a signal indicator, and configuration or connection
 * errors swap the screen for an error panel offering exit, reload or waiter change.
 */
using CashMobile.Clases;
using CashMobile.Objetos;
using Plugin.DeviceInfo;
using Plugin.Settings;
using System;
using Android.App;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using Android.OS;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanoMesasPage : ContentPage
    {
        /// <summary>
        /// Prefix added to every message this page hands to GestorErrores, so each log entry can be
        /// traced back to this screen.
        /// </summary>
        private string FormError = "(Plano Mesas) ";
        /// <summary>
        /// Terminal configuration, replaced by the instance CargarConfiguracionBD returns in
        /// ConfigIni and RecargarConfiguracion and handed to the waiter, wifi test and order pages.
        /// Its Cargado flag decides in OnAppearing whether the full first load runs.
        /// </summary>
        public CashMobile.Config.Cfg_Tpv _Cfg_Tpv = new CashMobile.Config.Cfg_Tpv();
        public string Log = "";
        /// <summary>
        /// Retry timer, created stopped in the constructor with a 500 ms interval and started only
        /// by TestearConexion_WIFI when a test fails with reconnection requested; its handler stops
        /// and restarts it around each retest.
        /// </summary>
        public Timer timerReconexion;
        public Dialog mDialog;

        /// <summary>
        /// Passed together with the device id and the device name to the licence check in
        /// ComprobarConfiguracion.
        /// </summary>
        private string SemillaCM = "LICENSE_SEED_PLACEHOLDER";
        /// <summary>
        /// Table objects of the plan currently drawn: rebuilt by CargarPlano, refreshed by
        /// RefrescarPlano and emptied by DestruirPlano. RefrescarPlano does nothing while this or
        /// its list is null.
        /// </summary>
        private CashMobile.BD.BD_PlanoMesas mesasPlano;
        /// <summary>
        /// Floor plans of the sales centre; Lis_Planos is the picker's item source, so picker index
        /// i is Lis_Planos[i] when CargarPlano draws it.
        /// </summary>
        private BD.BD_Planos Planos;
        /// <summary>
        /// Catalog data loaded for the local in ConfigIni and passed unchanged to every TpvPage
        /// opened by MostrarTPV, so ConfigIni must have run before any table can be opened.
        /// </summary>
        private BD.BD_GrupCa GrupCa;
        private BD.BD_GrupCu GrupCu;
        private BD.BD_ExtraCa ExtraCa;
        private BD.BD_ExtraCu ExtraCu;
        private BD.BD_ComboCu ComboCu;
        private BD.BD_CodBarras CodBarras;
        /// <summary>
        /// Waiter loaded with permissions in ConfigIni for the configured operator number; its name
        /// fills the header label and the object itself goes to TpvPage.
        /// </summary>
        private Obj_Camarero Camarero;
        /// <summary>
        /// Time of the last logo press; two presses falling in the same clock second open the
        /// hidden configuration keypad.
        /// </summary>
        private DateTime ClickConfig = DateTime.Now;
        /// <summary>
        /// Starts true and is not changed in this class, so OnBackButtonPressed always shows the
        /// exit question and reports the press as handled.
        /// </summary>
        private bool bExit = true;
        /// <summary>
        /// Picker index of the plan last drawn, -1 before the first draw; the picker handler puts
        /// it back when a new plan cannot be loaded for lack of connection.
        /// </summary>
        private int UltimoPlano = -1;
        /// <summary>
        /// Failed retries counted by the timer handler; once it exceeds 100, the next tick hides
        /// the indicator and stops retrying. It goes back to 0 then, or on a successful retest.
        /// </summary>
        private int _Reconexiones = 0;
        /// <summary>
        /// Shared busy flag: the tap, menu, keypad and picker handlers return at once while it is
        /// set, and the loop posted by RefrescarPlano stops updating tables when it finds it set.
        /// Each handler that sets it clears it again before leaving on its normal path.
        /// </summary>
        private bool Block = false;
        /// <summary>
        /// Keeps a second OnAppearing from entering the refresh part while a previous one is still
        /// refreshing.
        /// </summary>
        private bool Block_Appear = false;
        /// <summary>
        /// Keeps RefrescarPlano from overlapping itself; held while the state query runs and the UI
        /// work is posted.
        /// </summary>
        private bool Block_Refresh = false;
        /// <summary>
        /// Serialises connection tests between TestearConexion_WIFI and the timer handler: while
        /// one holds it, the other returns at once, and TestearConexion_WIFI then reports false.
        /// </summary>
        private bool Block_TestearWifi = false;

        public PlanoMesasPage()
        {
            // Any exception while building the page is logged instead of thrown, so the page can
            // come up only partly wired.
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);

                // Table taps are attached later, per label, in CargarPlano, and the keypad buttons
                // in CalculatorGridCode; these are the fixed header and error-panel buttons.
                btnEntrarMesa.Pressed += BtnEntrarMesa_Pressed;
                btnOpciones.Pressed += BtnOpciones_Pressed;
                cbPlano.SelectedIndexChanged += CbPlano_SelectedIndexChanged;
                btnLogoCC.Pressed += BtnLogoCC_Pressed;
                btnErrorSalir.Pressed += BtnErrorSalir_Pressed;
                btnErrorCamarero.Pressed += BtnErrorCamarero_Pressed;
                btnErrorRecargar.Pressed += BtnErrorRecargar_Pressed;

                // Builds the number keypad into slCalculadora; being called only here, the keypad
                // and its handlers are created once for the page's life.
                CalculatorGridCode();
                // A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its
                // handler posts every UI change to the main thread.
                timerReconexion = new Timer();
                timerReconexion.Interval = 500;
                timerReconexion.Elapsed += TimerReconexion_Elapsed;
                // Cleared here so only a later setting of the flag makes OnAppearing reload the
                // configuration.
                CashMobile.Constantes.Const_General.Camarero_Salir = false;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al crear PlanoMesas", ex);
            }
        }

        /// <summary>
        /// Runs on every appearance. While the configuration is not loaded it first checks settings
        /// and connection and runs ConfigIni; then, unless a handler or another appearance is busy,
        /// it reloads the configuration when the flag asks for it, refreshes the plan and runs the
        /// periodic checks. Being async void, callers such as BtnErrorRecargar_Pressed do not wait
        /// for it.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Carga inicial
                if (!_Cfg_Tpv.Cargado)
                {
                    // The error panel doubles as a wait screen here, showing only the exit button
                    // while the first load runs.
                    VerErrores(true, false, true, false, "ESPERE POR FAVOR", "Testeando conexion a BD");
                    // Without a mobile code or terminal name nothing can be loaded. The panel is
                    // hidden and shown again so the new title and text take effect, since
                    // VerErrores ignores a call that does not change visibility.
                    if (Helpers.Settings.CodigoMobile == 0 || string.IsNullOrEmpty(Helpers.Settings.Terminal))
                    {
                        VerErrores(false, false, true, false, "", "");
                        VerErrores(true, false, true, false, "ERROR DE CONFIGURACION", "El terminal no esta configurado\nPor favor contacte con su distribuidor para configurarlo");
                        new GestorErrores(FormError + "Error Terminal no confgurado ", "Codigo Mobile: " + Helpers.Settings.CodigoMobile.ToString() + " - Terminal: " + Helpers.Settings.Terminal + " - Numero Terminal: " + Constantes.Const_General.NumTerminal.ToString());
                        return;
                    }
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        aiCargandoPlano.IsRunning = true;
                    });

                    // Probamos conexion WIFI
                    if (!await TestearConexion_WIFI(false))
                    {
                        // Up to three quick tests 500 ms apart without starting the retry timer;
                        // as soon as one succeeds the rest are skipped.
                        await Task.Delay(500);
                        if (!await TestearConexion_WIFI(false))
                        {
                            await Task.Delay(500);
                            if (!await TestearConexion_WIFI(false))
                            {
                                await Task.Delay(500);
                            }
                        }
                    }

                    // This fourth test always runs, even after an earlier success, and it alone
                    // decides; on failure it also starts the retry timer.
                    if (!await TestearConexion_WIFI(true))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            aiCargandoPlano.IsRunning = false;
                        });

                        // Hide-then-show pair: the first call hides the panel if it was visible,
                        // so the second always applies the new title and message with the reload
                        // and exit buttons.
                        VerErrores(false, true, true, false, "ERROR CONEXION", "No tiene conexion con el servidor\nCompruebe la conexion WIFI e intentelo de nuevo");
                        VerErrores(true, true, true, false, "ERROR CONEXION", "No tiene conexion con el servidor\nCompruebe la conexion WIFI e intentelo de nuevo");
                        return;
                    }

                    // Configuramos plano
                    if (!await ConfigIni())
                    {
                        // ConfigIni returns false only when one of its steps threw; the error is
                        // already logged and the wait panel stays on screen.
                        return;
                    }
                    // Hides the wait panel; when the panel is already hidden this call changes
                    // nothing.
                    VerErrores(false, false, false, false, "", "");
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        aiCargandoPlano.IsRunning = false;
                    });
                    // The picker selection made in ConfigIni sets Block while its handler loads
                    // the plan and tests the connection; waits for it, so the refresh below does
                    // not collide with that test, then clears Block before the check below.
                    while (Block) { await Task.Delay(50); }
                    Block = false;
                }

                // From here on runs on every appearance; it is skipped while a handler holds Block
                // or a previous appearance is still refreshing.
                if (Block || Block_Appear)
                {
                    return;
                }
                Block_Appear = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.IsRunning = true;
                    slMain.IsEnabled = false;
                });

                // Recargar conf si viene de camareros
                if (CashMobile.Constantes.Const_General.Camarero_Salir)
                {
                    // The flag is cleared before reloading, so one setting of it triggers exactly
                    // one reload.
                    CashMobile.Constantes.Const_General.Camarero_Salir = false;
                    await RecargarConfiguracion();
                }

                // Comprobamos conexion y lo que haga falta
                if (await TestearConexion_WIFI(true))
                {
                    // Refresh and checks need the server; without it the plan keeps its last
                    // state, a warning is shown, and the retry timer started by the failed test
                    // keeps probing.
                    await RefrescarPlano();
                    await Comprobaciones();
                }
                else
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, no se refrescara el plano de mesas", "Aceptar");
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    slMain.IsEnabled = true;
                    aiCargandoPlano.IsRunning = false;
                });
                Block_Appear = false;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error OnAppearing Plano Mesas ", ex);
            }
            // Clears Block after both the normal path and a caught exception; the early returns of
            // the first-load part leave it as it was.
            Block = false;
        }
        /// <summary>
        /// Swaps the main layout for the error panel (_Activar true) or back, and sets the title,
        /// message and which of the exit, reload and waiter buttons show. All of it happens only
        /// when the requested visibility differs from the current one. Example: with the panel
        /// showing "ESPERE POR FAVOR", a call with true and the title "ERROR" changes nothing, so
        /// callers hide the panel first to replace its text.
        /// </summary>
        private void VerErrores(bool _Activar, bool _Recargar, bool _Salir, bool _Camarero, string _Titulo, string _Mensaje)
        {
            try
            {
                if (_Activar != slError.IsVisible)
                {
                    slMain.IsVisible = !_Activar;
                    slError.IsVisible = _Activar;
                    lbTituloErrorDB.Text = _Titulo;
                    lbErrorBD.Text = _Mensaje;

                    frErrorSalir.IsVisible = _Salir;
                    btnErrorSalir.IsVisible = _Salir;

                    frErrorRecargar.IsVisible = _Recargar;
                    btnErrorRecargar.IsVisible = _Recargar;

                    frErrorCamarero.IsVisible = _Camarero;
                    btnErrorCamarero.IsVisible = _Camarero;
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Mostar / Esconder errores ", ex);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // Stopping the retry timer keeps it from probing and showing the indicator while
                // another page, such as the order page, covers this one; a later failed test with
                // reconnection starts it again.
                if (timerReconexion.Enabled)
                {
                    timerReconexion.Stop();
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    frConexion.IsVisible = false;
                    lbConexion.IsVisible = false;
                });
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Disappearing Plano Mesas ", ex);
            }
        }

        /// <summary>
        /// Funcion Configuracion Inicial
        /// </summary>
        public async Task<bool> ConfigIni()
        {
            // Loads the configuration for this device's mobile code, then the plans for its sales
            // centre and the catalog data for its local, so every later step depends on the
            // configuration returned first. Returns false only when a step throws, with the error
            // logged; an empty plan list still returns true after a warning.
            try
            {
                // Cargar Informacion
                _Cfg_Tpv = await _Cfg_Tpv.CargarConfiguracionBD(Helpers.Settings.CodigoMobile);
                Planos = new BD.BD_Planos();
                await Planos.Cargar(_Cfg_Tpv.CentroVenta);

                // Definir plano staandar
                alPlano.VerticalOptions = LayoutOptions.FillAndExpand;
                // The canvas starts at the configured plan size; CargarPlano resets it to this
                // size and then fits it to the tables drawn.
                alPlano.HeightRequest = _Cfg_Tpv.PlanoAlto;
                alPlano.WidthRequest = _Cfg_Tpv.PlanoAncho;

                GrupCa = new BD.BD_GrupCa();
                await GrupCa.Cargar(_Cfg_Tpv.CodigoLocal, _Cfg_Tpv);
                GrupCu = new BD.BD_GrupCu();
                await GrupCu.Cargar(_Cfg_Tpv.CodigoLocal, _Cfg_Tpv);
                ExtraCa = new BD.BD_ExtraCa();
                await ExtraCa.Cargar(_Cfg_Tpv.CodigoLocal, _Cfg_Tpv);
                ExtraCu = new BD.BD_ExtraCu();
                await ExtraCu.Cargar(_Cfg_Tpv.CodigoLocal, _Cfg_Tpv);
                ComboCu = new BD.BD_ComboCu();
                await ComboCu.Cargar(_Cfg_Tpv.CodigoLocal);
                CodBarras = new BD.BD_CodBarras();
                await CodBarras.Cargar(_Cfg_Tpv.CodigoLocal, _Cfg_Tpv);

                // Definir Pantalla
                btnLogoCC.HeightRequest = Config.Cfg_Global.PlanoMesas_LogoCC_Alto;

                // Definir zona camarero y Selector de planos
                svCabPlano.BackgroundColor = Config.Cfg_Global.ColorGrisFlojo;
                slCabPlano.BackgroundColor = Config.Cfg_Global.ColorGrisFlojo;
                btnEntrarMesa.HeightRequest = Config.Cfg_Global.PlanoMesas_Cab_Alto;
                btnOpciones.HeightRequest = Config.Cfg_Global.PlanoMesas_Cab_Alto;

                // The picker shows each plan's Descripcion, and its indices match Lis_Planos,
                // which CargarPlano relies on.
                cbPlano.ItemsSource = Planos.Lis_Planos;
                cbPlano.Title = "Seleccionar PLANO";
                cbPlano.VerticalOptions = LayoutOptions.CenterAndExpand;
                cbPlano.ItemDisplayBinding = new Binding("Descripcion");
                cbPlano.HeightRequest = Config.Cfg_Global.PlanoMesas_Cab_Alto;
                cbPlano.FontAttributes = FontAttributes.Bold;
                cbPlano.FontSize = Config.Cfg_Global.PlanoMesas_Cab_FuenteSize;
                cbPlano.BackgroundColor = Config.Cfg_Global.ColorBlanco;
                cbPlano.TextColor = Color.Black;

                lbCamarero.HeightRequest = Config.Cfg_Global.PlanoMesas_Cab_Alto;
                lbCamarero.FontAttributes = FontAttributes.Bold;
                lbCamarero.FontSize = Config.Cfg_Global.PlanoMesas_Cab_FuenteSize;
                lbCamarero.TextColor = Config.Cfg_Global.ColorNaranja;

                var _BD_Camarero = new BD.BD_Camarero();
                // Loads the permissions of the operator number taken from the configuration;
                // ComprobarConfiguracion separately flags an operator number of 0 as an undefined
                // waiter.
                await _BD_Camarero.CargaPermisos(_Cfg_Tpv.CodigoLocal, _Cfg_Tpv.NumOperador);
                Camarero = _BD_Camarero.Camarero;
                lbCamarero.Text = Camarero.Nombre;

                // Stock Outs
                // En principio no hay que hacer nada, en la carga del articulo se comprueba si esta o no en las listas. 
                BD.BD_StockOut stockOut = new BD.BD_StockOut();
                await stockOut.Cargar(_Cfg_Tpv.CodigoLocal);
                

                // Seleccionar Primer plano
                if (cbPlano.Items.Count > 0)
                {
                    // Selecting the first plan raises SelectedIndexChanged, whose handler draws it
                    // unless Block is already held by the caller; the options menu holds Block
                    // here and so calls CargarPlano itself afterwards.
                    cbPlano.SelectedIndex = 0;
                }
                else
                {
                    // With no plans the picker stays empty and nothing is drawn, yet the load
                    // still counts as successful.
                    await Mensaje("ATENCION", "No hay planos definidos para esta configuracion", "Aceptar");
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error ConfigiIni", ex);
                return false;
            }
            return true;
        }


         /// <summary>
         /// Periodic checks run after each refresh in OnAppearing: a quick connection test,
         /// configuration validation shown on the error panel, a clock check, and a query on
         /// whether this mobile code must reload its data. Returns false when the connection or the
         /// configuration fails, and true otherwise, including after a caught exception.
         /// </summary>
         private async Task<bool> Comprobaciones()
        {
            bool _Result = true;

            try
            {
                // Tested without reconnection, so a failure here does not start the retry timer.
                if (!await TestearConexion_WIFI(false))
                {
                    return false;
                }

                // Comprobar Configuracion
                if (!await ComprobarConfiguracion(true))
                {
                    return false;
                }

                // Test fecha
                var _BD_ComrobarFecha = new BD.BD_ComrobarFecha();
                // A wrong device clock is only logged and warned about; the remaining checks still
                // run.
                if (!await _BD_ComrobarFecha.Comprobar())
                {
                    new GestorErrores(FormError + "La fecha y hora del terminal no es correcta: " + Environment.NewLine + DateTime.Now.ToString("dd/MM/yy HH:mm"), "Aceptar");
                    await Mensaje("ATENCION", "La fecha y hora del terminal no es correcta, por favor revisela", "Aceptar");
                }

                // Recargar datos
                BD.BD_ComprobarRecargarDatos rd = new BD.BD_ComprobarRecargarDatos();
                // When a reload is due for this mobile code, the configuration and then the
                // currently selected plan are reloaded behind a grey spinner with the main layout
                // disabled.
                if (await rd.Recargar(Helpers.Settings.CodigoMobile))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        aiCargandoPlano.Color = Config.Cfg_Global.ColorGrisFuerte;
                        aiCargandoPlano.IsRunning = true;
                        slMain.IsEnabled = false;
                    });

                    if (await RecargarConfiguracion())
                    {
                        await CargarPlano(cbPlano.SelectedIndex);
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        slMain.IsEnabled = true;
                        aiCargandoPlano.IsRunning = false;
                    });
                }

                Cargando(false);
                Log = "";
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error On appearing Plano Mesas", ex);
            }
            return _Result;
        }
        /// <summary>
        /// Validates the loaded configuration, adding one line to _Mensaje per problem. A failed
        /// connection test skips every other check. With _MostrarMensajes the error panel appears
        /// on any problem and is hidden when all pass. Example: SerieFacturas 0 and NumOperador 0
        /// give two lines and a panel offering the exit and waiter buttons.
        /// </summary>
        private async Task<bool> ComprobarConfiguracion(bool _MostrarMensajes)
        {
            bool _Result = true;
            try
            {
                string _Mensaje = "";
                bool _Camarero = false;

                // Conexion
                if (!await TestearConexion_WIFI(true))
                {
                    // This test starts the retry timer on failure, so the signal indicator appears
                    // while the error panel is shown.
                    _Mensaje += "Error de CONEXION con el WIFI" + Environment.NewLine;
                    new GestorErrores(FormError + "Error de Conexion con el WIFI");
                    _Result = false;
                }
                else
                {
                    // Codigo de local
                    if (_Cfg_Tpv.CodigoLocal == 0)
                    {
                        // Each numeric setting uses 0 for not defined; every failing check adds
                        // its own line, so all problems are listed together instead of stopping at
                        // the first.
                        _Mensaje += "Código de Local no definido" + Environment.NewLine;
                        new GestorErrores(FormError + "Revisar configuracion, Codigo Local no definido " + _Cfg_Tpv.CodigoLocal.ToString());
                        _Result = false;
                    }

                    // Serie Factruas
                    if (_Cfg_Tpv.SerieFacturas == 0)
                    {
                        _Mensaje += "Serie Facuras no definida" + Environment.NewLine;
                        new GestorErrores(FormError + "Revisar configuracion, Serie Facturas no definida" + _Cfg_Tpv.SerieFacturas.ToString());
                        _Result = false;
                    }

                    // NumTerminal
                    if (CashMobile.Constantes.Const_General.NumTerminal == 0)
                    {
                        _Mensaje += "Número de Terminal no definido" + Environment.NewLine;
                        new GestorErrores(FormError + "Revisar configuracion, Numero de Terminal no definido" + CashMobile.Constantes.Const_General.NumTerminal.ToString());
                        _Result = false;
                    }

                    // Camrero
                    if (_Cfg_Tpv.NumOperador == 0)
                    {
                        // The waiter button is offered only for this problem, letting the user
                        // pick an operator from the error panel.
                        _Camarero = true;
                        _Mensaje += "Camarero no definido" + Environment.NewLine;
                        new GestorErrores(FormError + "Revisar configuracion, Camarero no definido " + _Cfg_Tpv.NumOperador.ToString());
                        _Result = false;
                    }

                    // Impresoras
                    if (_Cfg_Tpv.ConfigImpre == 0)
                    {
                        _Mensaje += "Impresoras no definidas" + Environment.NewLine;
                        new GestorErrores(FormError + "Revisar configuracion, Configuracion de impresoras no definidas" + _Cfg_Tpv.ConfigImpre.ToString());
                        _Result = false;
                    }
                    // CodigoCliente
                    var _BD_ComprobarCodigoCliente = new BD.BD_ComprobarCodigoCliente();
                    // The client code from the settings and the licence, checked with the seed,
                    // device id and device name, are validated through BD helper classes.
                    if (!await _BD_ComprobarCodigoCliente.Comprobar(Helpers.Settings.CodigoCliente))
                    {
                        _Mensaje += "Codigo de Cliente no Valido" + Environment.NewLine;
                        new GestorErrores(FormError + "Revisar configuracion, Codigo de Cliente no Valido" + Helpers.Settings.CodigoCliente);
                        _Result = false;
                    }
                    // Licencia
                    var _BD_ComprobarLicencia = new BD.BD_ComprobarLicencia();
                    if (!await _BD_ComprobarLicencia.Comprobar(SemillaCM, CrossDeviceInfo.Current.Id, CrossDeviceInfo.Current.DeviceName))
                    {
                        _Mensaje += "Licencia no Valida" + Environment.NewLine;
                        new GestorErrores(FormError + "Revisar configuracion, Licencia no Valida ");
                        _Result = false;
                    }


                }

                if (_MostrarMensajes)
                {
                    // Passing !_Result hides the panel when everything passes; because VerErrores
                    // acts only on a visibility change, a panel already shown keeps its earlier
                    // text.
                    VerErrores(!_Result, false, true, _Camarero, "ERROR", _Mensaje);
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al comprobar configuracion ", ex);
            }
            return _Result;
        }
        /// <summary>
        /// Reloads the configuration and, if it validates, reruns ConfigIni; without a connection
        /// nothing is reloaded and the retry timer is started. Returns true in every case.
        /// </summary>
        public async Task<bool> RecargarConfiguracion()
        {
            try
            {
                if (await TestearConexion_WIFI(true))
                {
                    _Cfg_Tpv = await _Cfg_Tpv.CargarConfiguracionBD(Helpers.Settings.CodigoMobile);
                    // On a failed validation the error panel is shown and ConfigIni is skipped, so
                    // the previous plans and catalogs stay in use.
                    if (await ComprobarConfiguracion(true))
                    {
                        await ConfigIni();
                    }
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Recargar Configuracion", ex);
            }
            return true;
        }

        /// <summary>
        /// Draws the plan chosen in the picker. Guarded by Block, so selections set in code while
        /// another handler holds it are ignored here.
        /// </summary>
        private async void CbPlano_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            Block = true;
            // The picker stays disabled until this plan is drawn, so the user cannot start a
            // second load meanwhile.
            cbPlano.IsEnabled = false;
            try
            {
                if (!await TestearConexion_WIFI(false))
                {
                    // Without a connection the previous selection is put back. Setting
                    // SelectedIndex raises this handler again, which returns at once because Block
                    // is still held; any exception from the reset is swallowed.
                    if (cbPlano.SelectedIndex != UltimoPlano)
                    {
                        await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                        try
                        {
                            cbPlano.SelectedIndex = UltimoPlano;
                        }
                        catch { }
                    }
                }
                else
                {
                    // Only with a connection is the plan cleared and redrawn, so a failed test
                    // leaves the old plan on screen.
                    Cargando(true);
                    await CargarPlano(cbPlano.SelectedIndex);
                    Cargando(false);
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error SelectindexChange ", ex);
            }
            cbPlano.IsEnabled = true;
            Block = false;
        }
        /// <summary>
        /// Tap handler shared by every numbered table label; the sender is the Obj_MesaPlano label
        /// itself, which carries the table number.
        /// </summary>
        private async void OnTap_btnMesa(object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            // Disabling the main layout and holding Block keeps further taps from opening a second
            // table while this one is processed.
            slMain.IsEnabled = false;
            Block = true;
            await utils.PulsacionMesa((Label)sender);
            try
            {
                Objetos.Obj_MesaPlano _MesaPlano = (Objetos.Obj_MesaPlano)sender;
                // Bloquear Mesa
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.Color = Config.Cfg_Global.ColorNaranja;
                    aiCargandoPlano.IsRunning = true;
                });
                await BotonMesa(_MesaPlano);
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.IsRunning = false;
                });

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al btnMesa seleccionar una mesa", ex);
            }
            slMain.IsEnabled = true;
            Block = false;
        }
        /// <summary>
        /// Toggles between the plan and the keypad, which are always shown opposite each other.
        /// Only switching to the plan refreshes it, after a connection test that starts retries on
        /// failure.
        /// </summary>
        private async void BtnEntrarMesa_Pressed(object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            Block = true;
            try
            {
                await utils.Pulsacion((ImageButton)sender);
                sbPlano.IsVisible = !sbPlano.IsVisible;
                slCalculadora.IsVisible = !sbPlano.IsVisible;
                if (sbPlano.IsVisible)
                {
                    if (!await TestearConexion_WIFI(true))
                    {
                        await Mensaje("ATENCION", "No tiene conexion con el servidor, no se refrescara el plano de mesas", "Aceptar");
                    }
                    else
                    {
                        await RefrescarPlano();
                    }
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Entrar Mesa Plano Mesas ", ex);
            }
            Block = false;
        }
        /// <summary>
        /// Options menu; Array.IndexOf maps the chosen text to its case, and Cancel or dismissing
        /// the sheet gives -1, which matches no case.
        /// </summary>
        private async void BtnOpciones_Pressed(object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            Block = true;
            try
            {
                await utils.Pulsacion((ImageButton)sender);

                string[] _Opciones = { "Refrescar Plano", "Recargar Configuración", "Cambiar Camarero", "* Reducir Plano", "* Ampliar Plano", "Versión", "Enviar Errores", "Salir" };
                var _action = await DisplayActionSheet("Opciones", "Cancelar", null, _Opciones);
                switch (Array.IndexOf(_Opciones, _action))
                {
                    case 0:
                        // Refreshing applies only while the plan, not the keypad, is on screen.
                        if (sbPlano.IsVisible)
                        {
                            if (!await TestearConexion_WIFI(true))
                            {
                                await Mensaje("ATENCION", "No tiene conexion con el servidor, no se refrescara el plano de mesas", "Aceptar");
                            }
                            else
                            {
                                await RefrescarPlano();
                            }
                        }
                        break;
                    // Block is held here, so the picker selection made inside ConfigIni is ignored
                    // by its handler and the plan is redrawn explicitly below.
                    case 1:
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            aiCargandoPlano.Color = Config.Cfg_Global.ColorGrisFuerte;
                            aiCargandoPlano.IsRunning = true;
                            slMain.IsEnabled = false;
                        });

                        if (!await TestearConexion_WIFI(true))
                        {
                            await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                        }
                        else if (await RecargarConfiguracion())
                        {
                            await CargarPlano(cbPlano.SelectedIndex);
                        }
                        else
                        {
                            await Mensaje("Carga", "Error al Cargar Configuración", "Aceptar");
                        }

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            slMain.IsEnabled = true;
                            aiCargandoPlano.IsRunning = false;
                        });

                        break;
                    case 2:
                        if (!await TestearConexion_WIFI(true))
                        {
                            await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                            break;
                        }
                        // Opens the waiter selection modally with this page as parent, after
                        // running that page's own ConfigIni.
                        CamarerosPage _Camareros = new CamarerosPage(_Cfg_Tpv);
                        _Camareros.PlanoPadre = this;
                        await _Camareros.ConfigIni();
                        await Navigation.PushModalAsync(_Camareros, true);
                        _Camareros = null;
                        break;
                    case 3:
                        // Scales the plan by 0.05 per press, e.g. 1.00 becomes 0.95; the value is
                        // saved for this mobile code and passed to CrearPlano_BD when the plan is
                        // redrawn. Nothing here bounds it.
                        _Cfg_Tpv.Redimensionar -= 0.05;
                        await _Cfg_Tpv.GuardarConfiguracionBD(Helpers.Settings.CodigoMobile, _Cfg_Tpv);
                        await CargarPlano(cbPlano.SelectedIndex);

                        break;
                    case 4:
                        _Cfg_Tpv.Redimensionar += 0.05;
                        await _Cfg_Tpv.GuardarConfiguracionBD(Helpers.Settings.CodigoMobile, _Cfg_Tpv);
                        await CargarPlano(cbPlano.SelectedIndex);

                        break;
                    case 5:
                        CargarAcercaDe();
                        break;
                    case 6:
                        await EnviarErrores();
                        break;
                    case 7:
                        // Reuses the back-button dialog, which asks before ending the process.
                        OnBackButtonPressed();
                        break;
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error BtnOpciones", ex);
            }
            Block = false;
        }
        /// <summary>
        /// Hidden entry to configuration: a press stores its time and returns unless the previous
        /// stored press fell in the same clock second. Example: presses at 10:15:32.2 and
        /// 10:15:32.8 open the keypad, while a second press at 10:15:33.1 is only stored.
        /// </summary>
        private async void BtnLogoCC_Pressed(object sender, EventArgs e)
        {
            try
            {
                if (DateTime.Now.Second != ClickConfig.Second)
                {
                    ClickConfig = DateTime.Now;
                    return;
                }
                if (Block)
                {
                    return;
                }
                Block = true;
                // Asks for a whole number from 1 to 9999999 on a calculator page told this page as
                // parent and the Plano_ConfigBP function code.
                Objetos.Obj_Cf_Calculadora objCalc = new Objetos.Obj_Cf_Calculadora
                {
                    Titulo1 = "Configuracion BP",
                    MinNumero = 1,
                    MaxNumero = 9999999,
                    Decimales = 0,
                    Negativo = false,
                    PorDefecto = 0,
                };
                CalculadoraPage _CalculadoraPage = new CalculadoraPage(objCalc);
                _CalculadoraPage.PlanoPadre = this;
                _CalculadoraPage.FuncionPadre = (int)Obj_FuncionPadre.Fun.Plano_ConfigBP;

                await Navigation.PushModalAsync(_CalculadoraPage, true);
                // PushModalAsync completes once the page is shown, so Block is released while the
                // calculator is still open.
                Block = false;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error btnLogoCC", ex);
            }
        }
        /// <summary>
        /// Public entry to the configuration menu, guarded by Block. Cancel or dismissing the sheet
        /// maps to -1 and reaches the default message. Configuration and version open modally; the
        /// error list and wifi test are pushed on the navigation stack.
        /// </summary>
        public async void AsignarConfigBP()
        {
            if (Block)
            {
                return;
            }
            Block = true;
            try
            {
                string[] _Opciones = { "Configuración", "Actualizar Datos", "Errores", "Version", "Test WIFI" };
                string _action = await DisplayActionSheet("Configuración BP", "Cancelar", null, _Opciones);
                int _Opcion = Array.IndexOf(_Opciones, _action);
                switch (_Opcion)
                {
                    case 0:
                        ConfigBPPage _ConfigPage = new ConfigBPPage();
                        await Navigation.PushModalAsync(_ConfigPage, true);

                        break;
                    case 1:
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            aiCargandoPlano.Color = Config.Cfg_Global.ColorGrisFuerte;
                            aiCargandoPlano.IsRunning = true;
                            slMain.IsEnabled = false;
                        });

                        // No connection test precedes this reload: RecargarConfiguracion tests
                        // itself and reloads nothing without one.
                        if (await RecargarConfiguracion())
                        {
                            await CargarPlano(cbPlano.SelectedIndex);
                        }


                        Device.BeginInvokeOnMainThread(() =>
                        {
                            slMain.IsEnabled = true;
                            aiCargandoPlano.IsRunning = false;
                        });

                        break;
                    case 2:
                        ErroresPage _ErroresPage = new ErroresPage();
                        await Navigation.PushAsync(_ErroresPage, true);

                        break;
                    case 3:
                        AcercaDe _AcercaDe = new AcercaDe();
                        await Navigation.PushModalAsync(_AcercaDe, true);

                        break;
                    case 4:
                        TestConexion _TestConexion = new TestConexion(_Cfg_Tpv);
                        await Navigation.PushAsync(_TestConexion, true);
                        break;
                    default:
                        await Mensaje("Atención", "Opción No encontrada", "Aceptar");
                        break;
                }

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Asignar configuracion BP ", ex);
            }
            Block = false;
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the press was handled, so the page is not popped; the
        /// exit question is shown asynchronously on the main thread. Choosing exit logs it and
        /// kills the app's process, while Volver and Cancel just close the dialog.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            if (!bExit)
            {
                return false;
            }
            try
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string[] _Opciones = { "Salir", "Volver" };
                    var _action = await DisplayActionSheet("¿Desea Salir de Cash Mobile?", "Cancelar", null, _Opciones);
                    switch (Array.IndexOf(_Opciones, _action))
                    {
                        case 0:
                            // Cuardar en ficheo de log la salida
                            GestorErrores gestorErrores = new GestorErrores("INICIO ", "Salir de la Aplicacion ");
                            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                            break;
                        case 1:
                            break;
                    }
                });
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error OnBackButtonPressed ", ex);
            }

            return bExit;
        }

        /// <summary>
        /// Reload button of the error panel: stops retries, hides the indicator and runs
        /// OnAppearing again without awaiting it; while the configuration is not loaded, that
        /// repeats the whole first load.
        /// </summary>
        private void BtnErrorRecargar_Pressed(object sender, EventArgs e)
        {
            try
            {
                if (timerReconexion.Enabled)
                {
                    timerReconexion.Stop();
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    frConexion.IsVisible = false;
                    lbConexion.IsVisible = false;
                });
                OnAppearing();
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Reconectar ", ex);
            }
        }
        /// <summary>
        /// Waiter button of the error panel, shown only when the operator number is 0; it opens the
        /// waiter selection like the options menu, but without a connection test.
        /// </summary>
        private async void BtnErrorCamarero_Pressed(object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            Block = true;
            try
            {
                CamarerosPage _Camareros = new CamarerosPage(_Cfg_Tpv);
                _Camareros.PlanoPadre = this;
                await _Camareros.ConfigIni();
                await Navigation.PushModalAsync(_Camareros, true);
                _Camareros = null;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error btnErrorCamareroPressed", ex);
            }
            Block = false;
        }

        /// <summary>
        /// Ends the process at once, with no confirmation.
        /// </summary>
        private void BtnErrorSalir_Pressed(object sender, EventArgs e)
        {
            try
            {
                Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error BtnErrorCFG", ex);
            }
        }
        /// <summary>
        /// Opens a tapped table: tests the connection, starting retries on failure, loads the
        /// table, asks for a lock for this terminal and pushes the order page if granted. Returns
        /// false on no connection, table number 0 or a table missing from the configuration, and
        /// true otherwise, including after a caught exception.
        /// </summary>
        private async Task<bool> BotonMesa(Obj_MesaPlano _MesaPlano)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.Color = Config.Cfg_Global.ColorNaranja;
                    aiCargandoPlano.IsRunning = true;
                });
                if (!await TestearConexion_WIFI(true))
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }
                Cargando(true);
                if (_MesaPlano.NumeroMesa == 0)
                {
                    return false;
                }
                BD.BD_Mesa _BD_Mesa = new BD.BD_Mesa();
                await _BD_Mesa.Cargar(_Cfg_Tpv.CodigoLocal, _MesaPlano.NumeroMesa);
                Objetos.Obj_Mesa _Mesa = _BD_Mesa.Mesa;
                if (!_Mesa.Cargada)
                {
                    await Mensaje("Atencion", "La mesa seleccionada no existe en la configuración de mesas", "Aceptar");
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        aiCargandoPlano.IsRunning = false;
                    });
                    return false;
                }
                // Bloquear returns 0 when the lock goes to this terminal; any other value is shown
                // as the terminal holding the table, e.g. 3 gives "Mesa Bloqueada por el terminal
                // 3".
                int _Result = await _BD_Mesa.Bloquear(_Cfg_Tpv.CodigoLocal, _MesaPlano.NumeroMesa, CashMobile.Constantes.Const_General.NumTerminal);
                if (_Result == 0)
                {
                    await MostrarTPV(_Mesa, _MesaPlano.NumeroMesa);
                }
                else
                {
                    await Mensaje("Bloqueo", "Mesa Bloqueada por el terminal " + _Result.ToString(), "Aceptar");
                }

                Cargando(false);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al seleccionar una mesa", ex);
            }
            return true;
        }
        /// <summary>
        /// Same open-table sequence as BotonMesa for a number typed on the keypad. Returns false on
        /// 0, no connection, an unknown table or an exception, and true otherwise, including when
        /// another terminal holds the lock.
        /// </summary>
        public async Task<bool> AsignarMesa(int _NumeroMesa)
        {
            bool _Result = true;
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.Color = Config.Cfg_Global.ColorNaranja;
                    aiCargandoPlano.IsRunning = true;
                });
                if (_NumeroMesa == 0)
                {
                    return false;
                }
                if (!await TestearConexion_WIFI(true))
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    aiCargandoPlano.IsRunning = false;
                    return false;
                }
                Cargando(true);
                BD.BD_Mesa _BD_Mesa = new BD.BD_Mesa();
                await _BD_Mesa.Cargar(_Cfg_Tpv.CodigoLocal, _NumeroMesa);
                Objetos.Obj_Mesa _Mesa = _BD_Mesa.Mesa;
                if (!_Mesa.Cargada)
                {
                    await Mensaje("Atencion", "La mesa seleccionada no existe en la configuración de mesas", "Aceptar");
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        aiCargandoPlano.IsRunning = false;
                    });
                    return false;
                }
                int _Result2 = await _BD_Mesa.Bloquear(_Cfg_Tpv.CodigoLocal, _NumeroMesa, CashMobile.Constantes.Const_General.NumTerminal);
                if (_Result2 == 0)
                {
                    await MostrarTPV(_Mesa, _NumeroMesa);
                }
                else
                {
                    await Mensaje("Bloqueo", "Mesa Bloqueada por el terminal " + _Result2.ToString(), "Aceptar");
                }

                Cargando(false);
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.IsRunning = false;
                });
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Asignar Mesa ", ex);
                _Result = false;
            }
            return _Result;
        }
        /// <summary>
        /// Stops the retry timer so its indicator is not left running under the order page, then
        /// loads the table's note and overwrites date, invoice series, operator, terminal and
        /// printer configuration from the current configuration. The diner count comes from the
        /// table only when the note is not already open, so an open note keeps its own count.
        /// </summary>
        private async Task<bool> MostrarTPV(Obj_Mesa _Mesa, int _NumeroMesa)
        {
            bool _Result = true;
            try
            {
                if (timerReconexion.Enabled)
                {
                    timerReconexion.Stop();
                }
                frConexion.IsVisible = false;
                lbConexion.IsVisible = false;
                BD.BD_Nota_Ca BD_Nota_Ca = new BD.BD_Nota_Ca();
                await BD_Nota_Ca.Cargar(_Cfg_Tpv.CodigoLocal, 0, _NumeroMesa, 0);
                Objetos.Obj_Nota_Ca _Nota = new Objetos.Obj_Nota_Ca();
                _Nota = BD_Nota_Ca.Nota_Ca;
                _Nota.Fecha = DateTime.Today;
                _Nota.SerieFacturas = _Cfg_Tpv.SerieFacturas;
                if (!_Nota.Abierta)
                {
                    _Nota.Personas = _Mesa.Personas;
                }
                _Nota.NumOperador = _Cfg_Tpv.NumOperador;
                _Nota.NombreOperador = _Cfg_Tpv.NombreOperador;
                _Nota.NumTerminal = CashMobile.Constantes.Const_General.NumTerminal;
                _Nota.ConfigImpre = _Cfg_Tpv.ConfigImpre;

                // PlanoPadre gives the order page a way back to this page; the catalogs passed are
                // those ConfigIni loaded.
                TpvPage _TpvPage = new TpvPage(_Cfg_Tpv, GrupCa, GrupCu, ExtraCa, ExtraCu, _Nota, _Mesa, Camarero, ComboCu, CodBarras);
                _TpvPage.PlanoPadre = this;
                await Navigation.PushAsync(_TpvPage, false);
                _TpvPage = null;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Mostrar TPV ", ex);
                _Result = false;
            }
            return _Result;
        }
        /// <summary>
        /// async void, so the options menu carries on without waiting for the page to appear.
        /// </summary>
        private async void CargarAcercaDe()
        {
            try
            {
                AcercaDe AcercaDePage = new AcercaDe();
                await Navigation.PushModalAsync(AcercaDePage, true);
                AcercaDePage = null;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error acercade", ex);
            }
        }
        /// <summary>
        /// Mails the error log file with the current configuration and deletes it only after a
        /// successful send, so a failed send keeps the file for a later attempt. Both outcomes are
        /// logged, and it returns true either way.
        /// </summary>
        private async Task<bool> EnviarErrores()
        {
            try
            {
                string _FicheroErrores = "Error_CM.html";
                Ficheros Fichero = new Ficheros();
                if (await Fichero.EnviarMail(_FicheroErrores, _Cfg_Tpv))
                {
                    Fichero.BorrarFichero(_FicheroErrores);

                    GestorErrores _gestorErrores = new GestorErrores(FormError + "Fichero de Errores enviado por mail, Manual");
                }
                else
                {
                    await Mensaje("Error", "No se ha podido enviar fichero de errores, revise conexion a internet", "Aceptar");
                    GestorErrores _gestorErrores = new GestorErrores(FormError + "No se ha podido enviar el Fichero de Errores por mail, Manual");
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Enviar Errores", ex);
            }
            return true;
        }

        /// <summary>
        /// Draws plan index _Plano: clears the canvas, builds table objects for the plan's room at
        /// the saved scale, places each table's image and label, fits the canvas to the tables and
        /// refreshes their state while the plan is visible. Returns false for an index out of
        /// range, a failed build or an exception.
        /// </summary>
        private async Task<bool> CargarPlano(int _Plano)
        {
            try
            {
                // Example: with 3 plans the valid indices are 0 to 2; -1, nothing selected,
                // returns false without touching the canvas.
                if (_Plano < 0 || _Plano > Planos.Lis_Planos.Count - 1)
                {
                    return false;
                }

                double _MaxAlto = 0;
                double _MaxAncho = 0;
                // Reset to the configured size so the fit test below uses it rather than the size
                // left by the previous plan.
                alPlano.HeightRequest = _Cfg_Tpv.PlanoAlto;
                alPlano.WidthRequest = _Cfg_Tpv.PlanoAncho;

                Obj_Plano _Obj_Plano = Planos.Lis_Planos[_Plano];

                // The previous plan's labels and images must leave the layout before new ones are
                // added, or both plans would be drawn together.
                DestruirPlano();

                mesasPlano = new BD.BD_PlanoMesas();
                await mesasPlano.CrearPlano_BD(_Obj_Plano.Sala, _Cfg_Tpv.Redimensionar);

                // The plan colour is an integer read as a 32-bit ARGB value by Color.FromUint.
                alPlano.BackgroundColor = Color.FromUint((uint)_Obj_Plano.Color);
                if (mesasPlano == null || mesasPlano.Plano == null)
                {
                    return false;
                }
                // A single recognizer serves every table; the handler tells them apart by the
                // sender.
                var tapMesa = new TapGestureRecognizer();
                tapMesa.Tapped += OnTap_btnMesa;

                foreach (Obj_MesaPlano _Mesa in mesasPlano.Plano)
                {
                    // A table fits when its bottom and right edges lie within the configured
                    // canvas; e.g. Fila 200 with Alto 80 ends at 280, inside a PlanoAlto of 300. A
                    // table that does not fit gets its own message and is not drawn.
                    if (_Mesa.Fila + _Mesa.Alto <= alPlano.HeightRequest && _Mesa.Columna + _Mesa.Ancho <= alPlano.WidthRequest)
                    {
                        // Imagen
                        AbsoluteLayout.SetLayoutBounds(_Mesa.ImagenAsociada, new Rectangle(_Mesa.Columna, _Mesa.Fila, _Mesa.Ancho, _Mesa.Alto));
                        // The image goes in before the label, so the label carrying the text and
                        // the tap lies above it.
                        alPlano.Children.Add(_Mesa.ImagenAsociada);

                        // Label
                        _Mesa.FontSize = _Mesa.Fuente;
                        _Mesa.ImagenAsociada.BackgroundColor = Color.FromUint((uint)_Mesa.Color);

                        // AlineaTexto picks the text position on a 3x3 grid: for 0 to 8, value / 3
                        // gives the row (0 top, 1 centre, 2 bottom) and value % 3 the column (0
                        // left, 1 centre, 2 right); 9 to 17 repeat the same positions. Example: 5
                        // is centred vertically and right-aligned. Other values keep the label's
                        // defaults.
                        if (_Mesa.AlineaTexto == 0)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Start;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Start;
                        }
                        if (_Mesa.AlineaTexto == 1)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Start;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Center;
                        }
                        if (_Mesa.AlineaTexto == 2)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Start;
                            _Mesa.HorizontalTextAlignment = TextAlignment.End;
                        }
                        if (_Mesa.AlineaTexto == 3)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Center;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Start;
                        }
                        if (_Mesa.AlineaTexto == 4)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Center;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Center;
                        }
                        if (_Mesa.AlineaTexto == 5)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Center;
                            _Mesa.HorizontalTextAlignment = TextAlignment.End;
                        }
                        if (_Mesa.AlineaTexto == 6)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.End;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Start;
                        }
                        if (_Mesa.AlineaTexto == 7)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.End;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Center;
                        }
                        if (_Mesa.AlineaTexto == 8)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.End;
                            _Mesa.HorizontalTextAlignment = TextAlignment.End;
                        }

                        if (_Mesa.AlineaTexto == 9)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Start;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Start;
                        }
                        if (_Mesa.AlineaTexto == 10)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Start;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Center;
                        }
                        if (_Mesa.AlineaTexto == 11)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Start;
                            _Mesa.HorizontalTextAlignment = TextAlignment.End;
                        }
                        if (_Mesa.AlineaTexto == 12)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Center;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Start;
                        }
                        if (_Mesa.AlineaTexto == 13)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Center;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Center;
                        }
                        if (_Mesa.AlineaTexto == 14)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.Center;
                            _Mesa.HorizontalTextAlignment = TextAlignment.End;
                        }
                        if (_Mesa.AlineaTexto == 15)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.End;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Start;
                        }
                        if (_Mesa.AlineaTexto == 16)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.End;
                            _Mesa.HorizontalTextAlignment = TextAlignment.Center;
                        }
                        if (_Mesa.AlineaTexto == 17)
                        {
                            _Mesa.VerticalTextAlignment = TextAlignment.End;
                            _Mesa.HorizontalTextAlignment = TextAlignment.End;
                        }
                        _Mesa.Text = _Mesa.TextoMostrar;

                        // Labels with table number 0 are drawn but get no tap, so they can only
                        // serve as decoration.
                        if (_Mesa.NumeroMesa != 0)
                        {
                            _Mesa.GestureRecognizers.Add(tapMesa);
                        }

                        AbsoluteLayout.SetLayoutBounds(_Mesa, new Rectangle(_Mesa.Columna, _Mesa.Fila, _Mesa.Ancho, _Mesa.Alto));
                        alPlano.Children.Add(_Mesa);
                        try
                        {
                            // Tracks the drawn extent plus a 10-unit margin. Example: a table
                            // ending at 280 sets 290; one ending at 285 does not exceed 290 and
                            // leaves it; one ending at 295 sets 305.
                            if (_Mesa.Fila + _Mesa.Alto > _MaxAlto)
                            {
                                _MaxAlto = _Mesa.Fila + _Mesa.Alto + 10;
                            }
                            if (_Mesa.Columna + _Mesa.Ancho > _MaxAncho)
                            {
                                _MaxAncho = _Mesa.Columna + _Mesa.Ancho + 10;
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        await Mensaje("Fuera de rango", "Mesa " + _Mesa.NumeroMesa, "Aceptar");
                    }
                }
                // Applied only when some table was drawn, which makes the extent nonzero; the
                // canvas then takes exactly the tables' extent plus margin, smaller or larger than
                // the configured size.
                if (_MaxAncho != 0 && _MaxAncho != 0)
                {
                    alPlano.HeightRequest = _MaxAlto;
                    alPlano.WidthRequest = _MaxAncho;
                }
                // Taken from the picker rather than from _Plano, so it records whatever the picker
                // shows when drawing ends.
                UltimoPlano = cbPlano.SelectedIndex;
                // Text colours and free or occupied images are set by RefrescarPlano, so a plan
                // drawn behind the keypad gets them at the next refresh.
                if (sbPlano.IsVisible)
                {
                    await RefrescarPlano();
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar Plano ", ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the tables' current state and updates the drawn labels: red text for a proforma,
        /// black otherwise, and the occupied or free image. Returns false when a refresh is already
        /// running, a connection string is missing from the settings, or no plan is drawn.
        /// </summary>
        public async Task<bool> RefrescarPlano()
        {
            try
            {
                if (Block_Refresh)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(Helpers.Settings.DatosSource) || string.IsNullOrEmpty(Helpers.Settings.ImpreSource) || string.IsNullOrEmpty(Helpers.Settings.ConfigSource))
                {
                    return false;
                }

                if (mesasPlano == null || mesasPlano.Plano == null)
                {
                    return false;
                }

                Block_Refresh = true;

                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.Color = Config.Cfg_Global.ColorGrisFuerte;
                    aiCargandoPlano.IsRunning = true;
                });
                // The current list is passed in, and the loop below reads Proforma and Ocupada
                // from that same list afterwards.
                await mesasPlano.ActualizarPlano_BD(mesasPlano.Plano);
                if (mesasPlano == null || mesasPlano.Plano == null)
                {
                    Block_Refresh = false;
                    return false;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Label updates run on the main thread; if Block is set when this runs, the
                    // remaining tables are left as they were.
                    foreach (Obj_MesaPlano _Mesa in mesasPlano.Plano)
                    {
                        if (Block)
                        {
                            return;
                        }
                        if (_Mesa.Proforma)
                        {
                            if (_Mesa.TextColor != Color.Red)
                            {
                                _Mesa.TextColor = Color.Red;
                            }
                        }
                        else
                        {
                            if (_Mesa.TextColor != Color.Black)
                            {
                                _Mesa.TextColor = Color.Black;
                            }
                        }
                        if (_Mesa.Ocupada)
                        {
                            // ImagenActual remembers the image shown, so the resource is loaded
                            // again only when the table's state changes.
                            if (_Mesa.ImagenActual != _Mesa.ImagenOcupada)
                            {
                                _Mesa.ImagenAsociada.Source = ImageSource.FromResource(_Mesa.ImagenOcupada_Fmt_Resource);
                                _Mesa.ImagenActual = _Mesa.ImagenOcupada;
                            }
                        }
                        else
                        {
                            if (_Mesa.ImagenActual != _Mesa.ImagenLibre)
                            {
                                _Mesa.ImagenAsociada.Source = ImageSource.FromResource(_Mesa.ImagenLibre_Fmt_Resource);
                                _Mesa.ImagenActual = _Mesa.ImagenLibre;
                            }
                        }
                        // The label's background is cleared so the image underneath shows through.
                        _Mesa.BackgroundColor = Color.Transparent;
                    }
                });
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargandoPlano.IsRunning = false;
                });
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Refrescar Plano ", ex);
                Block_Refresh = false;
                return false;
            }
            // Released once the UI work is posted, which may still be pending on the main thread.
            Block_Refresh = false;
            return true;
        }
        /// <summary>
        /// Removes every view from the canvas and empties the previous table list, skipping parts
        /// that are null.
        /// </summary>
        private void DestruirPlano()
        {
            try
            {
                if (alPlano != null)
                {
                    alPlano.Children.Clear();
                }
                if (mesasPlano != null)
                {
                    if (mesasPlano.Plano != null)
                    {
                        mesasPlano.Plano.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Destruir Plano ", ex);
            }
        }
        /// <summary>
        /// Shows an alert and waits for its button; failures are logged and it returns true in all
        /// cases.
        /// </summary>
        private async Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
        {
            try
            {
                await DisplayAlert(_Titulo, _Mensaje, _Boton);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Mensaje ", ex);
            }
            return true;
        }

        /// <summary>
        /// Builds the table-number keypad: a title, then a grid of 5 rows and 4 columns. Row 0
        /// holds cancel in column 0 and the number display across columns 1 to 3; rows 1 to 3 hold
        /// 7-8-9, 4-5-6 and 1-2-3 in columns 0 to 2; 0 spans columns 0 and 1 of row 4. Column 3
        /// holds delete in row 1 and accept across rows 3 and 4.
        /// </summary>
        public void CalculatorGridCode()
        {
            try
            {
                Config.Cfg_Global _Cfg_Global = new Config.Cfg_Global();
                slCalculadora.Orientation = StackOrientation.Vertical;
                slCalculadora.Padding = 30;
                slCalculadora.BackgroundColor = Config.Cfg_Global.ColorBlanco;

                var labelStyle = new Style(typeof(Label))
                {
                    Setters = {
                    new Setter {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = Config.Cfg_Global.ColorNaranja
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = 22
                    },
                    new Setter {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    }

                }
                };

                var labelStyle2 = new Style(typeof(Label))
                {
                    Setters = {
                    new Setter {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = TextAlignment.End
                    },
                    new Setter {
                        Property = Label.VerticalTextAlignmentProperty,
                        Value = TextAlignment.Center
                    },
                    new Setter {
                        Property = Label.TextColorProperty,
                        Value = Config.Cfg_Global.ColorGrisFuerte
                    },
                    new Setter {
                        Property = Label.FontSizeProperty,
                        Value = 40
                    },
                    new Setter {
                        Property = Label.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    }

                }
                };

                var buttonStyle = new Style(typeof(Button))
                {
                    Setters = {
                    new Setter {
                        Property = Button.BackgroundColorProperty,
                        Value = Config.Cfg_Global.ColorNaranja
                    },
                    new Setter {
                        Property = Button.TextColorProperty,
                        Value = Config.Cfg_Global.ColorBlanco
                    },
                    new Setter {
                        Property = Button.CornerRadiusProperty,
                        Value = 10
                    },
                    new Setter {
                        Property = Button.FontSizeProperty,
                        Value = 35
                    },
                    new Setter {
                        Property = Button.MarginProperty,
                        Value = 3
                    },
                    new Setter {
                        Property = Button.FontAttributesProperty,
                        Value = FontAttributes.Bold
                    }

                }
                };
                var buttonStyleCancelar = new Style(typeof(Button));
                buttonStyleCancelar.Setters.Add(new Setter
                {
                    Property = Button.BackgroundColorProperty,
                    Value = Config.Cfg_Global.ColorNaranja
                });
                buttonStyleCancelar.Setters.Add(new Setter
                {
                    Property = Button.TextColorProperty,
                    Value = Config.Cfg_Global.ColorBlanco
                });
                buttonStyleCancelar.Setters.Add(new Setter
                {
                    Property = Button.CornerRadiusProperty,
                    Value = 10
                });
                buttonStyleCancelar.Setters.Add(new Setter
                {
                    Property = Button.FontSizeProperty,
                    Value = 40
                });

                var imageStyle = new Style(typeof(ImageButton))
                {
                    Setters = {
                    new Setter {
                        Property = Button.BackgroundColorProperty,
                        Value = Config.Cfg_Global.ColorGrisFlojo
                    },
                    new Setter {
                        Property = ImageButton.CornerRadiusProperty,
                        Value = 10
                    },
                    new Setter {
                        Property = ImageButton.AspectProperty,
                        Value = Aspect.Fill
                    },
                    new Setter {
                        Property = Button.MarginProperty,
                        Value = 3
                    }
                }
                };
                // Empty labels add vertical space above and below the title.
                Label empty = new Label
                {
                    Style = labelStyle
                };
                empty.Text = "";
                slCalculadora.Children.Add(empty);
                Label lbTitulo = new Label
                {
                    Style = labelStyle
                };
                lbTitulo.Text = "Entrar Número de Mesa";
                slCalculadora.Children.Add(lbTitulo);
                Label empty1 = new Label
                {
                    Style = labelStyle
                };
                empty1.Text = "";
                slCalculadora.Children.Add(empty1);

                Grid grid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                slCalculadora.Children.Add(grid);

                lbNumero.Style = labelStyle2;
                // Grid.Children.Add takes the column first and then the row, so the display starts
                // in column 1 of row 0.
                grid.Children.Add(lbNumero, 1, 0);
                Grid.SetColumnSpan(lbNumero, 3);

                Button _1 = new Button
                {
                    Text = "1",
                    Style = buttonStyle
                };

                Button _2 = new Button
                {
                    Text = "2",
                    Style = buttonStyle
                };

                Button _3 = new Button
                {
                    Text = "3",
                    Style = buttonStyle
                };

                Button _4 = new Button
                {
                    Text = "4",
                    Style = buttonStyle
                };

                Button _5 = new Button
                {
                    Text = "5",
                    Style = buttonStyle
                };

                Button _6 = new Button
                {
                    Text = "6",
                    Style = buttonStyle
                };

                Button _7 = new Button
                {
                    Text = "7",
                    Style = buttonStyle
                };

                Button _8 = new Button
                {
                    Text = "8",
                    Style = buttonStyle
                };

                Button _9 = new Button
                {
                    Text = "9",
                    Style = buttonStyle
                };

                Button _0 = new Button
                {
                    Text = "0",
                    Style = buttonStyle
                };

                // Digits are placed like a calculator, with 7-8-9 on top and 1-2-3 at the bottom.
                grid.Children.Add(_1, 0, 3);
                grid.Children.Add(_2, 1, 3);
                grid.Children.Add(_3, 2, 3);
                grid.Children.Add(_4, 0, 2);
                grid.Children.Add(_5, 1, 2);
                grid.Children.Add(_6, 2, 2);
                grid.Children.Add(_7, 0, 1);
                grid.Children.Add(_8, 1, 1);
                grid.Children.Add(_9, 2, 1);
                grid.Children.Add(_0, 0, 4);
                Grid.SetColumnSpan(_0, 2);

                ImageButton _iBorrar = new ImageButton
                {
                    Source = "calculadora_borrar.png",
                    Style = imageStyle
                };

                ImageButton _iCancelar = new ImageButton
                {
                    Source = "calculadora_cancelar.png",
                    Style = imageStyle
                };


                grid.Children.Add(_iBorrar, 3, 1);
                grid.Children.Add(_iCancelar, 0, 0);

                ImageButton _iAceptar = new ImageButton
                {
                    Source = "calculadora_aceptar.png",
                    Style = imageStyle
                };

                grid.Children.Add(_iAceptar, 3, 3);
                Grid.SetRowSpan(_iAceptar, 2);

                // All ten digits share one handler, which reads the digit from the pressed
                // button's text.
                _1.Pressed += BtnNumero_Pressed;
                _2.Pressed += BtnNumero_Pressed;
                _3.Pressed += BtnNumero_Pressed;
                _4.Pressed += BtnNumero_Pressed;
                _5.Pressed += BtnNumero_Pressed;
                _6.Pressed += BtnNumero_Pressed;
                _7.Pressed += BtnNumero_Pressed;
                _8.Pressed += BtnNumero_Pressed;
                _9.Pressed += BtnNumero_Pressed;
                _0.Pressed += BtnNumero_Pressed;
                _iBorrar.Pressed += BtnBorrar_Pressed;
                _iCancelar.Pressed += BtnCancelar_Pressed;
                _iAceptar.Pressed += BtnAceptar_Pressed;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Calculadora GridCode", ex);
            }
        }

        /// <summary>
        /// Removes the last digit; an empty display is left alone.
        /// </summary>
        private void BtnBorrar_Pressed(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(lbNumero.Text))
                {
                    lbNumero.Text = lbNumero.Text.Remove(lbNumero.Text.Length - 1);
                }
            }
            catch { }
        }
        /// <summary>
        /// Appends the pressed digit only while the display is empty or the result stays below
        /// 9000, then reparses the display. Example: "899" then 5 gives 8995; "900" then 1 would be
        /// 9001, so the display stays "900"; "0" then 5 gives "5". The highest reachable number is
        /// 8999.
        /// </summary>
        private void BtnNumero_Pressed(object sender, EventArgs e)
        {
            try
            {
                double _Numero = 0.00;
                double.TryParse(lbNumero.Text + ((Button)sender).Text, out _Numero);
                if (string.IsNullOrEmpty(lbNumero.Text) || _Numero < 9000)
                {
                    lbNumero.Text = lbNumero.Text + ((Button)sender).Text;
                }
                double.TryParse(lbNumero.Text, out _Numero);
                // Round-tripping through double drops leading zeros, so "05" shows as "5"; whole
                // numbers print without decimals.
                lbNumero.Text = _Numero.ToString();
            }
            catch { }
        }
        /// <summary>
        /// A press clears a typed number; a press on an empty display returns to the plan and
        /// refreshes it, so leaving with a number typed takes two presses.
        /// </summary>
        private async void BtnCancelar_Pressed(object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            Block = true;
            try
            {
                // Si no hay nada sale si no ...
                if (string.IsNullOrEmpty(lbNumero.Text))
                {
                    lbNumero.Text = "";
                    sbPlano.IsVisible = true;
                    slCalculadora.IsVisible = false;
                    if (sbPlano.IsVisible)
                    {
                        await RefrescarPlano();
                    }
                }
                else
                {
                    lbNumero.Text = "";
                }
            }
            catch { }
            Block = false;
        }
        /// <summary>
        /// Reads the typed table number, clears the display and opens that table; an empty or
        /// unparsable display gives 0 and nothing happens.
        /// </summary>
        private async void BtnAceptar_Pressed(object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            Block = true;
            try
            {
                int _NumeroMesa = 0;
                int.TryParse(lbNumero.Text, out _NumeroMesa);
                lbNumero.Text = "";
                if (_NumeroMesa != 0)
                {
                    await AsignarMesa(_NumeroMesa);
                }
            }
            catch { }
            Block = false;
        }


        /// <summary>
        /// One connection test through ConectadoBD. While another test holds Block_TestearWifi it
        /// logs and returns false without testing, so callers treat a busy test as no connection.
        /// With _Reconectar, a failed test starts the retry timer.
        /// </summary>
        private async Task<bool> TestearConexion_WIFI(bool _Reconectar)
        {
            // Evitar accesos simultaneos.
            if (Block_TestearWifi)
            {
                new GestorErrores(FormError + "Testear Conexion WIFI Block = true");
                return false;
            }
            Block_TestearWifi = true;
            bool _Result = false;
            try
            {
                ConectadoBD _ConectadoBD = new ConectadoBD();

                _Result = await _ConectadoBD.TestearConexion();
                if (!_Result & _Reconectar)
                {
                    timerReconexion.Start();
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Testear Conexion WIFI ", ex);
            }
            Block_TestearWifi = false;
            return _Result;
        }
        /// <summary>
        /// Each tick stops the timer and retests; on success, or once more than 100 retries have
        /// failed, it hides the indicator and resets the count, otherwise it shows the wifi signal
        /// and the links that are up and starts the timer again.
        /// </summary>
        private async void TimerReconexion_Elapsed(object sender, ElapsedEventArgs e)
        {
            // When a test is already running the tick is skipped; the timer was not stopped, so it
            // fires again 500 ms later.
            if (Block_TestearWifi)
            {
                return;
            }
            Block_TestearWifi = true;
            try
            {
                timerReconexion.Stop();

                ConectadoBD _ConectadoBD = new ConectadoBD();

                if (await _ConectadoBD.TestearConexion() || _Reconexiones > 100)
                {
                    _Reconexiones = 0;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        frConexion.IsVisible = false;
                        lbConexion.IsVisible = false;
                    });
                }
                else
                {
                    string _BDTest = "";
                    if (_ConectadoBD._EstadoConexion.ConexionDatos)
                    {
                        _BDTest += "D";
                    }
                    if (_ConectadoBD._EstadoConexion.ConexionConfig)
                    {
                        _BDTest += "C";
                    }
                    if (_ConectadoBD._EstadoConexion.ConexionImpre)
                    {
                        _BDTest += "I";
                    }
                    if (_BDTest != "")
                    {
                        _BDTest = "-" + _BDTest;
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lbConexion.Text = " wifi(" + _ConectadoBD._EstadoConexion.SenyalWIFI.ToString() + _BDTest + ") ";
                        frConexion.IsVisible = true;
                        lbConexion.IsVisible = true;
                    });

                    _Reconexiones++;
                    timerReconexion.Start();
                }

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Timer Reconexion ", ex);
            }
            // Released after both the normal path and a caught exception, so the next tick or test
            // can run.
            Block_TestearWifi = false;
        }
        private void Cargando(bool _Activo)
        {
        }
        public void RegistrarLog(string _Texto)
        {
        }
    }
}
