/*
 * Loads the header figures of one table's note into Totales, an Obj_NotaTotal that the constructor
 * creates so it is never null. CargaTotales reads the Notas_Ca row for the local and table and
 * joins Empleado to get the name of the operator who opened it. When that row has a kitchen
 * message code other than 0, a second query on MensaCocDesc fills in the message text. Any
 * exception is passed to GestorErrores and makes the result false, and Totales keeps whatever
 * fields were set before the failure.
 */
using CashMobile.Clases;
using CashMobile.Config;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_NotaTotales
    {
        public Objetos.Obj_NotaTotal Totales { get; set; }

        /// <summary>
        /// Prefix that names this class in the messages sent to GestorErrores.
        /// </summary>
        private string FormError = "(BD_NotaTotales) ";

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public BD_NotaTotales()
        {
            Totales = new Objetos.Obj_NotaTotal();
        }

        /// <summary>
        /// Carga los totales de la nota
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CargaTotales(int _CodigoLocal, int _Mesa)
        {
            bool _Result = true;

            utils _utils = new utils();

            try
            {
                #region Inicializa Variables
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);
                cnBD.SQL = " SELECT No.Sala," +
                            "        No.Mesa, No.Cuenta, No.Estado, No.Personas, No.HoraApertura, No.OperadorAbre, No.HoraPedido, No.NumPedido, No.UltimMensaje," +
                            "       No.HoraMensaje, E.Nombre " +
                            "   FROM Notas_Ca No LEFT JOIN Empleado E ON No.CodigoLocal = E.CodigoLocal AND No.OperadorAbre = E.Codigo " +
                            "   WHERE No.CodigoLocal = @Param0 AND No.Sala = @Param1 AND No.Mesa = @Param2 AND No.Cuenta = @Param3 ";

                cnBD.anadeParametro("@Param0", _CodigoLocal);
                // Sala and Cuenta are fixed at 0, so only the note stored under sala 0 and cuenta
                // 0 for this table can be found.
                cnBD.anadeParametro("@Param1", 0);
                cnBD.anadeParametro("@Param2", _Mesa);
                cnBD.anadeParametro("@Param3", 0);
                #endregion

                #region Recupera Datos de la Nota
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                // Only the first matching row is read. With no row, Totales keeps its earlier
                // values, and CodigoMensajeCocina then decides whether the message lookup below
                // runs.
                if (await cnBD.siguiente())
                {
                    // Column indexes follow the SELECT list: 5 HoraApertura, 7 HoraPedido, 9
                    // UltimMensaje, 10 HoraMensaje, 11 the employee name. A null column leaves the
                    // matching field untouched.
                    if (!await cnBD.esNulo(5))
                        Totales.HoraApertura = Convert.ToDateTime(cnBD.leer(5).ToString());

                    if (!await cnBD.esNulo(7))
                        Totales.HoraUltimoPedido = Convert.ToDateTime(cnBD.leer(7).ToString());

                    if (!await cnBD.esNulo(9))
                        Totales.CodigoMensajeCocina = int.Parse(cnBD.leer(9).ToString());

                    if (!await cnBD.esNulo(10))
                        Totales.HoraUltimoMensaje = Convert.ToDateTime(cnBD.leer(10).ToString());

                    // The LEFT JOIN keeps the note when no Empleado matches OperadorAbre; column
                    // 11 is then null and EmpladoApertura is not set.
                    if (!await cnBD.esNulo(11))
                        Totales.EmpladoApertura = cnBD.leer(11).ToString();

                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();


                #endregion               

                #region Recupera Ultimo Mensaje
                // A code of 0 means there is no message to look up, so the second query is
                // skipped.
                if (Totales.CodigoMensajeCocina != 0)
                {
                    ConexionBD cnBD1 = new ConexionBD(_utils.ConexionDatos);
                    cnBD1.SQL = " SELECT Codigo, Descripcion " +
                                "   FROM MensaCocDesc  " +
                                "   WHERE CodigoLocal = @Param0 AND Codigo = @Param1 ";

                    cnBD1.anadeParametro("@Param0", _CodigoLocal);
                    cnBD1.anadeParametro("@Param1", Totales.CodigoMensajeCocina);

                    await cnBD1.abrirConexion();
                    await cnBD1.ejecutar();

                    if (await cnBD1.siguiente())
                    {
                        // A found message with a null description sets UltimoMensaje to an empty
                        // string; a code with no MensaCocDesc row leaves it unchanged.
                        if (!await cnBD1.esNulo(1))
                            Totales.UltimoMensaje = cnBD1.leer(1).ToString();
                        else
                            Totales.UltimoMensaje = "";
                    }

                    cnBD1.cerrarLectura();
                    cnBD1.cerrarConexion();
                }
                #endregion

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al cargar Totales Nota", ex, "");
                _Result = false;
            }

            return _Result;
        }

    }



}
