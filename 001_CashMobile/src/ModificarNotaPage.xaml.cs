/*
 * Lets the user edit the lines of a table's note that were already sent, and then saves the
 * result. CargarIni loads those lines into LisNota. The Precio, Eliminar and Recuperar buttons
 * store the selected line in LineaSel and open CalculadoraPage with a function code. The
 * calculator's value returns through AsignarPrecio, AsignarEliminar or AsignarRecuperar. Those
 * methods change the line, keep LisElimina in step through the Eliminadas map, set Modificado and
 * redraw the lists. Aceptar first tests the server connection, then hands the remaining lines and
 * LisElimina to BD_ModificarNota. Block and a disabled GridGeneral let only one button handler run
 * at a time.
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
    /// Modificar las lineas ya enviadas de una mesa: cambiar el precio de una linea (CalculadoraPage
    /// funcion 8), eliminar una cantidad (funcion 9) y recuperar lo eliminado (funcion 10). Aceptar
    /// graba con BD_ModificarNota (las eliminadas van con cantidad negativa a Anulaciones, se
    /// imprimen y la nota se reescribe), pone Const_General.ModificarNota_Salir y cierra; ZoomPage
    /// se cierra tambien al volver.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModificarNotaPage : ContentPage
    {
        #region Variables

        /// <summary>
        /// Prefix for every GestorErrores message on this page, so logged errors show which page
        /// raised them.
        /// </summary>
        private string FormError = "(Modificar Nota) ";
        /// <summary>
        /// Set at the start of each button handler and cleared at its end, so a second tap during
        /// an await returns at once instead of opening two calculators or saving twice.
        /// </summary>
        private bool Block;
        /// <summary>
        /// Cleared by CargarIni and set by each Asignar method after an actual change. While it is
        /// false, Aceptar just closes, without testing the connection or saving.
        /// </summary>
        private bool Modificado;

        /// <summary>
        /// Supplies DecimalesPrecio, DecimalesCantidad, the Tipo_Iva and Tipo_Rec tables indexed by
        /// a line's TipoIva, and PrecioVarios. It is also passed on to Obj_ProcesarNota when
        /// saving.
        /// </summary>
        public Cfg_Tpv _Cfg_Tpv;
        public Obj_Mesa Mesa;
        public Obj_Nota_Ca Nota_Ca;
        public Obj_Camarero Camarero;

        /// <summary>
        /// Lineas enviadas de la mesa (BD_HistoNota), con la cantidad y el precio que quedan.
        /// </summary>
        public ObservableCollection<Obj_Nota> LisNota = new ObservableCollection<Obj_Nota>();

        /// <summary>
        /// Lo eliminado: una linea por linea de la nota, con la cantidad eliminada en negativo
        /// (RegistraAnula solo registra cantidades negativas).
        /// </summary>
        public ObservableCollection<Obj_Nota> LisElimina = new ObservableCollection<Obj_Nota>();

        /// <summary>
        /// Linea de la nota -> su linea en LisElimina.
        /// </summary>
        private Dictionary<Obj_Nota, Obj_Nota> Eliminadas = new Dictionary<Obj_Nota, Obj_Nota>();

        /// <summary>
        /// Linea sobre la que actua la calculadora abierta.
        /// </summary>
        private Obj_Nota LineaSel;

        #endregion

        #region Constructor

        /// <summary>
        /// The fields are assigned outside the try, so they are set even if the visual setup below
        /// throws. Nota_Ca must not be null, because the title reads Nota_Ca.Mesa.
        /// </summary>
        public ModificarNotaPage(Cfg_Tpv _Cfg_Tpv_Tmp, Obj_Mesa _Mesa, Obj_Nota_Ca _Nota_Ca, Obj_Camarero _Camarero)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            _Cfg_Tpv = _Cfg_Tpv_Tmp;
            Mesa = _Mesa;
            Nota_Ca = _Nota_Ca;
            Camarero = _Camarero;
            // Cleared before anything else, so leaving by Salir or by a failed save leaves it
            // false and ZoomPage stays open.
            Const_General.ModificarNota_Salir = false;

            try
            {
                lbTitulo.BackgroundColor = Cfg_Global.ColorGrisFuerte;
                lbTitulo.TextColor = Cfg_Global.ColorGrisFlojo;
                lbTitulo.HorizontalTextAlignment = TextAlignment.Center;
                lbTitulo.VerticalTextAlignment = TextAlignment.Center;
                lbTitulo.Text = "Mesa " + Nota_Ca.Mesa.ToString() + "\nModificar Nota";

                GridGeneral.BackgroundColor = Cfg_Global.ColorGrisFuerte;
                slOpciones.BackgroundColor = Cfg_Global.ColorGrisFlojo;

                // Each button is a Label inside a Frame. ConfigurarBoton attaches the handler to
                // the Label, and the Frame is only animated on press.
                ConfigurarBoton(frAceptar, btnAceptar, "Aceptar", OnTap_BtnAceptar);
                ConfigurarBoton(frPrecio, btnPrecio, "Precio", OnTap_BtnPrecio);
                ConfigurarBoton(frEliminar, btnEliminar, "Eliminar", OnTap_BtnEliminar);
                ConfigurarBoton(frRecuperar, btnRecuperar, "Recuperar", OnTap_BtnRecuperar);
                ConfigurarBoton(frSalir, btnSalir, "Salir", OnTap_BtnSalir);

                lvNota.HasUnevenRows = true;
                lvNota.RowHeight = Cfg_Global.Nota_AltoFila;
                lvNota.SeparatorVisibility = SeparatorVisibility.None;
                lvNota.BackgroundColor = Cfg_Global.ColorBlanco;
                // Both lists use the same cell template, so deleted quantities are drawn like
                // ordinary note lines, with negative amounts.
                lvNota.ItemTemplate = new DataTemplate(typeof(Celdas.CeldasZoom));

                slEliminar.BackgroundColor = Cfg_Global.ColorBlanco;
                lbEliminar.TextColor = Cfg_Global.ColorNaranja;
                lvEliminar.HasUnevenRows = true;
                lvEliminar.RowHeight = Cfg_Global.Nota_AltoFila;
                lvEliminar.SeparatorVisibility = SeparatorVisibility.None;
                lvEliminar.BackgroundColor = Cfg_Global.ColorBlanco;
                // The deleted list cannot be selected, so LineaSeleccionada only ever returns a
                // line of lvNota and never a deleted copy.
                lvEliminar.SelectionMode = ListViewSelectionMode.None;
                lvEliminar.ItemTemplate = new DataTemplate(typeof(Celdas.CeldasZoom));

                lbTotal.TextColor = Cfg_Global.ColorGrisFlojo;
                lbTotal.FontSize = 18;
                edTotal.TextColor = Cfg_Global.ColorGrisFlojo;
                edTotal.FontSize = 18;
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al crear Modificar Nota", ex, ""); }
        }

        /// <summary>
        /// Adds a new TapGestureRecognizer on every call. It is called once per button from the
        /// constructor, so each handler is attached exactly once.
        /// </summary>
        private void ConfigurarBoton(Frame _Frame, Label _Boton, string _Texto, EventHandler _Evento)
        {
            _Frame.BackgroundColor = Cfg_Global.ColorNaranja;
            _Frame.IsVisible = true;
            _Boton.BackgroundColor = Cfg_Global.ColorNaranja;
            _Boton.TextColor = Cfg_Global.ColorGrisFlojo;
            _Boton.Text = _Texto;
            _Boton.FontSize = 16;
            _Boton.Margin = 10;
            var _Tap = new TapGestureRecognizer();
            _Tap.Tapped += _Evento;
            _Boton.GestureRecognizers.Add(_Tap);
        }

        #endregion

        #region Carga

        /// <summary>
        /// Lo llama ZoomPage antes de mostrar la pagina: carga las lineas enviadas de la mesa.
        /// </summary>
        public async Task<bool> CargarIni()
        {
            try
            {
                // Clearing all three collections and Modificado makes a repeated call start from a
                // fresh load instead of adding the lines a second time.
                LisNota.Clear();
                LisElimina.Clear();
                Eliminadas.Clear();
                Modificado = false;

                BD_HistoNota _BD_HistoNota = new BD_HistoNota();
                // Fills _BD_HistoNota.LisNota with the sent lines, looked up by the header's local
                // code and table number.
                await _BD_HistoNota.CargarHisto(Nota_Ca.CodigoLocal, Nota_Ca.Mesa, true);

                foreach (Obj_Nota _Linea in _BD_HistoNota.LisNota)
                {
                    // Las invitaciones ya grabadas no cuentan como nuevas (Tipo == TipoIni).
                    _Linea.TipoIni = _Linea.Tipo;
                    LisNota.Add(_Linea);
                }

                RefrescarListas(null);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar Incial", ex, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Re-binds both lists, through null and back, so rows whose quantity or price changed are
        /// drawn again. The selection is then set back on the changed line.
        /// </summary>
        private void RefrescarListas(Obj_Nota _Seleccion)
        {
            try
            {
                lvNota.ItemsSource = null;
                lvNota.ItemsSource = LisNota;
                lvEliminar.ItemsSource = null;
                lvEliminar.ItemsSource = LisElimina;
                // The deleted section is hidden while nothing is pending deletion.
                slEliminar.IsVisible = LisElimina.Count > 0;

                // The total is the sum of ImporteBruto over LisNota, so lines reduced to 0 add
                // nothing. For example, 2 × 1.50 plus 1 × 3.00 gives 6 and shows as "6,00".
                // ToString and FormateaSTR both use the current culture, so the text parses back.
                edTotal.Text = utils.FormateaSTR(LisNota.Sum(x => x.ImporteBruto).ToString(), Const_General.DecimalesMoneda);

                // Cleared first, and then set again only if the given line is still in LisNota.
                // CargarIni passes null, so nothing is selected after loading.
                lvNota.SelectedItem = null;
                if (_Seleccion != null && LisNota.Contains(_Seleccion))
                {
                    lvNota.ScrollTo(_Seleccion, ScrollToPosition.MakeVisible, true);
                    lvNota.SelectedItem = _Seleccion;
                }
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Refrescar Nota", ex, ""); }
        }

        /// <summary>
        /// Importe follows the net Precio and ImporteBruto follows PrecioBruto, both times
        /// Cantidad. A deleted copy with Cantidad -2 and PrecioBruto 1.50 therefore gets
        /// ImporteBruto -3.
        /// </summary>
        private static void CalcularImportes(Obj_Nota _Linea)
        {
            _Linea.Importe = _Linea.Cantidad * _Linea.Precio;
            _Linea.ImporteBruto = _Linea.Cantidad * _Linea.PrecioBruto;
        }

        #endregion

        #region Botones

        /// <summary>
        /// Returning true consumes the hardware back button, so pending changes are never dropped
        /// that way.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Solo se sale con Salir o Aceptar.
            return true;
        }

        private async void OnTap_BtnSalir(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                // The press animation is awaited before closing, so the effect is visible.
                await utils.Pulsacion(frSalir, btnSalir);
                // Sin grabar: ModificarNota_Salir sigue a false y se vuelve al Zoom.
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Salir", ex, ""); }

            // Reached even after a caught exception, so the page never stays locked.
            GridGeneral.IsEnabled = true;
            Block = false;
        }

        /// <summary>
        /// The calculator opens with the line's current gross price as its default, using the
        /// configured price decimals.
        /// </summary>
        private async void OnTap_BtnPrecio(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frPrecio, btnPrecio);
                Obj_Nota _Linea = await LineaSeleccionada();
                // Como en el TPV, las lineas de menu (M) e invitacion (G) no cambian de precio.
                if (_Linea != null && _Linea.Tipo != "M" && _Linea.Tipo != "G")
                {
                    // The function code, not this handler, decides which Asignar method receives
                    // the calculator's value. The line travels in LineaSel.
                    await PedirCalculadora(_Linea, (int)Obj_FuncionPadre.Fun.ModificarNota_Precio, "Entrar PRECIO", _Cfg_Tpv.DecimalesPrecio, _Linea.PrecioBruto);
                }
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Pedir Precio", ex, ""); }

            GridGeneral.IsEnabled = true;
            Block = false;
        }

        private async void OnTap_BtnEliminar(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frEliminar, btnEliminar);
                Obj_Nota _Linea = await LineaSeleccionada();
                if (_Linea != null)
                {
                    // A line already reduced to 0 cannot lose more. Otherwise the default offered
                    // is the whole remaining quantity.
                    if (_Linea.Cantidad <= 0)
                        await Mensaje("Atencion", "La linea no tiene cantidad para eliminar", "Aceptar");
                    else
                        await PedirCalculadora(_Linea, (int)Obj_FuncionPadre.Fun.ModificarNota_Eliminar, "Cantidad a ELIMINAR", _Cfg_Tpv.DecimalesCantidad, _Linea.Cantidad);
                }
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Pedir Eliminar", ex, ""); }

            GridGeneral.IsEnabled = true;
            Block = false;
        }

        private async void OnTap_BtnRecuperar(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frRecuperar, btnRecuperar);
                Obj_Nota _Linea = await LineaSeleccionada();
                if (_Linea != null)
                {
                    // Recovery needs an entry in Eliminadas. The default offered is the deleted
                    // amount made positive, for example -2 in LisElimina offers 2.
                    if (!Eliminadas.ContainsKey(_Linea))
                        await Mensaje("Atencion", "No se ha eliminado nada de esta linea", "Aceptar");
                    else
                        await PedirCalculadora(_Linea, (int)Obj_FuncionPadre.Fun.ModificarNota_Recuperar, "Cantidad a RECUPERAR", _Cfg_Tpv.DecimalesCantidad, Eliminadas[_Linea].Cantidad * -1);
                }
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Pedir Recuperar", ex, ""); }

            GridGeneral.IsEnabled = true;
            Block = false;
        }

        /// <summary>
        /// Graba los cambios con BD_ModificarNota y cierra tambien el Zoom. Sin cambios solo cierra.
        /// </summary>
        private async void OnTap_BtnAceptar(object sender, EventArgs e)
        {
            if (Block) return;
            Block = true;
            GridGeneral.IsEnabled = false;

            try
            {
                await utils.Pulsacion(frAceptar, btnAceptar);

                // Nothing changed, so the page closes and ModificarNota_Salir stays false.
                if (!Modificado)
                {
                    await Navigation.PopModalAsync();
                }
                else if (!await TestearConexion_WIFI(true))
                {
                    // Only reached when there are changes. On failure the page stays open with the
                    // edits intact, so the user can retry Aceptar.
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                }
                else
                {
                    // The loading indicator is switched on the main thread around the save,
                    // whichever thread the await resumes on.
                    Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = true; });
                    bool _Result = await GrabarNota();
                    Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = false; });

                    if (_Result)
                    {
                        // ZoomPage.OnAppearing lee este indicador y se cierra; el TPV recarga la nota.
                        Const_General.ModificarNota_Salir = true;
                        await Navigation.PopModalAsync();
                    }
                    else
                        await Mensaje("ERROR", "Error al modificar la nota", "Aceptar");
                }
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error Evento Aceptar Modificar Nota", ex, ""); }

            GridGeneral.IsEnabled = true;
            Block = false;
        }

        /// <summary>
        /// Returns false when the save fails or throws. In that case nothing on the page is reset,
        /// so the same edits can be sent again.
        /// </summary>
        private async Task<bool> GrabarNota()
        {
            bool _Result = false;
            try
            {
                // Las lineas eliminadas del todo no se vuelven a grabar.
                ObservableCollection<Obj_Nota> _LisQueda = new ObservableCollection<Obj_Nota>(LisNota.Where(x => x.Cantidad != 0));
                // Only lines with a quantity left are rewritten. A 3-unit line with all 3 deleted
                // has Cantidad 0 and is dropped here, while LisElimina still carries its -3.
                Obj_ProcesarNota _ProcesarNota = new Obj_ProcesarNota(_Cfg_Tpv, Nota_Ca, Mesa, _LisQueda);

                BD_ModificarNota _BD_ModificarNota = new BD_ModificarNota();
                _Result = await _BD_ModificarNota.ProcesarModificarNotaAsync(_ProcesarNota, LisElimina);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Grabar Modificar Nota", ex, "");
                _Result = false;
            }
            return _Result;
        }

        #endregion

        #region Calculadora

        /// <summary>
        /// The membership check also rejects a selected item that is no longer one of the loaded
        /// lines.
        /// </summary>
        private async Task<Obj_Nota> LineaSeleccionada()
        {
            Obj_Nota _Linea = lvNota.SelectedItem as Obj_Nota;
            if (_Linea == null || !LisNota.Contains(_Linea))
            {
                await Mensaje("Atencion", "Debe seleccionar una linea de la nota", "Aceptar");
                return null;
            }
            return _Linea;
        }

        /// <summary>
        /// Stores the target line before opening the calculator. The calculator accepts 0 to 9999,
        /// with no negatives. This method returns once the calculator is pushed; the value arrives
        /// later through the matching Asignar method.
        /// </summary>
        private async Task<bool> PedirCalculadora(Obj_Nota _Linea, int _Funcion, string _Titulo, int _Decimales, double _PorDefecto)
        {
            try
            {
                LineaSel = _Linea;

                Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora
                {
                    Titulo1 = $"Mesa {Nota_Ca.Mesa}",
                    Titulo2 = _Titulo,
                    Titulo3 = _Linea.Descripcion,
                    MinNumero = 0,
                    MaxNumero = 9999,
                    Decimales = _Decimales,
                    Negativo = false,
                    PorDefecto = _PorDefecto
                };

                CalculadoraPage Calculadora = new CalculadoraPage(_Cf_Calculadora);
                Calculadora.ModificarNotaPadre = this;
                Calculadora.FuncionPadre = _Funcion;

                await Navigation.PushModalAsync(Calculadora, true);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al abrir Calculadora", ex, "");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Vuelta de CalculadoraPage (funcion 8): nuevo precio de la linea, como TpvPage.AsignarPrecio.
        /// </summary>
        public void AsignarPrecio(double _Precio)
        {
            try
            {
                // Taking and clearing LineaSel means each opened calculator can apply its value
                // only once. A line no longer in LisNota is ignored.
                Obj_Nota _Linea = LineaSel;
                LineaSel = null;
                if (_Linea == null || !LisNota.Contains(_Linea)) return;

                double _PrecioBruto = _Precio;
                // The factor is 1 plus the VAT and surcharge percentages of the line's TipoIva.
                // For example, 10 % VAT and 0 % surcharge gives 1.10. With VAT included, 11
                // entered gives Precio 10 and PrecioBruto 11. Without it, 10 entered gives Precio
                // 10 and PrecioBruto 11.
                double _Factor = 1 + ((_Cfg_Tpv.Tipo_Iva[_Linea.TipoIva] * 0.01) + (_Cfg_Tpv.Tipo_Rec[_Linea.TipoIva] * 0.01));
                // Con IVA incluido el precio entrado es el bruto; sin IVA es el neto.
                if (Mesa.IVAIncluido)
                    _Precio = _Precio / _Factor;
                else
                    _PrecioBruto = _PrecioBruto * _Factor;

                // Both prices are rounded to money decimals only after the conversion, so the
                // division or multiplication is not done on an already rounded value.
                _Precio = utils.FormateaDOUBLE(_Precio, Const_General.DecimalesMoneda);
                _PrecioBruto = utils.FormateaDOUBLE(_PrecioBruto, Const_General.DecimalesMoneda);

                _Linea.Precio = _Precio;
                _Linea.PrecioBruto = _PrecioBruto;
                CalcularImportes(_Linea);

                // When PrecioIniBruto equals _Cfg_Tpv.PrecioVarios, the initial prices are
                // replaced by the new ones too. Otherwise they keep the loaded values.
                if (_Linea.PrecioIniBruto == _Cfg_Tpv.PrecioVarios)
                {
                    _Linea.PrecioIni = _Precio;
                    _Linea.PrecioIniBruto = _PrecioBruto;
                }

                Modificado = true;
                RefrescarListas(_Linea);
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Asignar Precio", ex, ""); }
        }

        /// <summary>
        /// Vuelta de CalculadoraPage (funcion 9): quita la cantidad de la linea y la anota en
        /// negativo en LisElimina. Sin cantidad (0) se elimina la linea entera.
        /// </summary>
        public async void AsignarEliminar(double _Cantidad)
        {
            // As an async void callback it must catch everything itself; the try does that and
            // logs through GestorErrores.
            try
            {
                Obj_Nota _Linea = LineaSel;
                LineaSel = null;
                if (_Linea == null || !LisNota.Contains(_Linea)) return;

                // 0 means the whole line. A line of 3 with 0 entered loses all 3.
                if (_Cantidad == 0)
                    _Cantidad = _Linea.Cantidad;

                // Stops a line that is already at 0 from getting an empty or zero deletion.
                if (_Cantidad <= 0) return;

                // Asking for more than remains is refused, and neither the line nor LisElimina
                // changes.
                if (_Cantidad > _Linea.Cantidad)
                {
                    await Mensaje("Atencion", "No puede eliminar mas cantidad de la que tiene la linea", "Aceptar");
                    return;
                }

                // The first deletion from a line creates one copy with Cantidad 0 and registers it
                // in both Eliminadas and LisElimina. Later deletions add to that same copy, so
                // LisElimina holds at most one entry per line.
                if (!Eliminadas.TryGetValue(_Linea, out Obj_Nota _Eliminada))
                {
                    _Eliminada = _Linea.CopiarObjetoNota(_Linea);
                    _Eliminada.TipoIni = _Linea.TipoIni;
                    _Eliminada.Cantidad = 0;
                    Eliminadas.Add(_Linea, _Eliminada);
                    LisElimina.Add(_Eliminada);
                }

                // Rounding to 6 decimals stops repeated fractional steps from leaving tiny
                // residues, for example 0.3 - 0.1 - 0.2. Without it, the checks for exactly 0 here
                // and in GrabarNota would fail.
                _Linea.Cantidad = Math.Round(_Linea.Cantidad - _Cantidad, 6);
                CalcularImportes(_Linea);

                // The copy moves further below zero by the same amount. Deleting 1 and then 1 from
                // a line of 3 leaves the line at 1 and the copy at -2.
                _Eliminada.Cantidad = Math.Round(_Eliminada.Cantidad - _Cantidad, 6);
                CalcularImportes(_Eliminada);

                Modificado = true;
                RefrescarListas(_Linea);
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Asignar Eliminar", ex, ""); }
        }

        /// <summary>
        /// Vuelta de CalculadoraPage (funcion 10): devuelve a la linea lo eliminado de ella. Sin
        /// cantidad (0) se recupera todo lo eliminado.
        /// </summary>
        public async void AsignarRecuperar(double _Cantidad)
        {
            try
            {
                Obj_Nota _Linea = LineaSel;
                LineaSel = null;
                // Only lines with a pending deletion can recover. A missing LineaSel, or a line
                // whose copy was already removed, does nothing.
                if (_Linea == null || !Eliminadas.TryGetValue(_Linea, out Obj_Nota _Eliminada)) return;

                // The copy stores the deleted amount as a negative number, so -2 becomes 2
                // recoverable units.
                double _Eliminado = _Eliminada.Cantidad * -1;
                if (_Cantidad == 0)
                    _Cantidad = _Eliminado;

                if (_Cantidad <= 0) return;

                // Recovering more than was deleted is refused, so the line can never go above its
                // loaded quantity.
                if (_Cantidad > _Eliminado)
                {
                    await Mensaje("Atencion", "No puede recuperar mas cantidad de la eliminada", "Aceptar");
                    return;
                }

                // The line goes up and the copy moves toward 0 by the same amount, so the line's
                // quantity plus what is still deleted stays equal to the loaded quantity.
                _Linea.Cantidad = Math.Round(_Linea.Cantidad + _Cantidad, 6);
                CalcularImportes(_Linea);

                _Eliminada.Cantidad = Math.Round(_Eliminada.Cantidad + _Cantidad, 6);
                CalcularImportes(_Eliminada);

                // Once fully recovered, the copy leaves both Eliminadas and LisElimina. Nothing is
                // then sent as deleted for this line, and a later Eliminar creates a fresh copy.
                if (_Eliminada.Cantidad == 0)
                {
                    Eliminadas.Remove(_Linea);
                    LisElimina.Remove(_Eliminada);
                }

                Modificado = true;
                RefrescarListas(_Linea);
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al Asignar Recuperar", ex, ""); }
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// Waits for the alert to be dismissed and always returns true, so callers can await it
        /// before continuing.
        /// </summary>
        private async Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
        {
            await DisplayAlert(_Titulo, _Mensaje, _Boton);
            return true;
        }

        /// <summary>
        /// Returns false both when the test fails and when it throws, so Aceptar treats an
        /// exception the same as having no connection.
        /// </summary>
        private async Task<bool> TestearConexion_WIFI(bool _Reconectar)
        {
            bool _Result = false;
            try
            {
                ConectadoBD _ConectadoBD = new ConectadoBD();
                _Result = await _ConectadoBD.TestearConexion();
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error Testear Conexion WIFI ", ex, ""); }
            return _Result;
        }

        #endregion
    }
}
