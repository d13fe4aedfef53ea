/*
 * Asks the configuration database whether this mobile's data must be reloaded by reading the
 * Actualizar flag of its CfCashMobile row. Recargar returns that flag. It returns false when there
 * is no row, when the value is null or when any step throws; errors are logged through
 * GestorErrores.
 */
using CashMobile.Clases;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_ComprobarRecargarDatos
    {
        #region Propiedades
        private readonly string FormError = "(BD_ComprobarRecargarDatos) ";
        #endregion
        public async System.Threading.Tasks.Task<bool> Recargar(int CodigoMobile)
        {
            bool _Recargar = false;
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = " SELECT Actualizar    FROM CfCashMobile   WHERE NumeroCM = @Param0";

                await cnBD.abrirConexion();
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoMobile);
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    // bool.Parse accepts only the text "True" or "False", in any case. Any other
                    // text throws, and the method then returns false.
                    if (!await cnBD.esNulo(0)) { _Recargar = bool.Parse(cnBD.leer(0).ToString()); }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
        }
            catch (Exception ex)
            {
                GestorErrores _Err = new GestorErrores(FormError + "Error al comprobar si debe recargar datos", ex, "");
            }
            return _Recargar;
        }
    }
}
