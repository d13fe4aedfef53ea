/*
 * Reads and updates a table's sales note (Notas_Ca) in the data database. Cargar fills Nota_Ca
 * with the note for one local, sala, table and cuenta, including the promotion joined from
 * CfPromocion. MesaOcupada reads the persons count or the state of a table, and CambiarComensales
 * writes a new persons count. Each method opens its own ConexionBD, builds a parameterised query,
 * runs it, closes it and reports exceptions through GestorErrores instead of throwing them.
 */
using CashMobile.Clases;
using CashMobile.Config;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    /// <summary>
    /// Nota de Venta
    /// </summary>
    public class BD_Nota_Ca
    {
        public Objetos.Obj_Nota_Ca Nota_Ca { get; set; }

        /// <summary>
        /// Nombre del mensaje que almancena el mensaje de error
        /// </summary>
        private string FormError = "(BD_Nota_Ca) ";

        public BD_Nota_Ca()
        {
            Nota_Ca = new Objetos.Obj_Nota_Ca();
        }

        /// <summary>
        /// Carga la nota de la mesa
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Cargar(int _CodigoLocal, int _Sala, int _Mesa, int _Cuenta)
        {
            // Stays true unless an exception is caught; finding no note still counts as success.
            bool _Result = true;

            try
            {
                #region Inicializa Variables
                // The keys are stored before the query, so Nota_Ca carries them even when no note
                // exists or the read fails.
                Nota_Ca.CodigoLocal = _CodigoLocal;
                Nota_Ca.Sala = _Sala;
                Nota_Ca.Mesa = _Mesa;
                Nota_Ca.Cuenta = _Cuenta;

                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);


                cnBD.SQL = " SELECT Ca.CodigoLocal"
                                + ",Ca.Sala"
                                + ",Ca.Mesa"
                                + ",Ca.Cuenta"
                                + ",Ca.Estado"
                                + ",Ca.Personas"
                                + ",Ca.HoraApertura"
                                + ",Ca.OperadorAbre"
                                + ",Ca.HoraPedido"
                                + ",Ca.NumPedido"
                                + ",Ca.UltimMensaje"
                                + ",Ca.HoraMensaje"
                                + ",Ca.Promocion"
                                + ",Pr.Descripcion"
                                + ",Pr.Descuento"
                                + ",Pr.Familias"
                                + "   FROM Notas_Ca Ca LEFT JOIN CfPromocion Pr ON Pr.CodigoLocal = Ca.CodigoLocal AND Pr.Codigo = Ca.Promocion " +
                                "  WHERE Ca.CodigoLocal = @Param0 AND Ca.Sala = @Param1 AND Ca.Mesa = @Param2 AND Ca.Cuenta = @Param3 ";

                cnBD.borraParams();

                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", _Sala);
                cnBD.anadeParametro("@Param2", _Mesa);
                cnBD.anadeParametro("@Param3", _Cuenta);

                #endregion

                #region Cargar Notas_Ca
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                // Only the first row is used. Column indexes follow the SELECT list: 5 Personas, 9
                // NumPedido, 10 UltimMensaje, 11 HoraMensaje, 12 Promocion, and 13 to 15 the
                // promotion's description, discount and families.
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(5))
                        Nota_Ca.Personas = int.Parse(cnBD.leer(5).ToString());

                    if (!await cnBD.esNulo(12))
                        Nota_Ca.CodPromocion = int.Parse(cnBD.leer(12).ToString());

                    // The LEFT JOIN leaves columns 13 to 15 null when the note has no matching
                    // promotion, and those fields then keep their previous values. int.Parse needs
                    // the discount text to be a whole number; otherwise the exception makes Cargar
                    // return false.
                    if (!await cnBD.esNulo(14))
                        Nota_Ca.DtoPromocion = int.Parse(cnBD.leer(14).ToString());

                    if (!await cnBD.esNulo(13))
                        Nota_Ca.NomPromocion = cnBD.leer(13).ToString();

                    if (!await cnBD.esNulo(15))
                        Nota_Ca.FamPromocion = cnBD.leer(15).ToString();

                    if (!await cnBD.esNulo(10))
                        Nota_Ca.UltimoMensaje = int.Parse(cnBD.leer(10).ToString());

                    if (!await cnBD.esNulo(11))
                        Nota_Ca.HoraMensaje = DateTime.Parse(cnBD.leer(11).ToString());

                    if (!await cnBD.esNulo(9))
                        Nota_Ca.NumPedido = int.Parse(cnBD.leer(9).ToString());

                    // Abierta is set only when a note row exists; with no row it is not touched.
                    Nota_Ca.Abierta = true;
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                #endregion

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar Nota_Ca  ", ex, "");
                _Result = false;
            }
            return _Result;

        }

        /// <summary>
        /// Comprueba si esta la mesa ocuapada
        /// </summary>
        /// <returns></returns>
        public async Task<int> MesaOcupada(int vMesa, int vPersoEstado, int _CodigoLocal)
        {
            // 0 is returned both when no note matches and when an error is caught.
            int Resultado = 0;

            try
            {
                #region Inicializa Variables
                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);

                // Filters only by local and table, so any sala or cuenta matches, and only the
                // first returned row counts.
                cnBD.SQL = " SELECT Personas, Estado, HoraPedido " +
                            "   FROM Notas_Ca  " +
                            "   WHERE CodigoLocal = @Param0 AND Mesa = @Param1 ";

                cnBD.borraParams();

                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", vMesa);

                #endregion

                #region Recupera Datos de la Mesa
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    // vPersoEstado 1 returns Personas (column 0); any other value returns Estado
                    // (column 1). Example: a note with Personas 4 and Estado 2 gives 4 for 1 and 2
                    // for 0.
                    if (vPersoEstado == 1)
                        Resultado = int.Parse(cnBD.leer(0).ToString());
                    else
                        Resultado = int.Parse(cnBD.leer(1).ToString());
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                #endregion

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al comprobar si esta abierta la mesa", ex, "");
                Resultado = 0;
            }

            return Resultado;
        }

        /// <summary>
        /// Sets Personas on every Notas_Ca row of the local and table, whatever their sala or
        /// cuenta. Returns false only when an exception is caught.
        /// </summary>
        public async Task<bool> CambiarComensales(int _CodigoLocal, int _Mesa, int _Comensales)
        {
            bool _Result = true;

            try
            {
                #region Inicializa Variables
                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);


                cnBD.SQL = "UPDATE Notas_Ca" +
                    "   SET Personas = @Param2" +
                    "  WHERE CodigoLocal = @Param0 AND Mesa = @Param1 ";

                cnBD.borraParams();

                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", _Mesa);
                cnBD.anadeParametro("@Param2", _Comensales);

                #endregion

                #region Actualizar Notas_Ca
                await cnBD.abrirConexion();
                // An UPDATE reads no rows, so only the connection is closed afterwards.
                await cnBD.ejecutar();

                cnBD.cerrarConexion();

                #endregion

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al cambiar comensales", ex, "");
                _Result = false;
            }
            return _Result;

        }

    }
}
