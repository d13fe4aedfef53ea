/*
 * Shows a modal list of waiters for the configured premises and sales centre, and lets the user
 * switch the active waiter after entering a numeric key. ConfigIni has to be awaited after
 * construction to load and bind the list. Tapping Aceptar does not change the waiter: it opens a
 * CalculadoraPage with this page as CamarerosPadre. AsignarCambioCamarero takes the entered
 * number, checks the server connection and the key, then saves the new operator code and name in
 * the stored configuration. It then closes the page and raises Const_General.Camarero_Salir. Both
 * button handlers share the Block flag and disable GridGeneral so taps cannot overlap.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CashMobile.Objetos;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.BD;
using CashMobile.Constantes;
using CashMobile.Helpers;
using CashMobile.Celdas;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CamarerosPage : ContentPage
    {
        #region Variables

        /// <summary>
        /// Put in front of every message passed to GestorErrores so that logged errors name this
        /// page.
        /// </summary>
        private string FormError = "(Camareros) ";

        public PlanoMesasPage PlanoPadre { get; set; }
        /// <summary>
        /// Empty until ConfigIni replaces it with the loaded list, so the list view shows no rows
        /// before then.
        /// </summary>
        public List<Obj_Camarero> LisCamareros = new List<Obj_Camarero>();
        /// <summary>
        /// Supplies CodigoLocal and CentroVenta to ConfigIni; AsignarCambioCamarero loads its own
        /// copy from storage and leaves this field unchanged.
        /// </summary>
        public Cfg_Tpv _Cfg_Tpv;
        /// <summary>
        /// Re-entrancy guard shared by both tap handlers: while one handler is awaiting, a tap on
        /// either button returns at once.
        /// </summary>
        private bool Block;

        #endregion

        #region Constructor

        public CamarerosPage(Cfg_Tpv _Cfg_Tpv_Tmp)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            _Cfg_Tpv = _Cfg_Tpv_Tmp;

            lbTitulo.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            lbTitulo.TextColor = Cfg_Global.ColorGrisFlojo;
            lbTitulo.HorizontalTextAlignment = TextAlignment.Center;
            lbTitulo.VerticalTextAlignment = TextAlignment.Center;

            GridGeneral.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            slOpciones.BackgroundColor = Cfg_Global.ColorGrisFlojo;

            frSalir.BackgroundColor = Cfg_Global.ColorNaranja;
            frSalir.IsVisible = true;

            btnSalir.BackgroundColor = Cfg_Global.ColorNaranja;
            btnSalir.TextColor = Cfg_Global.ColorGrisFlojo;
            btnSalir.Text = "Salir";
            btnSalir.FontSize = 16;
            btnSalir.Margin = 10;

            var tapGestureR_BtnSalir = new TapGestureRecognizer();
            tapGestureR_BtnSalir.Tapped += OnTap_BtnSalir;
            btnSalir.GestureRecognizers.Add(tapGestureR_BtnSalir);


            frAceptar.BackgroundColor = Cfg_Global.ColorNaranja;
            frAceptar.IsVisible = true;

            btnAceptar.BackgroundColor = Cfg_Global.ColorNaranja;
            btnAceptar.TextColor = Cfg_Global.ColorGrisFlojo;
            btnAceptar.Text = "Aceptar";
            btnAceptar.FontSize = 16;
            btnAceptar.Margin = 10;

            var tapGestureR_BtnAceptar = new TapGestureRecognizer();
            tapGestureR_BtnAceptar.Tapped += OnTap_BtnAceptar;
            btnAceptar.GestureRecognizers.Add(tapGestureR_BtnAceptar);

            lvCamareros.HasUnevenRows = true;
            lvCamareros.RowHeight = Cfg_Global.Nota_AltoFila;
            lvCamareros.SeparatorVisibility = SeparatorVisibility.None;
            lvCamareros.BackgroundColor = Cfg_Global.Nota_ColorFondo;
            // Each row is built by CeldasCamareros; RowHeight is the default height, and
            // HasUnevenRows lets a cell set a different one.
            lvCamareros.ItemTemplate = new DataTemplate(typeof(CeldasCamareros));

        }

        #endregion

        #region Metodos

        /// <summary>
        /// Loads the waiters through BD_Camareros and binds them. If loading throws, the error is
        /// logged, false is returned and the previous list stays bound.
        /// </summary>
        public async Task<bool> ConfigIni()
        {
            try
            {
                BD_Camareros _BD_Camareros = new BD_Camareros();
                await _BD_Camareros.Cargar(_Cfg_Tpv.CodigoLocal, _Cfg_Tpv.CentroVenta);
                LisCamareros = _BD_Camareros.Lis_Camareros;

                lvCamareros.ItemsSource = LisCamareros;
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error On Appear Camareros", _Ex, "");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returning true consumes the hardware back button, so the page closes only through Salir
        /// or a successful waiter change.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Salir sin asignar la mesa
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnTap_BtnSalir(Object sender, EventArgs e)
        {

            if (Block)
            {
                return;
            }
            // Set before the first await, so a second tap during the press animation or the
            // navigation is ignored.
            Block = true;
            GridGeneral.IsEnabled = false;


            try
            {                
                await utils.Pulsacion(frSalir, btnSalir);

                await Navigation.PopModalAsync(true);
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error btnSalir Camareros", _Ex, "");
            }

            // Also reached after a logged exception, so the page unlocks even if closing failed.
            GridGeneral.IsEnabled = true;
            Block = false;
        }

        /// <summary>
        /// ACEPTAR EL POSIBLE CAMBIO DEL CAMARERO
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnTap_BtnAceptar(Object sender, EventArgs e)
        {
            if (Block)
            {
                return;
            }
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {                                              
                await utils.Pulsacion(frAceptar, btnAceptar);

                if (lvCamareros.SelectedItem != null)
                {
                    Obj_Camarero _Camarero = (Obj_Camarero)lvCamareros.SelectedItem;

                    // A Codigo of 0 is treated as a row that is not a real waiter.
                    if (_Camarero.Codigo != 0)
                    {
                        // Opens the keypad only. The waiter's key changes just the keypad title;
                        // the entered number is checked later in AsignarCambioCamarero.
                        await PedirCambioCamarero(_Camarero.ClaveAcceso);                        
                    }
                    else
                    {
                        await Mensaje("ERROR", "Debe seleccionar un camarero válido", "Aceptar");
                    }
                }
                else
                {
                    await Mensaje("ATENCION", "Debe seleccionar un camarero válido", "Aceptar");
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error Aceptar Cambio Camareros", _Ex, "");
            }

            GridGeneral.IsEnabled = true;
            Block = false;
        }


        public async Task<bool> AsignarCambioCamarero(int _PW)
        {
            bool _Result = true;

            try
            {
                // Nullable result; only an explicit true counts, so null and false both give the
                // incorrect-password message.
                bool? _PasswordOk = false;
                //COMPROBAMOS CONEXION
                bool _Conexion = await TestearConexion_WIFI(true);
                if (!_Conexion)
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    // Leaving here needs no spinner reset because the spinner has not been started
                    // yet.
                    return false;
                }

                // Sets the spinner through the main thread so the UI change is made on the UI
                // thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargando.IsRunning = true;
                });

                // Reloads the configuration saved under Settings.CodigoMobile; this local shadows
                // the _Cfg_Tpv field, and the reloaded copy is what gets changed and saved.
                Cfg_Tpv _Cfg_Tpv = new Cfg_Tpv();
                _Cfg_Tpv = await _Cfg_Tpv.CargarConfiguracionBD(Settings.CodigoMobile);

                // Uses the row that was selected before the keypad was opened.
                Obj_Camarero _Camarero = (Obj_Camarero)lvCamareros.SelectedItem;
                //SI EL CAMARERO TIENE CLAVE ENTONCES COMPROBAMOS CONTRA ELLA
                if (_Camarero.ClaveAcceso != 0)
                {
                    _PasswordOk = _PW == _Camarero.ClaveAcceso;
                }
                else
                {
                    //COMPROBAMOS SI ES EL PASSWORD HT DEL LOCAL
                    BD_Camareros bD_Camareros = new BD_Camareros();
                    _PasswordOk = await bD_Camareros.PasswordHT(_Cfg_Tpv.CodigoLocal, _PW);
                }

                if (_PasswordOk == true)
                {
                    if (_Camarero.Codigo != 0)
                    {
                        // The operator code is set first because the name lookup below reads
                        // NumOperador.
                        _Cfg_Tpv.NumOperador = _Camarero.Codigo;
                        
                        //RECUPERA DATOS DE LA BD LOCAL
                        BD_Nota _Nota = new BD_Nota();
                        // Loads data with CargaCopiaPase, then sets the premises code before
                        // EmpleadoNombre looks up the name for the new operator code.
                        await _Nota.CargaCopiaPase();
                        _Nota.CodigoLocal = _Cfg_Tpv.CodigoLocal;
                        _Cfg_Tpv.NombreOperador = await _Nota.EmpleadoNombre(_Cfg_Tpv.NumOperador);

                        // Saved before the page is popped, so the stored configuration already
                        // holds the new waiter when the page closes.
                        await _Cfg_Tpv.GuardarConfiguracionBD(Settings.CodigoMobile, _Cfg_Tpv);
                        
                        await Navigation.PopModalAsync(true);
                        
                        // Raised only after a successful save and close; nothing in this page
                        // clears it.
                        Const_General.Camarero_Salir = true;
                    }
                    else
                    {
                        await Mensaje("ERROR", "Debe seleccionar un camarero válido", "Aceptar");
                    }

                }
                else
                {
                    await Mensaje("ATENCION", "El Pasword para cambiar de Camarero no es correcto", "Aceptar");
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Asignar Cambio Camarero ", _Ex, "");
                _Result = false;
            }


            // Runs after success, a wrong key or an exception; the only path that skips it is the
            // early no-connection return.
            Device.BeginInvokeOnMainThread(() =>
            {
                aiCargando.IsRunning = false;
            });

            return _Result;
        }

        /// <summary>
        /// Sets up the keypad for whole, non-negative numbers from 1 to 999999999 (this still fits
        /// in an int) with a default of 0. It tags the request as Plano_CambioCamarero and pushes
        /// it modally. It returns true even when pushing fails, after logging the error.
        /// </summary>
        public async Task<bool> PedirCambioCamarero(int _ClaveCamarero)
        {
            try
            {
                Obj_Cf_Calculadora _Calc = new Obj_Cf_Calculadora();
                if (_ClaveCamarero != 0)
                {
                    _Calc.Titulo1 = "Entre Clave del Camarero";
                }
                else
                {
                    _Calc.Titulo1 = "Entre Clave";
                }
                _Calc.MinNumero = 1;
                _Calc.MaxNumero = 999999999;
                _Calc.Decimales = 0;
                _Calc.Negativo = false;
                _Calc.PorDefecto = 0;

                CalculadoraPage _CalculadoraPage = new CalculadoraPage(_Calc)
                {
                    CamarerosPadre = this,
                    FuncionPadre = (int)Obj_FuncionPadre.Fun.Plano_CambioCamarero
                };
                await Navigation.PushModalAsync(_CalculadoraPage, true);
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error Pedir Cambio Camarero", _Ex, "");
            }
            return true;
        }


        /// <summary>
        /// Waits until the user closes the alert, then always returns true.
        /// </summary>
        private async Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
        {
            await DisplayAlert(_Titulo, _Mensaje, _Boton);
            return true;
        }

        /// <summary>
        /// Returns whatever ConectadoBD.TestearConexion reports; if the test throws, the error is
        /// logged and false is returned.
        /// </summary>
        private async Task<bool> TestearConexion_WIFI(bool _Reconectar)
        {
            bool _Result = false;
            try
            {
                ConectadoBD _ConectadoBD = new ConectadoBD();
                _Result = await _ConectadoBD.TestearConexion();
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error Testear Conexion WIFI ", _Ex, "");
            }

            return _Result;
        }

        #endregion

    }
}
