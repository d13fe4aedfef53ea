/*
 * Handles the order ticket held in LisNota on the point-of-sale page. Edits are made through modal
 * entry pages (description, price, quantity, diners, destination table), each handed this page
 * through TpvPadre and a FuncionPadre code naming the action. Before sending, JuntaPrecio folds
 * each extra's prices into the line before it, then JuntaNota combines identical lines, and
 * BD_ProcesarNota stores the result; the live list is cleared only if that succeeds. Further
 * helpers check the StockOut list, show previously sent lines grouped by priority, and test the
 * connection. The connection test and the reconnection timer share the Block_TestearWifi flag so
 * that only one test runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;

using System.Threading.Tasks;

using CashMobile.Objetos;
using CashMobile.Clases;
using CashMobile.Constantes;
using CashMobile.Config;
using CashMobile.BD;

namespace CashMobile
{
	public partial class TpvPage : ContentPage
    {
        /// <summary>
        /// Looks up the extras group whose Grupo equals _Extra in ExtraCa.Lis_ExtraCa. If it
        /// exists, the view switches to "EXTRA" with _CanExtras stored in CanExtras, and that group
        /// is selected in cvExtraCa after the view is rebuilt. If no group matches, nothing
        /// changes. Exceptions are passed to GestorErrores and not rethrown, like in every method
        /// here.
        /// </summary>
        private void ExtraAsociado(int _Extra, int _CanExtras)
        {
            try
            {
                Obj_ExtraCa _ExtraCa = ExtraCa.Lis_ExtraCa.Find(x => x.Grupo == _Extra);
                if (_ExtraCa != null)
                {
                    MostraGrupo = "EXTRA";
                    CanExtras = _CanExtras;
                    VerGruposExtras(MostraGrupo, CanExtras);
                    cvExtraCa.SelectedItem = _ExtraCa;
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Extra Asociado", ex, "");
            }
        }

        /// <summary>
        /// Always returns true, so the result says nothing about whether the text changed. A
        /// rejected edit shows a message and returns before the entry page opens. A null _Nota does
        /// nothing.
        /// </summary>
        private async Task<bool> CambioTexto(Obj_Nota _Nota, bool _Comprobar)
        {
            try
            {
                if (_Nota != null)
                {
                    if (_Comprobar)
                    {
                        // Policy values: 0 means no restriction; 1 blocks extras ("E"); 2 and 3
                        // allow only extras, and 3 also requires ArticuloID 0. For example, under
                        // 3 an extra with ArticuloID 12 gets the "Extra asociado" message. 4
                        // blocks every line. Any other value falls through the switch and behaves
                        // like 0.
                        switch (_Cfg_Tpv.CambioTexto)
                        {
                            case 0: //Sin restriccion
                                break;
                            case 1: //Texto de Articulo
                                if (_Nota.Tipo == "E")
                                {
                                    await Mensaje("Atencion", "No puede cambiar el texto a un Extra", "Aceptar");
                                    return true;
                                }
                                break;
                            case 2: //Texto de Extra
                                if (_Nota.Tipo != "E")
                                {
                                    await Mensaje("Atencion", "No puede cambiar el texto a un Articulo", "Aceptar");
                                    return true;
                                }
                                break;
                            case 3: //Texto de Extra Asociado
                                if (_Nota.Tipo != "E")
                                {
                                    await Mensaje("Atencion", "No puede cambiar el texto a un Articulo", "Aceptar");
                                    return true;
                                }
                                if (_Nota.ArticuloID != 0)
                                {
                                    await Mensaje("Atencion", "No puede cambiar el texto a un Extra asociado", "Aceptar");
                                    return true;
                                }
                                break;
                            case 4: //No Editable
                                await Mensaje("Atencion", "No puede cambiar el texto manualmente", "Aceptar");
                                return true;
                        }
                    }
                    // Text keyboard without password masking, with input length capped at
                    // Cfg_Global.LonDescArticulo.
                    Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora
                    {
                        Texto_Titulo1 = "Entrar DESCRIPCION",
                        Texto_Teclado = Keyboard.Text,
                        Texto_Password = false,
                        Texto_Longitud = Cfg_Global.LonDescArticulo
                    };

                    var Texto = new TextoPage(_Cf_Calculadora);
                    Texto.TpvPadre = this;
                    Texto.FuncionPadre = (int)Obj_FuncionPadre.Fun.TPV_Descripcion;

                    // The awaited push completes once the page is shown, not when it closes.
                    // IniciarGrupo is therefore cleared before the user has typed anything.
                    await Navigation.PushModalAsync(Texto, true);
                    IniciarGrupo = false;
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Editar Descripcion de Articulo ", ex, "");
            }
            return true;
        }

        /// <summary>
        /// Lines of type "M" or "G" return true at once without asking for a price. Any other line
        /// opens the calculator with its current price as default. A null _Nota throws, the error
        /// is logged, and the method still returns true.
        /// </summary>
        private async Task<bool> PedirPrecio(Obj_Nota _Nota)
        {
            try
            {
                if (_Nota.Tipo == "M" || _Nota.Tipo == "G")
                {
                    return true;
                }
                // The range is -9999 to 9999, but Negativo is false, and decimals come from
                // _Cfg_Tpv.DecimalesPrecio.
                Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora
                {
                    Titulo1 = "Entrar PRECIO",
                    MinNumero = -9999,
                    MaxNumero = 9999,
                    Decimales = _Cfg_Tpv.DecimalesPrecio,
                    Negativo = false,
                    PorDefecto = _Nota.Precio
                };

                var Calculadora = new CalculadoraPage(_Cf_Calculadora);
                Calculadora.TpvPadre = this;
                Calculadora.FuncionPadre = (int)Obj_FuncionPadre.Fun.TPV_Precio;

                await Navigation.PushModalAsync(Calculadora, true);
                IniciarGrupo = false;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Pedir Precio", ex, "");
            }
            return true;
        }

        /// <summary>
        /// Extras return without a prompt. ReplicaExtras with "CANTIDAD" is what copies an
        /// article's quantity onto the extras that follow it.
        /// </summary>
        private async Task<bool> PedirCantidad(Obj_Nota _Nota)
        {
            try
            {
                if (_Nota.Tipo == "E")
                {
                    return true;
                }
                // Negative quantities are allowed only while Camarero.Anula is true. The decimals
                // come from _Cfg_Tpv.DecimalesCantidad.
                Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora
                {
                    Titulo1 = "Entrar CANTIDAD",
                    MinNumero = -9999,
                    MaxNumero = 9999,
                    Decimales = _Cfg_Tpv.DecimalesCantidad,
                    Negativo = Camarero.Anula,
                    PorDefecto = _Nota.Cantidad
                };

                var Calculadora = new CalculadoraPage(_Cf_Calculadora);
                Calculadora.TpvPadre = this;
                Calculadora.FuncionPadre = (int)Obj_FuncionPadre.Fun.TPV_Cantidad;

                await Navigation.PushModalAsync(Calculadora, true);
                IniciarGrupo = false;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Pedir Cantidad", ex, "");
            }
            return true;
        }

        /// <summary>
        /// Asks for the diner count of the current table, shown from Nota_Ca.Mesa. The default is
        /// Mesa.Personas, whole numbers only, minimum 1. This page is pushed without animation.
        /// Unlike the line edits, this prompt and PedirCambiarAMesa leave IniciarGrupo unchanged.
        /// </summary>
        public async Task<bool> PedirComensales()
        {
            try
            {
                Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora
                {
                    Titulo1 = $"Mesa {Nota_Ca.Mesa}",
                    Titulo2 = "Entrar COMENSALES",
                    MinNumero = 1,
                    MaxNumero = 9999,
                    Decimales = 0,
                    Negativo = false,
                    PorDefecto = Mesa.Personas
                };

                CalculadoraPage Calculadora = new CalculadoraPage(_Cf_Calculadora);
                Calculadora.TpvPadre = this;
                Calculadora.FuncionPadre = (int)Obj_FuncionPadre.Fun.Total_Comensales;

                await Navigation.PushModalAsync(Calculadora, false);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Pedir Comensales", ex, "");
            }
            return true;
        }

        /// <summary>
        /// Asks for a destination table as a whole number between 1 and 8999, with 0 prefilled.
        /// </summary>
        public async Task<bool> PedirCambiarAMesa()
        {
            try
            {
                Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora
                {
                    Titulo1 = $"Mesa {Nota_Ca.Mesa}",
                    Titulo2 = "Entrar Mesa Destino",
                    MinNumero = 1,
                    MaxNumero = 8999,
                    Decimales = 0,
                    Negativo = false,
                    PorDefecto = 0
                };

                CalculadoraPage Calculadora = new CalculadoraPage(_Cf_Calculadora);
                Calculadora.TpvPadre = this;
                Calculadora.FuncionPadre = (int)Obj_FuncionPadre.Fun.TPV_CambiarAMesa;

                await Navigation.PushModalAsync(Calculadora, true);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cambiar a Mesa", ex, "");
            }
            return true;
        }

        /// <summary>
        /// Walks LisNota from the last line down to index 1 and folds each extra's amounts into the
        /// line directly before it; index 0 is never treated as an extra. Going backwards lets a
        /// chain of extras add up. For example, article A 2.00 followed by E1 0.50 and E2 0.30
        /// works like this: at E2, E1 becomes 0.80 and E2 is zeroed; at E1, A becomes 2.80.
        /// </summary>
        private void JuntaPrecio()
        {
            try
            {
                for (int i = LisNota.Count - 1; i > 0; i--)
                {
                    if (LisNota[i].Tipo == "E")
                    {
                        //Antes de borrar asociamos el valor del extra
                        if (LisNota[i - 1].Tipo != "M")
                        {
                            LisNota[i - 1].Precio = utils.FormateaDOUBLE(LisNota[i - 1].Precio + LisNota[i].Precio, Const_General.DecimalesMoneda);
                            LisNota[i - 1].PrecioBruto = utils.FormateaDOUBLE(LisNota[i - 1].PrecioBruto + LisNota[i].PrecioBruto, Const_General.DecimalesMoneda);
                            LisNota[i - 1].PrecioIni = utils.FormateaDOUBLE(LisNota[i - 1].PrecioIni + LisNota[i].PrecioIni, Const_General.DecimalesMoneda);
                            LisNota[i - 1].PrecioIniBruto = utils.FormateaDOUBLE(LisNota[i - 1].PrecioIniBruto + LisNota[i].PrecioIniBruto, Const_General.DecimalesMoneda);
                            LisNota[i - 1].Coste = utils.FormateaDOUBLE(LisNota[i - 1].Coste + LisNota[i].Coste, Const_General.DecimalesMoneda);
                        }
                        // Importe and ImporteBruto are recalculated as Cantidad times the new
                        // price, formatted to Const_General.DecimalesMoneda decimals. This also
                        // happens for the menu case, where the price has not changed.
                        LisNota[i - 1].Importe = utils.FormateaDOUBLE(LisNota[i - 1].Cantidad * LisNota[i - 1].Precio, Const_General.DecimalesMoneda);
                        LisNota[i - 1].ImporteBruto = utils.FormateaDOUBLE(LisNota[i - 1].Cantidad * LisNota[i - 1].PrecioBruto, Const_General.DecimalesMoneda);

                        //Ponemos el Extra a cero por si el establecimiento quiere que los vea
                        LisNota[i].Precio = 0;
                        LisNota[i].PrecioBruto = 0;
                        LisNota[i].PrecioIni = 0;
                        LisNota[i].PrecioIniBruto = 0;
                        LisNota[i].Coste = 0;
                        LisNota[i].Importe = 0;
                        LisNota[i].ImporteBruto = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al asociar precios de extras a los articulos asociados", ex, "");
            }
        }
        
        /// <summary>
        /// Does nothing when _Cfg_Tpv.JuntaArtiPedido is greater than 0. Otherwise it marks later
        /// duplicates of a line with Tipo "B", adds their quantity to the first occurrence, and
        /// deletes the marked lines in a second pass. Example: [A x1, B x1, A x2] becomes [A x3, B
        /// x1].
        /// </summary>
        private void JuntaNota()
        {
            try
            {
                if (_Cfg_Tpv.JuntaArtiPedido > 0)
                {
                    return;
                }
                string _Next = "N";

                //Juntamos articulos con los mismos literales y tarifa y prioridad
                for (int i = 0; i <= LisNota.Count - 2; i++)
                {
                    // A line counts as a merge target only if neither it nor the next line is an
                    // extra. An article that carries extras therefore keeps its own quantity.
                    if (LisNota[i].Tipo != "E" && LisNota[i + 1].Tipo != "E")
                    {
                        // Lines whose Prioridad lies between MinPrioCorta and MaxPrioCorta,
                        // inclusive, are never used as merge targets.
                        if (LisNota[i].Prioridad < _Cfg_Tpv.MinPrioCorta || LisNota[i].Prioridad > _Cfg_Tpv.MaxPrioCorta)
                        {
                            for (int j = i + 1; j <= LisNota.Count - 1; j++)
                            {
                                // _Next becomes "E" when line j is itself an extra or is followed
                                // by one, which rules j out. For the last line, _Next is its own
                                // type.
                                if (j < (LisNota.Count - 1) && LisNota[j].Tipo != "E")
                                {
                                    _Next = LisNota[j + 1].Tipo;
                                }
                                else
                                {
                                    _Next = LisNota[j].Tipo;
                                }

                                // Every listed field must match, and both quantities must be whole
                                // numbers. For example, 1.5 units never merge.
                                if (_Next != "E"
                                    && LisNota[j].ArticuloID == LisNota[i].ArticuloID
                                    && LisNota[j].Descripcion == LisNota[i].Descripcion
                                    && LisNota[j].Precio == LisNota[i].Precio
                                    && LisNota[j].Prioridad == LisNota[i].Prioridad
                                    && LisNota[j].Tipo == LisNota[i].Tipo
                                    && LisNota[j].Tarifa == LisNota[i].Tarifa
                                    && LisNota[j].Menu == LisNota[i].Menu
                                    && !utils.TieneDecimales(LisNota[j].Cantidad)
                                    && !utils.TieneDecimales(LisNota[i].Cantidad))
                                {
                                    LisNota[i].Cantidad = LisNota[i].Cantidad + LisNota[j].Cantidad;
                                    // Unlike JuntaPrecio, these totals are not passed through
                                    // FormateaDOUBLE.
                                    LisNota[i].Importe = LisNota[i].Cantidad * LisNota[i].Precio;
                                    LisNota[i].ImporteBruto = LisNota[i].Cantidad * LisNota[i].PrecioBruto;
                                    LisNota[j].Tipo = "B";
                                }
                            }
                        }
                    }
                }

                //Borramos articulos juntados
                int i2 = 0;
                // Each step looks at the element after i2, and i2 only advances when nothing is
                // removed. A run of consecutive marked lines is therefore all deleted. Index 0 is
                // never marked, because j starts at i + 1, so checking from index 1 is enough.
                while (i2 < (LisNota.Count - 1))
                {
                    if (LisNota[i2 + 1].Tipo == "B")
                    {
                        LisNota.RemoveAt(i2 + 1);
                    }
                    else
                    {
                        i2++;
                    }
                }
            }  
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Juntar la nota", ex, "");
            }
        }

        /// <summary>
        /// Applies an action to the extras belonging to the article at or before _Posi. It walks
        /// back to the nearest non-extra, stopping at index 1, and if none is found i2 ends at 0.
        /// It then handles every consecutive extra after i2 until it reaches a non-extra or the end
        /// of the list. An index outside the list throws, and the error is logged.
        /// </summary>
        private void ReplicaExtras(int _Posi, string _Tipo)
        {
            try
            {
                Obj_Nota _Nota = new Obj_Nota();
                Obj_Nota _NotaOri = new Obj_Nota();
                int i2;

                _Nota = LisNota[_Posi];

                for (i2 = _Posi; i2 > 0; i2--)
                {
                    if (LisNota[i2].Tipo != "E")
                    {
                        _NotaOri = LisNota[i2];
                        break;
                    }
                }

                if (_NotaOri == null)
                {
                    return;
                }

                int i = i2 + 1;

                while (i < LisNota.Count)
                {
                    if (LisNota[i].Tipo != "E")
                    {
                        break;
                    }
                    // CANTIDAD copies the article's quantity. INVITAR and MENU zero the extras'
                    // prices when the article is "G" or "M", and otherwise restore PrecioIni and
                    // PrecioIniBruto; totals are recalculated in all these cases. PRIORIDAD copies
                    // the priority. Unknown actions change nothing but still walk the extras.
                    switch (_Tipo)
                    {
                        case "CANTIDAD":
                            LisNota[i].Cantidad = LisNota[i2].Cantidad;
                            LisNota[i].Importe = LisNota[i].Cantidad * LisNota[i].Precio;
                            LisNota[i].ImporteBruto = LisNota[i].Cantidad * LisNota[i].PrecioBruto;
                            break;
                        case "INVITAR":
                        case "MENU":
                            if(LisNota[i2].Tipo == "G" || LisNota[i2].Tipo == "M")
                            {
                                LisNota[i].Precio = 0;
                                LisNota[i].PrecioBruto = 0;
                            }
                            else
                            {
                                LisNota[i].Precio = LisNota[i].PrecioIni;
                                LisNota[i].PrecioBruto = LisNota[i].PrecioIniBruto;
                            }
                            LisNota[i].Importe = LisNota[i].Cantidad * LisNota[i].Precio;
                            LisNota[i].ImporteBruto = LisNota[i].Cantidad * LisNota[i].PrecioBruto;
                            break;
                        case "BORRAR":
                            // RemoveAt shifts the next line into position i, so the loop continues
                            // without incrementing. Example: [A, E, E, B] becomes [A, B].
                            LisNota.RemoveAt(i);
                            continue;
                        case "PRIORIDAD":
                            LisNota[i].Prioridad = LisNota[i2].Prioridad;
                            break;
                        default:
                            break;
                    }
                    if (_Tipo != "BORRAR")
                    {
                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Replicar Extras", ex, "");
            }
        }

        /// <summary>
        /// Returns false when there is no connection, when the store call fails, or when an
        /// exception occurs. JuntaPrecio and JuntaNota change LisNota in place before the send. If
        /// sending fails, the list stays in its merged, extras-zeroed form, and a later call works
        /// on that form.
        /// </summary>
        private async Task<bool> ProcesarNota()
        {
            bool _Correcto = true;
            try
            {
                //Antes de nada tesriamos la conexion wifi
                if (!await TestearConexion_WIFI(true))
                {
                    // This branch is also taken when another connection test is already running,
                    // because TestearConexion_WIFI then returns false. On a real failure, passing
                    // true has already started the reconnection timer.
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }
                //Antes de la juntar articulos pasamos los precios de los extras al articulo
                JuntaPrecio();
                // Progress updates are posted to the main thread. The bar shown here is not hidden
                // anywhere in this method.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ProgressBarEnvio.Progress = 0.3;
                    lbProgresBarEnvio.Text = "30%";
                    ProgressBarEnvio.IsVisible = true;
                    lbProgresBarEnvio.IsVisible = true;
                });
                // Runs after JuntaPrecio, so the price comparison in JuntaNota uses prices that
                // already include the folded-in extras.
                JuntaNota();
                Device.BeginInvokeOnMainThread(() =>
                {
                    ProgressBarEnvio.Progress = 0.6;
                    lbProgresBarEnvio.Text = "60%";
                });

                Obj_ProcesarNota _ProcesarNota = new Obj_ProcesarNota(_Cfg_Tpv, Nota_Ca, Mesa, LisNota);
                BD_ProcesarNota _BD_ProcesarNota = new BD_ProcesarNota();
                // The send receives the TPV configuration, the ticket header, the table and the
                // merged lines. Its result decides whether the ticket is cleared.
                _Correcto = await _BD_ProcesarNota.ProcesarNotaAsync(_ProcesarNota);

                //Borramos la Nota actual
                if (_Correcto && LisNota.Count > 0)
                {
                    LisNota.Clear();
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    ProgressBarEnvio.Progress = 1;
                    lbProgresBarEnvio.Text = "100%";
                });
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al procesar nota", ex, "");
                _Correcto = false;
            }
            return _Correcto;
        }

        /// <summary>
        /// Returns whether the article may be added. Articles not listed in StockOut.Lis_StockOut
        /// are always allowed and leave the list unchanged.
        /// </summary>
        private async Task<bool> ComprobarStockOut(int _ArticuloID, double _Cantidad, bool _Avisar)
        {
            bool _Resul = true;
            try
            {
                int _Posi = -1;
                if (StockOut.Lis_StockOut.Count > 0)
                {
                    //Comprobamos si esta controlado su estado
                    for (int i = 0; i < StockOut.Lis_StockOut.Count; i++)
                    {
                        if (StockOut.Lis_StockOut[i].ArticuloID == _ArticuloID)
                        {
                            _Posi = i;
                            break;
                        }
                    }
                    //Si esta controlado comprobamos su estado
                    if (_Posi >= 0)
                    {
                        // State 1 only warns when the remaining Cantidad is below the request, and
                        // the article is still allowed. State 2 refuses the article. Any other
                        // state allows it silently.
                        switch (StockOut.Lis_StockOut[_Posi].Estado)
                        {
                            case 1:
                                if (_Avisar && StockOut.Lis_StockOut[_Posi].Cantidad < _Cantidad)
                                {
                                    await Mensaje("STOCK", "Posiblemente este agotado", "Aceptar");
                                }
                                break;
                            case 2:
                                if (_Avisar)
                                {
                                    await Mensaje("STOCK", "Este producto esta agotado", "Aceptar");
                                }
                                _Resul = false;
                                break;
                        }
                        //Realizamos control de cantidades
                        if (_Resul)
                        {
                            // The count is reduced even when _Avisar is false, and it can go
                            // negative. For example, 3 remaining with a request for 5 under state
                            // 1 gives a warning, the article is accepted, and -2 remains. A
                            // negative _Cantidad adds to the count.
                            StockOut.Lis_StockOut[_Posi].Cantidad = StockOut.Lis_StockOut[_Posi].Cantidad - _Cantidad;
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al comprobar StockOut", ex, "");
            }
            return _Resul;
        }

        /// <summary>
        /// Loads the formatted history for the current table and binds it to lvNotaOld. Always
        /// returns true.
        /// </summary>
        private async Task<bool> CargarNotaOld()
        {
            try
            {
                LisNotaOld = await CargarNota_String();
                lvNotaOld.ItemsSource = LisNotaOld;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Cargar Nota Old", ex, "");
            }
            return true;
        }

        /// <summary>
        /// The history list is shown only when _Ver is true and the current ticket is empty.
        /// Example: _Ver true with two lines in LisNota shows the live list instead. Any other call
        /// restores the live list if it is hidden.
        /// </summary>
        private async Task<bool> VerNotaOld(bool _Ver)
        {
            try
            {
                if (_Ver && LisNota.Count == 0)
                {
                    await CargarNotaOld();
                    lvNota.IsVisible = false;
                    lvNotaOld.IsVisible = true;
                }
                else
                {
                    if (lvNota.IsVisible == false)
                    {
                        lvNota.IsVisible = true;
                        lvNotaOld.IsVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error VerNotaOld ", ex, "");
            }
            return true;
        }

        /// <summary>
        /// Loads the sent lines of the current local and table. It adds a separator row whenever
        /// Prioridad changes, and a total row at the end. Example: priorities 1, 1, 2 give "---
        /// ORDEN 1 ---", two lines, "--- ORDEN 2 ---", one line. _Orden starts at 0, so leading
        /// lines with priority 0 get no header.
        /// </summary>
        private async Task<List<Obj_Nota>> CargarNota_String()
        {
            List<Obj_Nota> _LisNotaOld = new List<Obj_Nota>();
            List<Obj_Nota> _LisNotaZoom = new List<Obj_Nota>();
            double _Total = 0;
            try
            {
                BD_HistoNota _BD_HistoNota = new BD_HistoNota();
                await _BD_HistoNota.CargarHisto(Nota_Ca.CodigoLocal, Nota_Ca.Mesa, true);

                _LisNotaOld = _BD_HistoNota.LisNota;
                int _Orden = 0;

                foreach(Obj_Nota _Nota in _LisNotaOld)
                {
                    if(_Orden != _Nota.Prioridad)
                    {
                        // Separator and total rows are plain Obj_Nota objects with only
                        // TmpZoomSeparador set.
                        Obj_Nota _Sepa = new Obj_Nota {
                            TmpZoomSeparador = "--- ORDEN " + _Nota.Prioridad.ToString() + " ---"
                        };
                        _LisNotaZoom.Add(_Sepa);
                        _Orden = _Nota.Prioridad;
                    }
                    _LisNotaZoom.Add(_Nota);
                    // The total adds up ImporteBruto, and its row is added only when the sum is
                    // not 0. If an exception occurs, the rows built so far are returned.
                    _Total += _Nota.ImporteBruto;
                }

                if(_Total != 0)
                {
                    Obj_Nota _LNotaTotal = new Obj_Nota
                    {
                        TmpZoomSeparador = "TOTAL       " + utils.FormateaSTR(_Total.ToString(), Const_General.DecimalesMoneda)
                    };
                    _LisNotaZoom.Add(_LNotaTotal);
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar Nota antigua en TPV", ex, "");
            }

            return _LisNotaZoom;
        }

        /// <summary>
        /// If another test is running, this logs and returns false, which callers cannot tell apart
        /// from a lost connection. The flag is cleared after the try/catch, so an exception does
        /// not leave it set.
        /// </summary>
        private async Task<bool> TestearConexion_WIFI(bool _Reconectar)
        {
            if (Block_TestearWifi)
            {
                new GestorErrores(FormError + "Testear Conexion WIFI Block = true", "");
                return false;
            }
            Block_TestearWifi = true;

            bool _Result = false;
            try
            {
                ConectadoBD _ConectadoBD = new ConectadoBD();
                _Result = await _ConectadoBD.TestearConexion();
                // The non-short-circuit & evaluates both values and gives the same result as &&
                // here. On failure with _Reconectar true, the timer starts retrying.
                if (!_Result & _Reconectar) 
                {
                    timerReconexion.Start();
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Testear Conexion WIFI ", ex, "");
            }

            Block_TestearWifi = false;
            return _Result;
        }

        /// <summary>
        /// Runs on each timer tick. It returns at once if a test is already in progress, and
        /// otherwise stops the timer for the length of the test. Success, or more than 100 failed
        /// attempts, resets the counter, hides the connection banner, and leaves the timer stopped.
        /// </summary>
        private async void TimerReconexion_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Block_TestearWifi)
            {
                return;
            }

            Block_TestearWifi = true;
            try
            {
                timerReconexion.Stop();
                ConectadoBD _ConectadoBD = new ConectadoBD();

                if(await _ConectadoBD.TestearConexion() || _Reconexiones > 100)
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
                        lbConexion.Text = " wifi(" + _ConectadoBD._EstadoConexion.SenyalWIFI + _BDTest + ") ";

                        frConexion.IsVisible = true;
                        frConexion.BackgroundColor = Cfg_Global.ColorNaranja;
                        lbConexion.IsVisible = true;
                        lbConexion.BackgroundColor = Cfg_Global.ColorNaranja;

                    });

                    // Each failure counts an attempt and restarts the timer for the next try.
                    _Reconexiones += 1;
                    timerReconexion.Start();
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Timer Reconexion ", ex, "");
            }
            Block_TestearWifi = false;
        }
    }
}
