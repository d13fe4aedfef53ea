/*
 * Loads the product-group buttons for one local. A single query joins each Grup_Cu entry with its
 * article, every tariff price of that article, the combo row at position 10 and the article's
 * colour. Each row becomes an Obj_GrupCu that is appended to Lis_GrupCu, and display settings from
 * the Cfg_Tpv passed in are copied onto every item. Cargar reports failure through GestorErrores
 * and a false result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    /// <summary>
    /// Holds the loaded items in Lis_GrupCu. The list starts empty in the constructor and Cargar
    /// only appends, so a second call on the same instance adds all the rows again.
    /// </summary>
    public class BD_GrupCu
    {
        /// <summary>
        /// Prefix put in front of every error message this class sends to GestorErrores.
        /// </summary>
        private string FormError = "(BD_GrupCu) ";
        public List<Obj_GrupCu> Lis_GrupCu { get; set; }

        public BD_GrupCu()
        {
            Lis_GrupCu = new List<Obj_GrupCu>();
        }

        /// <summary>
        /// Returns true when the query ran and every row was read, and false after any exception.
        /// After a failure, Lis_GrupCu keeps the rows added before the one that failed.
        /// </summary>
        public async Task<bool> Cargar(int _CodigoLocal, Cfg_Tpv _Cfg_Tpv)
        {

            bool _Result = true;
            try
            {
                utils utils = new utils();
                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);
                // Tarifa_cu is joined by article only, so an article with prices in three tariffs
                // gives three rows. ORDER BY keeps the rows grouped by tariff, then group, then
                // position. The WHERE on A.ArticuloID drops rows whose article was not found,
                // because a NULL never compares as different from 0. The column positions here are
                // the indexes read below, so adding or moving a column means renumbering those
                // reads.
                cnBD.SQL = "SELECT Cu.Grupo" +
                           "      ,Cu.Posi" +
                           "      ,Cu.ArticuloID" +
                           "      ,A.Descripcion" +
                           "      ,T.Tarifa" +
                           "		 ,T.Precio" +
                           "		 ,A.Extras" +
                           "	     ,A.CantExtras" +
                           "       ,A.Coste" +
                           "       ,A.Prioridad" +           
                           "	    ,A.Menu" +
                           "       ,A.TipoIva" +
                           "       ,A.IvaIncluido" +
                           "       ,A.Impresora" +
                           "       ,A.Impresora2" +
                           "       ,A.Impresora3" +
                           "       ,A.Impresora4" +
                           "       ,Co.ComboID" +
                           "       ,A.Familia" +
                           "       ,Cu.Activo" +
                           "       ,Cu.DeFecha" +
                           "       ,Cu.HaFecha" +
                           "       ,C.Color" +
                           "       ,C.ColorTexto" +
                           "    FROM Grup_Cu Cu" +
                           " LEFT JOIN Articulo A" +
                           "  ON Cu.CodigoLocal = A.CodigoLocal" +
                           " AND Cu.ArticuloID = A.ArticuloID " +
                           "  LEFT JOIN Tarifa_cu T" + 
                           "  ON Cu.CodigoLocal = T.CodigoLocal" +
                           " AND Cu.ArticuloID = T.ArticuloID " +
                           "  LEFT JOIN Articulo_Combo Co" +
                           "  ON Cu.CodigoLocal = Co.CodigoLocal" +
                           " AND Cu.ArticuloID = Co.ArticuloID" +
                           " AND Co.Posi = 10 " +
                           "  LEFT JOIN Color C" +
                           "  ON Cu.CodigoLocal = C.CodigoLocal" +
                           " AND A.Color = C.Codigo " +
                           
                           "   WHERE A.ArticuloID <> 0 " +
                           "     AND Cu.CodigoLocal = @Param0"+
                           " ORDER BY T.Tarifa, Cu.Grupo, Cu.Posi ";                               

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                while (await cnBD.siguiente())
                {
                    Obj_GrupCu _iGrupCu = new Obj_GrupCu();
                    // Each column is checked for NULL and then parsed from its text form. A NULL
                    // leaves the Obj_GrupCu default, while text that does not parse throws and
                    // ends the whole load with false.
                    if (!await cnBD.esNulo(0)) { _iGrupCu.Grupo = int.Parse(cnBD.leer(0).ToString()); }
                    if (!await cnBD.esNulo(1)) { _iGrupCu.Posi = int.Parse(cnBD.leer(1).ToString()); }
                    if (!await cnBD.esNulo(2)) { _iGrupCu.ArticuloID =int.Parse(cnBD.leer(2).ToString()); }
                    if (!await cnBD.esNulo(3)) { _iGrupCu.Descripcion = cnBD.leer(3).ToString(); }
                    if (!await cnBD.esNulo(4)) { _iGrupCu.Tarifa = int.Parse(cnBD.leer(4).ToString()); }
                    if (!await cnBD.esNulo(5)) { _iGrupCu.Precio =double.Parse(cnBD.leer(5).ToString()); }
                    if (!await cnBD.esNulo(6)) { _iGrupCu.Extra =int.Parse(cnBD.leer(6).ToString()); }
                    if (!await cnBD.esNulo(7)) { _iGrupCu.CanExtras =int.Parse(cnBD.leer(7).ToString()); }
                    if (!await cnBD.esNulo(8)) { _iGrupCu.Coste =double.Parse(cnBD.leer(8).ToString()); }
                    if (!await cnBD.esNulo(9)) { _iGrupCu.Prioridad =int.Parse(cnBD.leer(9).ToString()); }

                    if (!await cnBD.esNulo(10)) { _iGrupCu.Menu = int.Parse(cnBD.leer(10).ToString()); }
                    if (!await cnBD.esNulo(11)) { _iGrupCu.TipoIva = int.Parse(cnBD.leer(11).ToString()); }

                    if (!await cnBD.esNulo(13)) { _iGrupCu.Impresora = int.Parse(cnBD.leer(13).ToString()); }
                    if (!await cnBD.esNulo(14)) { _iGrupCu.Impresora2 = int.Parse(cnBD.leer(14).ToString()); }
                    if (!await cnBD.esNulo(15)) { _iGrupCu.Impresora3 = int.Parse(cnBD.leer(15).ToString()); }
                    if (!await cnBD.esNulo(16)) { _iGrupCu.Impresora4 = int.Parse(cnBD.leer(16).ToString()); }
                    // Combo comes only from the Articulo_Combo row at Posi 10, and it stays at its
                    // default when the article has no such row.
                    if (!await cnBD.esNulo(17)) { _iGrupCu.Combo = int.Parse(cnBD.leer(17).ToString()); }
                    if (!await cnBD.esNulo(18)) { _iGrupCu.Familia = int.Parse(cnBD.leer(18).ToString()); }
                    if (!await cnBD.esNulo(19)) { _iGrupCu.Activo = int.Parse(cnBD.leer(19).ToString()); }
                    if (!await cnBD.esNulo(20)) { _iGrupCu.DeFecha = DateTime.Parse(cnBD.leer(20).ToString()); }
                    if (!await cnBD.esNulo(21)) { _iGrupCu.HaFecha = DateTime.Parse(cnBD.leer(21).ToString()); }
                    if (!await cnBD.esNulo(22)) { _iGrupCu.ColorFondo = int.Parse(cnBD.leer(22).ToString()); }
                    if (!await cnBD.esNulo(23)) { _iGrupCu.ColorTexto = int.Parse(cnBD.leer(23).ToString()); }
                    // These values come from the configuration passed in, not from the query, so
                    // every item gets the same ones.
                    _iGrupCu.FuenteSize = _Cfg_Tpv.GrupCu_FuenteSize;
                    _iGrupCu.FuenteNegrita = _Cfg_Tpv.GrupCu_Negrita;
                    _iGrupCu.GrupExtraCargaColor = _Cfg_Tpv.GrupExtra_CargaColor;




                    _iGrupCu.AtoCuadro = _Cfg_Tpv.GrupCu_AltoCuadro;

                    Lis_GrupCu.Add(_iGrupCu);
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception e)
            {
                // The error is logged with the class prefix and the result becomes false. The
                // exception is not rethrown.
                new GestorErrores(FormError + "Error al Cargar Grup_Cu ", e, "");
                _Result = false;
            }
            return _Result;
        }


    }


}
