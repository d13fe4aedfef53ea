/*
 * Shows a table's bill in an enlarged list. The list holds the history lines loaded from the
 * database, grouped under priority headers, then a separator line, then the lines the caller had
 * on screen, with a running total and the table's opening and last-order times. The constructor
 * only copies the screen lines and styles the controls; the list and header fields are filled only
 * when the caller calls CargarIni. The kitchen-message and modify-bill buttons each check the
 * server connection and that the table is occupied, then push a modal child page. When a child
 * page returns, OnAppearing closes this page as well if that child raised its global exit flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CashMobile.BD;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Constantes;
using CashMobile.Objetos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ZoomPage : ContentPage
    {
        /// <summary>
        /// Prefix put in front of every message this page passes to GestorErrores, so logged errors
        /// name the page.
        /// </summary>
        private String FormError = "(Zoom) ";
        /// <summary>
        /// Set while the kitchen-message or modify-bill handler is running; all three tap handlers
        /// return at once while it is true, so taps cannot overlap.
        /// </summary>
        private bool Block;
        public Obj_Nota_Ca Nota_Ca;
        public Cfg_Tpv _Cfg_Tpv;
        public Obj_Mesa Mesa;
        public Obj_Camarero Camarero;

        /// <summary>
        /// Replaced in CargarIni by the list that BD_HistoNota loads; it is only read when the zoom
        /// list is rebuilt.
        /// </summary>
        public List<Obj_Nota> LisNotaBD = new List<Obj_Nota>();            // Nota en BD del histórico

        /// <summary>
        /// The list actually bound to lvNota. It is a plain List, so the ListView does not see
        /// changes to it; CargarIni clears ItemsSource and assigns it again after rebuilding it.
        /// </summary>
        public List<Obj_Nota> LisZoom = new List<Obj_Nota>();
        /// <summary>
        /// Lines the caller had on screen, copied into a collection owned by this page; they are
        /// shown after the separator and are not reloaded from the database.
        /// </summary>
        public ObservableCollection<Obj_Nota> LisNota = new ObservableCollection<Obj_Nota>();


        /// <summary>
        /// Only copies the arguments and sets up the controls. No database access happens here, so
        /// the list stays empty until CargarIni runs.
        /// </summary>
        public ZoomPage(Obj_Nota_Ca _Nota_Ca, 
                        ObservableCollection<Obj_Nota> _LisNota,
                        Cfg_Tpv _Cfg_Tpv_Tmp,
                        Obj_Mesa _Mesa,
                        Obj_Camarero _Camarero)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

            Nota_Ca = _Nota_Ca;
            _Cfg_Tpv = _Cfg_Tpv_Tmp;
            Mesa = _Mesa;
            Camarero = _Camarero;
            // These are cleared here so that a flag set by an earlier modify-bill or kitchen
            // message session does not close this page as soon as it appears.
            Const_General.ModificarNota_Salir = false;
            Const_General.MensaCoc_Salir = false;

            // cargamos la nota que esta en pantalla
            if (_LisNota.Count > 0)
                foreach (var _Nota in _LisNota)
                    LisNota.Add(_Nota);

            // Memo
            lvNota.HasUnevenRows = true;
            lvNota.RowHeight = Cfg_Global.Nota_AltoFila;
            lvNota.SeparatorVisibility = SeparatorVisibility.None;
            lvNota.BackgroundColor = Cfg_Global.Nota_ColorFondo;
            // Each row uses CeldasZoom, and rows are of two kinds: real bill lines, and separator
            // objects whose only set field is TmpZoomSeparador.
            lvNota.ItemTemplate = new DataTemplate(typeof(Celdas.CeldasZoom));
            // This replaces the background assigned two lines above, so the list is shown on
            // white.
            lvNota.BackgroundColor = Cfg_Global.ColorBlanco;


            // GridMain
            GridMain.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            //Opciones
            slOpciones.BackgroundColor = Config.Cfg_Global.ColorGrisFlojo;
            // SALIR
            frSalir.BackgroundColor = Config.Cfg_Global.ColorNaranja;
            frSalir.IsVisible = true;
            btnSalir.BackgroundColor = Config.Cfg_Global.ColorNaranja;
            btnSalir.TextColor = Config.Cfg_Global.ColorGrisFlojo;
            btnSalir.Text = "Salir";
            btnSalir.FontSize = 16;
            btnSalir.Margin = 10;
            // The handler is attached through a tap gesture on the button, so it is the Tapped
            // event, not a Clicked event, that closes the page.
            var TapFrSalir = new TapGestureRecognizer();
            TapFrSalir.Tapped += OnTap_BtnSalir;
            btnSalir.GestureRecognizers.Add(TapFrSalir);

            // MENSAJE COCINA
            frMensaCoc.BackgroundColor = Config.Cfg_Global.ColorNaranja;
            frMensaCoc.IsVisible = true;
            btnMensaCoc.BackgroundColor = Config.Cfg_Global.ColorNaranja;
            btnMensaCoc.TextColor = Config.Cfg_Global.ColorGrisFlojo;
            btnMensaCoc.Text = "Mensaje Cocina";
            btnMensaCoc.FontSize = 16;
            var TapMensaCoc = new TapGestureRecognizer();
            TapMensaCoc.Tapped += OnTap_BtnMensaCoc;
            btnMensaCoc.GestureRecognizers.Add(TapMensaCoc);

            // MODIFICAR NOTA
            frModificarNota.BackgroundColor = Config.Cfg_Global.ColorNaranja;
            frModificarNota.IsVisible = true;
            btnModificarNota.BackgroundColor = Config.Cfg_Global.ColorNaranja;
            btnModificarNota.TextColor = Config.Cfg_Global.ColorGrisFlojo;
            btnModificarNota.Text = "Modificar Nota";
            btnModificarNota.FontSize = 16;
            var TapModificarNota = new TapGestureRecognizer();
            TapModificarNota.Tapped += OnTap_BtnModificarNota;
            btnModificarNota.GestureRecognizers.Add(TapModificarNota);

            // DATOS DE LA NOTA
            //DatosTitulo
            var lbStilo = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.TextColorProperty, Value = Cfg_Global.ColorGrisFlojo},
                    new Setter {Property = Label.FontSizeProperty, Value = 16}
                }
            };

            // Same as lbStilo but left-aligned. Value fields use it while captions are
            // right-aligned, so each caption lines up against its value. The target type is Label,
            // so the ed* controls must be Labels.
            var edStilo = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.TextColorProperty, Value = Cfg_Global.ColorGrisFlojo},
                    new Setter {Property = Label.FontSizeProperty, Value = 16}
                }
            };
            lbMesa.Style = lbStilo;
            lbApertura.Style = lbStilo;
            lbUltimMen.Style = lbStilo;
            lbUltimPed.Style = lbStilo;
            lbTotal.Style = lbStilo;

            edMesa.Style = edStilo;
            edApertura.Style = edStilo;
            edUltimMen.Style = edStilo;
            edUltimPed.Style = edStilo;
            edTotal.Style = edStilo;

            // Set after the Style is applied; local values take precedence over style setters, so
            // only the total row is larger and bold.
            lbTotal.FontSize = 18;
            lbTotal.FontAttributes = FontAttributes.Bold;
            edTotal.FontSize = 18;
            edTotal.FontAttributes = FontAttributes.Bold;
        }
        /// <summary>
        /// Runs again when a modal child page is popped. If that child set its exit flag, this page
        /// pops itself without animation, so the user goes straight back past the zoom. The flags
        /// are not reset here; the constructor of the next ZoomPage resets them.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                if (Const_General.MensaCoc_Salir)
                    await Navigation.PopModalAsync(false);

                if (Const_General.ModificarNota_Salir)
                    await Navigation.PopModalAsync(false);
            }
                catch (Exception e)
                { new GestorErrores(FormError + "Error on appearing", e, "");}
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so the page can only be closed with
        /// the Salir button or a child page's exit flag.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        // -------------------------------------------------------------
        private async void OnTap_BtnSalir(object sender, EventArgs e)
        {
            // Salir checks Block but does not set it, so it cannot start while another handler is
            // running. Disabling GridMain is what stops repeated taps during the press animation.
            if (Block) return;
            GridMain.IsEnabled = false;


            try
            {
                await utils.Pulsacion(frSalir, btnSalir);

                // Cierro el Formulario
                await Navigation.PopModalAsync();

            }
            catch (Exception x)
            { new GestorErrores(FormError + "Error al Salir", x, ""); }

            // Reached after the pop as well, when the page is no longer on screen, and also after
            // a logged error, so the grid is never left disabled.
            GridMain.IsEnabled = true;
        }

        private async void OnTap_BtnMensaCoc(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridMain.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frMensaCoc, btnMensaCoc);
                // Compruebo Conexión
                if (!await TestearConexion_WIFI(true))
                {
                    // The shared reset lines at the end of the method are skipped by the return,
                    // so every early exit must clear Block and re-enable GridMain itself.
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    Block = false;
                    GridMain.IsEnabled = true;
                    return;
                }

                // Compruebo que esta ocupada
                BD_Nota_Ca _BD_Nota_Ca = new BD_Nota_Ca();
                // A result of 0 from MesaOcupada is treated as "table not occupied", and no page
                // is opened.
                if (await _BD_Nota_Ca.MesaOcupada(Nota_Ca.Mesa, 1, Nota_Ca.CodigoLocal) == 0)
                {
                    await Mensaje("Atencion", "La mesa debe estar ocupada para enviar mensajes a cocina", "Aceptar");
                    Block = false;
                    GridMain.IsEnabled = true;
                    return;
                }

                //Abrimos los mensajes a cocina
                MensaCocPage _MensaCocPage = new MensaCocPage(Nota_Ca);
                // Awaited before the push, so the message page is already loaded when it becomes
                // visible.
                await _MensaCocPage.ConfigIni();
                await Navigation.PushModalAsync(_MensaCocPage);

            }
            catch (Exception x)
                { new GestorErrores(FormError + "Error al mostrar Mensajes a Cocina", x, ""); }


            GridMain.IsEnabled = true;
            Block = false;
        }

         private async void OnTap_BtnModificarNota(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridMain.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frModificarNota, btnModificarNota);
                // Compruebo Conexión
                if (!await TestearConexion_WIFI(true))
                {
                    // As in the kitchen-message handler, this early exit restores Block and
                    // GridMain itself because the final reset lines are skipped.
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    Block = false;
                    GridMain.IsEnabled = true;
                    return;
                }

                // Compruebo que esta ocupada
                BD_Nota_Ca _BD_Nota_Ca = new BD_Nota_Ca();
                if (await _BD_Nota_Ca.MesaOcupada(Nota_Ca.Mesa, 1, Nota_Ca.CodigoLocal) == 0)
                {
                    await Mensaje("Atencion", "La mesa debe estar ocupada para modificarla", "Aceptar");
                    Block = false;
                    GridMain.IsEnabled = true;
                    return;
                }

                //Abrimos la nota del cliente
                ModificarNotaPage _ModificarNota = new ModificarNotaPage(_Cfg_Tpv, Mesa, Nota_Ca, Camarero);
                // CargarIni is awaited before the push, so the modify page opens with its data
                // already loaded.
                await _ModificarNota.CargarIni();
                await Navigation.PushModalAsync(_ModificarNota);

            }
            catch (Exception x)
                { new GestorErrores(FormError + "Error al cargar Modificar Nota", x, ""); }

            GridMain.IsEnabled = true;
            Block = false;
        }



        /// <summary>
        /// The steps run in this order: show or hide buttons by the waiter's permissions, detach
        /// the list, load the history, rebuild LisZoom, bind it again, then fill the header fields.
        /// The method returns true even after a logged error, so the result does not signal
        /// success.
        /// </summary>
        public async Task<bool> CargarIni()
        {
            try
            {
                // These values replace the IsVisible = true set in the constructor; the waiter's
                // MensajesCocina and ModificarNota permissions decide which buttons appear.
                frMensaCoc.IsVisible = Camarero.MensajesCocina;
                btnMensaCoc.IsVisible = Camarero.MensajesCocina;
                frModificarNota.IsVisible = Camarero.ModificarNota;
                btnModificarNota.IsVisible = Camarero.ModificarNota;

                // The list is detached before LisZoom is rebuilt, so that assigning it again below
                // makes the ListView read the new contents.
                lvNota.ItemsSource = null;

                LisNotaBD = null;
                BD_HistoNota _BD_HistoNota = new BD_HistoNota();
                await _BD_HistoNota.CargarHisto(Nota_Ca.CodigoLocal, Nota_Ca.Mesa, true);
                LisNotaBD = _BD_HistoNota.LisNota;

                CargarNota_String();
                lvNota.ItemsSource = LisZoom;
                // CargaTotales is async void and is not awaited. CargarIni can return before the
                // opening and last-order fields are filled, and errors there are logged inside
                // CargaTotales.
                CargaTotales();
            }
            catch (Exception x)
                { new GestorErrores(FormError + "Error al Cargar Incial", x, ""); }
            return true;
        }

        // Carga la nota en la lista del zoom
        private void CargarNota_String()
        {
            LisZoom.Clear();
            Double TotalNota = 0;

            try
            {
                // NOTA DE LA BBDD
                Int32 Prioridad = 0;
                foreach (Obj_Nota _Linea in LisNotaBD)
                {
                    // Pintamos la cabecera de la prioridad
                    if (Prioridad != _Linea.Prioridad)
                    {
                        Obj_Nota _NotaSep = new Obj_Nota();
                        _NotaSep.TmpZoomSeparador = "--- ORDEN " + _Linea.Prioridad.ToString() + " ---";
                        LisZoom.Add(_NotaSep);
                        Prioridad = _Linea.Prioridad;
                    }
                    // Pintamos la linea
                    LisZoom.Add(_Linea);
                    TotalNota = TotalNota + _Linea.ImporteBruto;
                }

                // Separador de las lineas de la Nota
                Obj_Nota _NotaSep1 = new Obj_Nota();
                // Always added, even when both lists are empty, so the list shows at least this
                // row.
                _NotaSep1.TmpZoomSeparador = "----------------------------- ";
                LisZoom.Add(_NotaSep1);
                

                //Pintamos las lineas que hay en la Nota
                foreach (Obj_Nota _Linea in LisNota)
                {
                    LisZoom.Add(_Linea);
                    TotalNota = TotalNota + _Linea.ImporteBruto;
                }
            }
            catch (Exception x)
            { new GestorErrores(FormError + "Error al Cargar Nota en Zoom", x, ""); }

            // Runs even after a logged error, so the total then shows whatever amount was summed
            // before the failure. The amount is formatted to Const_General.DecimalesMoneda
            // decimals.
            edTotal.Text = utils.FormateaSTR(TotalNota.ToString(), Const_General.DecimalesMoneda);
        }


        public async void CargaTotales()
        {
            try
            {
                // The table number is set before the database call, so it is shown even if loading
                // the totals fails.
                edMesa.Text = Nota_Ca.Mesa.ToString();
                BD_NotaTotales _NotaTotales = new BD_NotaTotales();
                await _NotaTotales.CargaTotales(Nota_Ca.CodigoLocal, Nota_Ca.Mesa);

                // ToShortTimeString formats the times using the current culture's short time
                // pattern.
                edApertura.Text = _NotaTotales.Totales.HoraApertura.ToShortTimeString() + "  " + _NotaTotales.Totales.EmpladoApertura;
                edUltimPed.Text = _NotaTotales.Totales.HoraUltimoPedido.ToShortTimeString();
                edUltimMen.Text = _NotaTotales.Totales.HoraUltimoMensaje.ToShortTimeString() + " " + _NotaTotales.Totales.UltimoMensaje;
            }
            catch (Exception x)
            { new GestorErrores(FormError + "Error al cargar Totales nota", x, ""); }
        }
        

        // -------------------------------------------------------------
        private async Task<Boolean> TestearConexion_WIFI(Boolean _Reconectar)
        {
            // Starts as false, so an exception during the test is reported to the caller as "no
            // connection".
            Boolean _Result = false;
            try
            {
                ConectadoBD _ConectadoBD = new ConectadoBD();
                _Result = await _ConectadoBD.TestearConexion();
            }
            catch (Exception x)
            { new GestorErrores(FormError + "Error Testear Conexion WIFI ", x, ""); }
            return _Result;
        }

        /// <summary>
        /// Awaiting DisplayAlert makes callers wait until the user dismisses the alert. The result
        /// is always true.
        /// </summary>
        private async Task<Boolean> Mensaje(String _Titulo, String _Mensaje, String _Boton)
        {
            // Mensaje de Error
            await DisplayAlert(_Titulo, _Mensaje, _Boton);
            return true;
        }
    }
}
