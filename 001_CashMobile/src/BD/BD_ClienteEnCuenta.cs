/*
 * Loads the active account customers of a local from the data database into Lis_ClienteEnCuenta,
 * sorted by name. Each row becomes an Obj_ClienteEnCuenta with its code and name, and errors are
 * logged through GestorErrores.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    public class BD_ClienteEnCuenta
    {
        /// <summary>
        /// Cargar appends to this list without clearing it, so repeated calls accumulate customers.
        /// </summary>
        public List<Obj_ClienteEnCuenta> Lis_ClienteEnCuenta { get; set; }

        private string FormError = "(BD_ClienteEnCuenta) ";

        public BD_ClienteEnCuenta()
        {
            Lis_ClienteEnCuenta = new List<Obj_ClienteEnCuenta>();
        }


        public async Task<bool> Cargar(int _CodigoLocal)
        {
            bool _Result = true;


            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);

                // Only rows with Activo = 1 for the given local are returned, in name order;
                // Codigo is index 0 and Nombre index 1.
                cnBD.SQL = "SELECT  Codigo" +
                           "      ,Nombre "+
                           "  FROM ClienteenCuenta "+
                           " WHERE CodigoLocal = @Param0 AND "+
                           "       Activo = 1 "+
                           " ORDER BY Nombre ";


                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                await cnBD.abrirConexion();

                await cnBD.ejecutar();

                // A null column leaves that field at the initial value of the new object, and the
                // object is still added to the list.
                while (await cnBD.siguiente())
                {
                    Obj_ClienteEnCuenta _iCliente = new Obj_ClienteEnCuenta();

                    if (await cnBD.esNulo(0) == false)
                    {
                        _iCliente.Codigo = int.Parse(cnBD.leer(0).ToString());
                    }
                    if (await cnBD.esNulo(1) == false)
                    {
                        _iCliente.Nombre = cnBD.leer(1).ToString();
                    }

                    Lis_ClienteEnCuenta.Add(_iCliente);

                  
                }


                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                // Customers added before the failure remain in the list.
                new GestorErrores(FormError + "Error al Cargar Clientes en Cuenta ", ex, "");
   
            }

            return _Result;
        }

    }
}
