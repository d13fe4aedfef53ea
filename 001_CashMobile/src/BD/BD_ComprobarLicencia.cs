/*
 * Validates this device's license and terminal registration against the CfCashMobile row for
 * Settings.CodigoMobile. Comprobar reads the stored terminal, license and device ID and requires
 * the device ID to match. It then decrypts the license with the seed the caller passes and checks
 * its client code, mobile code and expiry. Finally it either registers this device's terminal
 * string when none is stored, or requires the stored one to equal Settings.Terminal. Each failure
 * is logged through GestorErrores.
 */
using CashMobile.Clases;
using CashMobile.Helpers;
using EncDec = MobileCash.Shared.Objects.EncDec;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_ComprobarLicencia
    {
        #region Propiedades
        private readonly string FormError = "(Comprobar Licencia) ";
        #endregion
        public async System.Threading.Tasks.Task<bool> Comprobar(string _SemillaCM, string _CrossDeviceInfoId, string _CrossDeviceInfoDeviceName)
        {
            // Starts false. Only the registration step or a matching stored terminal sets it true,
            // so every early return and every caught exception reports an invalid license.
            bool _Result = false;
            try
            {
                string _Terminal = "";
                string _Licencia = "";
                string _IDTerminal = "";

                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = " SELECT Terminal, Licencia, IDTerminal    FROM CfCashMobile   WHERE NumeroCM = @Param0";

                // If the connection cannot be opened, the check stops here and reports failure.
                if (!await cnBD.abrirConexion())
                {
                    GestorErrores _Err = new GestorErrores("No se ha podido comprobar la licencia ", "Numero CM = " + Settings.CodigoMobile);
                    return false;
                }
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", Settings.CodigoMobile);
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0)) { _Terminal = cnBD.leer(0).ToString(); }
                    if (!await cnBD.esNulo(1)) { _Licencia = cnBD.leer(1).ToString(); }
                    if (!await cnBD.esNulo(2)) { _IDTerminal = cnBD.leer(2).ToString(); }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();


                // With no row for this mobile number, _IDTerminal stays empty, so this comparison
                // fails for any non-empty device ID.
                if (_IDTerminal != _CrossDeviceInfoId)
                {
                    GestorErrores _Err = new GestorErrores("Error IDTerminal no valido, revise que no tenga 2 Terminales con el mismo NumeroCM ", "Numero CM = " + Settings.CodigoMobile);
                    _Result = false;
                    return _Result;
                }
                if (string.IsNullOrEmpty(_Licencia))
                {
                    GestorErrores _Err = new GestorErrores("Error en licencia, Licencia vacia, reinicie Easy Cash para actualizarla", "");
                    _Result = false;
                    return _Result;
                }
                else
                {
                    try
                    {
                        // The decrypted text is split on ';' into client code, mobile code and
                        // expiry date, in that order.
                        string _LicenciaDescifrada = EncDec.Decrypt(_Licencia, _SemillaCM);
                        string[] _Campos = _LicenciaDescifrada.Split(';');

                        if (int.Parse(_Campos[0].ToString()) != Settings.CodigoCliente)
                        {
                            GestorErrores _Err = new GestorErrores("Error en licencia, Codigo de Cliente No Valido ", "");
                            _Result = false;
                            return _Result;
                        }
                        if (int.Parse(_Campos[1].ToString()) != Settings.CodigoMobile)
                        {
                            GestorErrores _Err = new GestorErrores("Error en licencia, Codigo de Mobile No Valido ", "");
                            _Result = false;
                            return _Result;
                        }
                        // A license whose expiry is earlier than the current moment is rejected;
                        // an expiry equal to or later than now passes.
                        if (DateTime.Parse(_Campos[2].ToString()) < DateTime.Now)
                        {
                            GestorErrores _Err = new GestorErrores("Error en licencia, Licencia Caducada ", "");
                            _Result = false;
                            return _Result;
                        }
                    }
                    catch
                    {
                        // A failure in decryption, a missing field, or a number or date that
                        // cannot be parsed lands here and is reported as corrupt license data.
                        GestorErrores _Err = new GestorErrores("Error en licencia, Informacion de Licencia Corrupta ", "");
                        _Result = false;
                        return _Result;
                    }
                }

                // Settings.Terminal is generated once and then reused. It joins the current time
                // as ddMMyyHHmmss, the device ID and the device name with '|'.
                if (string.IsNullOrEmpty(Settings.Terminal))
                {
                    Settings.Terminal = DateTime.Now.ToString("ddMMyyHHmmss") + "|" + _CrossDeviceInfoId + "|" + _CrossDeviceInfoDeviceName;
                }

                // An empty stored Terminal means the mobile number is not yet bound to a device.
                // This device claims it by writing its terminal string, name, edit time and device
                // ID.
                if (string.IsNullOrEmpty(_Terminal))
                {
                    ConexionBD cnBD2 = new ConexionBD(_utils.ConexionConfig);
                    cnBD2.SQL = " UPDATE CfCashMobile     SET Terminal = @Param1 , Descripcion = @Param2 ,FEdit = @Param3 ,IDTerminal = @Param4   WHERE NumeroCM = @Param0 ";
                    await cnBD2.abrirConexion();
                    cnBD2.borraParams();
                    cnBD2.anadeParametro("@Param0", Settings.CodigoMobile);
                    cnBD2.anadeParametro("@Param1", Settings.Terminal);
                    cnBD2.anadeParametro("@Param2", Settings.NombreMobile);
                    cnBD2.anadeParametro("@Param3", DateTime.Now);
                    cnBD2.anadeParametro("@Param4", _CrossDeviceInfoId);
                    await cnBD2.ejecutar();
                    cnBD2.cerrarConexion();

                    _Result = true;
                }
                // Otherwise the stored terminal must equal this device's string, or the result
                // stays false. After the registration above, _Terminal is still empty, so this
                // test does not undo the true already set.
                if (_Terminal == Settings.Terminal)
                {
                    _Result = true;
                }
            }
            catch (Exception ex)
            {
                // This handler only logs; _Result keeps its false starting value.
                GestorErrores _Err = new GestorErrores(FormError + "Error al comprobar Terminal CfCashMobile", ex, "");
            }
            return _Result;
        }
    }
}
