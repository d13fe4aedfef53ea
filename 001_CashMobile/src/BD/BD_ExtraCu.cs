/*
 * Loads the extra items of one local (Extra_Cu rows with a non-empty description) into
 * Lis_ExtraCu. Each item is joined with its article cost, its tariff price and its colour codes,
 * and gets the display settings from Cfg_Tpv. Tarifa_cu is joined per article, so an article
 * priced in several tariffs yields one item per tariff. Ordering by Tarifa, Extra and Posi groups
 * the items by tariff first. Cargar returns false on any exception.
 */
using System;
using System.Collections.Generic;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;
using Xamarin.Forms;

namespace CashMobile.BD
{
    public class BD_ExtraCu
    {
        /// <summary>
        /// Cargar adds to this list without clearing it.
        /// </summary>
        public List<Obj_ExtraCu> Lis_ExtraCu { get; set; }
        private string FormError = "(BD_ExtraCu) ";
        public BD_ExtraCu()
        {
            Lis_ExtraCu = new List<Obj_ExtraCu>();
        }

        public async System.Threading.Tasks.Task<Boolean> Cargar(int _CodigoLocal, Cfg_Tpv _Cfg_Tpv)
        {
            Boolean _Result = true;
            try
            {
                utils u = new utils();
                ConexionBD cnBD = new ConexionBD(u.ConexionDatos);
                // Cu.Descripcion <> '' also drops null descriptions, because a comparison with
                // null is not true in SQL. Example: an article with prices in tariffs 1 and 2
                // appears as two items, with tariff 1 first.
                cnBD.SQL = "  SELECT Cu.Extra "
                         + "      ,Cu.Posi "
                         + "      ,Cu.ArticuloID "
                         + "      ,Cu.Descripcion "
                         + "      ,T.Tarifa "
                         + "		,T.Precio "
                         + "		,A.Coste "
                         + "      ,Cu.Activo "
                         + "      ,Cu.DeFecha "
                         + "      ,Cu.HaFecha "
                         + "      ,C.Color "
                         + "      ,C.ColorTexto "

                         + "      FROM Extra_Cu Cu "
                         + "     LEFT JOIN Articulo A ON Cu.CodigoLocal = A.CodigoLocal AND Cu.ArticuloID = A.ArticuloID "
                         + "     LEFT JOIN Tarifa_cu T ON Cu.CodigoLocal = T.CodigoLocal AND Cu.ArticuloID = T.ArticuloID "
                         + "     LEFT JOIN Color C ON Cu.CodigoLocal = C.CodigoLocal AND Cu.Color = C.Codigo"

                         + "    WHERE Cu.Descripcion <> '' AND Cu.CodigoLocal = @Param0  "
                         + "  ORDER BY T.Tarifa, Cu.Extra, Cu.Posi ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                while (await cnBD.siguiente())
                {
                    Obj_ExtraCu _iExtraCu = new Obj_ExtraCu();
                    if (!await cnBD.esNulo(0)) { _iExtraCu.Grupo = int.Parse(cnBD.leer(0).ToString()); }
                    if (!await cnBD.esNulo(1)) { _iExtraCu.Posi = int.Parse(cnBD.leer(1).ToString()); }
                    if (!await cnBD.esNulo(2)) { _iExtraCu.ArticuloID = int.Parse(cnBD.leer(2).ToString()); }
                    if (!await cnBD.esNulo(3)) { _iExtraCu.Descripcion = cnBD.leer(3).ToString(); }
                    // Tarifa, Precio and Coste come from left joins. They keep the item's defaults
                    // when the article has no Tarifa_cu or Articulo row.
                    if (!await cnBD.esNulo(4)) { _iExtraCu.Tarifa = int.Parse(cnBD.leer(4).ToString()); }
                    if (!await cnBD.esNulo(5)) { _iExtraCu.Precio = double.Parse(cnBD.leer(5).ToString()); }
                    if (!await cnBD.esNulo(6)) { _iExtraCu.Coste = double.Parse(cnBD.leer(6).ToString()); }
                    if (!await cnBD.esNulo(7)) { _iExtraCu.Activo = int.Parse(cnBD.leer(7).ToString()); }
                    if (!await cnBD.esNulo(8)) { _iExtraCu.DeFecha = DateTime.Parse(cnBD.leer(8).ToString()); }
                    if (!await cnBD.esNulo(9)) { _iExtraCu.HaFecha = DateTime.Parse(cnBD.leer(9).ToString()); }
                    if (!await cnBD.esNulo(10)) { _iExtraCu.ColorFondo = int.Parse(cnBD.leer(10).ToString()); }
                    if (!await cnBD.esNulo(11)) { _iExtraCu.ColorTexto = int.Parse(cnBD.leer(11).ToString()); }

                    // Font and box height come from the ExtraCu settings, while
                    // GrupExtra_CargaColor is shared with the group loaders.
                    _iExtraCu.FuenteSize = _Cfg_Tpv.ExtraCu_FuenteSize;
                    _iExtraCu.FuenteNegrita = _Cfg_Tpv.ExtraCu_Negrita;
                    _iExtraCu.GrupExtraCargaColor = _Cfg_Tpv.GrupExtra_CargaColor;
                    _iExtraCu.AtoCuadro = _Cfg_Tpv.ExtraCu_AltoCuadro;


                    Lis_ExtraCu.Add(_iExtraCu);
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Cargar Extra_Cu ", ex, "");
                // Items read before the failure remain in the list.
                _Result = false;
            }
            return _Result;
        }
    }
}
