/*
 * Builds and edits the order lines (LisNota) of a point-of-sale page and drives the panels that
 * pick products, combos and extras. Picking a group loads its product buttons, filtered by the
 * table's tariff and an active or date window. Picking a product goes through Mostrar_Articulo,
 * which derives net and gross prices from the VAT and surcharge tables, applies any promotion
 * discount, rounds, and appends an Obj_Nota. Extras are inserted right after the selected line,
 * while table actions first check the connection and then call the database classes. The handlers
 * share the Block re-entry flag, and MostraGrupo and CanExtras decide what VerGruposExtras shows.
 */
using CashMobile.BD;
using CashMobile.Clases;
using CashMobile.Constantes;
using CashMobile.Objetos;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CashMobile
{
    public partial class TpvPage : ContentPage
    {

        // INFORMA EL PRECIO EN EL ARTICULO
        public void AsignarPrecio(Double _Precio)
        {
            // Any failure below is passed to GestorErrores and swallowed, so the caller gets no
            // signal that the price was not applied.
            try
            {
                // PrecBruto starts as the typed value; the VAT branch below decides whether it
                // stays gross or is raised to gross.
                Double PrecBruto = _Precio;
                // signacion de precio
                if (LisNota.Count > 0)
                    if (lvNota.SelectedItem != null)
                    {
                        // The selected row is located in LisNota by reference; a selection that is
                        // not an Obj_Nota in the list yields -1 and the method stops before
                        // touching anything.
                        Int32 Fila = LisNota.IndexOf((lvNota.SelectedItem as CashMobile.Objetos.Obj_Nota));

                        if (Fila < 0)
                            return;

                        // Segun parametro de aplicacion tiene IVA incluido
                        if (this.Mesa.IVAIncluido == true)
                        {
                            // With VAT included, the typed price is gross, so it is divided by (1
                            // + VAT% + surcharge%) to get the net Precio, and PrecBruto keeps the
                            // gross value. Example: 12.10 at 21% VAT and 0% surcharge gives 10.00
                            // net and 12.10 gross.
                            _Precio = _Precio / (1 + (((_Cfg_Tpv.Tipo_Iva[LisNota[Fila].TipoIva] * 0.01) + (_Cfg_Tpv.Tipo_Rec[LisNota[Fila].TipoIva] * 0.01))));
                        }
                        else
                        {
                            // Without VAT included, the typed price is the net Precio, and
                            // PrecBruto is raised to gross with the same factor, so it always
                            // ends up holding the gross value that is stored in PrecioBruto.
                            PrecBruto = PrecBruto * (1 + (((_Cfg_Tpv.Tipo_Iva[LisNota[Fila].TipoIva] * 0.01) + (_Cfg_Tpv.Tipo_Rec[LisNota[Fila].TipoIva] * 0.01))));
                        }
                        // Both unit prices are rounded to the currency decimals before the line
                        // amounts are computed, so Importe and ImporteBruto derive from the
                        // rounded values.
                        _Precio = utils.FormateaDOUBLE(_Precio, Const_General.DecimalesMoneda);
                        PrecBruto = utils.FormateaDOUBLE(PrecBruto, Const_General.DecimalesMoneda);

                        LisNota[Fila].Precio = _Precio;
                        LisNota[Fila].PrecioBruto = PrecBruto;
                        // Amounts are quantity times rounded unit price; for example 3 units at
                        // 10.00 net and 12.10 gross give 30.00 and 36.30.
                        LisNota[Fila].Importe = LisNota[Fila].Cantidad * _Precio;
                        LisNota[Fila].ImporteBruto = LisNota[Fila].Cantidad * PrecBruto;

                        // A line whose initial gross price equals the PrecioVarios marker has its
                        // initial prices overwritten as well. After that, PrecioIniBruto no longer
                        // matches the marker, so a later price edit on the same line leaves
                        // PrecioIni untouched unless the typed price equals the marker.
                        if (LisNota[Fila].PrecioIniBruto == _Cfg_Tpv.PrecioVarios)
                        {
                            LisNota[Fila].PrecioIni = _Precio;
                            LisNota[Fila].PrecioIniBruto = PrecBruto;
                        }

                        // Setting ItemsSource to null and back to the same list makes the ListView
                        // rebuild its rows so the changed values appear.
                        lvNota.ItemsSource = null;
                        lvNota.ItemsSource = LisNota;
                        // Selection is cleared and then set again on the rebuilt row, after
                        // scrolling the edited line into view.
                        lvNota.SelectedItem = null;
                        // Posiciona me en la linea de los productos
                        var myArticulo = LisNota[Fila];
                        lvNota.ScrollTo(myArticulo, ScrollToPosition.MakeVisible, true);
                        lvNota.SelectedItem = myArticulo;
                    }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Editar Precio de Articulo ", Ex, "");
            }
        }

        /// <summary>
        /// Replaces the description of the selected line, using the same guards and list refresh as
        /// AsignarPrecio.
        /// </summary>
        public void AsignarDescripcion(String _Texto)
        {
            try
            {
                if (LisNota.Count > 0)
                    if (lvNota.SelectedItem != null)
                    {
                        Int32 Fila = LisNota.IndexOf((lvNota.SelectedItem as CashMobile.Objetos.Obj_Nota));
                        if (Fila < 0)
                            return;

                        // The text is stored exactly as given, including an empty string.
                        LisNota[Fila].Descripcion = _Texto;

                        lvNota.ItemsSource = null;
                        lvNota.ItemsSource = LisNota;
                        lvNota.SelectedItem = null;
                        // Posiciona me en la linea de los productos
                        var myArticulo = LisNota[Fila];
                        lvNota.ScrollTo(myArticulo, ScrollToPosition.MakeVisible, true);
                        lvNota.SelectedItem = myArticulo;
                    }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Editar Descripcion de Articulo ", Ex, "");
            }
        }

        /// <summary>
        /// Returns false only when there is no connection; a server refusal or an exception still
        /// ends with true after the message or error report.
        /// </summary>
        public async Task<Boolean> AsignarComensales(Int32 _Comensales)
        {
            try
            {
                if (!await TestearConexion_WIFI(true))
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }
                BD_Nota_Ca BD_NotCa = new BD_Nota_Ca();
                // The local Personas value and its label change only after the server accepts the
                // new count, so screen and server stay in step.
                if (await BD_NotCa.CambiarComensales(_Cfg_Tpv.CodigoLocal, Nota_Ca.Mesa, _Comensales))
                {
                    Nota_Ca.Personas = _Comensales;
                    lbComensales.Text = Nota_Ca.Personas.ToString();
                }
                else
                    await Mensaje("Error", "Error al cambiar los comensales de la mesa", "Aceptar");
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Asignar Comensales ", Ex, "");
            }
            return true;
        }

        /// <summary>
        /// Moves the current note to another table, returning false on no connection, a locked
        /// destination table or an exception, and true otherwise, whatever CambiaMesa reports.
        /// </summary>
        public async Task<Boolean> AsignarCambiarAMesa(Int32 _AMesa)
        {
            Boolean _Result = true;
            try
            {
                if (!await TestearConexion_WIFI(true))
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }

                BD.BD_Mesa BD_Mesa = new BD.BD_Mesa();
                // MesaBloqueada returns the number of the terminal holding the destination table;
                // only a value above zero blocks the move.
                int _TpvOcupa = await BD_Mesa.MesaBloqueada(Nota_Ca.CodigoLocal, _AMesa);
                if (_TpvOcupa > 0)
                {
                    await Mensaje("Atencion", "La Mesa destino esta siendo usada por el Terminal " + _TpvOcupa + ", Intentelo mas tarde", "Aceptar");
                    return false;
                }

                // A destination of 0 or the current table skips the move entirely and still
                // returns true.
                if (_AMesa != 0 && _AMesa != Nota_Ca.Mesa)
                {
                    CashMobile.BD.BD_Nota BD_Nota = new BD.BD_Nota();
                    // CargaCopiaPase is awaited before the operator, terminal, printer and
                    // invoice-series fields are copied from Nota_Ca, and CambiaMesa runs last with
                    // those values set.
                    await BD_Nota.CargaCopiaPase();
                    BD_Nota.CodigoLocal = Nota_Ca.CodigoLocal;
                    BD_Nota.NumOperador = Nota_Ca.NumOperador;
                    BD_Nota.NombreOperador = Nota_Ca.NombreOperador;
                    BD_Nota.NumTerminal = Nota_Ca.NumTerminal;
                    BD_Nota.ConfigImpre = Nota_Ca.ConfigImpre;
                    BD_Nota.SerieFacturas = Nota_Ca.SerieFacturas;
                    Int32 _Result1 = await BD_Nota.CambiaMesa(Nota_Ca.Mesa, _AMesa);
                    // Code 1 is the only one that leaves the table through SalirMesa; codes 2 to 6
                    // show a message and the user stays on the page, and 0 or any other code does
                    // nothing.
                    switch (_Result1)
                    {
                        case 0:
                            break;
                        case 1:
                            await SalirMesa();
                            break;
                        case 2:
                            await Mensaje("Atencion", "La MESA ORIGEN no tiene articulos", "Aceptar");
                            break;
                        case 3:
                            await Mensaje("Atencion", "La MESA DESTINO no existe o esta fuera de su rango", "Aceptar");
                            break;
                        case 4:
                            await Mensaje("Atencion", "Las MESAS tienen tarifas diferentes", "Aceptar");
                            break;
                        case 5:
                            await Mensaje("Atencion", "No puede cambiar entre mesas tipo Barra/Fast Food", "Aceptar");
                            break;
                        case 6:
                            await Mensaje("Atencion", "Debe introducir una mesa destino difrente a la origen", "Aceptar");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Cambiar a Mesa", Ex, "");
                _Result = false;
            }
            return _Result;
        }

        /// <summary>
        /// Leaves the current table: resets the pickers and either stays on the page or unlocks the
        /// table and closes the page.
        /// </summary>
        private async Task<Boolean> SalirMesa()
        {
            Boolean _Result = true;

            try
            {
                // The picker returns to groups with no pending extras before any exit path.
                VerGruposExtras("GRUPO", 0);

                // With NoSalirTPV the table is neither unlocked nor closed; the page stays open
                // and, if PedirPersonas is set, asks for the diner count again.
                if (Mesa.NoSalirTPV)
                {
                    if (Mesa.PedirPersonas)
                        await PedirComensales();
                    return _Result;
                }

                //Liberamos la Mesa
                BD.BD_Mesa BD_Mesa = new BD.BD_Mesa();
                // The lock is released for this terminal before the page closes, so other
                // terminals can open the table.
                await BD_Mesa.DesBloquear(Nota_Ca.CodigoLocal, Nota_Ca.Mesa, Const_General.NumTerminal);

                // Salimos de la pantalla
                _Result = await CerrarPantalla();
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Enviar Nota", Ex, "");
            }
            return _Result;
        }

        // EVENTOS
        private void BtnReducirGrupCa_Pressed(object sender, EventArgs e)
        {
            // Block is shared by the picker handlers, so a tap that arrives while another handler
            // is running is ignored.
            if (Block)
                return;
            Block = true;

            try
            {
                // Tamaño normal
                GridGrupos.ColumnDefinitions[0].Width = 70;
                // The expand and reduce buttons swap visibility, so only the action that changes
                // the current width is offered.
                btnAmpliarGrupCa.IsVisible = true;
                btnReducirGrupCa.IsVisible = false;
            }
            catch
            {
            }
            // Block is cleared after the empty catch, so an exception cannot leave the handlers
            // locked.
            Block = false;
        }

        private void BtnAmpliarGrupCa_Pressed(object sender, EventArgs e)
        {
            if (Block)
                return;
            Block = true;

            try
            {
                //Tamaño Columna Izquierda
                GridGrupos.ColumnDefinitions[0].Width = 100;
                // The wider column (100 against 70) goes with showing only the reduce button.
                btnAmpliarGrupCa.IsVisible = false;
                btnReducirGrupCa.IsVisible = true;
            }
            catch
            {
            }
            Block = false;
        }


        /// <summary>
        /// Toggles between groups and extras; from COMBO it goes to GRUPO because any state other
        /// than GRUPO maps there.
        /// </summary>
        private void BtnGrupoExtra_Pressed(object sender, EventArgs e)
        {
            if (Block)
                return;
            Block = true;

            try
            {
                if (MostraGrupo == "GRUPO") MostraGrupo = "EXTRA";
                else MostraGrupo = "GRUPO";
                // Switching panels discards any pending extra count, so the EXTRAS label loses its
                // number.
                CanExtras = 0;
                VerGruposExtras(MostraGrupo, CanExtras);
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error btnGruposExtra", Ex, "");
            }
            Block = false;
        }

        /// <summary>
        /// Flips the barcode mode and returns to the group view, without checking Block.
        /// </summary>
        private void BtnCodBarras_Pressed(object sender, EventArgs e)
        {
            Const_General.VerCodBarras = !Const_General.VerCodBarras;
            MostraGrupo = "GRUPO";
            CanExtras = 0;
            VerGruposExtras(MostraGrupo, CanExtras);
            // Clearing the group selection lets the same group be picked again and raise
            // SelectionChanged.
            cvGrupCa.SelectedItem = null;
        }

        private void CvGrupCa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.CurrentSelection.Count > 0)
                {
                    // A selection that is not an Obj_GrupCa makes this throw, and the catch below
                    // reports it.
                    Int32 NumSeleccionado = (e.CurrentSelection[0] as Obj_GrupCa).Grupo;

                    // While Block_PrimerAppear is set, picking a group also turns barcode mode off
                    // and records the group in Tpv_UltimoGrupo.
                    if (Block_PrimerAppear)
                        Const_General.VerCodBarras = false;

                    // Si intenta recargar el ultimo grupo no lo recoge
                    if (Block_PrimerAppear)
                        Const_General.Tpv_UltimoGrupo = NumSeleccionado;

                    CargaGrupCa(NumSeleccionado);
                }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al seleccionar GrupCa", Ex, "");
            }
        }

        /// <summary>
        /// Loads the product buttons of one group: matching group, the table's tariff, and either
        /// Activo 1 or Activo 2 with the current time inside DeFecha to HaFecha inclusive, ordered
        /// by Posi.
        /// </summary>
        private void CargaGrupCa(Int32 _NumGrupo)
        {
            try
            {
                // Leaving barcode mode swaps its panel for the product panel, so the loaded
                // buttons become visible.
                if (slCodBarras.IsVisible)
                {
                    slCodBarras.IsVisible = false;
                    slGrupCu.IsVisible = true;
                }

                Int32 _Tarifa = Mesa.Tarifa;
                // The time is read once, so every item is compared against the same moment when
                // the deferred query is enumerated.
                DateTime _Ahora = DateTime.Now;

                cvGrupCu_Cajas.ItemsSource = null;
                cvGrupCu_Cajas.ItemsSource =
                          GrupCu.Lis_GrupCu
                          .Where
                          (_Grupo => _Grupo.Grupo == _NumGrupo)
                          .Where
                          (_Grupo => _Grupo.Tarifa == _Tarifa)
                          .Where
                          (_Grupo => _Grupo.Activo == 1
                                    || (_Grupo.Activo == 2 && _Ahora >= _Grupo.DeFecha && _Ahora <= _Grupo.HaFecha))
                          .OrderBy
                          (_Grupo => _Grupo.Posi);
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al cargar GrupCa", Ex, "");
            }
        }

        private async void CvGrupCu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Block)
                return;
            Block = true;
            // The whole page is disabled while the article is added, because price or text prompts
            // may be awaited, and it is enabled again afterwards.
            slMain.IsEnabled = false;

            try
            {
                if (e.CurrentSelection.Count > 0)
                {
                    Obj_GrupCu GrupoCu = e.CurrentSelection[0] as Obj_GrupCu;
                    await Mostrar_Articulo(GrupoCu);
                }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Sleccionar Articulo Grup_cu", Ex, "");
            }
            slMain.IsEnabled = true;

            Block = false;
        }

        /// <summary>
        /// A combo item first returns the panels to groups and then adds the item like a normal
        /// product, with CanExtras left as it was.
        /// </summary>
        private async void CvComboCu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Block)
                return;
            Block = true;
            try
            {
                if (e.CurrentSelection.Count > 0)
                {
                    MostraGrupo = "GRUPO";
                    VerGruposExtras(MostraGrupo, CanExtras);

                    Obj_GrupCu ComboCu = e.CurrentSelection[0] as Obj_GrupCu;
                    await Mostrar_Articulo(ComboCu);
                }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Seleccionar Articulo Combo_cu", Ex, "");
            }
            Block = false;
        }

        /// <summary>
        /// Loads combo items whose Grupo equals the given number, which Mostrar_Articulo passes as
        /// the combo article's ID, for the table's tariff and ordered by Posi, with no Activo
        /// filter.
        /// </summary>
        private void CargarComboCu(Int32 _NumGrupo)
        {
            try
            {
                // A zero number leaves the previous combo buttons in place.
                if (_NumGrupo != 0)
                {
                    Int32 _Tarifa = Mesa.Tarifa;

                    cvComboCu_Cajas.ItemsSource = null;
                    cvComboCu_Cajas.ItemsSource =
                              ComboCu.Lis_ComboCu
                              .Where
                              (_Combo => _Combo.Grupo == _NumGrupo)
                              .Where
                              (_Combo => _Combo.Tarifa == _Tarifa)
                              .OrderBy
                              (_Combo => _Combo.Posi);
                }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al cargar ComboCu", Ex, "");
            }
        }

        /// <summary>
        /// Adds a picked button as a new order line, or opens the combo panel when the button is a
        /// combo, and then offers any extras linked to it.
        /// </summary>
        private async Task<Boolean> Mostrar_Articulo(Obj_GrupCu _GrupoCu)
        {
            try
            {
                //Limpiamos el indicador
                await VerNotaOld(false);

                if (_GrupoCu != null)
                {
                    // get botn de un menu
                    if (_GrupoCu.Combo != 0)
                    {
                        // A combo button adds no line and skips the stock check; it only shows the
                        // combo items and returns.
                        CargarComboCu(_GrupoCu.ArticuloID);
                        MostraGrupo = "COMBO";
                        VerGruposExtras(MostraGrupo, 0);
                        return true;
                    }

                    Double _Can = 1;
                    Double _Precio = _GrupoCu.Precio;
                    Double _PrecioB = _GrupoCu.Precio;

                    // When the stock check fails, both pickers are cleared so the same button can
                    // be tapped again, and the method returns false.
                    if (!await ComprobarStockOut(_GrupoCu.ArticuloID, _Can, true))
                    {
                        cvGrupCu_Cajas.SelectedItem = null;
                        cvComboCu_Cajas.SelectedItem = null;
                        return false;
                    }

                    // Segun parametro de aplicacion tiene IVA incluido
                    if (this.Mesa.IVAIncluido == true)
                        _Precio = _Precio / (1 + (((_Cfg_Tpv.Tipo_Iva[_GrupoCu.TipoIva] * 0.01) + (_Cfg_Tpv.Tipo_Rec[_GrupoCu.TipoIva] * 0.01))));
                    else
                        _PrecioB = _PrecioB * (1 + (((_Cfg_Tpv.Tipo_Iva[_GrupoCu.TipoIva] * 0.01) + (_Cfg_Tpv.Tipo_Rec[_GrupoCu.TipoIva] * 0.01))));

                    //Promocion Descuento
                    if (Nota_Ca.DtoPromocion != 0 && FamiliaEnPromo(_GrupoCu.Familia, Nota_Ca.FamPromocion))
                    {
                        // The promotion cuts net and gross by the same percentage; for example
                        // 10.00 net and 12.10 gross at 10% become 9.00 and 10.89.
                        _Precio -= (_Precio * (Nota_Ca.DtoPromocion / 100d));
                        _PrecioB -= (_PrecioB * (Nota_Ca.DtoPromocion / 100d));
                    }

                    // Rounding comes after VAT and discount, so the stored unit prices are the
                    // rounded results of both steps.
                    _Precio = utils.FormateaDOUBLE(_Precio, Const_General.DecimalesMoneda);
                    _PrecioB = utils.FormateaDOUBLE(_PrecioB, Const_General.DecimalesMoneda);

                    //Definimos la prioridad
                    int _Prioridad = _GrupoCu.Prioridad;

                    try
                    {
                        // With a non-empty note, the new line takes the last line's priority when
                        // HeredarPrioridad is 5 or equals the article's own priority; an empty
                        // note keeps the article's priority.
                        if (LisNota.Count > 0 && (_Cfg_Tpv.HeredarPrioridad == 5 || _Cfg_Tpv.HeredarPrioridad == _Prioridad))
                            _Prioridad = LisNota[LisNota.Count - 1].Prioridad;
                    }
                    catch { }
                    //Insertamos el Articulo
                    Obj_Nota _Producto = new Obj_Nota
                    {
                        Sala = Nota_Ca.Sala,
                        Mesa = Nota_Ca.Mesa,
                        Cuenta = Nota_Ca.Cuenta,
                        ArticuloID = _GrupoCu.ArticuloID,
                        Descripcion = _GrupoCu.Descripcion,
                        Cantidad = _Can,
                        Precio = _Precio,
                        Importe = _Can * _Precio,
                        PrecioBruto = _PrecioB,
                        ImporteBruto = _Can * _PrecioB,
                        Coste = _GrupoCu.Coste,
                        PrecioIni = _Precio,
                        PrecioIniBruto = _PrecioB,
                        Prioridad = _Prioridad,
                        Tipo = _GrupoCu.Tipo,
                        TipoIva = _GrupoCu.TipoIva,
                        IvaIncluido = Mesa.IVAIncluido,
                        Tarifa = _GrupoCu.Tarifa,
                        Impresora = _GrupoCu.Impresora,
                        Impresora2 = _GrupoCu.Impresora2,
                        Impresora3 = _GrupoCu.Impresora3,
                        Impresora4 = _GrupoCu.Impresora4,
                        Menu = _GrupoCu.Menu,
                        Operador = Nota_Ca.NumOperador,
                        Familia = _GrupoCu.Familia,
                        Personas = Nota_Ca.Personas,
                        CodPromocion = Nota_Ca.CodPromocion
                    };

                    // Products always go to the end of the note, unlike extras, which go after the
                    // selected line.
                    LisNota.Add(_Producto);

                    //Si es articulo variable
                    int _FilaActual = LisNota.Count - 1;
                    // When the stored gross price equals the PrecioVarios marker and the type is
                    // not "M", the price is asked for, and AsignarPrecio then replaces both
                    // current and initial prices.
                    if (_FilaActual >= 0 && LisNota[_FilaActual].Tipo != "M" && LisNota[_FilaActual].PrecioBruto == _Cfg_Tpv.PrecioVarios)
                        await PedirPrecio(LisNota[_FilaActual]);

                    // A description equal to TextoAutomatico triggers a text prompt for the new
                    // line.
                    if (_FilaActual >= 0 && LisNota[_FilaActual].Descripcion == _Cfg_Tpv.TextoAutomatico)
                        await CambioTexto(LisNota[_FilaActual], false);

                    // Posiciona me en la linea de los productos
                    var myArticulo = lvNota.ItemsSource.Cast<object>().LastOrDefault();
                    // The last item of the list view's ItemsSource is scrolled to and selected, so
                    // a following extra attaches to this line.
                    lvNota.ScrollTo(myArticulo, ScrollToPosition.MakeVisible, true);
                    lvNota.SelectedItem = myArticulo;
                }

                cvGrupCu_Cajas.SelectedItem = null;
                cvComboCu_Cajas.SelectedItem = null;

                // Linked extras are offered after the line is added, passing the number of extras
                // the button requires.
                if (_GrupoCu.Extra != 0)
                    ExtraAsociado(_GrupoCu.Extra, _GrupoCu.CanExtras);
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Mostrar Articulo ", Ex, "");
            }
            return true;
        }

        /// <summary>
        /// Returns true when the promotion covers the family: an empty or null list covers every
        /// family, otherwise the list is read as comma-separated integers.
        /// </summary>
        public Boolean FamiliaEnPromo(int vFamilia, String vFamiliasPromo)
        {
            Boolean Result = false;
            try
            {
                if (String.IsNullOrEmpty(vFamiliasPromo))
                {
                    Result = true;
                }
                else
                {
                    // Every entry is checked with no early exit, so "3,7,3" with family 3 still
                    // returns true, and Int32.Parse accepts spaces around entries such as "3, 7".
                    for (int j = 0; j < vFamiliasPromo.Split(',').Length; j++)
                    {
                        if (vFamilia == Int32.Parse(vFamiliasPromo.Split(',')[j].ToString()))
                        {
                            Result = true;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // A list entry that is not an integer is reported and the family counts as
                // covered, so the discount still applies.
                var GestError = new GestorErrores(FormError + "Error al comprobar si la promocion se acota por familia, revisar configuracion en Promociones", Ex, vFamiliasPromo);
                Result = true;
            }
            return Result;
        }

        private void CvExtraCa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.CurrentSelection.Count > 0)
                {
                    // Loads the extras of the chosen category: matching group, the table's tariff
                    // or tariff 0, active or within the date window, ordered by Posi.
                    Obj_ExtraCa ExtraCa = e.CurrentSelection[0] as Obj_ExtraCa;
                    cvExtraCu_Cajas.ItemsSource = null;

                    Int32 _Tarifa = Mesa.Tarifa;
                    Int32 _NumExtra = ExtraCa.Grupo;
                    DateTime _Ahora = DateTime.Now;

                    cvExtraCu_Cajas.ItemsSource =
                              ExtraCu.Lis_ExtraCu
                              .Where
                              (_Extra => _Extra.Grupo == _NumExtra)
                              .Where
                              (_Extra => _Extra.Tarifa == _Tarifa || _Extra.Tarifa == 0)
                              .Where
                              (_Extra => _Extra.Activo == 1
                                        || (_Extra.Activo == 2 && _Ahora >= _Extra.DeFecha && _Ahora <= _Extra.HaFecha))
                              .OrderBy
                              (_Extra => _Extra.Posi);


                }
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al seleccionar ExtraCa", Ex, "");
            }
        }

        private async void CvExtraCu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Block)
                return;
            Block = true;

            try
            {
                // Extras need a non-empty note and a selected line to attach to; otherwise the tap
                // only clears the selection.
                if (e.CurrentSelection.Count > 0 && LisNota.Count > 0)
                {
                    if (lvNota.SelectedItem != null)
                    {
                        Obj_ExtraCu ExtraCu = e.CurrentSelection[0] as Obj_ExtraCu;
                        await Mostrar_Extra(ExtraCu);
                        // CanExtras counts down the required extras; from 2, one extra leaves the
                        // label "EXTRAS" with 1, and the next returns to the group view.
                        if (CanExtras > 0)
                        {
                            CanExtras--;
                            if (CanExtras == 0)
                                MostraGrupo = "GRUPO";
                        }
                        VerGruposExtras(MostraGrupo, CanExtras);
                    }
                }

                // Clearing the extra selection lets the same extra be picked again for the next
                // line.
                cvExtraCu_Cajas.SelectedItem = null;
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Seleccionar Extra ", Ex, "");
            }
            Block = false;
        }

        /// <summary>
        /// Builds an extra line that copies quantity, VAT type, priority, tariff, printers, menu
        /// and family from the selected line and is marked with type "E".
        /// </summary>
        private async Task<Boolean> Mostrar_Extra(Obj_ExtraCu _ExtraCu)
        {
            try
            {
                if (_ExtraCu != null)
                {
                    // Posiciono segun el articulo seleccionado
                    Obj_Nota _ArtSelecc = lvNota.SelectedItem as Obj_Nota;

                    // The extra takes the parent's quantity, so 2 coffees with a 0.50 extra give
                    // an Importe of 1.00.
                    double _Can = _ArtSelecc.Cantidad;
                    double _Precio = _ExtraCu.Precio;
                    double _PrecioB = _ExtraCu.Precio;

                    // Segun parametro de aplicacion tiene IVA incluido
                    if (this.Mesa.IVAIncluido == true)
                        _Precio = _Precio / (1 + (((_Cfg_Tpv.Tipo_Iva[_ArtSelecc.TipoIva] * 0.01) + (_Cfg_Tpv.Tipo_Rec[_ArtSelecc.TipoIva] * 0.01))));
                    else
                        _PrecioB = _PrecioB * (1 + (((_Cfg_Tpv.Tipo_Iva[_ArtSelecc.TipoIva] * 0.01) + (_Cfg_Tpv.Tipo_Rec[_ArtSelecc.TipoIva] * 0.01))));

                    //Promocion Descuento
                    if (Nota_Ca.DtoPromocion != 0 && _Precio != 0 && FamiliaEnPromo(_ArtSelecc.Familia, Nota_Ca.FamPromocion))
                    {
                        // The discount is applied only when the net price is not zero, and the
                        // parent's family decides whether the promotion covers it.
                        _Precio -= (_Precio * (Nota_Ca.DtoPromocion / 100d));
                        _PrecioB -= (_PrecioB * (Nota_Ca.DtoPromocion / 100d));
                    }

                    _Precio = utils.FormateaDOUBLE(_Precio, Const_General.DecimalesMoneda);
                    _PrecioB = utils.FormateaDOUBLE(_PrecioB, Const_General.DecimalesMoneda);

                    //Insertamos el Articulo
                    Obj_Nota _Producto = new Obj_Nota
                    {
                        Sala = Nota_Ca.Sala,
                        Mesa = Nota_Ca.Mesa,
                        Cuenta = Nota_Ca.Cuenta,
                        ArticuloID = _ExtraCu.ArticuloID,
                        Descripcion = _ExtraCu.Descripcion,
                        Cantidad = _Can,
                        Precio = _Precio,
                        Importe = _Can * _Precio,
                        PrecioBruto = _PrecioB,
                        ImporteBruto = _Can * _PrecioB,
                        Coste = _ExtraCu.Coste,
                        PrecioIni = _Precio,
                        PrecioIniBruto = _PrecioB,
                        Prioridad = _ArtSelecc.Prioridad,
                        Tipo = "E",
                        TipoIva = _ArtSelecc.TipoIva,
                        IvaIncluido = Mesa.IVAIncluido,
                        Tarifa = _ArtSelecc.Tarifa,
                        Impresora = _ArtSelecc.Impresora,
                        Impresora2 = _ArtSelecc.Impresora2,
                        Impresora3 = _ArtSelecc.Impresora3,
                        Impresora4 = _ArtSelecc.Impresora4,
                        Menu = _ArtSelecc.Menu,
                        Operador = Nota_Ca.NumOperador,
                        Familia = _ArtSelecc.Familia,
                        Personas = Nota_Ca.Personas,
                        CodPromocion = Nota_Ca.CodPromocion
                    };
                    int _PosicionArticuloSeleccionado = LisNota.IndexOf(lvNota.SelectedItem as CashMobile.Objetos.Obj_Nota);
                    // The extra is inserted right after its parent; since the new extra becomes
                    // selected, the next extra goes after it, keeping picks in order.
                    LisNota.Insert(_PosicionArticuloSeleccionado + 1, _Producto);

                    //Si el texto es automatico se lo pedimos
                    int _FilaActual = _PosicionArticuloSeleccionado + 1;
                    if (_FilaActual >= 0 && LisNota[_FilaActual].Descripcion == _Cfg_Tpv.TextoAutomatico)
                        await CambioTexto(LisNota[_FilaActual], false);

                    // Posiciona me en la linea de los productos
                    var myArticulo = LisNota[_FilaActual];
                    lvNota.ScrollTo(myArticulo, ScrollToPosition.MakeVisible, true);
                    // Selecting the inserted extra moves the anchor, so the next extra attaches
                    // below it rather than directly below the product.
                    lvNota.SelectedItem = myArticulo;
                }

                cvGrupCu_Cajas.SelectedItem = null;
            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al Mostrar Extra", Ex, "");
            }
            return true;
        }

        /// <summary>
        /// Shows exactly one panel set for "GRUPO", "EXTRA" or "COMBO"; any other value hides all
        /// of them and leaves the button text unchanged.
        /// </summary>
        private void VerGruposExtras(String _Grupo, Int32 _CanExtras)
        {
            try
            {
                bool VerGrupos = false, VerExtras = false, VerCombos = false;

                if (_Grupo == "GRUPO") VerGrupos = true;
                if (_Grupo == "EXTRA") VerExtras = true;
                if (_Grupo == "COMBO") VerCombos = true;

                slGrupCa.IsVisible = VerGrupos;
                // In the group view, barcode mode decides whether product buttons or the barcode
                // panel appear, and never both.
                slGrupCu.IsVisible = VerGrupos && !Const_General.VerCodBarras;
                slCodBarras.IsVisible = VerGrupos && Const_General.VerCodBarras;
                slExtraCa.IsVisible = VerExtras;
                slExtraCu.IsVisible = VerExtras;
                slComboCu.IsVisible = VerCombos;

                switch (_Grupo)
                {
                    case "GRUPO":
                        btnGrupoExtra.Text = "GRUPOS";
                        // In GRUPO and COMBO modes the toggle button uses the extras colour, and
                        // in EXTRA mode the groups colour.
                        btnGrupoExtra.BackgroundColor = Config.Cfg_Global.ExtraCa_ColorFondo;
                        break;
                    case "EXTRA":
                        btnGrupoExtra.Text = "EXTRAS";
                        btnGrupoExtra.BackgroundColor = Config.Cfg_Global.GrupCa_ColorFondo;
                        if (_CanExtras > 0)
                        {
                            // With extras still required, the category list is hidden so only the
                            // loaded extra items show, and the label carries the remaining count.
                            btnGrupoExtra.Text = "EXTRAS \r" + _CanExtras.ToString();
                            slExtraCa.IsVisible = false;
                        }
                        break;
                    case "COMBO":
                        btnGrupoExtra.Text = "COMBO";
                        btnGrupoExtra.BackgroundColor = Config.Cfg_Global.ExtraCa_ColorFondo;
                        break;
                }

            }
            catch (Exception Ex)
            {
                GestorErrores GestError = new GestorErrores(FormError + "Error al cambiar grupos y extras ", Ex, "");
            }
        }


    }
}
