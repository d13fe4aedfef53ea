/*
 * Decides whether the menu headers and menu items on a table agree before sending or billing.
 * CompruebaCabMenu first tallies the lines passed in through ContarMenuNota and uses
 * ControlArticulosMenu with Origen to decide whether the check applies. It then adds the totals
 * stored in Notas_Cu for the same local and table and compares menu items (Tipo 'M') with headers
 * (Tipo 'C') and their overall limit. If that passes, CompruebaCabMenuPrioridad repeats the
 * comparison for each priority from 1 to 4. Errors are logged through GestorErrores and leave the
 * result as it was.
 */
using CashMobile.Clases;
using CashMobile.Constantes;
using CashMobile.Objetos;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_CompruebaMenu
    {
        #region Propiedades
        private readonly string FormError = "(Comprueba Menu) ";
        #endregion

        #region Enum
        /// <summary>
        /// Each member is a character position in ControlArticulosMenu. Positions 0 and 1 govern
        /// billing, 2 and 3 sending from TPV and HT, and 4 blocking sends.
        /// </summary>
        public enum Col_ControlArtiMenu
        {
            Factu_Avisa,        //0
            Factu_Bloquea,      //1
            Avisa_Envia_TPV,    //2
            Avisa_Envia_HT,     //3
            Bloquear_Envios     //4
        }    
        #endregion

        /// <summary>
        /// Returns true when the check is switched off for this Origen, or when the items fit
        /// within every limit.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> CompruebaCabMenu(Obj_CompruebaMenu _Obj_CompruebaMenu)
        {
            Obj_PrioridadesNota _PrioridadesNota = new Obj_PrioridadesNota();


            #region GetCabMenuNota
            try
            {
                // Without LisNota the tallies stay at zero, and only the stored lines count.
                if (_Obj_CompruebaMenu.LisNota != null) {_PrioridadesNota = await ContarMenuNota(_Obj_CompruebaMenu.LisNota);}
                switch (_Obj_CompruebaMenu.Origen)
                {
                    // For sends ("E" and "EH"), a '0' at the matching warning position skips the
                    // check. Any other value goes on to the checks, whatever the blocking position
                    // holds.
                    case "E":
                        if (_Obj_CompruebaMenu.ControlArticulosMenu[(int)Col_ControlArtiMenu.Avisa_Envia_TPV] == '0')
                            return true;
                        if (_Obj_CompruebaMenu.ControlArticulosMenu[(int)Col_ControlArtiMenu.Bloquear_Envios] != '1')
                            break;
                        break;
                    case "EH":
                        if (_Obj_CompruebaMenu.ControlArticulosMenu[(int)Col_ControlArtiMenu.Avisa_Envia_HT] == '0')
                            return true;
                        if (_Obj_CompruebaMenu.ControlArticulosMenu[(int)Col_ControlArtiMenu.Bloquear_Envios] != '1')
                            break;
                        break;
                    // For billing ("F" and "FH"), the check is skipped only when both the billing
                    // warning and the billing block are '0'. Any other Origen always runs the
                    // checks.
                    case "F":
                    case "FH":
                        if (_Obj_CompruebaMenu.ControlArticulosMenu[(int)Col_ControlArtiMenu.Factu_Avisa] == '0' && _Obj_CompruebaMenu.ControlArticulosMenu[(int)Col_ControlArtiMenu.Factu_Bloquea] == '0')
                            return true;
                        break;
                }
            }
            catch (Exception ex)
            {
                // A null or too short ControlArticulosMenu throws before this point. The error is
                // logged and the checks below still run.
                GestorErrores _Err = new GestorErrores( FormError + "Error al verigicar tipo de envio al contar cabeceras y articulos de menu", ex, "Revisar ControlArticulos del CfConfig");
            }
            #endregion
            bool resultado = true;


            #region GetCabMenu
            try
            {
                //buscar articulos de menu pendientes
                Double vArtiMenu = 0;
                Double vCabMenu = 0;
                Double vMaxArtiMenu = 0;
                // Totals start from the passed-in lines and the queries below add the stored ones,
                // so both sets are counted together.
                if (_PrioridadesNota != null)
                {
                    vArtiMenu = _PrioridadesNota.ArtiTotal;
                    vCabMenu = _PrioridadesNota.CabMenu;
                    vMaxArtiMenu = _PrioridadesNota.MaxTotal;
                }

                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);

                // Sums the quantities of the stored menu items (Tipo 'M') for this local and
                // table.
                cnBD.SQL = "SELECT SUM(Cu.CANTIDAD) " +
                       "  FROM Notas_Cu Cu " +
                       " WHERE Cu.Tipo = 'M' " +
                       "  AND  Cu.CodigoLocal = @Param0 AND Cu.Mesa = @Param1 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", Const_General.CodigoLocal);
                cnBD.anadeParametro("@Param1", _Obj_CompruebaMenu.Mesa);
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0)) { vArtiMenu = vArtiMenu + double.Parse(cnBD.leer(0).ToString()); }
                }
                cnBD.cerrarLectura();

                // With no menu items at all, the header and limit checks are skipped and the
                // result stays true.
                if (vArtiMenu > 0) //saltar si articulos de menu es cero
                {
                    // For stored headers (Tipo 'C'), this sums their quantities and each quantity
                    // times the article's MaxArtiMenu, giving the total number of items those
                    // headers allow.
                    cnBD.SQL = "  SELECT SUM(Cu.CANTIDAD), SUM(Cu.Cantidad*Ar.MaxArtiMenu), SUM(Ar.MaxArtiMenu) " +
                            "    FROM Notas_Cu Cu " +
                            "   INNER JOIN Articulo Ar ON Cu.CodigoLocal = Ar.CodigoLocal AND Cu.ArticuloID = Ar.ArticuloID " +
                            "   WHERE TIPO = 'C' " +
                            "     AND Cu.CodigoLocal = @Param0 AND Cu.Mesa = @Param1 ";
                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", Const_General.CodigoLocal);
                    cnBD.anadeParametro("@Param1", _Obj_CompruebaMenu.Mesa);
                    await cnBD.ejecutar();
                    if (await cnBD.siguiente())
                    {
                        if (!await cnBD.esNulo(0)) { vCabMenu = vCabMenu + double.Parse(cnBD.leer(0).ToString()); }
                        if (!await cnBD.esNulo(1)) { vMaxArtiMenu = vMaxArtiMenu + double.Parse(cnBD.leer(1).ToString()); }
                        // Menu items with no header in either the passed-in or the stored lines
                        // fail here.
                        if (vCabMenu == 0)
                        {
                            resultado = false;
                        }

                        // When any overall limit exists, this comparison sets the result. Example:
                        // two headers of an article with MaxArtiMenu 3 allow 6 items, so 7 items
                        // give false and 6 give true. A total limit of 0 enforces nothing.
                        if (vMaxArtiMenu > 0)
                        {
                            resultado = vArtiMenu <= vMaxArtiMenu;
                        }
                    }
                    cnBD.cerrarLectura();
                }
                cnBD.cerrarConexion();

                // The per-priority check runs only when the overall check passed.
                if (resultado) resultado = await CompruebaCabMenuPrioridad(_Obj_CompruebaMenu.Mesa, _PrioridadesNota, _Obj_CompruebaMenu.Origen);
            }
            catch (Exception ex)
            {
                GestorErrores _Err = new GestorErrores(FormError + "Error al comprobar cabeceras de menu al facturar", ex, "");
            }
            #endregion

            return resultado;
        }

        /// <summary>
        /// Returns false when, for some priority from 1 to 4 that has a limit, the items of that
        /// priority exceed it. The reasons collect in _Mensaje, one line per priority exceeded.
        /// </summary>
        private async Task<bool>CompruebaCabMenuPrioridad(int vMesa, Obj_PrioridadesNota _PrioridadesNota, string _Origen)
        {
            bool resultado = true;
            string _Mensaje = "";

            #region DeclaracionesYObtenerArtiMenu
            utils _utils = new utils();
            try
            {
           
                // The arrays are indexed by priority 0 to 4. No step sets a limit for slot 0, so
                // priority-0 items count only toward the sum that triggers the lookup.
                Double[] vArtiMenu = new Double[5] ;
                Double vCabMenu  = 0;
                Double[] vMaxPrio = new Double[5]  ;
                Boolean[] vVerMaxPrio = new Boolean[5] ;
                if (_PrioridadesNota != null)
                {
                    vArtiMenu[1] = _PrioridadesNota.ArtiP1;
                    vArtiMenu[2] = _PrioridadesNota.ArtiP2;
                    vArtiMenu[3] = _PrioridadesNota.ArtiP3;
                    vArtiMenu[4] = _PrioridadesNota.ArtiP4;

                    vCabMenu = _PrioridadesNota.CabMenu;

                    // A limit from the passed-in lines counts only when it is non-zero.
                    // vVerMaxPrio marks which priorities have a limit to enforce.
                    if(_PrioridadesNota.MaxP1 != 0) { vMaxPrio[1] += _PrioridadesNota.MaxP1; vVerMaxPrio[1] = true; }
                    if(_PrioridadesNota.MaxP2 != 0) { vMaxPrio[2] += _PrioridadesNota.MaxP2; vVerMaxPrio[2] = true; }
                    if(_PrioridadesNota.MaxP3 != 0) { vMaxPrio[3] += _PrioridadesNota.MaxP3; vVerMaxPrio[3] = true; }
                    if(_PrioridadesNota.MaxP4 != 0) { vMaxPrio[4] += _PrioridadesNota.MaxP4; vVerMaxPrio[4] = true; }
                }


                //Obtener cantidad de articulos de menu pendientes
                //--------------------------------------------                
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);

                // Groups stored menu items by priority. The Prioridad value is used directly as
                // the array index, so it must lie between 0 and 4.
                cnBD.SQL = " SELECT Prioridad, SUM(Cu.CANTIDAD) " +
                       "    FROM Notas_Cu Cu " +
                       "      WHERE Cu.Tipo = 'M' " +
                       "    AND Cu.CodigoLocal = @Param0 AND Cu.Mesa = @Param1 " +
                       "   GROUP BY Prioridad	";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", Const_General.CodigoLocal);
                cnBD.anadeParametro("@Param1", vMesa);
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                while( await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0)) { vArtiMenu[int.Parse(cnBD.leer(0).ToString())] += double.Parse(cnBD.leer(1).ToString()); }
                }
                cnBD.cerrarLectura();
                // Limits are looked up only when at least one menu item exists.
                if(vArtiMenu[0] + vArtiMenu[1] + vArtiMenu[2] + vArtiMenu[3] + vArtiMenu[4] > 0 )
                {
                    // The inner join with Articulo_Menu keeps only headers that define
                    // per-priority limits. Each limit is multiplied by the header quantity, so two
                    // headers with MaxP1 1 allow 2 priority-1 items.
                    cnBD.SQL = "SELECT SUM(Cu.CANTIDAD), SUM(Cu.Cantidad*Me.MaxP1), SUM(Cu.Cantidad*Me.MaxP2), SUM(Cu.Cantidad*Me.MaxP3), SUM(Cu.Cantidad*Me.MaxP4) " +
                         "  FROM Notas_Cu Cu " +
                         " INNER JOIN Articulo Ar ON Cu.CodigoLocal = Ar.CodigoLocal AND Cu.ArticuloID = Ar.ArticuloID" +
                         " INNER JOIN Articulo_Menu Me ON Cu.CodigoLocal = Me.CodigoLocal AND Cu.ArticuloID = Me.ArticuloID " +
                         "  WHERE TIPO = 'C'" +
                         "   AND Cu.CodigoLocal = @Param0 AND Cu.Mesa = @Param1 ";
                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", Const_General.CodigoLocal);
                    cnBD.anadeParametro("@Param1", vMesa);
                        
                    await cnBD.ejecutar();
                    if (await cnBD.siguiente())
                    {
                        if (!await cnBD.esNulo(0)) { vCabMenu = vCabMenu + double.Parse(cnBD.leer(0).ToString()); }
                        // A non-null sum, even 0, marks that priority as limited. A stored limit
                        // of 0 therefore forbids any item of that priority.
                        if (!await cnBD.esNulo(1)) { vMaxPrio[1] = vMaxPrio[1] + double.Parse(cnBD.leer(1).ToString()); vVerMaxPrio[1] = true; }
                        if (!await cnBD.esNulo(2)) { vMaxPrio[2] = vMaxPrio[2] + double.Parse(cnBD.leer(2).ToString()); vVerMaxPrio[2] = true; }
                        if (!await cnBD.esNulo(3)) { vMaxPrio[3] = vMaxPrio[3] + double.Parse(cnBD.leer(3).ToString()); vVerMaxPrio[3] = true; }
                        if (!await cnBD.esNulo(4)) { vMaxPrio[4] = vMaxPrio[4] + double.Parse(cnBD.leer(4).ToString()); vVerMaxPrio[4] = true; }
                        if (vArtiMenu[0] + vArtiMenu[1] + vArtiMenu[2] + vArtiMenu[3] + vArtiMenu[4] > 0)
                        {
                            if(vVerMaxPrio[0] && vArtiMenu[0] > vMaxPrio[0]) { resultado = false; _Mensaje = _Mensaje + "- Hay " + vArtiMenu[0].ToString() + " y se permiten " + vMaxPrio[0].ToString() + " \n"; }
                            // Example: 3 priority-1 items against a limit of 2 set the result to
                            // false and add "- Hay 3 articulos de P1 y se permiten 2".
                            if(vVerMaxPrio[1] && vArtiMenu[1] > vMaxPrio[1]) { resultado = false; _Mensaje = _Mensaje + "- Hay " + vArtiMenu[1].ToString() + " articulos de P1 y se permiten " + vMaxPrio[1].ToString() + " \n"; }
                            if(vVerMaxPrio[2] && vArtiMenu[2] > vMaxPrio[2]) { resultado = false; _Mensaje = _Mensaje + "- Hay " + vArtiMenu[2].ToString() + " articulos de P2 y se permiten " + vMaxPrio[2].ToString() + " \n"; }
                            if(vVerMaxPrio[3] && vArtiMenu[3] > vMaxPrio[3]) { resultado = false; _Mensaje = _Mensaje + "- Hay " + vArtiMenu[3].ToString() + " articulos de P3 y se permiten " + vMaxPrio[3].ToString() + " \n"; }
                            if(vVerMaxPrio[4] && vArtiMenu[4] > vMaxPrio[4]) { resultado = false; _Mensaje = _Mensaje + "- Hay " + vArtiMenu[4].ToString() + " articulos de P4 y se permiten " + vMaxPrio[4].ToString() + " \n"; }
                        }
                    }
                    cnBD.cerrarLectura();
                }
                cnBD.cerrarConexion();

            }
            catch (Exception ex)
            {
                GestorErrores _Err = new GestorErrores(FormError + "Error al buscar maximos articulos de menu por prioridad", ex, "");
            }
            #endregion
            return resultado;
        }


        /// <summary>
        /// Tallies the given note lines: menu items per priority, and header quantities with the
        /// limits those headers grant.
        /// </summary>
        private async System.Threading.Tasks.Task <Obj_PrioridadesNota> ContarMenuNota(ObservableCollection<Obj_Nota> _Tabla)
        {
            Obj_PrioridadesNota _PrioridadesNota = new Obj_PrioridadesNota();
            Double[] Arti_Prio = new Double[5];
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);
                foreach(Obj_Nota _Nota in _Tabla)
                {
                    // Prioridad indexes a five-slot array, so it must lie between 0 and 4.
                    // Priority-0 items are counted there but are not copied into the result.
                    if(_Nota.Tipo == "M")
                    {
                        Arti_Prio[_Nota.Prioridad] = Arti_Prio[_Nota.Prioridad] + _Nota.Cantidad;
                    }
                    if (_Nota.Tipo == "C")
                    {
                        Double vCant = _Nota.Cantidad;
                        int articuloID = _Nota.ArticuloID;
                        // Each header line adds its quantity. It also adds, from its article, the
                        // overall MaxArtiMenu and the four per-priority limits, each multiplied by
                        // that quantity. The left join keeps MaxArtiMenu when the article has no
                        // Articulo_Menu row.
                        _PrioridadesNota.CabMenu = _PrioridadesNota.CabMenu + _Nota.Cantidad;
                        cnBD.SQL = " SELECT Ar.MaxArtiMenu, Me.MaxP1, Me.MaxP2, Me.MaxP3, Me.MaxP4 " +
                                "   FROM Articulo Ar LEFT JOIN Articulo_Menu Me ON ( Ar.CodigoLocal = Me.CodigoLocal AND Ar.ArticuloID = Me.ArticuloID ) " +
                                "  WHERE Ar.CodigoLocal = @Param0 AND Ar.ArticuloID = @Param1 ";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", Const_General.CodigoLocal);
                        cnBD.anadeParametro("@Param1", articuloID);
                        // The connection is opened and closed once for each header line.
                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();
                        if (await cnBD.siguiente())
                        {
                            // Example: a line of 2 headers whose article has MaxArtiMenu 3 adds 6
                            // to MaxTotal.
                            if (!await cnBD.esNulo(0)) { _PrioridadesNota.MaxTotal = _PrioridadesNota.MaxTotal + (double.Parse(cnBD.leer(0).ToString()) * vCant); }
                            if (!await cnBD.esNulo(1)) { _PrioridadesNota.MaxP1 = _PrioridadesNota.MaxP1 + (double.Parse(cnBD.leer(1).ToString()) * vCant); }
                            if (!await cnBD.esNulo(2)) { _PrioridadesNota.MaxP2 = _PrioridadesNota.MaxP2 + (double.Parse(cnBD.leer(2).ToString()) * vCant); }
                            if (!await cnBD.esNulo(3)) { _PrioridadesNota.MaxP3 = _PrioridadesNota.MaxP3 + (double.Parse(cnBD.leer(3).ToString()) * vCant); }
                            if (!await cnBD.esNulo(4)) { _PrioridadesNota.MaxP4 = _PrioridadesNota.MaxP4 + (double.Parse(cnBD.leer(4).ToString()) * vCant); }
                        }
                        cnBD.cerrarLectura();
                        cnBD.cerrarConexion();
                    }
                }
                // Priority counts are copied only after the loop. If a lookup throws, they stay at
                // zero while the header and limit totals keep what was added before the error.
                _PrioridadesNota.ArtiP1 = Arti_Prio[1];
                _PrioridadesNota.ArtiP2 = Arti_Prio[2];
                _PrioridadesNota.ArtiP3 = Arti_Prio[3];
                _PrioridadesNota.ArtiP4 = Arti_Prio[4];
                // ArtiTotal covers priorities 1 to 4 only.
                _PrioridadesNota.ArtiTotal = Arti_Prio[1] + Arti_Prio[2] + Arti_Prio[3] + Arti_Prio[4];
            }
            catch (Exception ex)
            {
                GestorErrores _Err = new GestorErrores( FormError + "Error al contar cabeceras y articulos de menu", ex, "");
            }
            return _PrioridadesNota;
        }

    }
}
