/*
 * Completes an Obj_Total for one table with the note amounts, promotion and service, then exposes
 * it as Totales. CargarTotal runs three queries on one ConexionBD and closes the reader between
 * them: the sums of the Notas_Cu lines, the promotion joined from Notas_Ca and CfPromocion, and
 * the table's service from Mesas and CfServicios. The object passed in is changed in place.
 * Totales is set to it only when no exception occurs; otherwise Totales keeps its previous value,
 * which is null until a call succeeds.
 */
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_Total
    {
        public Obj_Total Totales { get; set; }

        /// <summary>
        /// Nombre del mensaje que almancena el mensaje de error
        /// </summary>
        private string FormError = "(BD_Total) ";

        public BD_Total()
        {
        }

        /// <summary>
        /// Carga los totales de la mesa
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CargarTotal(Obj_Total _Obj_Total)
        {
            bool _Result = true;

            try
            {
                #region Datos Totales

                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);

                #region Totales de la Nota

                // Column 0 is the amount actually charged (ImporteBruto); column 1 is quantity
                // times initial price, the amount before any promotion.
                cnBD.SQL = "SELECT SUM( N.ImporteBruto ), SUM( N.Cantidad * N.PrecioIniBruto )" +
                            "   FROM Notas_Cu N" +
                            "   WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 AND Cuenta = @Param3 ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _Obj_Total.CodigoLocal);
                cnBD.anadeParametro("@Param1", _Obj_Total.Sala);
                cnBD.anadeParametro("@Param2", _Obj_Total.Mesa);
                cnBD.anadeParametro("@Param3", _Obj_Total.Cuenta);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                        _Obj_Total.Importe = double.Parse(cnBD.leer(0).ToString());

                    // Total starts as the charged amount. With no lines the SUM is null, and
                    // Importe keeps the value passed in.
                    _Obj_Total.Total = _Obj_Total.Importe;

                    // CodPromocion here is the value the caller passed; the promotion query below
                    // reloads it afterwards. With a promotion, Importe becomes the amount before
                    // discount and ImpPromocion the difference. Example: 2 units at 5.00 charged
                    // 9.00 give Total 9, Importe 10 and ImpPromocion 1.
                    if (_Obj_Total.CodPromocion != 0)
                    {
                        try
                        {
                            // If column 1 cannot be read or parsed, the error is ignored; Importe
                            // stays equal to Total and ImpPromocion is 0.
                            if (!await cnBD.esNulo(1))
                                _Obj_Total.Importe = double.Parse(cnBD.leer(1).ToString());
                        }
                        catch
                        {
                        }
                        _Obj_Total.ImpPromocion = _Obj_Total.Importe - _Obj_Total.Total;
                    }
                }

                cnBD.cerrarLectura();

                #endregion


                #region Datos de la Promocion de Mesa
                // The INNER JOIN and Pr.Codigo <> 0 return a row only when the table's note has a
                // promotion with a code other than 0; otherwise the promotion fields are left as
                // they were. The filter uses only local and table.
                cnBD.SQL = "SELECT Ca.Promocion, Pr.Descripcion, Pr.Descuento" +
                                        "   FROM Notas_Ca Ca " +
                                        "       INNER JOIN CfPromocion Pr" +
                                        "    ON Ca.CodigoLocal = Pr.CodigoLocal AND Ca.Promocion = Pr.Codigo" +
                                        "  WHERE Ca.CodigoLocal = @Param0 AND Ca.Mesa = @Param1 " +
                                        "     AND Pr.Codigo <> 0 ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _Obj_Total.CodigoLocal);
                cnBD.anadeParametro("@Param1", _Obj_Total.Mesa);


                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                        _Obj_Total.CodPromocion = int.Parse(cnBD.leer(0).ToString());

                    if (!await cnBD.esNulo(1))
                        _Obj_Total.NomPromocion = cnBD.leer(1).ToString();

                    if (!await cnBD.esNulo(2))
                        _Obj_Total.DtoPromocion = int.Parse(cnBD.leer(2).ToString());
                }

                cnBD.cerrarLectura();
                #endregion

                #region Datos del Servicio de Mesa

                int _MesaBuscar = _Obj_Total.Mesa;

                // A table number inside the delivery range from Cfg_Global looks up the Mesas row
                // for table 9000 instead of its own.
                if (_Obj_Total.Mesa >= Cfg_Global.MesaIniDelivery && _Obj_Total.Mesa <= Cfg_Global.MesaFinDelivery)
                    _MesaBuscar = 9000;

                cnBD.SQL = "SELECT Me.Servicio ,Me.PedirServicio, Se.Descripcion" +
                                        "   FROM Mesas Me " +
                                        "    LEFT JOIN CfServicios Se" +
                                        "       ON Me.CodigoLocal = Se.CodigoLocal AND Me.Servicio = Se.Codigo" +
                                        "  WHERE Me.CodigoLocal = @Param0 AND Me.Mesa = @Param1  ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _Obj_Total.CodigoLocal);
                cnBD.anadeParametro("@Param1", _MesaBuscar);


                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                        _Obj_Total.CodServicio = int.Parse(cnBD.leer(0).ToString());

                    // bool.Parse accepts only the text "True" or "False", in any case; any other
                    // text throws and ends the load with false.
                    if (!await cnBD.esNulo(1))
                        _Obj_Total.PedirServicio = bool.Parse(cnBD.leer(1).ToString());

                    if (!await cnBD.esNulo(2))
                        _Obj_Total.NomServicio = cnBD.leer(2).ToString();
                }

                cnBD.cerrarLectura();

                #endregion



                cnBD.cerrarConexion();


                #endregion

                Totales = _Obj_Total;
            }
            catch (Exception ex)
            {
               new GestorErrores(FormError + "Error al inicializar parametros de la pantalla Total ", ex, "");
                _Result = false;
            }
            return _Result;
        }
    }
}
