/*
 * Checks that the device clock agrees with the database server clock to within a few minutes.
 * Comprobar reads the server's GetDate() and subtracts it from the device time taken before the
 * query. It returns false when the two differ by too much or when any step throws.
 */
using CashMobile.Clases;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_ComrobarFecha
    {
        #region Propiedades
        private readonly string FormError = "(BD_ComprobarFecha) ";
        #endregion

        public async System.Threading.Tasks.Task<bool> Comprobar()
        {
            bool Resultado = true;
            try
            {
                DateTime _FechaSQL   = DateTime.Now;
                DateTime _FechaSys   = DateTime.Now;

                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = " SELECT GetDate() ";
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    // If the server returns no row or a null value, _FechaSQL keeps a device time
                    // and the check passes.
                    if (!await cnBD.esNulo(0)) { _FechaSQL = DateTime.Parse(cnBD.leer(0).ToString()); }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                TimeSpan _Dif = _FechaSys.Subtract(_FechaSQL);
                int _Min = _Dif.Minutes;
                if (_Min < 0) { _Min = _Min * -1; }

                // Uses the parts of the difference: days and hours must be zero, and the minutes
                // part, made positive above, must be under 5. Example: device 10:00 and server
                // 10:03 give -3 minutes, which becomes 3, so the result is true. A 5-minute gap
                // gives false.
                if(_Dif.Days == 0 && _Dif.Hours == 0 && _Min < 5) { Resultado = true; } else { Resultado = false; }
            }
            catch (Exception ex)
            {
                GestorErrores _Err = new GestorErrores(FormError + "Error al Comrpobar Fecha sistema", ex, "");
                Resultado = false;
            }
            return Resultado;
        }
    }
}
