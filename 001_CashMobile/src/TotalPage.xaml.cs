/*
 * Shows the bill for one table, collects payment lines and invoices it. The constructor only
 * styles the controls. The first OnAppearing loads the total and the payment forms through
 * CargarIni. Tapping a payment form may first ask for an account client, then opens
 * CalculadoraPage modally with this page as TotalPadre, and the amount comes back through
 * AsignarFormaCobro, which adds a line with AnadirCobro. Facturar checks the connection, adds a
 * default line if there is none, may ask for a service, and calls BD_FacturarMesa. On success it
 * sets Const_General.Total_Salir and closes, and TpvPage.OnAppearing then resets the flag and
 * calls SalirMesa. The Block flag, FormaCobroSel and ClienteCuenta are state shared across these
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CashMobile.BD;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Constantes;
using CashMobile.Objetos;

namespace CashMobile
{
    /// <summary>
    /// Cobro de la mesa: muestra el total, recoge las formas de cobro (importe por CalculadoraPage,
    /// funcion 3) y factura con o sin detalle. Tras facturar pone Const_General.Total_Salir y se
    /// cierra; TpvPage, al aparecer, sale de la mesa (SalirMesa la desbloquea).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TotalPage : ContentPage
    {
        #region Variables

        /// <summary>
        /// Prefix passed to every GestorErrores call so logged errors show which screen raised
        /// them.
        /// </summary>
        private string FormError = "(Total) ";
        /// <summary>
        /// Shared by the list tap and the three buttons: each handler returns at once while it is
        /// set and clears it at the end, so only one user action runs at a time.
        /// </summary>
        private bool Block;
        /// <summary>
        /// Set before the first await in OnAppearing, so a second OnAppearing (for example after a
        /// modal closes) returns without replacing Total or the payment forms.
        /// </summary>
        private bool Block_PrimerAppear;

        public Cfg_Tpv _Cfg_Tpv;
        public Obj_Nota_Ca Nota_Ca;
        public Obj_Camarero Camarero;
        public Obj_Mesa Mesa;

        /// <summary>
        /// Replaced in CargarIni. Its Pendiente is kept current by CalcularPendiente and is used
        /// both as the calculator default and as the amount of the automatic payment line.
        /// </summary>
        public Obj_Total Total = new Obj_Total();
        /// <summary>
        /// Supplies the colour, text, width and visibility of the Factura, Sin detalle and Salir
        /// buttons.
        /// </summary>
        public BD_FuncionesTotal FuncionesTotal = new BD_FuncionesTotal();
        /// <summary>
        /// Filled by CargarIni. Facturar takes its default payment form from this list when no line
        /// was entered.
        /// </summary>
        public List<Obj_Formas_Cobro> LisFormasCobro = new List<Obj_Formas_Cobro>();
        /// <summary>
        /// Payment lines entered so far. The sum of their Entregado drives Pendiente, and the whole
        /// collection is handed to Obj_FacturarMesa.
        /// </summary>
        public ObservableCollection<Obj_Total_Cobro> LisTotalFCobro = new ObservableCollection<Obj_Total_Cobro>();

        /// <summary>
        /// Forma de cobro elegida en la lista; AsignarFormaCobro le pone el importe.
        /// </summary>
        private Obj_Formas_Cobro FormaCobroSel;

        /// <summary>
        /// Cliente elegido para una forma de cobro a cuenta (0 = ninguno).
        /// </summary>
        public int ClienteCuenta;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the references and builds the look of the page. Nothing is loaded from the
        /// database here; that waits for the first OnAppearing.
        /// </summary>
        public TotalPage(Cfg_Tpv _Cfg_Tpv_Tmp, Obj_Nota_Ca _Nota_Ca, Obj_Camarero _Camarero, Obj_Mesa _Mesa)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            _Cfg_Tpv = _Cfg_Tpv_Tmp;
            Nota_Ca = _Nota_Ca;
            Camarero = _Camarero;
            Mesa = _Mesa;
            // Solo se pone a true cuando la mesa queda facturada.
            Const_General.Total_Salir = false;

            try
            {
                lbTitulo.BackgroundColor = Cfg_Global.ColorGrisFuerte;
                lbTitulo.TextColor = Cfg_Global.ColorGrisFlojo;
                lbTitulo.HorizontalTextAlignment = TextAlignment.Center;
                lbTitulo.VerticalTextAlignment = TextAlignment.Center;
                // Two-line title, for example "Mesa 12" over "Total".
                lbTitulo.Text = "Mesa " + Nota_Ca.Mesa.ToString() + "\nTotal";

                GridGeneral.BackgroundColor = Cfg_Global.ColorGrisFuerte;
                slOpciones.BackgroundColor = Cfg_Global.ColorGrisFlojo;

                // FACTURA
                ConfigurarBoton(frFactura, btnFactura, FuncionesTotal.btnFactura);
                var TapFactura = new TapGestureRecognizer();
                TapFactura.Tapped += OnTap_BtnFactura;
                btnFactura.GestureRecognizers.Add(TapFactura);

                // FACTURA SIN DETALLE: solo con el permiso del camarero
                ConfigurarBoton(frSinDetalle, btnSinDetalle, FuncionesTotal.btnSinDetalle);
                // Visible only when ConfigurarBoton left it visible (function both visible and
                // active) and the waiter has the TotalSinDetalle permission.
                frSinDetalle.IsVisible = frSinDetalle.IsVisible && Camarero.TotalSinDetalle;
                btnSinDetalle.IsVisible = frSinDetalle.IsVisible;
                var TapSinDetalle = new TapGestureRecognizer();
                TapSinDetalle.Tapped += OnTap_BtnSinDetalle;
                btnSinDetalle.GestureRecognizers.Add(TapSinDetalle);

                // SALIR
                ConfigurarBoton(frSalir, btnSalir, FuncionesTotal.btnSalir);
                var TapSalir = new TapGestureRecognizer();
                TapSalir.Tapped += OnTap_BtnSalir;
                btnSalir.GestureRecognizers.Add(TapSalir);

                // TOTALES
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
                // Left-aligned counterpart of lbStilo for the value fields, so captions
                // (right-aligned) and values meet in the middle of the row.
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
                lbTotal.Style = lbStilo;
                lbPromocion.Style = lbStilo;
                lbServicio.Style = lbStilo;
                lbEntregado.Style = lbStilo;
                lbPendiente.Style = lbStilo;
                edTotal.Style = edStilo;
                edPromocion.Style = edStilo;
                edServicio.Style = edStilo;
                edEntregado.Style = edStilo;
                edPendiente.Style = edStilo;

                // Set after the style, and local values win over style setters, so the total line
                // alone is larger and bold.
                lbTotal.FontSize = 20;
                lbTotal.FontAttributes = FontAttributes.Bold;
                edTotal.FontSize = 20;
                edTotal.FontAttributes = FontAttributes.Bold;

                lbFormasCobro.TextColor = Cfg_Global.ColorNaranja;
                lbCobros.TextColor = Cfg_Global.ColorNaranja;

                // FORMAS DE COBRO: solo si la mesa las muestra; si no, se cobra con la forma por defecto
                slFormasCobro.IsVisible = Mesa.MostrarFormaPago;
                lvFormasCobro.HasUnevenRows = true;
                lvFormasCobro.RowHeight = Cfg_Global.Nota_AltoFila;
                lvFormasCobro.SeparatorVisibility = SeparatorVisibility.None;
                lvFormasCobro.BackgroundColor = Cfg_Global.ColorBlanco;
                // ItemTapped fires on every tap, even on the already selected row;
                // AsignarFormaCobro also clears SelectedItem afterwards.
                lvFormasCobro.ItemTapped += LvFormasCobro_ItemTapped;

                // LINEAS DE COBRO
                lvTotalFCobro.HasUnevenRows = true;
                lvTotalFCobro.RowHeight = Cfg_Global.Total_FCobro_AltoFila;
                lvTotalFCobro.SeparatorVisibility = SeparatorVisibility.None;
                lvTotalFCobro.BackgroundColor = Cfg_Global.ColorBlanco;
                // Each payment line is drawn by CeldasTotalFCobro.
                lvTotalFCobro.ItemTemplate = new DataTemplate(typeof(Celdas.CeldasTotalFCobro));
                // Bound to the same collection that AnadirCobro fills, so added lines appear
                // without reassigning the source elsewhere.
                lvTotalFCobro.ItemsSource = LisTotalFCobro;
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al crear Total", ex, ""); }
        }

        /// <summary>
        /// The frame and the label share the button colour. Both are shown only when the function
        /// is Visible and Activo. An Ancho of 0 or less keeps the default width.
        /// </summary>
        private void ConfigurarBoton(Frame _Frame, Label _Boton, Obj_FuncionesTpv _Funcion)
        {
            _Frame.BackgroundColor = _Funcion.ColorBtn;
            _Frame.IsVisible = _Funcion.Visible && _Funcion.Activo;
            _Boton.BackgroundColor = _Funcion.ColorBtn;
            _Boton.TextColor = _Funcion.TextColorBtn;
            _Boton.Text = _Funcion.Descripcion;
            _Boton.IsVisible = _Frame.IsVisible;
            _Boton.FontSize = 16;
            _Boton.Margin = 10;
            if (_Funcion.Ancho > 0) _Boton.WidthRequest = _Funcion.Ancho;
        }

        #endregion

        #region Appearing

        /// <summary>
        /// TpvPage no llama a ninguna carga: la primera vez que aparece se cargan el total y las
        /// formas de cobro. Al volver de la calculadora no se recarga nada.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The flag is set before any await, so an appearance that arrives while loading is
            // still running returns here.
            if (Block_PrimerAppear) return;
            Block_PrimerAppear = true;

            // Blocks all taps until the total and payment forms are loaded.
            GridGeneral.IsEnabled = false;
            Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = true; });
            try
            {
                await CargarIni();
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error on appearing", ex, ""); }
            // Errors are caught above, so the spinner stops and the grid is re-enabled even when
            // loading fails.
            Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = false; });
            GridGeneral.IsEnabled = true;
        }

        /// <summary>
        /// Carga el total de la mesa (BD_Total) y las formas de cobro activas (BD_Formas_Cobro).
        /// </summary>
        public async Task<bool> CargarIni()
        {
            try
            {
                // Key of the table's bill copied from the note. BD_Total uses it to find the
                // amounts.
                Total = new Obj_Total
                {
                    CodigoLocal = Nota_Ca.CodigoLocal,
                    Sala = Nota_Ca.Sala,
                    Mesa = Nota_Ca.Mesa,
                    Cuenta = Nota_Ca.Cuenta,
                    CodPromocion = Nota_Ca.CodPromocion,
                    NumOperador = Nota_Ca.NumOperador,
                    NombreOperador = Nota_Ca.NombreOperador,
                    NumTerminal = Nota_Ca.NumTerminal,
                    ConfigImpre = Nota_Ca.ConfigImpre,
                    NumPedido = Nota_Ca.NumPedido
                };

                BD_Total _BD_Total = new BD_Total();
                // When CargarTotal returns false, Total keeps only the fields copied above.
                if (await _BD_Total.CargarTotal(Total))
                    Total = _BD_Total.Totales;

                BD_Formas_Cobro _BD_Formas_Cobro = new BD_Formas_Cobro();
                await _BD_Formas_Cobro.Cargar(Nota_Ca.CodigoLocal);
                LisFormasCobro = _BD_Formas_Cobro.Lis_FormasCobro;
                // The list is rebound to the freshly loaded list object, since the old reference
                // no longer matches LisFormasCobro.
                lvFormasCobro.ItemsSource = LisFormasCobro;

                // Shows the loaded total with nothing entered yet, so Pendiente equals the total.
                CalcularPendiente();
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar Total", ex, "");
                return false;
            }
            return true;
        }

        #endregion

        #region Totales

        /// <summary>
        /// Pendiente = total menos lo entregado; negativo es el cambio (o propina) que calcula FactuNota.
        /// </summary>
        private void CalcularPendiente()
        {
            try
            {
                // Sums Entregado, not Importe, so handing over more than is owed drives Pendiente
                // below zero. For example, a total of 23.50 with 30 handed over gives -6.50.
                double _Entregado = LisTotalFCobro.Sum(x => x.Entregado);
                // Rounded to the currency decimals so the comparison with zero below is not
                // disturbed by floating-point residue.
                Total.Pendiente = utils.FormateaDOUBLE(Total.Total - _Entregado, Const_General.DecimalesMoneda);

                edTotal.Text = utils.FormateaSTR(Total.Total.ToString(), Const_General.DecimalesMoneda);

                // Promotion row shown only when a promotion code is set; its amount is shown with
                // a leading minus.
                lbPromocion.IsVisible = Total.CodPromocion != 0;
                edPromocion.IsVisible = lbPromocion.IsVisible;
                edPromocion.Text = Total.NomPromocion + "  -" + utils.FormateaSTR(Total.ImpPromocion.ToString(), Const_General.DecimalesMoneda);

                lbServicio.IsVisible = Total.CodServicio != 0;
                edServicio.IsVisible = lbServicio.IsVisible;
                edServicio.Text = Total.NomServicio;

                edEntregado.Text = utils.FormateaSTR(_Entregado.ToString(), Const_General.DecimalesMoneda);

                // Negative pending is shown as a positive change. Continuing the example, -6.50 is
                // shown as Cambio 6.50.
                if (Total.Pendiente < 0)
                {
                    lbPendiente.Text = "Cambio";
                    edPendiente.Text = utils.FormateaSTR((Total.Pendiente * -1).ToString(), Const_General.DecimalesMoneda);
                }
                else
                {
                    lbPendiente.Text = "Pendiente";
                    edPendiente.Text = utils.FormateaSTR(Total.Pendiente.ToString(), Const_General.DecimalesMoneda);
                }
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Calcular Pendiente", ex, ""); }
        }

        /// <summary>
        /// Añade una linea de cobro con la forma elegida. Entregado es lo que da el cliente e
        /// Importe la parte que cubre del pendiente.
        /// </summary>
        private void AnadirCobro(Obj_Formas_Cobro _FormaCobro, double _Entregado)
        {
            // Pending before this line, recomputed from the list rather than read from
            // Total.Pendiente.
            double _Pendiente = utils.FormateaDOUBLE(Total.Total - LisTotalFCobro.Sum(x => x.Entregado), Const_General.DecimalesMoneda);
            Obj_Total_Cobro _Cobro = new Obj_Total_Cobro
            {
                FormaCobro = _FormaCobro.Codigo,
                Descripcion = _FormaCobro.Descripcion,
                CfCobro = _FormaCobro,
                Entregado = _Entregado,
                Importe = _Pendiente <= 0 ? 0 : Math.Min(_Entregado, _Pendiente),
                Cliente = _FormaCobro.Cuenta ? ClienteCuenta : 0,
            };
            LisTotalFCobro.Add(_Cobro);
            CalcularPendiente();
            // Records on the line the pending left after it, which CalcularPendiente has just
            // stored in Total.Pendiente.
            _Cobro.Pendiente = Total.Pendiente;

            // Rebinding makes the list redraw every row, including the Pendiente set after the
            // line was added.
            lvTotalFCobro.ItemsSource = null;
            lvTotalFCobro.ItemsSource = LisTotalFCobro;
        }

        #endregion

        #region Formas de cobro

        private async void LvFormasCobro_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                // Items that are not payment forms are ignored.
                if (e.Item is Obj_Formas_Cobro _FormaCobro)
                    await PedirFormaCobro(_FormaCobro);
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al elegir Forma de Cobro", ex, ""); }

            // PushModalAsync finishes once the calculator is shown, not when it closes, so the
            // page is unlocked while the calculator is open and the amount arrives later through
            // AsignarFormaCobro.
            GridGeneral.IsEnabled = true;
            Block = false;
        }

        /// <summary>
        /// Pide el importe entregado con la calculadora (funcion 3). Una forma a cuenta pide antes
        /// el cliente.
        /// </summary>
        private async Task<bool> PedirFormaCobro(Obj_Formas_Cobro _FormaCobro)
        {
            try
            {
                // For an account form the client is chosen first. Cancelling stops here, before
                // FormaCobroSel is set and before the calculator opens.
                if (_FormaCobro.Cuenta)
                {
                    if (!await PedirClienteCuenta())
                        return false;
                }

                // Kept until AsignarFormaCobro uses it and clears it.
                FormaCobroSel = _FormaCobro;

                // Amounts from 0 to 999999 with currency decimals and no negatives. Current
                // pending is offered as the default.
                Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora
                {
                    Titulo1 = $"Mesa {Nota_Ca.Mesa}",
                    Titulo2 = _FormaCobro.Descripcion,
                    Titulo3 = "Pendiente " + utils.FormateaSTR(Total.Pendiente.ToString(), Const_General.DecimalesMoneda),
                    MinNumero = 0,
                    MaxNumero = 999999,
                    Decimales = Const_General.DecimalesMoneda,
                    Negativo = false,
                    PorDefecto = Total.Pendiente
                };

                CalculadoraPage Calculadora = new CalculadoraPage(_Cf_Calculadora);
                // These tell the calculator which page and which function receive its result.
                Calculadora.TotalPadre = this;
                Calculadora.FuncionPadre = (int)Obj_FuncionPadre.Fun.Total_ForCobro;

                await Navigation.PushModalAsync(Calculadora, true);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Pedir Forma de Cobro", ex, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Vuelta de CalculadoraPage (funcion 3). Sin importe (0) se entrega lo pendiente.
        /// </summary>
        public void AsignarFormaCobro(double _Importe)
        {
            try
            {
                // Without a form chosen through the list there is nothing to assign the amount to.
                if (FormaCobroSel == null) return;

                // For example, with 12.40 pending, entering 0 adds a line of 12.40. When nothing
                // is pending, 0 stays 0 and no line is added.
                if (_Importe == 0)
                    _Importe = Total.Pendiente;

                if (_Importe > 0)
                    AnadirCobro(FormaCobroSel, _Importe);

                // Clearing the selection and the chosen form means the next amount needs a new tap
                // on the list.
                FormaCobroSel = null;
                lvFormasCobro.SelectedItem = null;
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Asignar Forma de Cobro", ex, ""); }
        }

        /// <summary>
        /// Elige el cliente de una forma de cobro a cuenta (BD_ClienteEnCuenta).
        /// </summary>
        private async Task<bool> PedirClienteCuenta()
        {
            try
            {
                BD_ClienteEnCuenta _BD_Clientes = new BD_ClienteEnCuenta();
                await _BD_Clientes.Cargar(Nota_Ca.CodigoLocal);
                List<Obj_ClienteEnCuenta> _Clientes = _BD_Clientes.Lis_ClienteEnCuenta;

                // No account clients means no account payment: the caller stops and no calculator
                // opens.
                if (_Clientes.Count == 0)
                {
                    await Mensaje("Atencion", "No hay clientes en cuenta", "Aceptar");
                    return false;
                }

                string[] _Nombres = _Clientes.Select(x => x.Nombre).ToArray();
                string _Elegido = await DisplayActionSheet("Cliente en Cuenta", "Cancelar", null, _Nombres);
                // Cancel or dismissing the sheet gives a text not in the names, so IndexOf returns
                // -1. With two clients of the same name, the first one's code is taken.
                int _Indice = Array.IndexOf(_Nombres, _Elegido);
                if (_Indice < 0)
                    return false;

                // Kept on the page after the line is added, and passed to Obj_FacturarMesa when
                // invoicing.
                ClienteCuenta = _Clientes[_Indice].Codigo;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Pedir Cliente en Cuenta", ex, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Elige el servicio de la mesa (BD_Servicios) cuando la mesa lo pide.
        /// </summary>
        private async Task<bool> PedirServicio()
        {
            try
            {
                BD_Servicios _BD_Servicios = new BD_Servicios();
                await _BD_Servicios.Cargar(Nota_Ca.CodigoLocal);
                List<Obj_Servicio> _Servicios = _BD_Servicios.Lis_Servicios;

                // With no services defined, invoicing goes on without asking.
                if (_Servicios.Count == 0)
                    return true;

                string[] _Nombres = _Servicios.Select(x => x.Descripcion).ToArray();
                string _Elegido = await DisplayActionSheet("Servicio", "Cancelar", null, _Nombres);
                int _Indice = Array.IndexOf(_Nombres, _Elegido);
                if (_Indice < 0)
                    return false;

                // Stored in Total so it travels with the invoice. CalcularPendiente then shows the
                // chosen name in edServicio.
                Total.CodServicio = _Servicios[_Indice].Codigo;
                Total.NomServicio = _Servicios[_Indice].Descripcion;
                CalcularPendiente();
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Pedir Servicio", ex, "");
                return false;
            }
            return true;
        }

        #endregion

        #region Botones

        /// <summary>
        /// Returning true consumes the hardware back button.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Solo se sale con Salir o facturando.
            return true;
        }

        private async void OnTap_BtnSalir(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                // The press effect is awaited before the page closes.
                await utils.Pulsacion(frSalir, btnSalir);
                // Sin facturar: Total_Salir sigue a false y la mesa se queda en el TPV.
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Salir", ex, ""); }

            GridGeneral.IsEnabled = true;
            Block = false;
        }

        private async void OnTap_BtnFactura(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frFactura, btnFactura);
                // True means the invoice keeps its detail lines. The Sin detalle button passes
                // false.
                await Facturar(true);
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error Evento Factura", ex, ""); }

            GridGeneral.IsEnabled = true;
            Block = false;
        }

        private async void OnTap_BtnSinDetalle(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frSinDetalle, btnSinDetalle);
                await Facturar(false);
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error Evento Factura sin Detalle", ex, ""); }

            GridGeneral.IsEnabled = true;
            Block = false;
        }

        /// <summary>
        /// Factura la mesa con BD_FacturarMesa (Ticket_Ca/Cu/Co, borra la nota, imprime). Sin
        /// lineas de cobro se cobra lo pendiente con la primera forma en efectivo (o la primera).
        /// Si factura, pone Total_Salir y cierra la pantalla.
        /// </summary>
        private async Task<bool> Facturar(bool _ConDetalle)
        {
            bool _Result = false;
            try
            {
                // Checked before anything is added, so a failed connection leaves the payment
                // lines as they were.
                if (!await TestearConexion_WIFI(true))
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }

                if (LisTotalFCobro.Count == 0)
                {
                    // With no lines entered, the default is the first cash form, or else the first
                    // form of any kind.
                    Obj_Formas_Cobro _PorDefecto = LisFormasCobro.FirstOrDefault(x => x.Efectivo) ?? LisFormasCobro.FirstOrDefault();
                    if (_PorDefecto == null)
                    {
                        await Mensaje("Atencion", "No hay formas de cobro definidas", "Aceptar");
                        return false;
                    }
                    // A default account form still needs a client. Cancelling stops the invoice
                    // with no line added.
                    if (_PorDefecto.Cuenta && !await PedirClienteCuenta())
                        return false;
                    // With no lines, Pendiente equals the whole total, so one line pays
                    // everything.
                    AnadirCobro(_PorDefecto, Total.Pendiente);
                }

                // Cancelling the service stops the invoice, but a default line added just above
                // stays in the list, so a retry finds it and adds no second one.
                if (Total.PedirServicio)
                {
                    if (!await PedirServicio())
                        return false;
                }

                Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = true; });

                // Everything gathered on this page, including the account client, goes to
                // BD_FacturarMesa in one object.
                Obj_FacturarMesa _Obj_FacturarMesa = new Obj_FacturarMesa(_Cfg_Tpv, Nota_Ca, Mesa, Total, LisTotalFCobro, _ConDetalle, ClienteCuenta);
                BD_FacturarMesa _BD_FacturarMesa = new BD_FacturarMesa();
                _Result = await _BD_FacturarMesa.FacturarMesaAsync(_Obj_FacturarMesa);

                Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = false; });

                // The flag is set before the pop, so it is already true when TpvPage appears
                // again.
                if (_Result)
                {
                    // TpvPage.OnAppearing lee este indicador y sale de la mesa.
                    Const_General.Total_Salir = true;
                    await Navigation.PopModalAsync();
                }
                else
                    await Mensaje("ERROR", "Error al facturar la mesa", "Aceptar");
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Facturar Mesa", ex, "");
                _Result = false;
            }
            return _Result;
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// Always returns true once the alert is closed, so callers can await it in a chain.
        /// </summary>
        private async Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
        {
            await DisplayAlert(_Titulo, _Mensaje, _Boton);
            return true;
        }

        private async Task<bool> TestearConexion_WIFI(bool _Reconectar)
        {
            bool _Result = false;
            try
            {
                ConectadoBD _ConectadoBD = new ConectadoBD();
                // Any exception is logged and leaves the result false, which Facturar treats as
                // having no connection.
                _Result = await _ConectadoBD.TestearConexion();
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error Testear Conexion WIFI ", ex, ""); }
            return _Result;
        }

        #endregion
    }
}
