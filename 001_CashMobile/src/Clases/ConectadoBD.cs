/*
 * Checks whether the device reaches three database connections and a ping target, gated by a
 * minimum WiFi strength, and records the outcome in _EstadoConexion. TestearConexion samples the
 * signal once into _SenyalWIFI, and Test_BD and HacerPing compare it with _MinimoSenyal before any
 * network work. The threshold and ping address are read from Const_General at construction, so
 * they reflect the configuration loaded before the instance was created.
 */
using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using CashMobile.Constantes;
using CashMobile.Objetos;
using Xamarin.Forms;

namespace CashMobile.Clases
{
    public class ConectadoBD
    {
        #region Publicas

        private int _SenyalWIFI;
        public Obj_EstadoConexion _EstadoConexion;

        /// <summary>
        /// The field initializers below run before this body, so FormError already holds its prefix
        /// if the catch fires. The default threshold of 2 is then replaced by the configured value.
        /// </summary>
        public ConectadoBD()
        {
            _EstadoConexion = new Obj_EstadoConexion();
            try
            {
                _MinimoSenyal = Const_General.TestWifi_MinimoSenyal;
                _ServidorPing = Const_General.TestWifi_IPServer;
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error constructor conectadoBD", e, "");
            }
        }

        #endregion

        #region Funciones

        private string FormError = "(ConectadoBD) ";

        private string _ServidorPing = "";
        private int _MinimoSenyal = 2;

        public async Task<bool> TestearConexion()
        {
            bool _ConexBD_Datos = false;
            bool _ConexBD_Config = false;
            bool _ConexBD_Impre = false;

            try
            {
                // With a threshold of zero or less the signal is never read and _SenyalWIFI stays
                // 0. The gate in Test_BD and HacerPing then never blocks.
                if (_MinimoSenyal > 0)
                {
                    // Como se que no va peta, sin mirar si puede estar a null:
                    _SenyalWIFI = DependencyService.Get<IWifiSignal>().GetStrength();
                }

                utils _utils = new utils();
                _ConexBD_Datos = await Test_BD(_utils.ConexionDatosTest);
                // The configuration and printer databases are tried only after the data database
                // answered; otherwise they stay false untried.
                if (_ConexBD_Datos)
                {
                    _ConexBD_Config = await Test_BD(_utils.ConexionConfigTest);
                }
                if (_ConexBD_Datos)
                {
                    _ConexBD_Impre = await Test_BD(_utils.ConexionImpreTest);
                }
                // The ping result is stored but plays no part in ConexionOK or the return value.
                bool _Ping = HacerPing(_ServidorPing);

                // These assignments are skipped if anything above throws, leaving the previous
                // call's results in place.
                _EstadoConexion.SenyalWIFI = _SenyalWIFI;
                _EstadoConexion.ConexionDatos = _ConexBD_Datos;
                _EstadoConexion.ConexionConfig = _ConexBD_Config;
                _EstadoConexion.ConexionImpre = _ConexBD_Impre;
                _EstadoConexion.Ping = _Ping;
                _EstadoConexion.ConexionOK = (_ConexBD_Datos && _ConexBD_Config && _ConexBD_Impre);
                _EstadoConexion.MinimaSenyal = _MinimoSenyal;

            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error al Testear conexion en ConectadoBD", e, "");
            }

            return _ConexBD_Datos && _ConexBD_Config && _ConexBD_Impre;
        }

        private async Task<bool> Test_BD(string _ConexionTest)
        {
            // Example: with a threshold of 2 and a measured strength of 1, this returns false
            // without opening a connection.
            if (_SenyalWIFI < _MinimoSenyal) { return false; }            
            bool _Result = false;

            try
            {
                _Result = await TestearBD(_ConexionTest);
            }
            catch (Exception) { }      

            return _Result;
        }

        private bool HacerPing(string _IP)
        {
            if (_SenyalWIFI < _MinimoSenyal) { return false; }
            // An empty address, or one that IPAddress.TryParse rejects, counts as reachable. Host
            // names are never resolved.
            if (String.IsNullOrEmpty(_IP)) { return true; }

            bool _Res = false;

            Ping _Ping = new Ping();
            try
            {
                IPAddress destination;

                if (IPAddress.TryParse(_IP, out destination))
                {
                    int _TimeOutPing = 5 * 1000; // Timeout de 5segundos

                    // Send blocks the calling thread for up to the 5000 ms timeout.
                    PingReply reply = _Ping.Send(destination, _TimeOutPing);
                    _Res = reply.Status == IPStatus.Success;
                } 
                else { _Res = true; }
            }
            catch { }
            finally { _Ping.Dispose(); }

            return _Res;
        }

        private async Task<bool> TestearBD(string strCadenaConexion)
        {
            if (strCadenaConexion == null) { return false; }
            // A connection string whose server, catalog, user and password are all blank is
            // rejected without any connection attempt.
            if (strCadenaConexion.StartsWith("data source=;initial catalog=;user id=;password="))
            {
                return false;
            }

            bool _Result = false;
            try
            {
                SqlConnection _Connection = new SqlConnection(strCadenaConexion);
                // A new SqlConnection is Closed, so this branch is always taken. Success means
                // only that OpenAsync completed; any exception leaves the result false.
                if (_Connection.State == System.Data.ConnectionState.Closed)
                {
                    _Connection.ConnectionString = strCadenaConexion;

                    await _Connection.OpenAsync();

                    _Connection.Close();

                    _Result = true;
                }
                _Connection = null;
            }
            catch { }

            return _Result;
        }

        #endregion
    }
}
