/*
 * A diagnostics page that repeatedly reads the WiFi signal level, checks three database
 * connections and pings a server, and shows a live success/failure tally for each check. Pressing
 * Iniciar resets every counter, sets _IniciarTest and starts BucleTesteo on a worker thread. Each
 * pass stores the signal in _SenyalWIFI, then awaits Test_BD_Datos, Test_BD_Config, Test_BD_Impre
 * and HacerPing in turn, and updates the labels on the main thread. The database checks read
 * _SenyalWIFI and _MinimoSenyal, which the stepper can change while the loop runs. Detener and
 * Salir only clear _IniciarTest, so the loop stops after the pass in progress.
 */
using System;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Constantes;
using CashMobile.Helpers;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.DependencyService;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestConexion : ContentPage
    {
        /// <summary>
        /// The constructor replaces this default instance with the configuration it receives.
        /// </summary>
        Config.Cfg_Tpv _Cfg_Tpv = new Config.Cfg_Tpv();

        /// <summary>
        /// Loop flag, checked at the top of each pass; while it is true, Iniciar does nothing, so
        /// only one loop runs at a time.
        /// </summary>
        Boolean _IniciarTest;
        /// <summary>
        /// Written by the loop before the checks run, so each database check's minimum-signal guard
        /// sees the reading from the same pass.
        /// </summary>
        int _SenyalWIFI;
        int _Bucle;
        /// <summary>
        /// OK/KO pairs are zeroed on each start. A check adds to its pair only after passing its
        /// own guards, so a check that is switched off or skipped adds to neither count.
        /// </summary>
        int _ConexBD_Datos_OK;
        int _ConexBD_Datos_KO;
        int _ConexBD_Config_OK;
        int _ConexBD_Config_KO;
        int _ConexBD_Impre_OK;
        int _ConexBD_Impre_KO;
        int _Ping_OK;
        int _Ping_KO;

        /// <summary>
        /// Both defaults are overwritten from Const_General in the constructor.
        /// </summary>
        string _ServidorPing = "";
        int _MinimoSenyal = 2;

        public TestConexion(Cfg_Tpv _Cfg_Tpv_Tmp)
        {
            // Apart from the ping target and signal minimum read from Const_General, the
            // constructor only styles controls, wires button handlers and sets the starting label
            // texts.
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            _Cfg_Tpv = _Cfg_Tpv_Tmp;

            _ServidorPing = Const_General.TestWifi_IPServer;
            _MinimoSenyal = Const_General.TestWifi_MinimoSenyal;

            lbTitulo.FontSize = 25;
            lbTitulo.FontAttributes = FontAttributes.Bold;
            lbTitulo.HorizontalTextAlignment = TextAlignment.Center;

            lbBucle.FontSize = 35;
            lbBucle.FontAttributes = FontAttributes.Bold;
            lbBucle.HorizontalTextAlignment = TextAlignment.Center;

            lbSenyalWifi.FontSize = 20;
            lbSenyalWifi.FontAttributes = FontAttributes.Bold;
            lbSenyalWifi.HorizontalTextAlignment = TextAlignment.Center;

            lbBDDatos.FontSize = 16;
            lbBDDatos.FontAttributes = FontAttributes.Bold;
            lbBDDatos.HorizontalTextAlignment = TextAlignment.Center;
            lbBDDatos.VerticalTextAlignment = TextAlignment.Center;

            lbBDConfig.FontSize = 16;
            lbBDConfig.FontAttributes = FontAttributes.Bold;
            lbBDConfig.HorizontalTextAlignment = TextAlignment.Center;
            lbBDConfig.VerticalTextAlignment = TextAlignment.Center;

            lbBDImpre.FontSize = 16;
            lbBDImpre.FontAttributes = FontAttributes.Bold;
            lbBDImpre.HorizontalTextAlignment = TextAlignment.Center;
            lbBDImpre.VerticalTextAlignment = TextAlignment.Center;

            lbPing.HorizontalTextAlignment = TextAlignment.Center;
            lbPing.FontSize = 14;
            lbPing.FontAttributes = FontAttributes.Bold;
            lbPing.VerticalTextAlignment = TextAlignment.Center;

            lbErrores.FontSize = 14;
            lbErrores.FontAttributes = FontAttributes.Bold;
            lbErrores.HorizontalTextAlignment = TextAlignment.Center;

            lbMinimaSenyal.FontSize = 14;
            lbMinimaSenyal.FontAttributes = FontAttributes.Bold;



            lbTestBD.FontSize = 14;
            lbTestBD.TextColor = Color.Silver;
            lbTestBD.FontAttributes = FontAttributes.Bold;
            lbTestBD.HorizontalTextAlignment = TextAlignment.Center;
            lbTestBD.VerticalTextAlignment = TextAlignment.Center;

            btnIniciar.FontSize = 15;
            btnIniciar.FontAttributes = FontAttributes.Bold;
            btnDetener.FontSize = 15;
            btnDetener.FontAttributes = FontAttributes.Bold;
            btnSalir.FontSize = 15;
            btnSalir.FontAttributes = FontAttributes.Bold;

            btnIniciar.Pressed += BtnIniciar_Pressed;
            btnIniciar.VerticalOptions = LayoutOptions.End;
            btnIniciar.FontAttributes = FontAttributes.Bold;
            btnIniciar.TextColor = Color.FromRgb(236, 237, 239);
            btnIniciar.BackgroundColor = Color.FromRgb(234, 127, 54);
            btnIniciar.Padding = 5;
            btnIniciar.CornerRadius = 7;


            btnDetener.Pressed += BtnDetener_Pressed;
            btnDetener.VerticalOptions = LayoutOptions.End;
            btnDetener.FontAttributes = FontAttributes.Bold;
            btnDetener.TextColor = Color.FromRgb(236, 237, 239);
            btnDetener.BackgroundColor = Color.FromRgb(234, 127, 54);
            btnDetener.Padding = 5;
            btnDetener.CornerRadius = 7;


            btnSalir.Pressed += BtnSalir_Pressed;
            btnSalir.VerticalOptions = LayoutOptions.End;
            btnSalir.FontAttributes = FontAttributes.Bold;
            btnSalir.TextColor = Color.FromRgb(236, 237, 239);
            btnSalir.BackgroundColor = Color.FromRgb(234, 127, 54);
            btnSalir.Padding = 5;
            btnSalir.CornerRadius = 7;




            lbBucle.Text = "0";
            lbBDDatos.Text = "BD_Datos";
            lbBDConfig.Text = "BD_Config";
            lbBDImpre.Text = "BD_Impre";
            lbSenyalWifi.Text = "Senyal WIFI";
            lbPing.Text = "Ping (" + _ServidorPing + ") ";
            lbMinimaSenyal.Text = "Minima Señal WIFI " + _MinimoSenyal;
            stMinimaSenyal.Value = _MinimoSenyal;

            // The handler is subscribed after stMinimaSenyal.Value is set, so that first
            // assignment does not run it.
            this.stMinimaSenyal.ValueChanged += StMinimaSenyal_ValueChanged;
        }

        private void StMinimaSenyal_ValueChanged(System.Object sender, Xamarin.Forms.ValueChangedEventArgs e)
        {
            // NewValue is a double and the cast truncates it, so 2.0 becomes 2. Every later signal
            // comparison uses this integer.
            _MinimoSenyal = (int)e.NewValue;
            lbMinimaSenyal.Text = "Minima Señal WIFI " + _MinimoSenyal;
        }

        private async void BtnSalir_Pressed(System.Object sender, System.EventArgs e)
        {
            // The flag is cleared before the page is popped, which ends the loop. A pass that is
            // already running still finishes.
            _IniciarTest = false;
            await Navigation.PopAsync(true);
        }

        private void BtnDetener_Pressed(System.Object sender, System.EventArgs e)
        {
            // Only stops the loop. Counters keep their values on screen until the next start
            // resets them.
            _IniciarTest = false;
        }

        private async void BtnIniciar_Pressed(System.Object sender, System.EventArgs e)
        {
            if (_IniciarTest)
            {
                return;
            }

            _Bucle = 0;
            _ConexBD_Datos_OK = 0;
            _ConexBD_Datos_KO = 0;
            _ConexBD_Config_OK = 0;
            _ConexBD_Config_KO = 0;
            _ConexBD_Impre_OK = 0;
            _ConexBD_Impre_KO = 0;
            _Ping_OK = 0;
            _Ping_KO = 0;

            _IniciarTest = true;
            // The lambda calls an async void method, so this Task completes once BucleTesteo
            // reaches its first pending await. The loop then carries on alone until _IniciarTest
            // turns false.
            await System.Threading.Tasks.Task.Run(() => BucleTesteo());
        }

        private async void BucleTesteo()
        {
            while (_IniciarTest)
            {
                // The level comes from the platform's IWifiSignal implementation. The colour
                // mapping below handles values 0 to 4 and anything above 4.
                int SignalLevel = DependencyService.Get<IWifiSignal>().GetStrength();

                _SenyalWIFI = SignalLevel;
                // The checks run one after another, each awaited. A slow one, such as a ping
                // waiting out its 5000 ms timeout, delays the whole pass.
                bool _ConexBD_Datos = await Test_BD_Datos();
                bool _ConexBD_Config = await Test_BD_Config();
                bool _ConexBD_Impre = await Test_BD_Impre();
                bool _Ping = await HacerPing(_ServidorPing);

                // The loop runs off the UI thread, so every label change is marshalled to the main
                // thread here.
                await Device.InvokeOnMainThreadAsync(() =>
                {
                    // Incremented at display time, so the number shown is the count of completed
                    // passes.
                    lbBucle.Text = (++_Bucle).ToString();
                    lbSenyalWifi.Text = "Señal WIFI " + SignalLevel;

                    lbBDDatos.Text = "BD Datos  " + _ConexBD_Datos + " (OK " + _ConexBD_Datos_OK + ")(KO " + _ConexBD_Datos_KO + ")";
                    lbBDConfig.Text = "BD Config " + _ConexBD_Config + " (OK " + _ConexBD_Config_OK + ")(KO " + _ConexBD_Config_KO + ")";
                    lbBDImpre.Text = "BD Impre  " + _ConexBD_Impre + " (OK " + _ConexBD_Impre_OK + ")(KO " + _ConexBD_Impre_KO + ")";
                    lbPing.Text = "Ping (" + _ServidorPing + ") " + _Ping + " (OK " + _Ping_OK + ")(KO " + _Ping_KO + ")";

                    // 4 or more adds "(Buena)", 3 "(Suficiente)", 2 "(Baja)", 1 "(Muy Baja)" and 0
                    // "(Sin señal)". A negative level gets no suffix and keeps the previous
                    // colour. For example, level 3 shows "Señal WIFI 3 (Suficiente)" in #00A1F1.
                    if (SignalLevel >= 4)
                    {
                        lbSenyalWifi.TextColor = Color.FromRgb(153, 152, 157);
                        lbSenyalWifi.Text = lbSenyalWifi.Text + " (Buena)";
                    }

                    if (SignalLevel == 3)
                    {
                        lbSenyalWifi.TextColor = Color.FromHex("#00A1F1");
                        lbSenyalWifi.Text = lbSenyalWifi.Text + " (Suficiente)";
                    }

                    if (SignalLevel == 2)
                    {
                        lbSenyalWifi.TextColor = Color.FromHex("#7CBB00");
                        lbSenyalWifi.Text = lbSenyalWifi.Text + " (Baja)";
                    }

                    if (SignalLevel == 1)
                    {
                        lbSenyalWifi.TextColor = Color.FromHex("#FFBB00");
                        lbSenyalWifi.Text = lbSenyalWifi.Text + " (Muy Baja)";
                    }

                    if (SignalLevel == 0)
                    {
                        lbSenyalWifi.TextColor = Color.FromHex("#F65314");
                        lbSenyalWifi.Text = lbSenyalWifi.Text + " (Sin señal)";
                    }

                    // Grey on success, red on false. A check that was switched off or skipped for
                    // low signal also returns false, so it shows red.
                    if (_ConexBD_Datos)
                    {
                        lbBDDatos.TextColor = Color.FromRgb(153, 152, 157);
                    }
                    else
                    {
                        lbBDDatos.TextColor = Color.Red;
                    }

                    if (_ConexBD_Config)
                    {
                        lbBDConfig.TextColor = Color.FromRgb(153, 152, 157);
                    }
                    else
                    {
                        lbBDConfig.TextColor = Color.Red;
                    }

                    if (_ConexBD_Impre)
                    {
                        lbBDImpre.TextColor = Color.FromRgb(153, 152, 157);
                    }
                    else
                    {
                        lbBDImpre.TextColor = Color.Red;
                    }

                    if (_Ping)
                    {
                        lbPing.TextColor = Color.FromRgb(153, 152, 157);
                    }
                    else
                    {
                        lbPing.TextColor = Color.Red;
                    }

                    // Shows whether the query-level test is on: grey when swTestBD is toggled,
                    // blue when only the connection is opened.
                    if (swTestBD.IsToggled)
                    {
                        lbTestBD.TextColor = Color.FromRgb(153, 152, 157);
                    }
                    else
                    {
                        lbTestBD.TextColor = Color.Blue;
                    }

                    // Red means the reading was below the stepper's minimum, so the three database
                    // checks in this pass returned false without running.
                    if (_SenyalWIFI >= _MinimoSenyal)
                    {
                        lbMinimaSenyal.TextColor = Color.FromRgb(153, 152, 157);
                    }
                    else
                    {
                        lbMinimaSenyal.TextColor = Color.Red;
                    }
                });
            }
        }

        /// <summary>
        /// Opens and closes a connection with utils.ConexionDatosTest. If that works and swTestBD
        /// is on, it reopens the connection and runs SELECT GetDate(); success then depends on
        /// whether a row comes back.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> Test_BD_Datos()
        {
            if (!swBDDatos.IsToggled)
            {
                return false;
            }

            // This early return leaves both counters untouched, unlike a failed connection.
            if (_SenyalWIFI < _MinimoSenyal)
            {
                return false;
            }

            bool _Result = false;

            // Exceptions are swallowed. The outcome counted is whatever _Result held when the
            // exception was thrown.
            try
            {
                utils utils = new utils();
                ConexionBD cnBD = new ConexionBD(utils.ConexionDatosTest);

                _Result = await cnBD.abrirConexion();
                cnBD.cerrarConexion();

                // The same ConexionBD object is reused for the query after being closed, so
                // abrirConexion is called again before running it.
                if (_Result && swTestBD.IsToggled)
                {
                    cnBD.SQL = " SELECT GetDate() ";
                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();
                    _Result = await cnBD.siguiente();
                    cnBD.cerrarLectura();
                    cnBD.cerrarConexion();
                }
            }
            catch 
            {
            }
            
            if (_Result)
            {
                _ConexBD_Datos_OK += 1;
            }
            else
            {
                _ConexBD_Datos_KO += 1;
            }

            return _Result;
        }

        /// <summary>
        /// Opens a connection with utils.ConexionConfigTest. With swTestBD on, it writes the
        /// current time to FEdit on the CfCashMobile row where NumeroCM equals
        /// Settings.CodigoMobile, then reads that row back. The final result is whether the SELECT
        /// returned a row, which replaces the UPDATE's result.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> Test_BD_Config()
        {
            if (!swBDConfig.IsToggled)
            {
                return false;
            }

            if (_SenyalWIFI < _MinimoSenyal)
            {
                return false;
            }

            bool _Result = false;

            try
            {
                utils utils = new utils();
                ConexionBD cnBD = new ConexionBD(utils.ConexionConfigTest);

                _Result = await cnBD.abrirConexion();
                cnBD.cerrarConexion();

                if (_Result && swTestBD.IsToggled)
                {
                    {
                        cnBD.SQL = " UPDATE CfCashMobile SET FEdit = @Param1 WHERE NumeroCM = @Param0 ";
                        // Parameters are cleared first so @Param0 and @Param1 are added to an
                        // empty list for the UPDATE.
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", Settings.CodigoMobile);
                        cnBD.anadeParametro("@Param1", DateTime.Now);
                        await cnBD.abrirConexion();
                        _Result = await cnBD.ejecutar();
                        cnBD.cerrarConexion();
                    }

                    {
                        cnBD.SQL = " SELECT FEdit From CfCashMobile  WHERE NumeroCM = @Param0 ";
                        cnBD.anadeParametro("@Param0", Settings.CodigoMobile);
                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();
                        _Result = await cnBD.siguiente();
                        cnBD.cerrarLectura();
                        cnBD.cerrarConexion();
                    }
                }
            }
            catch 
            {
            }
            

            if (_Result)
            {
                _ConexBD_Config_OK += 1;
            }
            else
            {
                _ConexBD_Config_KO += 1;
            }

            return _Result;
        }

        /// <summary>
        /// Follows the same steps as Test_BD_Datos, but uses utils.ConexionImpreTest. The ejecutar
        /// result is overwritten at once by siguiente, so the outcome is whether the SELECT
        /// returned a row.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> Test_BD_Impre()
        {
            if (!swBDImpre.IsToggled)
            {
                return false;
            }

            if (_SenyalWIFI < _MinimoSenyal)
            {
                return false;
            }

            bool _Result = false;

            try
            {
                utils utils = new utils();
                ConexionBD cnBD = new ConexionBD(utils.ConexionImpreTest);

                _Result = await cnBD.abrirConexion();
                cnBD.cerrarConexion();
                if (_Result && swTestBD.IsToggled)
                {
                    {
                        cnBD.SQL = " SELECT GetDate() ";
                        await cnBD.abrirConexion();
                        _Result = await cnBD.ejecutar();
                        _Result = await cnBD.siguiente();
                        cnBD.cerrarLectura();
                        cnBD.cerrarConexion();
                    }
                }
            }
            catch 
            {
            }
            

            if (_Result)
            {
                _ConexBD_Impre_OK += 1;
            }
            else
            {
                _ConexBD_Impre_KO += 1;
            }

            return _Result;
        }

        /// <summary>
        /// Unlike the database checks, this has only the switch guard. It runs and is counted even
        /// when the signal is below _MinimoSenyal.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> HacerPing(string _IP)
        {
            if (!swPing.IsToggled)
            {
                return false;
            }

            bool _Result = false;

            System.Net.NetworkInformation.Ping Pings = new System.Net.NetworkInformation.Ping();

            try
            {
                // Ping.Send blocks, so it runs inside Task.Run and waits at most the 5000 ms
                // timeout.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    System.Net.IPAddress IP;
                    if (System.Net.IPAddress.TryParse(_IP, out IP))
                    {
                        int Timeout = 5000;
                        // Only IPStatus.Success counts as a pass; a timeout or any other status
                        // gives false.
                        _Result = Pings.Send(IP, Timeout).Status == System.Net.NetworkInformation.IPStatus.Success;
                    }
                    else
                    {
                        // Si la IP no es válida, el resultado se da por bueno.
                        _Result = true;
                    }
                });
            }
            catch (Exception ex)
            {
                { Device.BeginInvokeOnMainThread(() => lbErrores.Text += ex.Message); }
            }
            finally
            {
                // Disposed whether the send completed or threw. When it threw, the message was
                // appended to lbErrores with no separator, _Result stayed false, and the attempt
                // counts as KO.
                Pings.Dispose();
            }

            // The ping is tallied here after a parse failure too, which the branch above treats as
            // success.
            if (_Result)
            {
                _Ping_OK += 1;
            }
            else
            {
                _Ping_KO += 1;
            }

            return _Result;
        }
    }
}
