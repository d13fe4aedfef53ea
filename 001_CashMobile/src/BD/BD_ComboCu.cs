/*
 * Loads the items that make up each combo article of one local into Lis_ComboCu, with each item's
 * article data, tariff price and colors. Cargar runs one joined query through ConexionBD, maps
 * each row to an Obj_GrupCu by column position and then publishes the list. Callers read
 * Lis_ComboCu after awaiting Cargar, and the bool tells them whether loading finished without an
 * error.
 */
using CashMobile.Clases;
using CashMobile.Objetos;
using System.Collections.Generic;

namespace CashMobile.BD
{
    public class BD_ComboCu
    {
        #region Propiedades
        /// <summary>
        /// Prefix that identifies this class in messages sent to GestorErrores.
        /// </summary>
        private readonly string FormError = "(BD_ComboCu) ";
        /// <summary>
        /// Replaced on every Cargar call, including one that fails; after a failure it holds only
        /// the rows read before the exception.
        /// </summary>
        public List<Obj_GrupCu> Lis_ComboCu { get; set; }
        #endregion

        /// <summary>
        /// Returns false when any step throws. The error is logged and the rows read so far are
        /// still published.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> Cargar(int _CodigoLocal)
        {
            bool _Result = true;
            List<Obj_GrupCu> _lis_ComboCu = new List<Obj_GrupCu>();
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);
                // Grupo comes from the combo row's ArticuloID and ArticuloID from its ComboID, so
                // each result row is one item inside the combo named by Grupo. The filter tests
                // A.ArticuloID, so rows with no matching Articulo are dropped despite the LEFT
                // JOIN. An item with several Tarifa_cu rows yields one row per tariff, and an item
                // with none keeps Tarifa and Precio at their defaults.
                cnBD.SQL = " SELECT Cu.ArticuloID AS Grupo  ,Cu.Posi      ,Cu.ComboID AS ArticuloID" +
                "		,A.Descripcion  ,T.Tarifa" +
                "		,T.Precio" +
                "		,A.Extras" +
                "	   ,A.CantExtras" +
                "		,A.Coste   ,A.Prioridad  " +
                "	     ,A.Menu                  ,A.TipoIva    ,A.IvaIncluido                 ,A.Impresora    ,A.Impresora2 ,A.Impresora3  ,A.Impresora4  ,0 AS ComboID     ,A.Familia ,C.Color" +
                "             ,C.ColorTexto    " +
                "FROM Articulo_Combo Cu   " +
                "LEFT JOIN Articulo A  ON Cu.CodigoLocal = A.CodigoLocal AND Cu.ComboID = A.ArticuloID   " +
                "LEFT JOIN Tarifa_cu T ON Cu.CodigoLocal = T.CodigoLocal AND Cu.ComboID = T.ArticuloID   " +
                "LEFT JOIN Color C     ON Cu.CodigoLocal = C.CodigoLocal AND A.Color    = C.Codigo   " +
                "WHERE A.ArticuloID <> 0  " +
                "AND Cu.CodigoLocal = @Param0  " +
                "ORDER BY " +
                "T.Tarifa, Cu.Grupo, Cu.Posi ";

                // @Param0 binds the local code as a parameter instead of placing it in the SQL
                // text.
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                while (await cnBD.siguiente())
                {
                    // Each read uses a position: index n is the n-th column of the SELECT list, so
                    // adding or moving a column means renumbering these reads. A null column
                    // leaves the object's default value.
                    Obj_GrupCu _iComboCu = new Obj_GrupCu();
                    if (!await cnBD.esNulo(0)) { _iComboCu.Grupo = int.Parse(cnBD.leer(0).ToString()); }
                    if (!await cnBD.esNulo(1)) { _iComboCu.Posi = int.Parse(cnBD.leer(1).ToString()); }
                    if (!await cnBD.esNulo(2)) { _iComboCu.ArticuloID = int.Parse(cnBD.leer(2).ToString()); }
                    if (!await cnBD.esNulo(3)) { _iComboCu.Descripcion = (cnBD.leer(3).ToString()); }
                    if (!await cnBD.esNulo(4)) { _iComboCu.Tarifa = int.Parse(cnBD.leer(4).ToString()); }
                    if (!await cnBD.esNulo(5)) { _iComboCu.Precio = double.Parse(cnBD.leer(5).ToString()); }
                    if (!await cnBD.esNulo(6)) { _iComboCu.Extra = int.Parse(cnBD.leer(6).ToString()); }
                    if (!await cnBD.esNulo(7)) { _iComboCu.CanExtras = int.Parse(cnBD.leer(7).ToString()); }
                    if (!await cnBD.esNulo(8)) { _iComboCu.Coste = double.Parse(cnBD.leer(8).ToString()); }
                    if (!await cnBD.esNulo(9)) { _iComboCu.Prioridad = int.Parse(cnBD.leer(9).ToString()); }
                    if (!await cnBD.esNulo(10)) { _iComboCu.Menu = int.Parse(cnBD.leer(10).ToString()); }
                    if (!await cnBD.esNulo(11)) { _iComboCu.TipoIva = int.Parse(cnBD.leer(11).ToString()); }
                    if (!await cnBD.esNulo(13)) { _iComboCu.Impresora = int.Parse(cnBD.leer(13).ToString()); }
                    if (!await cnBD.esNulo(14)) { _iComboCu.Impresora2 = int.Parse(cnBD.leer(14).ToString()); }
                    if (!await cnBD.esNulo(15)) { _iComboCu.Impresora3 = int.Parse(cnBD.leer(15).ToString()); }
                    if (!await cnBD.esNulo(16)) { _iComboCu.Impresora4 = int.Parse(cnBD.leer(16).ToString()); }
                    // Column 17 is the literal 0 aliased as ComboID, so Combo is 0 on every row.
                    if (!await cnBD.esNulo(17)) { _iComboCu.Combo = int.Parse(cnBD.leer(17).ToString()); }
                    if (!await cnBD.esNulo(18)) { _iComboCu.Familia = int.Parse(cnBD.leer(18).ToString()); }
                    if (!await cnBD.esNulo(19)) { _iComboCu.ColorFondo = int.Parse(cnBD.leer(19).ToString()); }
                    if (!await cnBD.esNulo(20)) { _iComboCu.ColorTexto = int.Parse(cnBD.leer(20).ToString()); }

                    _lis_ComboCu.Add(_iComboCu);
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

            }
            catch (System.Exception ex)
            {
                GestorErrores _Err = new GestorErrores(FormError + "Error al Cargar Combos ", ex, "");
                _Result = false;
            }
            // This assignment sits after the try/catch, so the property is set on both the success
            // and the failure path.
            Lis_ComboCu = _lis_ComboCu;
            return _Result;
        }
    }
}
