/*
 * Loads the active stock-out entries of one local from the StockOut table into Lis_StockOut.
 * Cargar appends one Obj_StockOut per row with Activo = 1, filling in article id, description,
 * quantity and state; CodigoLocal, Familia and Activo are selected but not stored. Any exception
 * is logged and makes Cargar return false.
 */
using CashMobile.Clases;
using CashMobile.Objetos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    /// <summary>
    /// Articulos agotados (StockOut)
    /// </summary>
    public class BD_StockOut
    {
        public List<Obj_StockOut> Lis_StockOut { get; set; }


        /// <summary>
        /// Nombre del mensaje que almancena el mensaje de error
        /// </summary>
        private string FormError = "(BD_StockOut) ";

        /// <summary>
        ///Constructor de la clase.
        /// </summary>
        public BD_StockOut()
        {
            // Created in the constructor so Lis_StockOut is never null, even when Cargar fails
            // before the first row.
            Lis_StockOut = new List<Obj_StockOut>();
        }

        /// <summary>
        /// Cargar de StockOutes
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Cargar(int _CodigoLocal)
        {
            bool _Result = true;
            try
            {
                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);

                cnBD.SQL = " SELECT CodigoLocal" +
                            "      ,ArticuloID" +
                            "      ,Descripcion" +
                            "      ,Familia" +
                            "      ,Cantidad" +
                            "      ,Estado" +
                            "      ,Activo" +
                            "  FROM StockOut" +
                            "  WHERE CodigoLocal = @Param0 AND Activo = 1 ";

                cnBD.borraParams();

                cnBD.anadeParametro("@Param0", _CodigoLocal);



                #region Cargar StockOut
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                // A null column leaves the matching field at its default. The list is not cleared
                // first, so repeated calls append the rows again.
                while (await cnBD.siguiente())
                {
                    Obj_StockOut _iStockOut = new Obj_StockOut();

                    if (!await cnBD.esNulo(1))
                        _iStockOut.ArticuloID = int.Parse(cnBD.leer(1).ToString());

                    if (!await cnBD.esNulo(2))
                        _iStockOut.Descripcion = cnBD.leer(2).ToString();

                    // Cantidad is parsed from the column's text with double.Parse, which uses the
                    // current culture's decimal separator.
                    if (!await cnBD.esNulo(4))
                        _iStockOut.Cantidad = double.Parse(cnBD.leer(4).ToString());

                    if (!await cnBD.esNulo(5))
                        _iStockOut.Estado = int.Parse(cnBD.leer(5).ToString());
                    
                    Lis_StockOut.Add(_iStockOut);
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
                #endregion

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar StockOut", ex, "");
                // The list keeps the entries added before the exception.
                _Result = false;
            }
            return _Result;
        }



    }
}
