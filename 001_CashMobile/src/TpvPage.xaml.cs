/*
 * Builds the table-order screen from stored configuration, then sends the current note and leaves
 * the table. ConfiguracionInicial reads the option and function button sets, the global and TPV
 * settings and the waiter's permissions. It styles, shows or hides and wires every button, and
 * fills the group and extra lists. Sending begins in OnTap_BtnEnviar, which sets the shared Block
 * flag, shows progress and awaits OnBtnEnviar. OnBtnEnviar tests the connection and then calls
 * EnviarNota. Only when that returns true does the handler call SalirMesa, and it always clears
 * Block and re-enables the screen at the end.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CashMobile.BD;
using CashMobile.Config;
using CashMobile.Objetos;
using System.Runtime.CompilerServices;
using CashMobile.Clases;
using System.Data;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]


    public partial class TpvPage : ContentPage
    {
        /// <summary>
        /// Subscribes handlers and adds a new TapGestureRecognizer to each button on every call, so
        /// it must run once per page instance; a second call would make each tap run its handler
        /// twice.
        /// </summary>
        private void ConfiguracionInicial()
        {
            try
            {
                // Table number and diners come from Nota_Ca, so Nota_Ca must be set before this
                // method runs or the first line throws and the rest is skipped.
                lbMesa.Text = Nota_Ca.Mesa.ToString();
                lbComensales.Text = Nota_Ca.Personas.ToString();
                // A fresh option set is read here, and every option button below takes its colour,
                // text, width and visibility from it.
                OpcionesTpv = new BD_OpcionesTpv();
 
                #region "SlOpciones"

                // A height of zero or less leaves the layout's own height; only a positive
                // configured value overrides it.
                if (Cfg_Global.Opciones_Alto > 0) slOpciones.HeightRequest = Cfg_Global.Opciones_Alto;
                slOpciones.BackgroundColor = Cfg_Global.Opciones_ColorFondo;

                #endregion   
            


                #region "Opciones TPV"

                btnFunciones.Pressed += BtnFunciones_Pressed;

                frEnviar.BackgroundColor = OpcionesTpv.btnEnviar.ColorBtn;
                // A frame shows only when its option is both Visible and Activo; for example
                // Visible true with Activo false hides it.
                frEnviar.IsVisible = OpcionesTpv.btnEnviar.Visible && OpcionesTpv.btnEnviar.Activo;
                btnEnviar.BackgroundColor = OpcionesTpv.btnEnviar.ColorBtn;
                btnEnviar.TextColor = OpcionesTpv.btnEnviar.TextColorBtn;
                btnEnviar.Text = OpcionesTpv.btnEnviar.Descripcion;
                btnEnviar.FontSize = 16;
                // Width follows the same rule as the height above: 0 keeps the default width, 120
                // requests 120 units.
                if (OpcionesTpv.btnEnviar.Ancho > 0) btnEnviar.WidthRequest = OpcionesTpv.btnEnviar.Ancho;

                TapGestureRecognizer _GestorEnviar = new TapGestureRecognizer();
                _GestorEnviar.Tapped += OnTap_BtnEnviar;
                // Taps come through a gesture recognizer added to the button rather than a Clicked
                // handler, so OnTap_BtnEnviar receives the recognizer's Tapped event.
                btnEnviar.GestureRecognizers.Add(_GestorEnviar);

                frFactura.BackgroundColor = OpcionesTpv.btnEnviar.ColorBtn;
                frFactura.IsVisible = OpcionesTpv.btnFactura.Visible && OpcionesTpv.btnFactura.Activo;
                btnFactura.BackgroundColor = OpcionesTpv.btnFactura.ColorBtn;
                btnFactura.TextColor = OpcionesTpv.btnFactura.TextColorBtn;
                btnFactura.Text = OpcionesTpv.btnFactura.Descripcion;
                btnFactura.FontSize = 16;
                if (OpcionesTpv.btnFactura.Ancho > 0) btnFactura.WidthRequest = OpcionesTpv.btnFactura.Ancho;

                TapGestureRecognizer _GestorOnTap_btnFactura = new TapGestureRecognizer();
                _GestorOnTap_btnFactura.Tapped += OnTap_btnFactura;
                btnFactura.GestureRecognizers.Add(_GestorOnTap_btnFactura);


                frProforma.BackgroundColor = OpcionesTpv.btnEnviar.ColorBtn;
                frProforma.IsVisible = OpcionesTpv.btnProforma.Visible && OpcionesTpv.btnProforma.Activo;
                btnProforma.BackgroundColor = OpcionesTpv.btnProforma.ColorBtn;
                btnProforma.TextColor = OpcionesTpv.btnProforma.TextColorBtn;
                btnProforma.Text = OpcionesTpv.btnProforma.Descripcion;
                btnProforma.FontSize = 16;
                if (OpcionesTpv.btnProforma.Ancho > 0) btnProforma.WidthRequest = OpcionesTpv.btnProforma.Ancho;

                TapGestureRecognizer _GestorProforma = new TapGestureRecognizer();
                _GestorProforma.Tapped += OnTap_btnProforma;
                btnProforma.GestureRecognizers.Add(_GestorProforma);


                frAnular.BackgroundColor = OpcionesTpv.btnEnviar.ColorBtn;
                frAnular.IsVisible = OpcionesTpv.btnAnular.Visible && OpcionesTpv.btnAnular.Activo;
                btnAnular.BackgroundColor = OpcionesTpv.btnAnular.ColorBtn;
                btnAnular.TextColor = OpcionesTpv.btnAnular.TextColorBtn;
                btnAnular.Text = OpcionesTpv.btnAnular.Descripcion;
                btnAnular.FontSize = 16;
                if (OpcionesTpv.btnAnular.Ancho > 0) btnAnular.WidthRequest = OpcionesTpv.btnAnular.Ancho;

                TapGestureRecognizer _GestorAnular = new TapGestureRecognizer();
                _GestorAnular.Tapped += OnTap_BtnAnular;
                btnAnular.GestureRecognizers.Add(_GestorAnular);



                frDividir.BackgroundColor = OpcionesTpv.btnEnviar.ColorBtn;
                frDividir.IsVisible = OpcionesTpv.btnDividir.Visible && OpcionesTpv.btnDividir.Activo;
                btnDividir.BackgroundColor = OpcionesTpv.btnDividir.ColorBtn;
                btnDividir.TextColor = OpcionesTpv.btnDividir.TextColorBtn;
                btnDividir.Text = OpcionesTpv.btnDividir.Descripcion;
                btnDividir.FontSize = 16;
                if (OpcionesTpv.btnDividir.Ancho > 0) btnDividir.WidthRequest = OpcionesTpv.btnDividir.Ancho;


                frPromocion.BackgroundColor = OpcionesTpv.btnEnviar.ColorBtn;
                frPromocion.IsVisible = OpcionesTpv.btnPromocion.Visible && OpcionesTpv.btnPromocion.Activo;
                btnPromocion.BackgroundColor = OpcionesTpv.btnPromocion.ColorBtn;
                btnPromocion.TextColor = OpcionesTpv.btnPromocion.TextColorBtn;
                btnPromocion.Text = OpcionesTpv.btnPromocion.Descripcion;
                btnPromocion.FontSize = 16;
                if (OpcionesTpv.btnPromocion.Ancho > 0) btnPromocion.WidthRequest = OpcionesTpv.btnPromocion.Ancho;

                TapGestureRecognizer _GestorPromocion = new TapGestureRecognizer();
                _GestorPromocion.Tapped += OnTap_BtnPromocion;
                btnPromocion.GestureRecognizers.Add(_GestorPromocion);


                #endregion

                #region "Opciones Funciones"

                // Function buttons (delete, quantity, price and the rest) read their settings from
                // this second set, loaded after the option buttons are done.
                FuncionesTpv = new BD_FuncionesTpv();

                #region "SlFunciones"

                // Unlike the option bar, the function bar height is applied even when the
                // configured value is zero.
                slFunciones.HeightRequest = Cfg_Global.Funciones_Alto;
                slFunciones.BackgroundColor = Cfg_Global.Funciones_ColorFondo;

                #endregion


                #region "Borrar"

                btnBorrar.BackgroundColor = FuncionesTpv.btnBorrar.ColorBtn;
                // Delete and search are image buttons, so they take an Imagen source instead of a
                // text and text colour.
                btnBorrar.Source = FuncionesTpv.btnBorrar.Imagen;
                btnBorrar.IsVisible = FuncionesTpv.btnBorrar.Visible && FuncionesTpv.btnBorrar.Activo;
                if (FuncionesTpv.btnBorrar.Ancho > 0) btnBorrar.WidthRequest = FuncionesTpv.btnBorrar.Ancho;

                TapGestureRecognizer _GestorBtnBorrar = new TapGestureRecognizer();
                _GestorBtnBorrar.Tapped += OnTap_BtnBorrar;
                btnBorrar.GestureRecognizers.Add(_GestorBtnBorrar);
                #endregion



                #region "Cantidad"
                frCantidad.BackgroundColor = FuncionesTpv.btnCantidad.ColorBtn;
                frCantidad.IsVisible = FuncionesTpv.btnCantidad.Visible && FuncionesTpv.btnCantidad.Activo;
                btnCantidad.BackgroundColor = FuncionesTpv.btnCantidad.ColorBtn;
                btnCantidad.Text = FuncionesTpv.btnCantidad.Descripcion;
                btnCantidad.TextColor = FuncionesTpv.btnCantidad.TextColorBtn;
                btnCantidad.FontSize = 12;
                if (FuncionesTpv.btnCantidad.Ancho > 0) btnCantidad.WidthRequest = FuncionesTpv.btnCantidad.Ancho;

                TapGestureRecognizer _GestorBtnCantidad = new TapGestureRecognizer();
                _GestorBtnCantidad.Tapped += OnTap_BtnCantidad;
                btnCantidad.GestureRecognizers.Add(_GestorBtnCantidad);
                #endregion



                #region "Precio"
                frPrecio.BackgroundColor = FuncionesTpv.btnPrecio.ColorBtn;
                frPrecio.IsVisible = FuncionesTpv.btnPrecio.Visible && FuncionesTpv.btnPrecio.Activo;
                btnPrecio.BackgroundColor = FuncionesTpv.btnPrecio.ColorBtn;
                btnPrecio.Text = FuncionesTpv.btnPrecio.Descripcion;
                btnPrecio.TextColor = FuncionesTpv.btnPrecio.TextColorBtn;
                btnPrecio.FontSize = 12;
                if (FuncionesTpv.btnPrecio.Ancho > 0) btnPrecio.WidthRequest = FuncionesTpv.btnPrecio.Ancho;

                TapGestureRecognizer _GestorBtnPrecio = new TapGestureRecognizer();
                _GestorBtnPrecio.Tapped += OnTap_BtnPrecio;
                btnPrecio.GestureRecognizers.Add(_GestorBtnPrecio);
                #endregion


                #region "Tarifa"

                frTarifa.BackgroundColor = FuncionesTpv.btnTarifa.ColorBtn;
                frTarifa.IsVisible = FuncionesTpv.btnTarifa.Visible && FuncionesTpv.btnTarifa.Activo;
                btnTarifa.BackgroundColor = FuncionesTpv.btnTarifa.ColorBtn;
                btnTarifa.Text = FuncionesTpv.btnTarifa.Descripcion;
                btnTarifa.TextColor = FuncionesTpv.btnTarifa.TextColorBtn;
                btnTarifa.FontSize = 12;
                if (FuncionesTpv.btnTarifa.Ancho > 0) btnTarifa.WidthRequest = FuncionesTpv.btnTarifa.Ancho;

                TapGestureRecognizer _GestorBtnTarifa = new TapGestureRecognizer();
                _GestorBtnTarifa.Tapped += OnTap_BtnTarifa;
                btnTarifa.GestureRecognizers.Add(_GestorBtnTarifa);

                #endregion

                #region "Invitar"
                frInvitar.BackgroundColor = FuncionesTpv.btnInvitar.ColorBtn;
                frInvitar.IsVisible = FuncionesTpv.btnInvitar.Visible && FuncionesTpv.btnInvitar.Activo;
                btnInvitar.BackgroundColor = FuncionesTpv.btnInvitar.ColorBtn;
                btnInvitar.Text = FuncionesTpv.btnInvitar.Descripcion;
                btnInvitar.TextColor = FuncionesTpv.btnInvitar.TextColorBtn;
                btnInvitar.FontSize = 12;
                if (FuncionesTpv.btnInvitar.Ancho > 0) btnInvitar.WidthRequest = FuncionesTpv.btnInvitar.Ancho;

                TapGestureRecognizer _GestorBtnInvitar = new TapGestureRecognizer();
                _GestorBtnInvitar.Tapped += OnTap_BtnInvitar;
                btnInvitar.GestureRecognizers.Add(_GestorBtnInvitar);


                #endregion


                #region "Prioridad"

                frPrioridad.BackgroundColor = FuncionesTpv.btnPrioridad.ColorBtn;
                frPrioridad.IsVisible = FuncionesTpv.btnPrioridad.Visible && FuncionesTpv.btnPrioridad.Activo;
                btnPrioridad.BackgroundColor = FuncionesTpv.btnPrioridad.ColorBtn;
                btnPrioridad.Text = FuncionesTpv.btnPrioridad.Descripcion;
                btnPrioridad.TextColor = FuncionesTpv.btnPrioridad.TextColorBtn;
                btnPrioridad.FontSize = 12;
                if (FuncionesTpv.btnPrioridad.Ancho > 0) btnPrioridad.WidthRequest = FuncionesTpv.btnPrioridad.Ancho;

                TapGestureRecognizer _GestorBtnPrioridad = new TapGestureRecognizer();
                _GestorBtnPrioridad.Tapped += OnTap_BtnPrioridad;
                btnPrioridad.GestureRecognizers.Add(_GestorBtnPrioridad);

                #endregion

                #region "Menu"

                frMenu.BackgroundColor = FuncionesTpv.btnMenu.ColorBtn;
                frMenu.IsVisible = FuncionesTpv.btnMenu.Visible && FuncionesTpv.btnMenu.Activo;
                btnMenu.BackgroundColor = FuncionesTpv.btnMenu.ColorBtn;
                btnMenu.Text = FuncionesTpv.btnMenu.Descripcion;
                btnMenu.TextColor = FuncionesTpv.btnMenu.TextColorBtn;
                btnMenu.FontSize = 12;
                if (FuncionesTpv.btnMenu.Ancho > 0) btnMenu.WidthRequest = FuncionesTpv.btnMenu.Ancho;

                TapGestureRecognizer _GestorBtnMenu = new TapGestureRecognizer();
                _GestorBtnMenu.Tapped += OnTap_BtnMenu;
                btnMenu.GestureRecognizers.Add(_GestorBtnMenu);

                #endregion

                #region "Texto"

                frTexto.BackgroundColor = FuncionesTpv.btnTexto.ColorBtn;
                frTexto.IsVisible = FuncionesTpv.btnTexto.Visible && FuncionesTpv.btnTexto.Activo;
                btnTexto.BackgroundColor = FuncionesTpv.btnTexto.ColorBtn;
                btnTexto.Text = FuncionesTpv.btnTexto.Descripcion;
                btnTexto.TextColor = FuncionesTpv.btnTexto.TextColorBtn;
                btnTexto.FontSize = 12;
                if (FuncionesTpv.btnTexto.Ancho > 0) btnTexto.WidthRequest = FuncionesTpv.btnTexto.Ancho;

                TapGestureRecognizer _GestorBtnTexto = new TapGestureRecognizer();
                _GestorBtnTexto.Tapped += OnTap_BtnTexto;
                btnTexto.GestureRecognizers.Add(_GestorBtnTexto);
                #endregion

                #region "Lupa"


                btnLupa.BackgroundColor = FuncionesTpv.btnLupa.ColorBtn;
                btnLupa.Source = FuncionesTpv.btnLupa.Imagen;
                btnLupa.IsVisible = FuncionesTpv.btnLupa.Visible && FuncionesTpv.btnLupa.Activo;
                if (FuncionesTpv.btnLupa.Ancho > 0) btnLupa.WidthRequest = FuncionesTpv.btnLupa.Ancho;

                TapGestureRecognizer _GestorBtnLupa = new TapGestureRecognizer();
                _GestorBtnLupa.Tapped += OnTap_BtnLupa;
                btnLupa.GestureRecognizers.Add(_GestorBtnLupa);
                #endregion


                #endregion

                #region "Nota"

                // The note list is bound to LisNota; OnBtnEnviar later checks the count of this
                // same list to decide whether anything needs sending.
                lvNota.ItemsSource = LisNota;

                #endregion

                #region "Grupos Extras"

                #region "btnGrupoExtra"

                btnGrupoExtra.BackgroundColor = Cfg_Global.ExtraCa_ColorFondo;
                btnGrupoExtra.TextColor = Cfg_Global.ExtraCa_ColorLetra;
                btnGrupoExtra.CornerRadius = 8;

                // Extras are reached through btnGrupoExtra.Pressed, unlike the tap recognizers
                // used on the option and function buttons.
                btnGrupoExtra.Pressed += BtnGrupoExtra_Pressed;

                #endregion

                #region "CvGrupCa"

                // Captured once so both the group and the extra filters judge date windows against
                // the same instant; the lists are not refiltered while the page stays open.
                DateTime _Ahora = DateTime.Now;
                // Activo 1 always shows; Activo 2 shows only between DeFecha and HaFecha
                // inclusive; any other value hides the group. Example: Activo 2 with a 10:00–12:00
                // window is shown at 11:00 and hidden at 13:00. The result is sorted by Grupo.
                cvGrupCa.ItemsSource = GrupCa.Lis_GrupCa.Where(_Grupo => _Grupo.Activo == 1 || (_Grupo.Activo == 2 && _Ahora >= _Grupo.DeFecha && _Ahora <= _Grupo.HaFecha)).OrderBy(_Grupo => _Grupo.Grupo);
                cvGrupCa.SelectionMode = SelectionMode.Single;
                cvGrupCa.SelectionChanged += CvGrupCa_SelectionChanged;


                #endregion

                #region "CvExtraCa"

                // Extras use the same Activo and date-window rule as the groups, sorted by their
                // Grupo value.
                cvExtraCa.ItemsSource = ExtraCa.Lis_ExtraCa.Where(_Extra => _Extra.Activo == 1 || (_Extra.Activo == 2 && _Ahora >= _Extra.DeFecha && _Ahora <= _Extra.HaFecha)).OrderBy(_Extra => _Extra.Grupo);
                cvExtraCa.SelectionMode = SelectionMode.Single;
                cvExtraCa.SelectionChanged += CvExtraCa_SelectionChanged;

                #endregion

                #region "BtnAmpliarGrupCa/btnReducirGrupCa"

                btnAmpliarGrupCa.Pressed += BtnAmpliarGrupCa_Pressed;
                btnReducirGrupCa.Pressed += BtnReducirGrupCa_Pressed;

                // The group panel starts in its expanded state, so only the reduce button is
                // offered at first.
                btnAmpliarGrupCa.IsVisible = false;
                btnReducirGrupCa.IsVisible = true;

                #endregion

                #region "CvCajas"

                cvGrupCuCajasLayout.Span = 1;

                cvGrupCu_Cajas.BackgroundColor = Cfg_Global.Main_ColorFondo;
                cvGrupCu_Cajas.SelectionMode = SelectionMode.Single;
                cvGrupCu_Cajas.SelectionChanged += CvGrupCu_SelectionChanged;

                // The final column count for the group boxes comes from the TPV settings; the Span
                // of 1 set above is replaced before the view is shown.
                cvGrupCuCajasLayout.Span = _Cfg_Tpv.GrupCu_ColumnasCuadro;

                // Selects the first of the filtered, ordered items shown in cvGrupCa, or nothing
                // when no group is shown.
                cvGrupCa.SelectedItem = cvGrupCa.ItemsSource.Cast<object>().FirstOrDefault();
                // The three box views are shown only when GrupCu_TipoLista is false; when it is
                // true they are hidden.
                cvGrupCu_Cajas.IsVisible = !_Cfg_Tpv.GrupCu_TipoLista;
                cvExtraCu_Cajas.IsVisible = !_Cfg_Tpv.GrupCu_TipoLista;
                cvComboCu_Cajas.IsVisible = !_Cfg_Tpv.GrupCu_TipoLista;

                cvExtraCuCajasLayout.Span = 1;

                cvExtraCu_Cajas.BackgroundColor = Cfg_Global.Main_ColorFondo;
                cvExtraCu_Cajas.SelectionMode = SelectionMode.Single;
                cvExtraCu_Cajas.SelectionChanged += CvExtraCu_SelectionChanged;

                cvExtraCuCajasLayout.Span = _Cfg_Tpv.GrupCu_ColumnasCuadro;


                cvComboCuCajasLayout.Span = 1;

                cvComboCu_Cajas.BackgroundColor = Cfg_Global.Main_ColorFondo;
                cvComboCu_Cajas.SelectionMode = SelectionMode.Single;
                cvComboCu_Cajas.SelectionChanged += CvComboCu_SelectionChanged;

                cvComboCuCajasLayout.Span = _Cfg_Tpv.GrupCu_ColumnasCuadro;


                #endregion

                #region "cvls"

                btnCodBarras.BackgroundColor = Cfg_Global.ColorGrisFlojo;

                btnCodBarras.IsVisible = _Cfg_Tpv.CodigoBarras;

                // With barcodes off, the first row of the groups/extras grid is collapsed to
                // height 0 so the hidden button takes no space; with them on it gets 50.
                if (_Cfg_Tpv.CodigoBarras) GridGruposExtras.RowDefinitions[0].Height = 50;
                else GridGruposExtras.RowDefinitions[0].Height = 0;

                btnCodBarras.Pressed += BtnCodBarras_Pressed;
                #endregion


                #endregion

                // These assignments run after the option-based ones above and replace them, so
                // waiter permissions and TPV settings decide the final visibility. Invoice and
                // pro-forma each need both the TPV setting and the waiter permission.
                frFactura.IsVisible = _Cfg_Tpv.PermitirFactura && Camarero.Ticket;
                frProforma.IsVisible = _Cfg_Tpv.PermitirProforma && Camarero.PreTicket;
                frDividir.IsVisible = Camarero.DividirMesa;
                frTarifa.IsVisible = Camarero.Tarifa;
                frPrecio.IsVisible = Camarero.Precio;
                frInvitar.IsVisible = Camarero.Invita;
                frPrioridad.IsVisible = Camarero.Prioridad;
                frMenu.IsVisible = Camarero.Menu;
                frPromocion.IsVisible = Camarero.Promocion;
                frTexto.IsVisible = Camarero.Descripcion;

                // Split, promotion and tariff frames end up hidden whatever the lines above set,
                // because these assignments come last.
                frDividir.IsVisible = false;
                frPromocion.IsVisible = false;
                frTarifa.IsVisible = false;

                // Same as the group selection: the first of the extras shown in cvExtraCa, or
                // nothing when none is shown.
                cvExtraCa.SelectedItem = cvExtraCa.ItemsSource.Cast<object>().FirstOrDefault();
                // Both values are stored in fields before VerGruposExtras is called, so the
                // display starts in group mode with zero extras, and later handlers read the same
                // fields.
                MostraGrupo = "GRUPO";
                CanExtras = 0;
                VerGruposExtras(MostraGrupo, CanExtras);
            }
            catch (Exception ex) { new GestorErrores(FormError + "Error en configuracion inicial", ex, ""); }
        }

        /// <summary>
        /// Returns true after popping this page without animation, or false if PopAsync throws; the
        /// error is reported through GestorErrores instead of propagating.
        /// </summary>
        private async Task<bool> CerrarPantalla()
        {
            bool _Result = true;
            try
            {
                await Navigation.PopAsync(false);

            }
            catch (Exception err)
            {
                new GestorErrores(FormError + "Error PopAsync TpvPage enviar " , err, "");
                _Result = false;
            }
            return _Result;     
        }
        public void RegistrarLog(string _Texto)
        {
        }

        #region "Eventos Enviar Nota"
        /// <summary>
        /// async void because it is an event handler: exceptions that escape both try blocks are
        /// not seen by any caller, so each stage reports its own errors.
        /// </summary>
        private async void OnTap_BtnEnviar(object sender, System.EventArgs e)
        {
            // Block is shared page state. A second tap while a send is running returns at once, so
            // the note is not sent twice.
            if (Block) return;            //Si hay proceso funcionando ignoramos


            // The send button and the main layout are disabled before any await, so no other
            // control can change the note while it is being sent.
            btnEnviar.IsEnabled = false;
            slMain.IsEnabled = false;
            Block= true;

            bool _Salir = false;

            try
            {
                //INICIALIZAMOS LA BARRA DE PROGRESO Y LA ANIMACION DE CARGANDO
                await CashMobile.Clases.utils.Pulsacion(frEnviar, btnEnviar);

                // Progress and the loading indicator are updated on the UI thread; the bar starts
                // at 5% and is shown only after the press feedback has been awaited.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ProgressBarEnvio.Progress = .05;
                    lbProgresBarEnvio.Text = "5%";
                    ProgressBarEnvio.IsVisible = true;
                    lbProgresBarEnvio.IsVisible = true;
                    aiCargando.IsRunning = true;
                });

                //INICIALIZAMOS EL PROCESO EN SEGUNDO PLANO
                _Salir = await OnBtnEnviar();
            }
            catch (Exception err)
            {
                new GestorErrores(FormError + "Error al evento btn Enviar ", err, "");
            }

            //AL ACABAR EL PROCESO DE ENVIAR (EN SEGUNDO PLANO), Y SI EL RESULTADO ES TRUE, SALIMOS HACIA EL FORMULARIO ANTERIOR
            try
            {
                // Only a true result leaves the table: the bar moves to 90% and SalirMesa runs. A
                // false result (no connection, send failure or exception) keeps the user on this
                // screen with the note intact.
                if (_Salir)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ProgressBarEnvio.Progress = .9;
                        lbProgresBarEnvio.Text = "90%";
                    });

                    _Salir = await SalirMesa();
                }

                // This block runs whether or not the send succeeded or the first try threw, so the
                // indicator is hidden and Block is cleared for the next tap.
                Device.BeginInvokeOnMainThread(() =>
                {
                    aiCargando.IsRunning = false;
                    ProgressBarEnvio.IsVisible = false;
                    lbProgresBarEnvio.IsVisible = false;
                });

                // Block is cleared before the controls are re-enabled; this pairs with the guard
                // at the top of the handler.
                Block = false;
                btnEnviar.IsEnabled = true;
                slMain.IsEnabled = true;

                
            }
            catch (Exception err)
            {
                new GestorErrores(FormError + "Error IsEnabled Enviar", err, "");
            }
        }

        /// <summary>
        /// Returns true when the note is sent or there is nothing to send, and false when the link
        /// test fails or an exception occurs, so the caller stays at the table.
        /// </summary>
        private async Task<bool> OnBtnEnviar()
        {

            // Starts as true so that a note with nothing to send counts as success and the caller
            // leaves the table.
            bool _Result = true;

            try
            {
                //PRIMERO TESTEAMOS COMUNICACION CON EL WIFI (SOLO PARA ENVIAR LA NOTA)
                if (await TestearConexion_WIFI(true) == false)
                {
                    // The connection is tested before anything else, with true passed for sending
                    // the note. When the test fails the user is told, false is returned and
                    // nothing is sent. On success the bar moves to 10%.
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }
                else Device.BeginInvokeOnMainThread(() => { ProgressBarEnvio.Progress = .1; lbProgresBarEnvio.Text ="10%"; ; });

                //SI LA LISTA DE LA NOTA YA ESTA VACIA, NOS VAMOS AL MENU ANTERIOR
                if (LisNota.Count <= 0)
                {
                    // An empty LisNota means there is nothing new to send, so true is returned
                    // without calling EnviarNota and the caller goes straight to SalirMesa.
                    return true;
                }
            
                //SEGUNDO TENEMOS QUE ENVIAR TO LO NUEVO QUE PUEDA HABER EN LA NOTA QUE TRAEMOS DE MAS2
                _Result = await EnviarNota();
            }
            catch (Exception err)
            {
                new GestorErrores(FormError + "Error al Enviar Nota", err, "");
                // Any exception from the test or from EnviarNota becomes false, so the caller
                // neither leaves the table nor loses the note.
                _Result = false;
            }

            // Holds EnviarNota's result, or false after an exception, and the handler uses it to
            // decide whether SalirMesa runs.
            return _Result;
        }

        #endregion



    }


}
