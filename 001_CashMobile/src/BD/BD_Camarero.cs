/*
 * Loads one employee's permission flags and personal data from the data database into the shared
 * Camarero object. CargaPermisos joins the employee row with its permission profile, copies each
 * non-null column into Camarero by ordinal position, and turns the MenuMesas text into three
 * switches read by character position. It returns false and logs through GestorErrores when no row
 * matches or when any read or parse throws.
 */
using System;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Objetos;


namespace CashMobile.BD
{
    public class BD_Camarero
    {
        /// <summary>
        /// Created in the constructor and then filled in place by CargaPermisos, so callers read
        /// permissions from this same instance after the await finishes.
        /// </summary>
        public Obj_Camarero Camarero { get; set; }

        /// <summary>
        /// Prefixed to every message sent to GestorErrores, so the log shows which class raised it.
        /// </summary>
        private string FormError = "(BD_Camareros) ";

        public BD_Camarero()
        {
            Camarero = new Obj_Camarero();

        }


        /// <summary>
        /// The result is true only when a matching row was found and every present column parsed.
        /// Fields whose column is null are left unchanged, so a second call for another operator
        /// can keep values from the first.
        /// </summary>
        public async Task<bool> CargaPermisos(int _CodLocal, int _Operador)
        {
            bool _Result = true;

            try
            {
                 
                utils _utils = new utils();

                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);
                // The profile is matched on both the permission code and the local code, so an
                // employee whose profile belongs to a different local finds no row. The leer and
                // esNulo indexes below depend on this column order, so adding a column in the
                // middle shifts every later index.
                cnBD.SQL = " SELECT CodPermi,   " +
                           "        TPVTicket,    " +
                           "        TPVPreTicket, " +
                           "        TPVBalanza,   " +
                           "        TPVCajon,     " +
                           "        TPVTarifa, " +
                           "        TPVPrecio, " +
                           "        TPVInvita,   " +
                           "        TPVPrioridad,   " +
                           "        TPVMenu,         " +
                           "        TPVNegativo,"+
                           "        ZoomModificar,"+
                           "        TotalPromo,   "+
                           "        TPVDescripcion,"+
                           "        MenuMesas,    "+
 "        Codigo,    "+
 "        Nombre,    "+
 "        ClaveAcceso, "+
 "        FicharTrabajar, "+
 "        TotalSinDetalle    " +

                           "    FROM Empleado E " +
                           "    INNER JOIN Empleado_Permi P " +
                           "	   ON E.Permisos = P.CodPermi AND E.CodigoLocal = P.CodigoLocal " +
                           " WHERE E.CodigoLocal = @Param0 AND E.Codigo = @Param1 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodLocal);
                cnBD.anadeParametro("@Param1", _Operador);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                // Only the first row is read; if the query returns none, error 1102 is logged with
                // the operator number and the method returns false.
                if (await cnBD.siguiente())
                {
                    if (await cnBD.esNulo(1) == false)
                    {
                        // bool.Parse accepts only the text True or False (any case), so any other
                        // text throws and is handled by the catch below.
                        Camarero.Ticket = bool.Parse(cnBD.leer(1).ToString());
                    }
                    if (await cnBD.esNulo(2) == false)
                    {
                        Camarero.PreTicket = bool.Parse(cnBD.leer(2).ToString());
                    }
                    if (await cnBD.esNulo(5) == false)
                    {
                        Camarero.Tarifa = bool.Parse(cnBD.leer(5).ToString());
                    }
                    if (await cnBD.esNulo(6) == false)
                    {
                        Camarero.Precio = bool.Parse(cnBD.leer(6).ToString());
                    }
                    if (await cnBD.esNulo(7) == false)
                    {
                        Camarero.Invita = bool.Parse(cnBD.leer(7).ToString());
                    }
                    if (await cnBD.esNulo(8) == false)
                    {
                        Camarero.Prioridad = bool.Parse(cnBD.leer(8).ToString());
                    }
                    if (await cnBD.esNulo(9) == false)
                    {
                        Camarero.Menu = bool.Parse(cnBD.leer(9).ToString());
                    }
                    if (await cnBD.esNulo(10) == false)
                    {
                        // The TPVNegativo column (index 10) fills Anula, and the next three
                        // columns fill ModificarNota, Promocion and Descripcion in that order.
                        Camarero.Anula = bool.Parse(cnBD.leer(10).ToString());
                    }
                    if (await cnBD.esNulo(11) == false)
                    {
                        Camarero.ModificarNota = bool.Parse(cnBD.leer(11).ToString());
                    }
                    if (await cnBD.esNulo(12) == false)
                    {
                        Camarero.Promocion = bool.Parse(cnBD.leer(12).ToString());
                    }
                    if (await cnBD.esNulo(13) == false)
                    {
                        Camarero.Descripcion = bool.Parse(cnBD.leer(13).ToString());
                    }
                    String _Menus10 = "";

                    if (await cnBD.esNulo(14) == false)
                    {
                        // Ten zeros are appended so the Substring calls below stay in range for
                        // short or empty values. For example, "101" becomes "1010000000000", which
                        // gives CambioMesa true, MensajesCocina true (position 2) and DividirMesa
                        // false (position 3).
                        _Menus10 = cnBD.leer(14).ToString() + "0000000000";
                    }
                    else
                    {
                        // A null MenuMesas turns all three menu switches off.
                        _Menus10 = "0000000000";
                    }
                    Camarero.CambioMesa = _Menus10.Substring(0, 1) == "1";  // Cambiar Mesa
                    Camarero.MensajesCocina = _Menus10.Substring(2, 1) == "1";  // Sacar y mirar el aviso de cocina
                    Camarero.DividirMesa = _Menus10.Substring(3, 1) == "1";
                   
                    if (await cnBD.esNulo(15) == false)
                    {
                        // int.Parse throws on empty or non-numeric text, which sends control to
                        // the catch and returns false.
                        Camarero.Codigo = int.Parse(cnBD.leer(15).ToString());
                    }
                    if (await cnBD.esNulo(16) == false)
                    {
                        Camarero.Nombre = cnBD.leer(16).ToString();
                    }
                    if (await cnBD.esNulo(17) == false)
                    {
                        Camarero.ClaveAcceso = int.Parse(cnBD.leer(17).ToString());
                    }
                    if (await cnBD.esNulo(18) == false)
                    {
                        Camarero.FicharTrabajar = bool.Parse(cnBD.leer(18).ToString());
                    }

                    if (await cnBD.esNulo(19) == false)
                    {
                        Camarero.TotalSinDetalle = bool.Parse(cnBD.leer(19).ToString());
                    }

                }
                else
                {
                    new GestorErrores("(1102) Permisos del operador no definidos", _Operador.ToString());
                    _Result = false;
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch(Exception ex)
            {
                // Any exception ends the method with false, and Camarero may already hold some of
                // the fields copied before the failure.
                new GestorErrores(FormError + "Error al Cargar Permisos de empleado", ex, "");
                _Result = false;
            }

            return _Result;
        }
       
    }
}
