/*
 * Checks whether a given client code matches the CodigoCliente stored in the configuration
 * database. Comprobar reads the first CfConfig row and compares the two values; any error is
 * logged through GestorErrores and reported as a mismatch.
 */
using CashMobile.Clases;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_ComprobarCodigoCliente
    {
        #region Propiedades
        private readonly string FormError = "(ComprobarCodigoCliente) ";
        #endregion

        public async System.Threading.Tasks.Task<bool> Comprobar(int _CodCli)
        {
            bool _Result = true;
            try
            {
                // Stays -1 when CfConfig has no row or the value is null. In that case only a
                // caller passing -1 gets true.
                int _CodigoCliente = -1;
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = " SELECT CodigoCliente FROM CfConfig ";
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0)) { _CodigoCliente = int.Parse(cnBD.leer(0).ToString()); }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                if(_CodigoCliente == _CodCli) { _Result = true; } else { _Result = false; }
            }
            catch (Exception ex)
            {
                GestorErrores _Err = new GestorErrores(FormError + "Error al comprobar Codigo de Cliente", ex, "");
                _Result = false;
            }   
            return _Result;
        }
    }
}
