/*
 * Turns each server operation of the client into a command sent through OcsConnector.Instance, and
 * hands the reply back as an awaitable result. Every operation is a pair of methods. A private ocs
 * method builds the request, sends it under the operation's token string and completes a
 * TaskCompletionSource from the reply callback. The public method first claims that token slot,
 * then awaits the reply, mostly capped by TimeoutAfterAsync with _msTimeOut, and turns any
 * exception into a fixed fallback value. Each slot is set before a send and cleared when the reply
 * arrives or the await fails. Init starts the connector and passes its connection-state and
 * command-timeout events on to this class's own events.
 */
using MobileCash.Shared.Commands;
using MobileCash.Shared.Config;
using MobileCash.Shared.ErrorHandling;
using MobileCash.Shared.Interfaces;
using MobileCash.Shared.Objects;
using OCSWrapperShared;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace OCSWrapperClient
{
    /// <summary>
    /// Implements IDataService over the OCS connector. Every public data method follows one shape:
    /// check or claim a token slot, call the matching ocs method, await it, and return one property
    /// of the deserialized reply. Failures never escape as exceptions; they become null, false, -1
    /// or a default object, depending on the method. A change to that shared shape has to be
    /// repeated in every pair, because no common helper holds it.
    /// </summary>
    public class DataProvider: MobileCash.Shared.Interfaces.IDataService
    {
        #region tokens
        /// <summary>
        /// One token slot per remote operation. Null means the slot is free; otherwise it holds the
        /// GUID string under which the pending request was sent. The fields are static, so all
        /// DataProvider instances share a single slot per operation. The ocs methods read a slot
        /// twice: once when passing it to Send, and again inside the reply callback.
        /// </summary>
        static string _CamarerosToken;
        static string _CargaPermisosToken;
        static string _CargaCfgTpvToken;
        static string _GuardaCfgTpvToken;
        static string _CopiarConfiguracionToken;
        static string _CargaNombreClienteToken;
        static string _ClientesEnCuentaToken;
        static string _CodBarrasToken;
        static string _ComboCuToken;
        static string _ComprobarCodigoClienteToken;
        static string _ComprobarFechaToken;
        static string _ComprobarVersionCMToken;
        static string _ComprobarLicenciaToken;
        static string _ComprobarRecargarDatosToken;
        static string _CompruebaMenuToken;
        static string _CargarCodigosMobileToken;
        static string _CargarCodigoClienteToken;
        static string _CargarNombreMobileToken;
        static string _GuardarConfiguracionToken;
        static string _TestearConexionesToken;
        static string _CargarCentrosVentaToken;
        static string _CargarSeriesFacturasToken;
        static string _CargarCodigosImpresionToken;
        static string _CargarCodigosLocalToken;
        static string _CargaConfiguracionInicialToken;
        static string _CargaEmpleadoToken;
        static string _CargaExtraCaToken;
        static string _CargaExtraCuToken;
        static string _FacturarMesaAsyncToken;
        static string _CargaFormasCobroToken;
        static string _CargaGrupCaToken;
        static string _CargaGrupCuToken;
        static string _CargarHistoNotaToken;
        static string _CargaImpresorasToken;
        static string _CargaMensaCocToken;
        static string _MensajeCocinaToken;
        static string _CargaMesaToken;
        static string _BloquearMesaToken;
        static string _DesBloquearMesaToken;
        static string _MesaBloqueadaToken;
        static string _ProcesarModificarNotaAsyncToken;
        static string _ImprimirProformaToken;
        static string _CambiaMesaToken;
        static string _CargaTotalesNotaToken;
        static string _CargarNotaCaToken;
        static string _EstadoMesaToken;
        static string _CambiarComensalesToken;
        static string _CambiarConsumoMinimoToken;
        static string _PasswordHTToken;
        static string _CrearPlano_BDToken;
        static string _ActualizarPlano_BDToken;
        static string _CargaPlanosToken;
        /// <summary>
        /// Unlike the slots above, this one is an instance field, and ProcesarNotaAsync fills it
        /// with a token supplied by its caller rather than a generated GUID. Each DataProvider
        /// instance therefore tracks its own pending note-processing request.
        /// </summary>
        string ProcesarNotaAsyncToken;
        static string _CargaServiciosToken;
        static string _CargaStockOutToken;
        static string _CargarTotalToken;
        #endregion

        /// <summary>
        /// The limit in milliseconds passed to TimeoutAfterAsync by most public methods: 10000 ms
        /// allows ten seconds per call. It is separate from the timeout given to Init, which goes
        /// to the connector itself.
        /// </summary>
        int _msTimeOut = 10000;

        /// <summary>
        /// Wraps one callback-based Send in a Task. The request goes out under whatever
        /// _CamarerosToken holds at this moment, so CargaCamareros must assign the slot before
        /// calling here. If Deserialize throws inside the callback, TrySetResult is never reached
        /// and the task stays pending until the caller's timeout gives up.
        /// </summary>
        Task<CargaCamarerosResponse> ocsCargaCamareros(int codLocal, int centroVenta)
        {
            var tcs = new TaskCompletionSource<CargaCamarerosResponse>();
            var request = new CargaCamarerosRequest(codLocal, centroVenta);
            OcsConnector.Instance.Send(_CamarerosToken, request, (token, command, json) =>
                {
                    // The slot is read when the reply arrives, not captured at send time, so the
                    // reply's token is compared against whatever the slot holds now. A mismatch is
                    // only passed to GestorErrores; the reply is still deserialized and used to
                    // complete the task.
                    if (token != _CamarerosToken)
                    {
                        new GestorErrores("token diferente: " + _CamarerosToken + " != " + token, "CargaCamareros");                        
                    }

                    var response = CargaCamarerosResponse.Deserialize(json);
                    // The token is cleared here when a reply arrives, or in CargaCamareros on a
                    // failure. That frees the slot so the next CargaCamareros call gets a fresh token.
                    _CamarerosToken = null;
                    // TrySetResult returns false instead of throwing if the task has already
                    // completed, so a repeated callback cannot raise an exception here.
                    tcs.TrySetResult(response);
                                        
                });
            return tcs.Task;
        }

        /// <summary>
        /// Loads the waiter list for a local code and a sales centre. It claims the slot, sends,
        /// waits at most _msTimeOut and returns the reply's Camareros list. Any exception on the
        /// way lands in the catch, including a null reply whose property access throws. The catch
        /// frees the slot and returns null, so callers must read null as failure.
        /// </summary>
        public async Task<List<Obj_Camarero_Svr>> CargaCamareros(int _CodigoLocal, int _CentroVenta)
        {
            try
            {
                // A busy slot does not stop the call. The message goes to GestorErrores and the
                // request is sent reusing the token already there. Example: a first call sets the
                // slot to GUID A; a second call made before A's reply finds A, keeps it, and both
                // requests travel under token A.
                if (_CamarerosToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CamarerosToken, "CargaCamareros");
                }
                else
                {
                    // GetNewGuid returns a fresh random string on each call, so consecutive calls
                    // on a free slot never share a token.
                    _CamarerosToken = GetNewGuid();
                }
                    
                // The parentheses make TimeoutAfterAsync apply to the ocs task itself. With
                // _msTimeOut at 10000 the wait is capped at ten seconds, after which the caller
                // moves on even if a reply comes later.
                var response = await ( ocsCargaCamareros(_CodigoLocal, _CentroVenta)).TimeoutAfterAsync(_msTimeOut);
                return response.Camareros;
            }
            catch
            {
                // The catch runs for every exception, not only timeouts, whatever its message
                // says. Clearing the slot means a request that never answered cannot leave the
                // operation marked as busy, so the next call generates a new GUID.
                new GestorErrores("reseteamos token por timeout: " + _CamarerosToken, "CargaCamareros");
                _CamarerosToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends a CargaPermisosRequest with the local code and the operator number under
        /// _CargaPermisosToken. The callback completes the task and frees the slot once the reply
        /// has been deserialized.
        /// </summary>
        Task<CargaPermisosResponse> ocsCargaPermisos(int codLocal, int operador)
        {
            var tcs = new TaskCompletionSource<CargaPermisosResponse>();
            var request = new CargaPermisosRequest(codLocal, operador);
            OcsConnector.Instance.Send(_CargaPermisosToken, request, (token, command, json) =>
                {
                    // As in every other callback, a mismatch is only passed on to GestorErrores;
                    // execution continues and the reply still completes the task.
                    if (token != _CargaPermisosToken)
                    {
                        new GestorErrores("token esta en uso: " + _CargaPermisosToken, "CargaPermisos");
                    }

                    var response = CargaPermisosResponse.Deserialize(json);
                    _CargaPermisosToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Loads a single waiter with permissions by local code and operator, and returns null on
        /// timeout or failure. It shares the pattern of CargaCamareros, but with its own token,
        /// _CargaPermisosToken.
        /// </summary>
        public async Task<Obj_Camarero_Svr> CargaPermisos(int _CodLocal, int _Operador)
        {
            try
            {
                if (_CargaPermisosToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaPermisosToken, "CargaPermisos");
                }
                else
                {
                    _CargaPermisosToken = GetNewGuid();
                }
                
                var response = await (ocsCargaPermisos( _CodLocal, _Operador)).TimeoutAfterAsync(_msTimeOut);
                // Only the reply's Camarero property leaves this method; a successful call whose
                // reply has no Camarero therefore also returns null.
                return response.Camarero;
            }
            catch
            {
                // Clearing the slot here lets the next CargaPermisos call generate a new GUID
                // instead of reusing the token of a request that failed.
                new GestorErrores("reseteamos token por timeout: " + _CargaPermisosToken, "CargaPermisos");
                _CargaPermisosToken = null;
                return null;
            }
        }

        /// <summary>
        /// Requests the terminal configuration for one mobile code. The mismatch message is
        /// labelled CargarConfiguracion, after the public method, rather than after this ocs method
        /// or its request type.
        /// </summary>
        Task<CargaCfgTpvResponse> ocsCargaCfgTpv(int _CodMobile)
        {
            var tcs = new TaskCompletionSource<CargaCfgTpvResponse>();
            var request = new CargaCfgTpvRequest(_CodMobile);
            
            OcsConnector.Instance.Send(_CargaCfgTpvToken, request, (token, command, json) =>
                {
                    if (token != _CargaCfgTpvToken)
                    {
                        new GestorErrores("token diferente: " + _CargaCfgTpvToken + " != " + token, "CargarConfiguracion");
                    }

                    var response = CargaCfgTpvResponse.Deserialize(json);
                    _CargaCfgTpvToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Cfg_Tpv_Svr, or null when any exception reaches the catch. The slot
        /// is claimed in the same way as in every other public method here.
        /// </summary>
        public async Task<ConfigTpv_Svr> CargarConfiguracion(int _CodMobile)
        {
            try
            {
                if (_CargaCfgTpvToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaCfgTpvToken, "CargarConfiguracion");
                }
                else
                {
                    _CargaCfgTpvToken = GetNewGuid();
                }
                
                // This await has no TimeoutAfterAsync, so _msTimeOut does not limit it. The call
                // ends only when the callback completes the task or an exception is thrown.
                var response = await ocsCargaCfgTpv(_CodMobile);
                return response.Cfg_Tpv_Svr;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaCfgTpvToken, "CargarConfiguracion");
                _CargaCfgTpvToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the mobile code together with the configuration object as a GuardaCfgTpvRequest.
        /// The reply is read for a single Result flag.
        /// </summary>
        Task<GuardaCfgTpvResponse> ocsGuardaCfgTpv(int _CodMobile, IConfigTpv _Cfg_Tpv)
        {
            var tcs = new TaskCompletionSource<GuardaCfgTpvResponse>();
            var request = new GuardaCfgTpvRequest(_CodMobile, _Cfg_Tpv);

            OcsConnector.Instance.Send(_GuardaCfgTpvToken, request, (token, command, json) =>
                {
                    if (token != _GuardaCfgTpvToken)
                    {
                        new GestorErrores("token diferente: " + _GuardaCfgTpvToken + " != " + token, "GuardarConfiguracion");
                    }

                    var response = GuardaCfgTpvResponse.Deserialize(json);
                    _GuardaCfgTpvToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Saves a terminal configuration and returns the reply's Result flag. This overload uses
        /// _GuardaCfgTpvToken, a different slot from the GuardarConfiguracion overload that takes
        /// an Obj_ConfigHT, so both can be pending at once without sharing a token.
        /// </summary>
        public async Task<bool> GuardarConfiguracion(int _CodMobile, IConfigTpv _Cfg_Tpv)
        {
            try
            {
                if (_GuardaCfgTpvToken != null)
                {
                    new GestorErrores("token esta en uso: " + _GuardaCfgTpvToken, "GuardarConfiguracion");
                }
                else
                {
                    _GuardaCfgTpvToken = GetNewGuid();
                }

                var response = await (ocsGuardaCfgTpv(_CodMobile, _Cfg_Tpv)) .TimeoutAfterAsync(_msTimeOut);
                return response.Result;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _GuardaCfgTpvToken, "GuardarConfiguracion");
                _GuardaCfgTpvToken = null;
                // The false returned here looks the same as a save the server refused. A caller
                // cannot tell a timeout from a rejection by the return value alone.
                return false;
            }
        }

        /// <summary>
        /// Builds a CopiarConfiguracionRequest from a terminal number and a mobile code, in that
        /// order. Both are ints, so a swapped argument would still compile.
        /// </summary>
        Task<CopiarConfiguracionResponse> ocsCopiarConfiguracion(int terminal, int codMobile)
        {
            var tcs = new TaskCompletionSource<CopiarConfiguracionResponse>();
            var request = new CopiarConfiguracionRequest(terminal, codMobile);

            OcsConnector.Instance.Send(_CopiarConfiguracionToken, request, (token, command, json) =>
                {
                    if (token != _CopiarConfiguracionToken)
                    {
                        new GestorErrores("token diferente: " + _CopiarConfiguracionToken + " != " + token, "CopiarConfiguracion");
                    }

                    var response = CopiarConfiguracionResponse.Deserialize(json);
                    _CopiarConfiguracionToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the ConfigTpv carried in the reply's Cfg_Tpv, or null after any failure. The
        /// slot is freed either by the callback or by the catch, never by both for the same call
        /// unless a reply arrives after the timeout.
        /// </summary>
        public async Task<ConfigTpv> CopiarConfiguracion(int terminal, int codMobile)
        {
            try
            {
                if (_CopiarConfiguracionToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CopiarConfiguracionToken, "CopiarConfiguracion");
                }
                else
                {
                    _CopiarConfiguracionToken = GetNewGuid();
                }

                var response = await (ocsCopiarConfiguracion(terminal, codMobile)) .TimeoutAfterAsync(_msTimeOut);
                return response.Cfg_Tpv;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CopiarConfiguracionToken, "CopiarConfiguracion");
                _CopiarConfiguracionToken = null;
                return null;
            }
        }
        /// <summary>
        /// The request is built with no arguments, so two overlapping calls send identical
        /// requests, told apart only by the token check in the callback.
        /// </summary>
        Task<CargaNombreClienteResponse> ocsCargaNombreCliente()
        {
            var tcs = new TaskCompletionSource<CargaNombreClienteResponse>();
            var request = new CargaNombreClienteRequest();

            OcsConnector.Instance.Send(_CargaNombreClienteToken, request, (token, command, json) =>
                {
                    if (token != _CargaNombreClienteToken)
                    {
                        new GestorErrores("token diferente: " + _CargaNombreClienteToken + " != " + token, "CargaNombreCliente");
                    }

                    var response = CargaNombreClienteResponse.Deserialize(json);
                    _CargaNombreClienteToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's NombreCliente string, or null on failure, so a caller must not read
        /// null as an empty name.
        /// </summary>
        public async Task<string> CargaNombreCliente()
        {
            try
            {
                if (_CargaNombreClienteToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaNombreClienteToken, "CargaNombreCliente");
                }
                else
                {
                    _CargaNombreClienteToken = GetNewGuid();
                }

                var response = await  (ocsCargaNombreCliente()) .TimeoutAfterAsync(_msTimeOut);
                return response.NombreCliente;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaNombreClienteToken, "CargaNombreCliente");
                _CargaNombreClienteToken = null;
                return  null;
            }
        }

        /// <summary>
        /// Requests the customers with an open account for one local code. The slot used is
        /// _ClientesEnCuentaToken, named without the Carga prefix that the method and the request
        /// type carry.
        /// </summary>
        Task<CargaClientesEnCuentaResponse> ocsCargaClientesEnCuenta(int codLocal)
        {
            var tcs = new TaskCompletionSource<CargaClientesEnCuentaResponse>();
            var request = new CargaClientesEnCuentaRequest(codLocal);

            OcsConnector.Instance.Send(_ClientesEnCuentaToken, request, (token, command, json) =>
                {
                    if (token != _ClientesEnCuentaToken)
                    {
                        new GestorErrores("token diferente: " + _ClientesEnCuentaToken + " != " + token, "CargaClientesEnCuenta");
                    }

                    var response = CargaClientesEnCuentaResponse.Deserialize(json);
                    _ClientesEnCuentaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// On success the ClientesEnCuenta list is returned by reference, exactly as deserialized;
        /// on failure the catch returns null.
        /// </summary>
        public async Task<List<Obj_ClienteEnCuenta_Svr>> CargaClientesEnCuenta(int _CodigoLocal)
        {
            try
            {
                if (_ClientesEnCuentaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ClientesEnCuentaToken, "CargaClientesEnCuenta");
                }
                else
                {
                    _ClientesEnCuentaToken = GetNewGuid();
                }

                var response = await (ocsCargaClientesEnCuenta(_CodigoLocal)) .TimeoutAfterAsync(_msTimeOut);
                return response.ClientesEnCuenta;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _ClientesEnCuentaToken, "CargaClientesEnCuenta");
                _ClientesEnCuentaToken = null;
                return null;
            }
        }

        /// <summary>
        /// The barcode request carries both the local code and the whole configuration object given
        /// by the caller.
        /// </summary>
        Task<CargaCodBarrasResponse> ocsCargaCodBarras(int codLocal, IConfigTpv cfg_Tpv)
        {
            var tcs = new TaskCompletionSource<CargaCodBarrasResponse>();
            var request = new CargaCodBarrasRequest(codLocal, cfg_Tpv);

            OcsConnector.Instance.Send(_CodBarrasToken, request, (token, command, json) =>
                {
                    if (token != _CodBarrasToken)
                    {
                        new GestorErrores("token diferente: " + _CodBarrasToken + " != " + token, "CargaCodBarras");
                    }

                    var response = CargaCodBarrasResponse.Deserialize(json);
                    _CodBarrasToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the CodBarras list, or null after any exception while claiming the slot,
        /// sending, waiting or reading the reply.
        /// </summary>
        public async Task<List<Obj_CodBarras>> CargaCodBarras(int codLocal, IConfigTpv cfg_Tpv)
        {
            try
            {
                if (_CodBarrasToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CodBarrasToken, "CargaCodBarras");
                }
                else
                {
                    _CodBarrasToken = GetNewGuid();
                }

                var response = await (ocsCargaCodBarras(codLocal, cfg_Tpv)) .TimeoutAfterAsync(_msTimeOut);
                return response.CodBarras;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CodBarrasToken, "CargaCodBarras");
                _CodBarrasToken = null;
                return null;
            }
        }

        /// <summary>
        /// The method is named ocsCargarComboCu while its request and response types say
        /// CargaComboCu; all of them go through the _ComboCuToken slot.
        /// </summary>
        Task<CargaComboCuResponse> ocsCargarComboCu(int codLocal)
        {
            var tcs = new TaskCompletionSource<CargaComboCuResponse>();
            var request = new CargaComboCuRequest(codLocal);

            OcsConnector.Instance.Send(_ComboCuToken, request, (token, command, json) =>
                {
                    if (token != _ComboCuToken)
                    {
                        new GestorErrores("token diferente: " + _ComboCuToken + " != " + token, "CargarComboCu");
                    }

                    var response = CargaComboCuResponse.Deserialize(json);
                    _ComboCuToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }
        /// <summary>
        /// Returns Lis_ComboCu, whose element type is the same Obj_GrupCu_Svr that CargaGrupCu
        /// returns. The two use separate slots, so a pending call of one never shows up as busy in
        /// the other.
        /// </summary>
        public async Task<List<Obj_GrupCu_Svr>> CargarComboCu(int codLocal)
        {
            try
            {
                if (_ComboCuToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ComboCuToken, "CargarComboCu");
                }
                else
                {
                    _ComboCuToken = GetNewGuid();
                }

                var response = await (ocsCargarComboCu(codLocal)) .TimeoutAfterAsync(_msTimeOut);
                return response.Lis_ComboCu;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _ComboCuToken, "CargarComboCu");
                _ComboCuToken = null;
                return null;
            }
        }
        /// <summary>
        /// Sends one customer code for checking; the reply's Correcto flag carries the answer back
        /// to ComprobarCodigoCliente.
        /// </summary>
        Task<ComprobarCodigoClienteResponse> ocsComprobarCodigoCliente(int codCli)
        {
            var tcs = new TaskCompletionSource<ComprobarCodigoClienteResponse>();
            var request = new ComprobarCodigoClienteRequest(codCli);

            OcsConnector.Instance.Send(_ComprobarCodigoClienteToken, request, (token, command, json) =>
                {
                    if (token != _ComprobarCodigoClienteToken)
                    {
                        new GestorErrores("token diferente: " + _ComprobarCodigoClienteToken + " != " + token, "ComprobarCodigoCliente");
                    }

                    var response = ComprobarCodigoClienteResponse.Deserialize(json);
                    _ComprobarCodigoClienteToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// On success the reply's Correcto flag is returned as is. On any exception the catch frees
        /// the slot and returns its own fixed value instead of a value from the server.
        /// </summary>
        public async Task<bool> ComprobarCodigoCliente(int codCli)
        {
            try
            {
                if (_ComprobarCodigoClienteToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ComprobarCodigoClienteToken, "ComprobarCodigoCliente");
                }
                else
                {
                    _ComprobarCodigoClienteToken = GetNewGuid();
                }

                var response = await (ocsComprobarCodigoCliente(codCli)) .TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _ComprobarCodigoClienteToken, "ComprobarCodigoCliente");
                _ComprobarCodigoClienteToken = null;
                return true;
            }
        }

        /// <summary>
        /// Sends the DateTime exactly as received, with no conversion to another time zone or
        /// format in this class.
        /// </summary>
        Task<ComprobarFechaResponse> ocsComprobarFecha(DateTime fechaSys)
        {
            var tcs = new TaskCompletionSource<ComprobarFechaResponse>();
            var request = new ComprobarFechaRequest(fechaSys);

            OcsConnector.Instance.Send(_ComprobarFechaToken, request, (token, command, json) =>
                {
                    if (token != _ComprobarFechaToken)
                    {
                        new GestorErrores("token diferente: " + _ComprobarFechaToken + " != " + token, "ComprobarFecha");
                    }

                    var response = ComprobarFechaResponse.Deserialize(json);
                    _ComprobarFechaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Correcta flag, or false after any failure, so a timeout reads the
        /// same as a date the server rejected.
        /// </summary>
        public async Task<bool> ComprobarFecha(DateTime _FechaSys)
        {
            try
            {
                if (_ComprobarFechaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ComprobarFechaToken, "ComprobarFecha");
                }
                else
                {
                    _ComprobarFechaToken = GetNewGuid();
                }

                var response = await(ocsComprobarFecha(_FechaSys)) .TimeoutAfterAsync(_msTimeOut);
                return response.Correcta;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _ComprobarFechaToken, "ComprobarFecha");
                _ComprobarFechaToken = null;
                return false;
            }
        }

        /// <summary>
        /// Sends a version string for checking; the reply carries its answer as an
        /// Obj_Result_IntStr.
        /// </summary>
        Task<ComprobarVersionCMResponse> ocsComprobarVersionCM(string versionCM)
        {
            var tcs = new TaskCompletionSource<ComprobarVersionCMResponse>();
            var request = new ComprobarVersionCMRequest(versionCM);

            OcsConnector.Instance.Send(_ComprobarVersionCMToken, request, (token, command, json) =>
                {
                    if (token != _ComprobarVersionCMToken)
                    {
                        new GestorErrores("token diferente: " + _ComprobarVersionCMToken + " != " + token, "ComprobarVersionCM");
                    }

                    var response = ComprobarVersionCMResponse.Deserialize(json);
                    _ComprobarVersionCMToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the Obj_Result_IntStr from the reply, or null on failure. Callers must check for
        /// null before reading it, because this catch does not build a default result the way
        /// ProcesarModificarNotaAsync and CambiaMesa do.
        /// </summary>
        public async Task<Obj_Result_IntStr> ComprobarVersionCM(string _VersionCM)
        {
            try
            {
                if (_ComprobarVersionCMToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ComprobarVersionCMToken, "ComprobarVersionCM");
                }
                else
                {
                    _ComprobarVersionCMToken = GetNewGuid();
                }

                var response = await (ocsComprobarVersionCM(_VersionCM)) .TimeoutAfterAsync(_msTimeOut);
                return response.Result;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _ComprobarVersionCMToken, "ComprobarVersionCM");
                _ComprobarVersionCMToken = null;
                return null;
            }
        }

        /// <summary>
        /// Builds the licence request from six values: two device strings, the customer and mobile
        /// codes, the terminal and the mobile name. They are passed in the same order as received.
        /// Several of them are strings, so a swap along this chain would still compile.
        /// </summary>
        Task<ComprobarLicenciaResponse> ocsComprobarLicencia(string crossDeviceInfoId, string crossDeviceInfoDeviceName, int codigoCliente, int codigoMobile, string terminal, string nombreMobile)
        {
            var tcs = new TaskCompletionSource<ComprobarLicenciaResponse>();
            var request = new ComprobarLicenciaRequest( crossDeviceInfoId,  crossDeviceInfoDeviceName,  codigoCliente,  codigoMobile, terminal,  nombreMobile);

            OcsConnector.Instance.Send(_ComprobarLicenciaToken, request, (token, command, json) =>
                {
                    if (token != _ComprobarLicenciaToken)
                    {
                        new GestorErrores("token diferente: " + _ComprobarLicenciaToken + " != " + token, "ComprobarLicencia");
                    }

                    var response = ComprobarLicenciaResponse.Deserialize(json);
                    _ComprobarLicenciaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Correcta from the licence reply. Any exception, including one that ends the
        /// ten-second wait, gives false, which looks the same as a licence the server refused.
        /// </summary>
        public async Task<bool> ComprobarLicencia(string _CrossDeviceInfoId, string _CrossDeviceInfoDeviceName, int _CodigoCliente, int _CodigoMobile, string _Terminal, string _NombreMobile)
        {
            try
            {
                if (_ComprobarLicenciaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ComprobarLicenciaToken, "ComprobarLicencia");
                }
                else
                {
                    _ComprobarLicenciaToken = GetNewGuid();
                }

                var response = await (ocsComprobarLicencia( _CrossDeviceInfoId,  _CrossDeviceInfoDeviceName,  _CodigoCliente,  _CodigoMobile,  _Terminal,  _NombreMobile)).TimeoutAfterAsync(_msTimeOut);
                return response.Correcta;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _ComprobarLicenciaToken, "ComprobarLicencia");
                _ComprobarLicenciaToken = null;
                return false;
            }
        }

        /// <summary>
        /// Asks, for one mobile code, whether data must be reloaded. The answer is the reply's
        /// Recargar flag.
        /// </summary>
        Task<ComprobarRecargarDatosResponse> ocsComprobarRecargarDatos(int codMobile)
        {
            var tcs = new TaskCompletionSource<ComprobarRecargarDatosResponse>();
            var request = new ComprobarRecargarDatosRequest(codMobile);

            OcsConnector.Instance.Send(_ComprobarRecargarDatosToken, request, (token, command, json) =>
                {
                    if (token != _ComprobarRecargarDatosToken)
                    {
                        new GestorErrores("token diferente: " + _ComprobarRecargarDatosToken + " != " + token, "ComprobarRecargarDatos");
                    }

                    var response = ComprobarRecargarDatosResponse.Deserialize(json);
                    _ComprobarRecargarDatosToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// The catch returns false, which reads as no reload needed; a caller relying on this
        /// result cannot tell a failed check from a negative answer.
        /// </summary>
        public async Task<bool> ComprobarRecargarDatos(int CodigoMobile)
        {
            try
            {
                if (_ComprobarRecargarDatosToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ComprobarRecargarDatosToken, "ComprobarRecargarDatos");
                }
                else
                {
                    _ComprobarRecargarDatosToken = GetNewGuid();
                }

                var response = await(ocsComprobarRecargarDatos(CodigoMobile)).TimeoutAfterAsync(_msTimeOut);
                return response.Recargar;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _ComprobarRecargarDatosToken, "ComprobarRecargarDatos");
                _ComprobarRecargarDatosToken = null;
                return false;
            }
        }

        /// <summary>
        /// Sends the local code and an Obj_CompruebaMenu through the _CompruebaMenuToken slot. The
        /// method and request names say CabMenu, but the slot name does not.
        /// </summary>
        Task<CompruebaCabMenuResponse> ocsCompruebaCabMenu(int codLocal, Obj_CompruebaMenu obj_CompruebaMenu)
        {
            var tcs = new TaskCompletionSource<CompruebaCabMenuResponse>();
            var request = new CompruebaCabMenuRequest(codLocal, obj_CompruebaMenu);

            OcsConnector.Instance.Send(_CompruebaMenuToken, request, (token, command, json) =>
                {
                    if (token != _CompruebaMenuToken)
                    {
                        new GestorErrores("token diferente: " + _CompruebaMenuToken + " != " + token, "CompruebaCabMenu");
                    }

                    var response = CompruebaCabMenuResponse.Deserialize(json);
                    _CompruebaMenuToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Correcto flag, or false after any exception, with the slot freed in
        /// both cases.
        /// </summary>
        public async Task<bool> CompruebaCabMenu(int _CodigoLocal, Obj_CompruebaMenu _Obj_CompruebaMenu)
        {
            try
            {
                if (_CompruebaMenuToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CompruebaMenuToken, "CompruebaCabMenu");
                }
                else
                {
                    _CompruebaMenuToken = GetNewGuid();
                }

                var response = await (ocsCompruebaCabMenu(_CodigoLocal, _Obj_CompruebaMenu)).TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CompruebaMenuToken, "CompruebaCabMenu");
                _CompruebaMenuToken = null;
                return false;
            }
        }

        /// <summary>
        /// Looks up mobile codes for one device identifier string, which is passed through
        /// unchanged.
        /// </summary>
        Task<CargarCodigosMobileResponse> ocsCargarCodigosMobile(string crossDeviceInfoID)
        {
            var tcs = new TaskCompletionSource<CargarCodigosMobileResponse>();
            var request = new CargarCodigosMobileRequest(crossDeviceInfoID);

            OcsConnector.Instance.Send(_CargarCodigosMobileToken, request, (token, command, json) =>
                {
                    if (token != _CargarCodigosMobileToken)
                    {
                        new GestorErrores("token diferente: " + _CargarCodigosMobileToken + " != " + token, "CargarCodigosMobile");
                    }

                    var response = CargarCodigosMobileResponse.Deserialize(json);
                    _CargarCodigosMobileToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's CodigosMobile as a single string, not a list; any splitting of it is
        /// left to the caller. Null means the call failed.
        /// </summary>
        public async Task<string> CargarCodigosMobile(string _CrossDeviceInfoID)
        {
            try
            {
                if (_CargarCodigosMobileToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarCodigosMobileToken, "CargarCodigosMobile");
                }
                else
                {
                    _CargarCodigosMobileToken = GetNewGuid();
                }

                var response = await(ocsCargarCodigosMobile(_CrossDeviceInfoID)).TimeoutAfterAsync(_msTimeOut);
                return response.CodigosMobile;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarCodigosMobileToken, "CargarCodigosMobile");
                _CargarCodigosMobileToken = null;
                return null;
            }
        }

        /// <summary>
        /// Takes no input; the request carries no arguments, and the reply is read for the customer
        /// code.
        /// </summary>
        Task<CargarCodigoClienteResponse> ocsCargarCodigoCliente()
        {
            var tcs = new TaskCompletionSource<CargarCodigoClienteResponse>();
            var request = new CargarCodigoClienteRequest();

            OcsConnector.Instance.Send(_CargarCodigoClienteToken, request, (token, command, json) =>
                {
                    if (token != _CargarCodigoClienteToken)
                    {
                        new GestorErrores("token diferente: " + _CargarCodigoClienteToken + " != " + token, "CargarCodigoCliente");
                    }
                    
                    var response = CargarCodigoClienteResponse.Deserialize(json);
                    _CargarCodigoClienteToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's CodCli, typed as a string even though ComprobarCodigoCliente takes
        /// an int code. Null comes back after any failure.
        /// </summary>
        public async Task<string> CargarCodigoCliente()
        {
            try
            {
                if (_CargarCodigoClienteToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarCodigoClienteToken, "CargarCodigoCliente");
                }
                else
                {
                    _CargarCodigoClienteToken = GetNewGuid();
                }

                var response = await(ocsCargarCodigoCliente()).TimeoutAfterAsync(_msTimeOut);
                return response.CodCli;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarCodigoClienteToken, "CargarCodigoCliente");
                _CargarCodigoClienteToken = null;
                return null;
            }
        }

        /// <summary>
        /// The mobile code travels as a string in this request, whereas CargarConfiguracion and
        /// ComprobarRecargarDatos take it as an int.
        /// </summary>
        Task<CargarNombreMobileResponse> ocsCargarNombreMobile(string codMobile)
        {
            var tcs = new TaskCompletionSource<CargarNombreMobileResponse>();
            var request = new CargarNombreMobileRequest(codMobile);

            OcsConnector.Instance.Send(_CargarNombreMobileToken, request, (token, command, json) =>
                {
                    if (token != _CargarNombreMobileToken)
                    {
                        new GestorErrores("token diferente: " + _CargarNombreMobileToken + " != " + token, "CargarNombreMobile");
                    }

                    var response = CargarNombreMobileResponse.Deserialize(json);
                    _CargarNombreMobileToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's NombreMobile string, or null after any exception.
        /// </summary>
        public async Task<string> CargarNombreMobile(string _CodMobile)
        {
            try
            {
                if (_CargarNombreMobileToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarNombreMobileToken, "CargarNombreMobile");
                }
                else
                {
                    _CargarNombreMobileToken = GetNewGuid();
                }

                var response = await(ocsCargarNombreMobile(_CodMobile)).TimeoutAfterAsync(_msTimeOut);
                return response.NombreMobile;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarNombreMobileToken, "CargarNombreMobile");
                _CargarNombreMobileToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends both the terminal configuration and an Obj_ConfigHT in a single
        /// GuardarConfiguracionRequest, under its own slot, _GuardarConfiguracionToken.
        /// </summary>
        Task<GuardarConfiguracionResponse> ocsGuardarConfiguracion(IConfigTpv configTpv, Obj_ConfigHT configHT)
        {
            var tcs = new TaskCompletionSource<GuardarConfiguracionResponse>();
            var request = new GuardarConfiguracionRequest(configTpv, configHT);

            OcsConnector.Instance.Send(_GuardarConfiguracionToken, request, (token, command, json) =>
                {
                    if (token != _GuardarConfiguracionToken)
                    {
                        new GestorErrores("token diferente: " + _GuardarConfiguracionToken + " != " + token, "GuardarConfiguracion");
                    }

                    var response = GuardarConfiguracionResponse.Deserialize(json);
                    _GuardarConfiguracionToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// This overload of GuardarConfiguracion returns an Obj_Result_IntStr taken from the
        /// reply's Correcto property, or null on failure. Its slot is independent of the (int,
        /// IConfigTpv) overload, so the two never block each other.
        /// </summary>
        public async Task<Obj_Result_IntStr> GuardarConfiguracion(IConfigTpv configTpv, Obj_ConfigHT _ConfigHT)
        {
            try
            {
                if (_GuardarConfiguracionToken != null)
                {
                    new GestorErrores("token esta en uso: " + _GuardarConfiguracionToken, "GuardarConfiguracion");
                }
                else
                {
                    _GuardarConfiguracionToken = GetNewGuid();
                }

                var response = await(ocsGuardarConfiguracion(configTpv, _ConfigHT)).TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _GuardarConfiguracionToken, "GuardarConfiguracion");
                _GuardarConfiguracionToken = null;
                return null;
            }
        }

        /// <summary>
        /// Passes three source strings, for data, printing and configuration, in that order, to the
        /// server's connection test.
        /// </summary>
        Task<TestearConexionesResponse> ocsTestearConexiones(string datosSource, string impreSource, string configSource)
        {
            var tcs = new TaskCompletionSource<TestearConexionesResponse>();
            var request = new TestearConexionesRequest(datosSource, impreSource, configSource);

            OcsConnector.Instance.Send(_TestearConexionesToken, request, (token, command, json) =>
                {
                    if (token != _TestearConexionesToken)
                    {
                        new GestorErrores("token diferente: " + _TestearConexionesToken + " != " + token, "TestearConexiones");
                    }

                    var response = TestearConexionesResponse.Deserialize(json);
                    _TestearConexionesToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Estado string describing the test result, or null when the request
        /// itself failed. Null therefore means no answer at all, not a failed connection test.
        /// </summary>
        public async Task<string> TestearConexiones(string _DatosSource, string _ImpreSource, string _ConfigSource)
        {
            try
            {
                if (_TestearConexionesToken != null)
                {
                    new GestorErrores("token esta en uso: " + _TestearConexionesToken, "TestearConexiones");
                }
                else
                {
                    _TestearConexionesToken = GetNewGuid();
                }

                var response = await(ocsTestearConexiones(_DatosSource, _ImpreSource, _ConfigSource)).TimeoutAfterAsync(_msTimeOut);
                return response.Estado;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _TestearConexionesToken, "TestearConexiones");
                _TestearConexionesToken = null;
                return null;
            }
        }

        /// <summary>
        /// Requests the sales centres for one local code; the reply is read as one string, not as a
        /// list.
        /// </summary>
        Task<CargarCentrosVentaResponse> ocsCargarCentrosVenta(int codLocal)
        {
            var tcs = new TaskCompletionSource<CargarCentrosVentaResponse>();
            var request = new CargarCentrosVentaRequest(codLocal);

            OcsConnector.Instance.Send(_CargarCentrosVentaToken, request, (token, command, json) =>
                {
                    if (token != _CargarCentrosVentaToken)
                    {
                        new GestorErrores("token diferente: " + _CargarCentrosVentaToken + " != " + token, "CargarCentrosVenta");
                    }

                    var response = CargarCentrosVentaResponse.Deserialize(json);
                    _CargarCentrosVentaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns CentrosVenta as a single string, or null after any exception. Parsing the string
        /// is left to the caller.
        /// </summary>
        public async Task<string> CargarCentrosVenta(int codLocal)
        {
            try
            {
                if (_CargarCentrosVentaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarCentrosVentaToken, "CargarCentrosVenta");
                }
                else
                {
                    _CargarCentrosVentaToken = GetNewGuid();
                }

                var response = await(ocsCargarCentrosVenta(codLocal)).TimeoutAfterAsync(_msTimeOut);
                return response.CentrosVenta;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarCentrosVentaToken, "CargarCentrosVenta");
                _CargarCentrosVentaToken = null;
                return null;
            }
        }

        /// <summary>
        /// The request is built with no arguments; the reply's SeriesFacturas string is the only
        /// value that CargarSeriesFacturas uses from it.
        /// </summary>
        Task<CargarSeriesFacturasResponse> ocsCargarSeriesFacturas()
        {
            var tcs = new TaskCompletionSource<CargarSeriesFacturasResponse>();
            var request = new CargarSeriesFacturasRequest();

            OcsConnector.Instance.Send(_CargarSeriesFacturasToken, request, (token, command, json) =>
                {
                    if (token != _CargarSeriesFacturasToken)
                    {
                        new GestorErrores("token diferente: " + _CargarSeriesFacturasToken + " != " + token, "CargarSeriesFacturas");
                    }

                    var response = CargarSeriesFacturasResponse.Deserialize(json);
                    _CargarSeriesFacturasToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns SeriesFacturas, or null on failure. Example: a call that sees no reply within
        /// 10000 ms returns null and leaves the slot empty, so a retry straight after gets a new
        /// GUID.
        /// </summary>
        public async Task<string> CargarSeriesFacturas()
        {
            try
            {
                if (_CargarSeriesFacturasToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarSeriesFacturasToken, "CargarSeriesFacturas");
                }
                else
                {
                    _CargarSeriesFacturasToken = GetNewGuid();
                }

                var response = await(ocsCargarSeriesFacturas()).TimeoutAfterAsync(_msTimeOut);
                return response.SeriesFacturas;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarSeriesFacturasToken, "CargarSeriesFacturas");
                _CargarSeriesFacturasToken = null;
                return null;
            }
        }

        /// <summary>
        /// The request is built with no arguments and is sent under _CargarCodigosImpresionToken.
        /// </summary>
        Task<CargarCodigosImpresionResponse> ocsCargarCodigosImpresion()
        {
            var tcs = new TaskCompletionSource<CargarCodigosImpresionResponse>();
            var request = new CargarCodigosImpresionRequest();

            OcsConnector.Instance.Send(_CargarCodigosImpresionToken, request, (token, command, json) =>
                {
                    if (token != _CargarCodigosImpresionToken)
                    {
                        new GestorErrores("token diferente: " + _CargarCodigosImpresionToken + " != " + token, "CargarCodigosImpresion");
                    }

                    var response = CargarCodigosImpresionResponse.Deserialize(json);
                    _CargarCodigosImpresionToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's CodigosImpresion string, or null after any exception.
        /// </summary>
        public async Task<string> CargarCodigosImpresion()
        {
            try
            {
                if (_CargarCodigosImpresionToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarCodigosImpresionToken, "CargarCodigosImpresion");
                }
                else
                {
                    _CargarCodigosImpresionToken = GetNewGuid();
                }

                var response = await(ocsCargarCodigosImpresion()).TimeoutAfterAsync(_msTimeOut);
                return response.CodigosImpresion;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarCodigosImpresionToken, "CargarCodigosImpresion");
                _CargarCodigosImpresionToken = null;
                return null;
            }
        }

        /// <summary>
        /// The request is built with no arguments; the reply carries the local codes as one string.
        /// </summary>
        Task<CargarCodigosLocalResponse> ocsCargarCodigosLocal()
        {
            var tcs = new TaskCompletionSource<CargarCodigosLocalResponse>();
            var request = new CargarCodigosLocalRequest();

            OcsConnector.Instance.Send(_CargarCodigosLocalToken, request, (token, command, json) =>
                {
                    if (token != _CargarCodigosLocalToken)
                    {
                        new GestorErrores("token diferente: " + _CargarCodigosLocalToken + " != " + token, "CargarCodigosLocal");
                    }

                    var response = CargarCodigosLocalResponse.Deserialize(json);
                    _CargarCodigosLocalToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns CodigosLocal, or null on failure. Like the other string loaders, it returns the
        /// string without trimming or checking it.
        /// </summary>
        public async Task<string> CargarCodigosLocal()
        {
            try
            {
                if (_CargarCodigosLocalToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarCodigosLocalToken, "CargarCodigosLocal");
                }
                else
                {
                    _CargarCodigosLocalToken = GetNewGuid();
                }

                var response = await(ocsCargarCodigosLocal()).TimeoutAfterAsync(_msTimeOut);
                return response.CodigosLocal;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarCodigosLocalToken, "CargarCodigosLocal");
                _CargarCodigosLocalToken = null;
                return null;
            }
        }

        /// <summary>
        /// The method name says Configuracion while the request and response types say
        /// ConfigInicial. It sends the terminal configuration together with a room number.
        /// </summary>
        Task<CargaConfigInicialResponse> ocsCargaConfiguracionInicial(IConfigTpv cfg_Tpv, int sala)
        {
            var tcs = new TaskCompletionSource<CargaConfigInicialResponse>();
            var request = new CargaConfigInicialRequest(cfg_Tpv, sala);

            OcsConnector.Instance.Send(_CargaConfiguracionInicialToken, request, (token, command, json) =>
                {
                    if (token != _CargaConfiguracionInicialToken)
                    {
                        new GestorErrores("token diferente: " + _CargaConfiguracionInicialToken + " != " + token, "CargaConfiguracionInicial");
                    }

                    var response = CargaConfigInicialResponse.Deserialize(json);
                    _CargaConfiguracionInicialToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }
        /// <summary>
        /// Returns the reply's Obj_ConfigInicial, or null on failure. Callers that need the setup
        /// must treat null as no configuration loaded.
        /// </summary>
        public async Task<Obj_ConfigInicial> CargaConfiguracionInicial(IConfigTpv cfg_Tpv, int sala)
        {
            try
            {
                if (_CargaConfiguracionInicialToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaConfiguracionInicialToken, "CargaConfiguracionInicial");
                }
                else
                {
                    _CargaConfiguracionInicialToken = GetNewGuid();
                }

                var response = await(ocsCargaConfiguracionInicial(cfg_Tpv, sala)).TimeoutAfterAsync(_msTimeOut);
                return response.ConfigInicial;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaConfiguracionInicialToken, "CargaConfiguracionInicial");
                _CargaConfiguracionInicialToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the local code and an employee code, in that order, as a CargaEmpleadoRequest.
        /// </summary>
        Task<CargaEmpleadoResponse> ocsCargaEmpleado(int codigoLocal, int codEmpleado)
        {
            var tcs = new TaskCompletionSource<CargaEmpleadoResponse>();
            var request = new CargaEmpleadoRequest(codigoLocal, codEmpleado);

            OcsConnector.Instance.Send(_CargaEmpleadoToken, request, (token, command, json) =>
                {
                    if (token != _CargaEmpleadoToken)
                    {
                        new GestorErrores("token diferente: " + _CargaEmpleadoToken + " != " + token, "CargaEmpleado");
                    }

                    var response = CargaEmpleadoResponse.Deserialize(json);
                    _CargaEmpleadoToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }
        /// <summary>
        /// Returns the reply's Empleado object, or null when claiming, sending, waiting or reading
        /// failed.
        /// </summary>
        public async Task<Obj_Empleado> CargaEmpleado(int CodigoLocal, int CodEmpleado)
        {
            try
            {
                if (_CargaEmpleadoToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaEmpleadoToken, "CargaEmpleado");
                }
                else
                {
                    _CargaEmpleadoToken = GetNewGuid();
                }

                var response = await(ocsCargaEmpleado(CodigoLocal, CodEmpleado)).TimeoutAfterAsync(_msTimeOut);
                return response.Empleado;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaEmpleadoToken, "CargaEmpleado");
                _CargaEmpleadoToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the local code, the sales centre and the configuration object, in that order; the
        /// parameter order matches CargaGrupCa's request.
        /// </summary>
        Task<CargaExtraCaResponse> ocsCargaExtraCa(int codLocal, int centroVenta, IConfigTpv cfg_Tpv)
        {
            var tcs = new TaskCompletionSource<CargaExtraCaResponse>();
            var request = new CargaExtraCaRequest(codLocal, centroVenta, cfg_Tpv);

            OcsConnector.Instance.Send(_CargaExtraCaToken, request, (token, command, json) =>
                {
                    if (token != _CargaExtraCaToken)
                    {
                        new GestorErrores("token diferente: " + _CargaExtraCaToken + " != " + token, "CargaExtraCa");
                    }

                    var response = CargaExtraCaResponse.Deserialize(json);
                    _CargaExtraCaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Lis_ExtraCa, or null after any exception; the slot is freed either way.
        /// </summary>
        public async Task<List<Obj_ExtraCa_Svr>> CargaExtraCa(int _CodigoLocal, int _CentroVenta, IConfigTpv _Cfg_Tpv)
        {
            try
            {
                if (_CargaExtraCaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaExtraCaToken, "CargaExtraCa");
                }
                else
                {
                    _CargaExtraCaToken = GetNewGuid();
                }

                var response = await (ocsCargaExtraCa(_CodigoLocal, _CentroVenta, _Cfg_Tpv)) .TimeoutAfterAsync(_msTimeOut);
                return response.Lis_ExtraCa;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaExtraCaToken, "CargaExtraCa");
                _CargaExtraCaToken = null;
                return null;
            }

        }

        /// <summary>
        /// The same request shape as CargaExtraCa but without a sales centre: only the local code
        /// and the configuration object.
        /// </summary>
        Task<CargaExtraCuResponse> ocsCargaExtraCu(int codLocal, IConfigTpv cfg_Tpv)
        {
            var tcs = new TaskCompletionSource<CargaExtraCuResponse>();
            var request = new CargaExtraCuRequest(codLocal, cfg_Tpv);

            OcsConnector.Instance.Send(_CargaExtraCuToken, request, (token, command, json) =>
                {
                    if (token != _CargaExtraCuToken)
                    {
                        new GestorErrores("token diferente: " + _CargaExtraCuToken + " != " + token, "CargaExtraCu");
                    }

                    var response = CargaExtraCuResponse.Deserialize(json);
                    _CargaExtraCuToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Lis_ExtraCu, or null on failure. It uses a slot separate from CargaExtraCa's, so
        /// both can be pending together.
        /// </summary>
        public async Task<List<Obj_ExtraCu_Svr>> CargaExtraCu(int _CodigoLocal, IConfigTpv _Cfg_Tpv)
        {
            try
            {
                if (_CargaExtraCuToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaExtraCuToken, "CargaExtraCu");
                }
                else
                {
                    _CargaExtraCuToken = GetNewGuid();
                }

                var response = await(ocsCargaExtraCu(_CodigoLocal, _Cfg_Tpv)).TimeoutAfterAsync(_msTimeOut);
                return response.Lis_ExtraCu;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaExtraCuToken, "CargaExtraCu");
                _CargaExtraCuToken = null;
                return null;
            }
        }

        /// <summary>
        /// Wraps the whole Obj_FacturarMesa in the request; nothing in it is checked or changed
        /// here before sending.
        /// </summary>
        Task<FacturarMesaAsyncResponse> ocsFacturarMesaAsync(Obj_FacturarMesa facturarMesa)
        {
            var tcs = new TaskCompletionSource<FacturarMesaAsyncResponse>();
            var request = new FacturarMesaAsyncRequest(facturarMesa);

            OcsConnector.Instance.Send(_FacturarMesaAsyncToken, request, (token, command, json) =>
                {
                    if (token != _FacturarMesaAsyncToken)
                    {
                        new GestorErrores("token diferente: " + _FacturarMesaAsyncToken + " != " + token, "FacturarMesaAsync");
                    }

                    var response = FacturarMesaAsyncResponse.Deserialize(json);
                    _FacturarMesaAsyncToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Correcto flag, or false after any failure, including the ten-second
        /// limit running out. A false result therefore does not show whether the server received
        /// the billing request.
        /// </summary>
        public async Task<bool> FacturarMesaAsync(Obj_FacturarMesa _FacturarMesa)
        {
            try
            {
                if (_FacturarMesaAsyncToken != null)
                {
                    new GestorErrores("token esta en uso: " + _FacturarMesaAsyncToken, "FacturarMesaAsync");
                }
                else
                {
                    _FacturarMesaAsyncToken = GetNewGuid();
                }

                var response = await(ocsFacturarMesaAsync(_FacturarMesa)).TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _FacturarMesaAsyncToken, "FacturarMesaAsync");
                _FacturarMesaAsyncToken = null;
                return false;
            }
        }

        /// <summary>
        /// Requests the payment methods for one local code; the callback frees the slot before
        /// completing the task.
        /// </summary>
        Task<CargaFormasCobroResponse> ocsCargaFormasCobro(int codLocal)
        {
            var tcs = new TaskCompletionSource<CargaFormasCobroResponse>();
            var request = new CargaFormasCobroRequest(codLocal);

            OcsConnector.Instance.Send(_CargaFormasCobroToken, request, (token, command, json) =>
                {
                    if (token != _CargaFormasCobroToken)
                    {
                        new GestorErrores("token diferente: " + _CargaFormasCobroToken + " != " + token, "CargaFormasCobro");
                    }

                    var response = CargaFormasCobroResponse.Deserialize(json);
                    _CargaFormasCobroToken = null;
                    tcs.TrySetResult(response);
                    
                });
            return tcs.Task;
        }
        /// <summary>
        /// Returns the FormasCobro list from the reply, or null when any step throws.
        /// </summary>
        public async Task<List<Obj_FormaCobro_Svr>> CargaFormasCobro(int _CodigoLocal)
        {
            try
            {
                if (_CargaFormasCobroToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaFormasCobroToken, "CargaFormasCobro");
                }
                else
                {
                    _CargaFormasCobroToken = GetNewGuid();
                }

                var response = await (ocsCargaFormasCobro(_CodigoLocal)) .TimeoutAfterAsync(_msTimeOut);
                return response.FormasCobro;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaFormasCobroToken, "CargaFormasCobro");
                _CargaFormasCobroToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the local code, the sales centre and the configuration object to load one group
        /// list; same argument order as CargaExtraCa.
        /// </summary>
        Task<CargaGrupCaResponse> ocsCargaGrupCa(int codLocal, int centroVenta, IConfigTpv cfg_Tpv)
        {
            var tcs = new TaskCompletionSource<CargaGrupCaResponse>();
            var request = new CargaGrupCaRequest(codLocal, centroVenta, cfg_Tpv);

            OcsConnector.Instance.Send(_CargaGrupCaToken, request, (token, command, json) =>
                {
                    if (token != _CargaGrupCaToken)
                    {
                        new GestorErrores("token diferente: " + _CargaGrupCaToken + " != " + token, "CargaGrupCa");
                    }

                    var response = CargaGrupCaResponse.Deserialize(json);
                    _CargaGrupCaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Lis_GrupCa, or null on failure, with the slot freed in the catch.
        /// </summary>
        public async Task<List<Obj_GrupCa_Svr>> CargaGrupCa(int _CodigoLocal, int _CentroVenta, IConfigTpv _Cfg_Tpv)
        {
            try
            {
                if (_CargaGrupCaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaGrupCaToken, "CargaGrupCa");
                }
                else
                {
                    _CargaGrupCaToken = GetNewGuid();
                }

                var response = await (ocsCargaGrupCa(_CodigoLocal, _CentroVenta, _Cfg_Tpv)) .TimeoutAfterAsync(_msTimeOut);
                return response.Lis_GrupCa;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaGrupCaToken, "CargaGrupCa");
                _CargaGrupCaToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends only the local code and the configuration object; the reply's Lis_GrupCu shares
        /// its element type with CargarComboCu's result.
        /// </summary>
        Task<CargaGrupCuResponse> ocsCargaGrupCu(int codLocal, IConfigTpv cfg_Tpv)
        {
            var tcs = new TaskCompletionSource<CargaGrupCuResponse>();
            var request = new CargaGrupCuRequest(codLocal, cfg_Tpv);

            OcsConnector.Instance.Send(_CargaGrupCuToken, request, (token, command, json) =>
                {
                    if (token != _CargaGrupCuToken)
                    {
                        new GestorErrores("token diferente: " + _CargaGrupCuToken + " != " + token, "CargaGrupCu");
                    }

                    var response = CargaGrupCuResponse.Deserialize(json);
                    _CargaGrupCuToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Lis_GrupCu, or null on failure. The slot is separate from _ComboCuToken even
        /// though the element types match.
        /// </summary>
        public async Task<List<Obj_GrupCu_Svr>> CargaGrupCu(int _CodigoLocal, IConfigTpv _Cfg_Tpv)
        {
            try
            {
                if (_CargaGrupCuToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaGrupCuToken, "CargaGrupCu");
                }
                else
                {
                    _CargaGrupCuToken = GetNewGuid();
                }

                var response = await (ocsCargaGrupCu(_CodigoLocal, _Cfg_Tpv)) .TimeoutAfterAsync(_msTimeOut);
                return response.Lis_GrupCu;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaGrupCuToken, "CargaGrupCu");
                _CargaGrupCuToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the local code, the table number and the prioritise-ordering flag; any ordering is
        /// applied on the server, since no sorting happens here.
        /// </summary>
        Task<CargarHistoNotaResponse> ocsCargarHistoNota(int codLocal, int mesa, bool ordenarPrioridad)
        {
            var tcs = new TaskCompletionSource<CargarHistoNotaResponse>();
            var request = new CargarHistoNotaRequest(codLocal, mesa, ordenarPrioridad);

            OcsConnector.Instance.Send(_CargarHistoNotaToken, request, (token, command, json) =>
                {
                    if (token != _CargarHistoNotaToken)
                    {
                        new GestorErrores("token diferente: " + _CargarHistoNotaToken + " != " + token, "CargarHistoNota");
                    }

                    var response = CargarHistoNotaResponse.Deserialize(json);
                    _CargarHistoNotaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Lis_Nota as an ObservableCollection, the one collection result here
        /// that is not a List, or null on failure.
        /// </summary>
        public async Task<ObservableCollection<Obj_Nota_Svr>> CargarHistoNota(int _CodigoLocal, int _Mesa, bool OrdenarPrioridad)
        {
            try
            {
                if (_CargarHistoNotaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarHistoNotaToken, "CargarHistoNota");
                }
                else
                {
                    _CargarHistoNotaToken = GetNewGuid();
                }

                var response = await (ocsCargarHistoNota( _CodigoLocal,  _Mesa,  OrdenarPrioridad)) .TimeoutAfterAsync(_msTimeOut);
                return response.Lis_Nota;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarHistoNotaToken, "CargarHistoNota");
                _CargarHistoNotaToken = null;
                return null;
            }
        }

        /// <summary>
        /// The request is built with no arguments; the printers come back in the reply's Impresoras
        /// list.
        /// </summary>
        Task<CargaImpresorasResponse> ocsCargaImpresoras()
        {
            var tcs = new TaskCompletionSource<CargaImpresorasResponse>();
            var request = new CargaImpresorasRequest();

            OcsConnector.Instance.Send(_CargaImpresorasToken, request, (token, command, json) =>
                {
                    if (token != _CargaImpresorasToken)
                    {
                        new GestorErrores("token diferente: " + _CargaImpresorasToken + " != " + token, "CargaImpresoras");
                    }

                    var response = CargaImpresorasResponse.Deserialize(json);
                    _CargaImpresorasToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Impresoras, or null after any exception, with the slot cleared so the next call
        /// gets a new GUID.
        /// </summary>
        public async Task<List<Obj_Impresora>> CargaImpresoras()
        {
            try
            {
                if (_CargaImpresorasToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaImpresorasToken, "CargaImpresoras");
                }
                else
                {
                    _CargaImpresorasToken = GetNewGuid();
                }

                var response = await (ocsCargaImpresoras()).TimeoutAfterAsync(_msTimeOut);
                return response.Impresoras;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaImpresorasToken, "CargaImpresoras");
                _CargaImpresorasToken = null;
                return null;
            }
        }

        /// <summary>
        /// Requests the kitchen messages for one local code; the reply is read for Lis_MensaCoc.
        /// </summary>
        Task<CargaMensaCocResponse> ocsCargaMensaCoc(int codLocal)
        {
            var tcs = new TaskCompletionSource<CargaMensaCocResponse>();
            var request = new CargaMensaCocRequest(codLocal);

            OcsConnector.Instance.Send(_CargaMensaCocToken, request, (token, command, json) =>
                {
                    if (token != _CargaMensaCocToken)
                    {
                        new GestorErrores("token diferente: " + _CargaMensaCocToken + " != " + token, "CargaMensaCoc");
                    }

                    var response = CargaMensaCocResponse.Deserialize(json);
                    _CargaMensaCocToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Lis_MensaCoc, or null on failure. A message chosen from this list is what
        /// MensajeCocina later sends back as an Obj_MensaCoc_Svr.
        /// </summary>
        public async Task<List<Obj_MensaCoc_Svr>> CargaMensaCoc(int _CodigoLocal)
        {
            try
            {
                if (_CargaMensaCocToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaMensaCocToken, "CargaMensaCoc");
                }
                else
                {
                    _CargaMensaCocToken = GetNewGuid();
                }

                var response = await (ocsCargaMensaCoc(_CodigoLocal)) .TimeoutAfterAsync(_msTimeOut);
                return response.Lis_MensaCoc;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaMensaCocToken, "CargaMensaCoc");
                _CargaMensaCocToken = null;
                return null;
            }
        }

        /// <summary>
        /// Passes nine values unchanged into one MensajeCocinaRequest: local, table, message
        /// object, custom text, terminal, invoice series, operator, print configuration and date.
        /// Several of them are ints, so the order must match the request constructor exactly.
        /// </summary>
        Task<MensajeCocinaResponse> ocsMensajeCocina(int _CodLocal, int _Mesa, Obj_MensaCoc_Svr _Obj_MensaCoc, string _MensajePersonalizado, int _NumTerminal, int _SerieFacturas, int _NumOperador, int _ConfigImpre, DateTime _Fecha)
        {
            var tcs = new TaskCompletionSource<MensajeCocinaResponse>();
            var request = new MensajeCocinaRequest(_CodLocal, _Mesa, _Obj_MensaCoc, _MensajePersonalizado, _NumTerminal, _SerieFacturas, _NumOperador, _ConfigImpre, _Fecha);

            OcsConnector.Instance.Send(_MensajeCocinaToken, request, (token, command, json) =>
                {
                    if (token != _MensajeCocinaToken)
                    {
                        new GestorErrores("token diferente: " + _MensajeCocinaToken + " != " + token, "MensajeCocina");
                    }

                    var response = MensajeCocinaResponse.Deserialize(json);
                    _MensajeCocinaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }
        
        /// <summary>
        /// Returns the reply's Correcto flag, or false after any failure. A false result does not
        /// show whether the message reached the server before the wait ended.
        /// </summary>
        public async Task<bool> MensajeCocina(int _CodLocal, int _Mesa, Obj_MensaCoc_Svr _Obj_MensaCoc, string _MensajePersonalizado, int _NumTerminal, int _SerieFacturas, int _NumOperador, int _ConfigImpre, DateTime _Fecha)
        {
            try
            {
                if (_MensajeCocinaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _MensajeCocinaToken, "MensajeCocina");
                }
                else
                {
                    _MensajeCocinaToken = GetNewGuid();
                }

                var response = await (ocsMensajeCocina(_CodLocal,  _Mesa, _Obj_MensaCoc,  _MensajePersonalizado,  _NumTerminal,  _SerieFacturas,  _NumOperador,  _ConfigImpre,  _Fecha)) .TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _MensajeCocinaToken, "MensajeCocina");
                _MensajeCocinaToken = null;
                return false;
            }
        }

        /// <summary>
        /// Sends local code, table number and sales centre, in that order, to load one table.
        /// </summary>
        Task<CargaMesaResponse> ocsCargaMesa(int codLocal, int numMesa, int centroVenta)
        {
            var tcs = new TaskCompletionSource<CargaMesaResponse>();
            var request = new CargaMesaRequest(codLocal, numMesa, centroVenta);

            OcsConnector.Instance.Send(_CargaMesaToken, request, (token, command, json) =>
                {
                    if (token != _CargaMesaToken)
                    {
                        new GestorErrores("token diferente: " + _CargaMesaToken + " != " + token, "CargaMesa");
                    }

                    var response = CargaMesaResponse.Deserialize(json);
                    _CargaMesaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Mesa object, or null on failure; the slot is shared only with other
        /// CargaMesa calls.
        /// </summary>
        public async Task<Obj_Mesa> CargaMesa(int _CodigoLocal, int _NumMesa, int _CentroVenta)
        {
            try
            {
                if (_CargaMesaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaMesaToken, "CargaMesa");
                }
                else
                {
                    _CargaMesaToken = GetNewGuid();
                }

                var response = await (ocsCargaMesa(_CodigoLocal, _NumMesa, _CentroVenta)).TimeoutAfterAsync(_msTimeOut);
                return response.Mesa;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaMesaToken, "CargaMesa");
                _CargaMesaToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends local code, table number and terminal to lock a table; the reply's Bloqueada value
        /// is an int, not a bool.
        /// </summary>
        Task<BloquearMesaResponse> ocsBloquearMesa(int codLocal, int numMesa, int terminal)
        {
            var tcs = new TaskCompletionSource<BloquearMesaResponse>();
            var request = new BloquearMesaRequest(codLocal, numMesa, terminal);

            OcsConnector.Instance.Send(_BloquearMesaToken, request, (token, command, json) =>
                {
                    if (token != _BloquearMesaToken)
                    {
                        new GestorErrores("token diferente: " + _BloquearMesaToken + " != " + token, "BloquearMesa");
                    }

                    var response = BloquearMesaResponse.Deserialize(json);
                    _BloquearMesaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Bloqueada int unchanged on success. On any failure the catch returns
        /// -1, which callers can test as failed, as long as the server reply does not use -1
        /// itself.
        /// </summary>
        public async Task<int> BloquearMesa(int _CodigoLocal, int _Mesa, int _Terminal)
        {
            try
            {
                if (_BloquearMesaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _BloquearMesaToken, "BloquearMesa");
                }
                else
                {
                    _BloquearMesaToken = GetNewGuid();
                }

                var response = await (ocsBloquearMesa(_CodigoLocal, _Mesa, _Terminal)) .TimeoutAfterAsync(_msTimeOut);
                return response.Bloqueada;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _BloquearMesaToken, "BloquearMesa");
                _BloquearMesaToken = null;
                return -1;
            }
        }

        /// <summary>
        /// The same three arguments as ocsBloquearMesa, sent under a separate slot, so a lock and
        /// an unlock can be pending together.
        /// </summary>
        Task<DesBloquearMesaResponse> ocsDesBloquearMesa(int codLocal, int numMesa, int terminal)
        {
            var tcs = new TaskCompletionSource<DesBloquearMesaResponse>();
            var request = new DesBloquearMesaRequest(codLocal, numMesa, terminal);

            OcsConnector.Instance.Send(_DesBloquearMesaToken, request, (token, command, json) =>
                {
                    if (token != _DesBloquearMesaToken)
                    {
                        new GestorErrores("token diferente: " + _DesBloquearMesaToken + " != " + token, "DesBloquearMesa");
                    }

                    var response = DesBloquearMesaResponse.Deserialize(json);
                    _DesBloquearMesaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Desbloqueda flag, or false after any failure, so a timed-out unlock
        /// reads the same as a refused one.
        /// </summary>
        public async Task<bool> DesBloquearMesa(int _CodigoLocal, int _Mesa, int _Terminal)
        {
            try
            {
                if (_DesBloquearMesaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _DesBloquearMesaToken, "DesBloquearMesa");
                }
                else
                {
                    _DesBloquearMesaToken = GetNewGuid();
                }

                var response = await (ocsDesBloquearMesa(_CodigoLocal, _Mesa, _Terminal)).TimeoutAfterAsync(_msTimeOut);
                return response.Desbloqueda;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _DesBloquearMesaToken, "DesBloquearMesa");
                _DesBloquearMesaToken = null;
                return false;
            }
        }

        /// <summary>
        /// Sends only the local code and the table number; unlike locking, no terminal is involved.
        /// </summary>
        Task<MesaBloqueadaResponse> ocsMesaBloqueada(int codLocal, int numMesa)
        {
            var tcs = new TaskCompletionSource<MesaBloqueadaResponse>();
            var request = new MesaBloqueadaRequest(codLocal, numMesa);

            OcsConnector.Instance.Send(_MesaBloqueadaToken, request, (token, command, json) =>
                {
                    if (token != _MesaBloqueadaToken)
                    {
                        new GestorErrores("token diferente: " + _MesaBloqueadaToken + " != " + token, "MesaBloqueada");
                    }

                    var response = MesaBloqueadaResponse.Deserialize(json);
                    _MesaBloqueadaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns Bloqueada as an int, with the same -1 fallback as BloquearMesa, so both methods
        /// can be read in the same way.
        /// </summary>
        public async Task<int> MesaBloqueada(int _CodigoLocal, int vMesa)
        {
            try
            {
                if (_MesaBloqueadaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _MesaBloqueadaToken, "MesaBloqueada");
                }
                else
                {
                    _MesaBloqueadaToken = GetNewGuid();
                }

                var response = await (ocsMesaBloqueada(_CodigoLocal, vMesa)).TimeoutAfterAsync(_msTimeOut);
                return response.Bloqueada;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _MesaBloqueadaToken, "MesaBloqueada");
                _MesaBloqueadaToken = null;
                return -1;
            }
        }

        /// <summary>
        /// Sends the note being processed, the collection of lines to remove and a date in one
        /// request under _ProcesarModificarNotaAsyncToken, which is separate from the
        /// ProcesarNotaAsync slot.
        /// </summary>
        Task<ProcesarModificarNotaAsyncResponse> ocsProcesarModificarNotaAsync(Obj_ProcesarNota procesarNota, ObservableCollection<Obj_Nota_Svr> lisElimina, DateTime fecha)
        {
            var tcs = new TaskCompletionSource<ProcesarModificarNotaAsyncResponse>();
            var request = new ProcesarModificarNotaAsyncRequest(procesarNota, lisElimina, fecha);

            OcsConnector.Instance.Send(_ProcesarModificarNotaAsyncToken, request, (token, command, json) =>
                {
                    if (token != _ProcesarModificarNotaAsyncToken)
                    {
                        new GestorErrores("token diferente: " + _ProcesarModificarNotaAsyncToken + " != " + token, "ProcesarModificarNotaAsync");
                    }

                    var response = ProcesarModificarNotaAsyncResponse.Deserialize(json);
                    _ProcesarModificarNotaAsyncToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Correcto result. On failure it returns a new Obj_Result_IntStr built
        /// from false, 0 and an empty string rather than null, so callers can read the result
        /// without a null check.
        /// </summary>
        public async Task<Obj_Result_IntStr> ProcesarModificarNotaAsync(Obj_ProcesarNota _ProcesarNota, ObservableCollection<Obj_Nota_Svr> _LisElimina, DateTime _Fecha)
        {
            try
            {
                if (_ProcesarModificarNotaAsyncToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ProcesarModificarNotaAsyncToken, "ProcesarModificarNotaAsync");
                }
                else
                {
                    _ProcesarModificarNotaAsyncToken = GetNewGuid();
                }

                var response = await( ocsProcesarModificarNotaAsync(_ProcesarNota, _LisElimina, _Fecha)).TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _ProcesarModificarNotaAsyncToken, "ProcesarModificarNotaAsync");
                _ProcesarModificarNotaAsyncToken = null;
                return new Obj_Result_IntStr(false, 0, "");
            }
        }

        /// <summary>
        /// Passes the totals data through unchanged: base count, the two double arrays of rates,
        /// the tax-included flag, the note, date, time and operator. No array lengths are checked
        /// here.
        /// </summary>
        Task<ImprimirProformaResponse> ocsImprimirProforma(int tot_Bases, double[] tipo_Iva, double[] tipo_Rec, bool ivaIncluido, Obj_Nota_Ca nota_Ca, DateTime fecha, DateTime hora, int operador)
        {
            var tcs = new TaskCompletionSource<ImprimirProformaResponse>();
            var request = new ImprimirProformaRequest(tot_Bases, tipo_Iva, tipo_Rec, ivaIncluido, nota_Ca, fecha, hora, operador);

            OcsConnector.Instance.Send(_ImprimirProformaToken, request, (token, command, json) =>
                {
                    if (token != _ImprimirProformaToken)
                    {
                        new GestorErrores("token diferente: " + _ImprimirProformaToken + " != " + token, "ImprimirProforma");
                    }

                    var response = ImprimirProformaResponse.Deserialize(json);
                    _ImprimirProformaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Correcto flag, or false after any failure, with the slot freed in
        /// the catch.
        /// </summary>
        public async Task<bool> ImprimirProforma(int tot_Bases, double[] tipo_Iva, double[] tipo_Rec, bool ivaIncluido, Obj_Nota_Ca nota_Ca, DateTime fecha, DateTime hora, int operador)
        {
            try
            {
                if (_ImprimirProformaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ImprimirProformaToken, "ImprimirProforma");
                }
                else
                {
                    _ImprimirProformaToken = GetNewGuid();
                }

                var response = await(ocsImprimirProforma(tot_Bases, tipo_Iva, tipo_Rec, ivaIncluido, nota_Ca,  fecha,  hora, operador)) .TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _ImprimirProformaToken, "ImprimirProforma");
                _ImprimirProformaToken = null;
                return false;
            }
        }

        /// <summary>
        /// Sends the note, origin table, destination table and sales centre, in that order. Origin
        /// and destination are both ints, so swapping them would still compile and would move the
        /// note the other way.
        /// </summary>
        Task<CambiaMesaResponse> ocsCambiaMesa(Obj_Nota_Ca nota_Ca, int mesaOrigen, int mesaDestino, int centroVenta)
        {
            var tcs = new TaskCompletionSource<CambiaMesaResponse>();
            var request = new CambiaMesaRequest(nota_Ca, mesaOrigen, mesaDestino, centroVenta);

            OcsConnector.Instance.Send(_CambiaMesaToken, request, (token, command, json) =>
                {
                    if (token != _CambiaMesaToken)
                    {
                        new GestorErrores("token diferente: " + _CambiaMesaToken + " != " + token, "CambiaMesa");
                    }

                    var response = CambiaMesaResponse.Deserialize(json);
                    _CambiaMesaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }
        /// <summary>
        /// Returns the reply's Estado result. On failure it builds an Obj_Result_IntStr from false,
        /// -1 and an empty string, so callers always get an object back.
        /// </summary>
        public async Task<Obj_Result_IntStr> CambiaMesa(Obj_Nota_Ca nota_Ca, int vMesaOrigen, int vMesaDestino, int vCentroVenta)
        {
            try
            {
                if (_CambiaMesaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CambiaMesaToken, "CambiaMesa");
                }
                else
                {
                    _CambiaMesaToken = GetNewGuid();
                }

                var response = await(ocsCambiaMesa(nota_Ca, vMesaOrigen, vMesaDestino, vCentroVenta)).TimeoutAfterAsync(_msTimeOut);
                return response.Estado;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CambiaMesaToken, "CambiaMesa");
                _CambiaMesaToken = null;
                return new Obj_Result_IntStr(false, -1, "");
            }
        }

        /// <summary>
        /// Sends the local code and the table number to load one note's totals.
        /// </summary>
        Task<CargaTotalesNotaResponse> ocsCargaTotalesNota(int codLocal, int numMesa)
        {
            var tcs = new TaskCompletionSource<CargaTotalesNotaResponse>();
            var request = new CargaTotalesNotaRequest(codLocal, numMesa);

            OcsConnector.Instance.Send(_CargaTotalesNotaToken, request, (token, command, json) =>
                {
                    if (token != _CargaTotalesNotaToken)
                    {
                        new GestorErrores("token diferente: " + _CargaTotalesNotaToken + " != " + token, "CargaTotalesNota");
                    }

                    var response = CargaTotalesNotaResponse.Deserialize(json);
                    _CargaTotalesNotaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }
        /// <summary>
        /// Returns the reply's TotalNota, or null after any exception.
        /// </summary>
        public async Task<Obj_NotaTotal> CargaTotalesNota(int _CodigoLocal, int _Mesa)
        {
            try
            {
                if (_CargaTotalesNotaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaTotalesNotaToken, "CargaTotalesNota");
                }
                else
                {
                    _CargaTotalesNotaToken = GetNewGuid();
                }

                var response = await(ocsCargaTotalesNota(_CodigoLocal, _Mesa)) .TimeoutAfterAsync(_msTimeOut);
                return response.TotalNota;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaTotalesNotaToken, "CargaTotalesNota");
                _CargaTotalesNotaToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends four ints in order: local code, room, table and account; a swap among them would
        /// compile unnoticed.
        /// </summary>
        Task<CargarNotaCaResponse> ocsCargarNotaCa(int codLocal, int sala, int numMesa, int cuenta)
        {
            var tcs = new TaskCompletionSource<CargarNotaCaResponse>();
            var request = new CargarNotaCaRequest(codLocal,  sala,  numMesa,  cuenta);

            OcsConnector.Instance.Send(_CargarNotaCaToken, request, (token, command, json) =>
                {
                    if (token != _CargarNotaCaToken)
                    {
                        new GestorErrores("token diferente: " + _CargarNotaCaToken + " != " + token, "CargarNotaCa");
                    }

                    var response = CargarNotaCaResponse.Deserialize(json);
                    _CargarNotaCaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's NotaCa, or null on failure, with the slot cleared so the next call
        /// starts fresh.
        /// </summary>
        public async Task<Obj_Nota_Ca> CargarNotaCa(int _CodigoLocal, int _Sala, int _Mesa, int _Cuenta)
        {
            try
            {
                if (_CargarNotaCaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarNotaCaToken, "CargarNotaCa");
                }
                else
                {
                    _CargarNotaCaToken = GetNewGuid();
                }

                var response = await(ocsCargarNotaCa( _CodigoLocal,  _Sala,  _Mesa,  _Cuenta)) .TimeoutAfterAsync(_msTimeOut);
                return response.NotaCa;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarNotaCaToken, "CargarNotaCa");
                _CargarNotaCaToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the local code and the table number to read the table's state.
        /// </summary>
        Task<EstadoMesaResponse> ocsEstadoMesa(int codLocal, int numMesa)
        {
            var tcs = new TaskCompletionSource<EstadoMesaResponse>();
            var request = new EstadoMesaRequest(codLocal, numMesa);

            OcsConnector.Instance.Send(_EstadoMesaToken, request, (token, command, json) =>
                {
                    if (token != _EstadoMesaToken)
                    {
                        new GestorErrores("token diferente: " + _EstadoMesaToken + " != " + token, "EstadoMesa");
                    }

                    var response = EstadoMesaResponse.Deserialize(json);
                    _EstadoMesaToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// On failure the catch returns a new default Obj_EstadoMesa instead of null. A caller
        /// therefore cannot tell a failed call from a default state by a null check; a successful
        /// reply's EstadoMesa is returned unchanged.
        /// </summary>
        public async Task<Obj_EstadoMesa> EstadoMesa(int _CodigoLocal, int vMesa)
        {
            try
            {
                if (_EstadoMesaToken != null)
                {
                    new GestorErrores("token esta en uso: " + _EstadoMesaToken, "EstadoMesa");
                }
                else
                {
                    _EstadoMesaToken = GetNewGuid();
                }

                var response = await(ocsEstadoMesa(_CodigoLocal, vMesa)).TimeoutAfterAsync(_msTimeOut);
                return response.EstadoMesa;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _EstadoMesaToken, "EstadoMesa");
                _EstadoMesaToken = null;
                return new Obj_EstadoMesa();
            }
        }

        /// <summary>
        /// Sends local code, table and the new diner count, in that order; the count is sent as
        /// given, with no range check here.
        /// </summary>
        Task<CambiarComensalesResponse> ocsCambiarComensales(int codLocal, int numMesa, int comensales)
        {
            var tcs = new TaskCompletionSource<CambiarComensalesResponse>();
            var request = new CambiarComensalesRequest(codLocal, numMesa, comensales);

            OcsConnector.Instance.Send(_CambiarComensalesToken, request, (token, command, json) =>
                {
                    if (token != _CambiarComensalesToken)
                    {
                        new GestorErrores("token diferente: " + _CambiarComensalesToken + " != " + token, "CambiarComensales");
                    }

                    var response = CambiarComensalesResponse.Deserialize(json);
                    _CambiarComensalesToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Correcto flag, or false after any exception.
        /// </summary>
        public async Task<bool> CambiarComensales(int _CodigoLocal, int _Mesa, int _Comensales)
        {
            try
            {
                if (_CambiarComensalesToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CambiarComensalesToken, "CambiarComensales");
                }
                else
                {
                    _CambiarComensalesToken = GetNewGuid();
                }

                var response = await (ocsCambiarComensales(_CodigoLocal, _Mesa, _Comensales)) .TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CambiarComensalesToken, "CambiarComensales");
                _CambiarComensalesToken = null;
                return false;
            }
        }

        /// <summary>
        /// The minimum spend travels as a decimal, the only decimal argument among these requests,
        /// so amounts keep their exact value in this class.
        /// </summary>
        Task<CambiarConsumoMinimoResponse> ocsCambiarConsumoMinimo(int codLocal, int numMesa, decimal consumoMinimo)
        {
            var tcs = new TaskCompletionSource<CambiarConsumoMinimoResponse>();
            var request = new CambiarConsumoMinimoRequest(codLocal, numMesa, consumoMinimo);

            OcsConnector.Instance.Send(_CambiarConsumoMinimoToken, request, (token, command, json) =>
                {
                    if (token != _CambiarConsumoMinimoToken)
                    {
                        new GestorErrores("token diferente: " + _CambiarConsumoMinimoToken + " != " + token, "CambiarConsumoMinimo");
                    }

                    var response = CambiarConsumoMinimoResponse.Deserialize(json);
                    _CambiarConsumoMinimoToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Correcto flag, or false on failure, in the same way as
        /// CambiarComensales.
        /// </summary>
        public async Task<bool> CambiarConsumoMinimo(int _CodigoLocal, int _Mesa, decimal _ConsumoMinimo)
        {
            try
            {
                if (_CambiarConsumoMinimoToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CambiarConsumoMinimoToken, "CambiarConsumoMinimo");
                }
                else
                {
                    _CambiarConsumoMinimoToken = GetNewGuid();
                }

                var response = await (ocsCambiarConsumoMinimo(_CodigoLocal, _Mesa, _ConsumoMinimo)) .TimeoutAfterAsync(_msTimeOut);
                return response.Correcto;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CambiarConsumoMinimoToken, "CambiarConsumoMinimo");
                _CambiarConsumoMinimoToken = null;
                return false;
            }
        }

        /// <summary>
        /// Sends the local code and an int password value to the server for checking; no comparison
        /// happens on this side.
        /// </summary>
        Task<PasswordHTResponse> ocsPasswordHT(int _CodigoLocal, int _PW)
        {
            var tcs = new TaskCompletionSource<PasswordHTResponse>();
            var request = new PasswordHTRequest(_CodigoLocal, _PW);

            OcsConnector.Instance.Send(_PasswordHTToken, request, (token, command, json) =>
                {
                    if (token != _PasswordHTToken)
                    {
                        new GestorErrores("token diferente: " + _PasswordHTToken + " != " + token, "PasswordHT");
                    }

                    var response = PasswordHTResponse.Deserialize(json);
                    _PasswordHTToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Result flag, or false after any failure, so a timeout reads the same
        /// as a rejected password.
        /// </summary>
        public async Task<bool> PasswordHT(int _CodigoLocal, int _PW)
        {
            try
            {
                if (_PasswordHTToken != null)
                {
                    new GestorErrores("token esta en uso: " + _PasswordHTToken, "PasswordHT");
                }
                else
                {
                    _PasswordHTToken = GetNewGuid();
                }

                var response = await (ocsPasswordHT(_CodigoLocal, _PW)) .TimeoutAfterAsync(_msTimeOut);
                return response.Result;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _PasswordHTToken, "PasswordHT");
                _PasswordHTToken = null;
                return false;
            }
        }

        /// <summary>
        /// Sends a room number and a double resize factor; the factor is sent unchanged and is not
        /// applied here.
        /// </summary>
        Task<CrearPlano_BDResponse> ocsCrearPlano_BD(int sala, double redimensionar)
        {
            var tcs = new TaskCompletionSource<CrearPlano_BDResponse>();
            var request = new CrearPlano_BDRequest(sala, redimensionar);

            OcsConnector.Instance.Send(_CrearPlano_BDToken, request, (token, command, json) =>
                {
                    if (token != _CrearPlano_BDToken)
                    {
                        new GestorErrores("token diferente: " + _CrearPlano_BDToken + " != " + token, "CrearPlano_BD");
                    }

                    var response = CrearPlano_BDResponse.Deserialize(json);
                    _CrearPlano_BDToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Plano list of table positions, or null on failure.
        /// </summary>
        public async Task<List<Obj_MesaPlano_Svr>> CrearPlano_BD(int _Sala, double _Redimensionar)
        {
            try
            {
                if (_CrearPlano_BDToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CrearPlano_BDToken, "CrearPlano_BD");
                }
                else
                {
                    _CrearPlano_BDToken = GetNewGuid();
                }

                var response = await (ocsCrearPlano_BD(_Sala,  _Redimensionar)) .TimeoutAfterAsync(_msTimeOut);
                return response.Plano;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CrearPlano_BDToken, "CrearPlano_BD");
                _CrearPlano_BDToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the mesasSQL string unchanged; this class neither builds nor checks its contents.
        /// </summary>
        Task<ActualizarPlano_BDResponse> ocsActualizarPlano_BD(string mesasSQL)
        {
            var tcs = new TaskCompletionSource<ActualizarPlano_BDResponse>();
            var request = new ActualizarPlano_BDRequest(mesasSQL);

            OcsConnector.Instance.Send(_ActualizarPlano_BDToken, request, (token, command, json) =>
                {
                    if (token != _ActualizarPlano_BDToken)
                    {
                        new GestorErrores("token diferente: " + _ActualizarPlano_BDToken + " != " + token, "ActualizarPlano_BD");
                    }

                    var response = ActualizarPlano_BDResponse.Deserialize(json);
                    _ActualizarPlano_BDToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Estado list of table states, or null after any exception.
        /// </summary>
        public async Task<List<Obj_MesaEstado>> ActualizarPlano_BD(string mesasSQL)
        {
            try
            {
                if (_ActualizarPlano_BDToken != null)
                {
                    new GestorErrores("token esta en uso: " + _ActualizarPlano_BDToken, "ActualizarPlano_BD");
                }
                else
                {
                    _ActualizarPlano_BDToken = GetNewGuid();
                }

                var response = await (ocsActualizarPlano_BD(mesasSQL)) .TimeoutAfterAsync(_msTimeOut);
                return response.Estado;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _ActualizarPlano_BDToken, "ActualizarPlano_BD");
                _ActualizarPlano_BDToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends only a sales centre; unlike most loaders here, no local code is passed.
        /// </summary>
        Task<CargaPlanosResponse> ocsCargaPlanos(int centroVenta)
        {
            var tcs = new TaskCompletionSource<CargaPlanosResponse>();
            var request = new CargaPlanosRequest(centroVenta);

            OcsConnector.Instance.Send(_CargaPlanosToken, request, (token, command, json) =>
                {
                    if (token != _CargaPlanosToken)
                    {
                        new GestorErrores("token diferente: " + _CargaPlanosToken + " != " + token, "CargaPlanos");
                    }

                    var response = CargaPlanosResponse.Deserialize(json);
                    _CargaPlanosToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }
        /// <summary>
        /// Returns LisPlanos, or null on failure, with the slot cleared in the catch.
        /// </summary>
        public async Task<List<Obj_Plano_Svr>> CargaPlanos(int _CentroVenta)
        {
            try
            {
                if (_CargaPlanosToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaPlanosToken, "CargaPlanos");
                }
                else
                {
                    _CargaPlanosToken = GetNewGuid();
                }

                var response = await (ocsCargaPlanos(_CentroVenta)) .TimeoutAfterAsync(_msTimeOut);
                return response.LisPlanos;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaPlanosToken, "CargaPlanos");
                _CargaPlanosToken = null;
                return null;
            }
        }

        /// <summary>
        /// The same send-and-complete pattern, but on the instance slot ProcesarNotaAsyncToken. The
        /// token sent is the caller's table token that ProcesarNotaAsync stored, not a GUID made by
        /// this class.
        /// </summary>
        Task<ProcesarNotaAsyncResponse> ocsProcesarNotaAsync(Obj_ProcesarNota procesarNota,bool desbloquearMesa)
        {
            var tcs = new TaskCompletionSource<ProcesarNotaAsyncResponse>();
            ProcesarNotaAsyncRequest request = new ProcesarNotaAsyncRequest(procesarNota, desbloquearMesa);

            OcsConnector.Instance.Send(ProcesarNotaAsyncToken, request, (token, command, json) =>
            {
                // A reply whose token differs from the stored one is reported and still completes
                // this call's task, as in the static-slot callbacks.
                if(token != ProcesarNotaAsyncToken)
                {
                    new GestorErrores("token diferente: " + ProcesarNotaAsyncToken + " != " + token, "ProcesarNotaAsync");
                }
                ProcesarNotaAsyncResponse response = MobileCash.Shared.Commands.ProcesarNotaAsyncResponse.Deserialize(json);
                ProcesarNotaAsyncToken = null;
                tcs.TrySetResult(response);

            });

            return tcs.Task;
        }

        /// <summary>
        /// Processes a note using a token supplied by the caller. The slot is taken when it is free
        /// or already holds the same token. Example: with the slot at T1, a call passing T1 goes
        /// straight through, while a call passing T2 is reported and sent under T1.
        /// </summary>
        public async Task<Obj_Result_IntStr> ProcesarNotaAsync(Obj_ProcesarNota _ProcesarNota, bool _DesbloquearMesa, string _MesaToken)
        {
            try
            {
                if (ProcesarNotaAsyncToken != null && ProcesarNotaAsyncToken != _MesaToken) // lo comprobamos por si falla osc en este caso devuelve la llamada vacía y así podemos continuar
                {
                    new GestorErrores("token esta en uso: " + ProcesarNotaAsyncToken, "ProcesarNotaAsync");
                }
                else
                {
                    ProcesarNotaAsyncToken = _MesaToken;
                }

                // Awaited without TimeoutAfterAsync, so this call ends only when the callback
                // completes the task or an exception is thrown.
                var response = await (ocsProcesarNotaAsync(_ProcesarNota, _DesbloquearMesa));
                return response.Correcto;
            }
            catch
            {
                // On failure the slot is cleared and a new Obj_Result_IntStr built from false, 0
                // and an empty string is returned, the same fallback as
                // ProcesarModificarNotaAsync.
                new GestorErrores("reseteamos token por timeout: " + ProcesarNotaAsyncToken, "ProcesarNotaAsync");
                ProcesarNotaAsyncToken = null;
                return new Obj_Result_IntStr(false, 0, "");
            }
        }

        /// <summary>
        /// Requests the services for one local code; the reply is read for LisServicios.
        /// </summary>
        Task<CargaServiciosResponse> ocsCargaServicios(int codLocal)
        {
            var tcs = new TaskCompletionSource<CargaServiciosResponse>();
            var request = new CargaServiciosRequest(codLocal);

            OcsConnector.Instance.Send(_CargaServiciosToken, request, (token, command, json) =>
                {
                    if (token != _CargaServiciosToken)
                    {
                        new GestorErrores("token diferente: " + _CargaServiciosToken + " != " + token, "CargaServicios");
                    }

                    var response = CargaServiciosResponse.Deserialize(json);
                    _CargaServiciosToken = null;
                    tcs.TrySetResult(response);

                });

            return tcs.Task;
        }

        /// <summary>
        /// Returns LisServicios, or null after any exception, with the slot freed.
        /// </summary>
        public async Task<List<Obj_Servicio_Svr>> CargaServicios(int _CodigoLocal)
        {
            try
            {
                if (_CargaServiciosToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaServiciosToken, "CargaServicios");
                }
                else
                {
                    _CargaServiciosToken = GetNewGuid();
                }

                var response = await (ocsCargaServicios(_CodigoLocal)) .TimeoutAfterAsync(_msTimeOut);
                return response.LisServicios;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaServiciosToken, "CargaServicios");
                _CargaServiciosToken = null;
                return null;
            }
        }

        /// <summary>
        /// Requests the out-of-stock entries for one local code under _CargaStockOutToken.
        /// </summary>
        Task<CargaStockOutResponse> ocsCargaStockOut(int codLocal)
        {
            var tcs = new TaskCompletionSource<CargaStockOutResponse>();
            var request = new CargaStockOutRequest(codLocal);


            OcsConnector.Instance.Send(_CargaStockOutToken, request, (token, command, json) =>
                {
                    if (token != _CargaStockOutToken)
                    {
                        new GestorErrores("token diferente: " + _CargaStockOutToken + " != " + token, "CargaStockOut");
                    }

                    var response = CargaStockOutResponse.Deserialize(json);
                    _CargaStockOutToken = null;
                    tcs.TrySetResult(response);
                });

            return tcs.Task;
        }

        /// <summary>
        /// Returns LisStockOut, or null on failure. A caller that treats null as no items out of
        /// stock would be reading a failed call as an empty result.
        /// </summary>
        public async Task<List<Obj_StockOut>> CargaStockOut(int _CodigoLocal)
        {
            try
            {
                if (_CargaStockOutToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargaStockOutToken, "CargaStockOut");
                }
                else
                {
                    _CargaStockOutToken = GetNewGuid();
                }

                var response = await (ocsCargaStockOut(_CodigoLocal)) .TimeoutAfterAsync(_msTimeOut);
                return response.LisStockOut;
            }
            catch 
            {
                new GestorErrores("reseteamos token por timeout: " + _CargaStockOutToken, "CargaStockOut");
                _CargaStockOutToken = null;
                return null;
            }
        }

        /// <summary>
        /// Sends the whole Obj_Total and expects a filled Obj_Total back in the reply's Total
        /// property.
        /// </summary>
        Task<CargarTotalResponse> ocsCargarTotal(Obj_Total obj_Total)
        {
            var tcs = new TaskCompletionSource<CargarTotalResponse>();
            var request = new CargarTotalRequest(obj_Total);

            OcsConnector.Instance.Send(_CargarTotalToken, request, (token, command, json) =>
                {
                    if (token != _CargarTotalToken)
                    {
                        new GestorErrores("token diferente: " + _CargarTotalToken + " != " + token, "CargarTotal");
                    }

                    var response = CargarTotalResponse.Deserialize(json);
                    _CargarTotalToken = null;
                    tcs.TrySetResult(response);
                });
            return tcs.Task;
        }

        /// <summary>
        /// Returns the reply's Total, a separate object from the one passed in, or null on failure;
        /// the argument is not updated in place here.
        /// </summary>
        public async Task<Obj_Total> CargarTotal(Obj_Total _Obj_Total)
        {
            try
            {
                if (_CargarTotalToken != null)
                {
                    new GestorErrores("token esta en uso: " + _CargarTotalToken, "CargarTotal");
                }
                else
                {
                    _CargarTotalToken = GetNewGuid();
                }

                // No TimeoutAfterAsync is applied here, so _msTimeOut does not limit this wait.
                var response = await (ocsCargarTotal(_Obj_Total));
                return response.Total;
            }
            catch
            {
                new GestorErrores("reseteamos token por timeout: " + _CargarTotalToken, "CargarTotal");
                _CargarTotalToken = null;
                return null;
            }
        }

        /// <summary>
        /// Produces the token string for a new request; a random GUID makes two requests sharing a
        /// token very unlikely, except when a busy slot's token is reused on purpose.
        /// </summary>
        string GetNewGuid()
        {
            return System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Starts the shared connector with the service header, this device's Id, the host and the
        /// port, followed by the literal 30 and the caller's timeout, and then subscribes to its
        /// events. Each call adds another pair of subscriptions, so calling Init twice makes each
        /// event fire twice.
        /// </summary>
        public void Init(string host, int port, int timeout)
        {
            OcsConnector.Instance.Start(MobileCash.Shared.Const_General.SERVICE_ID_HEADER, CrossDeviceInfo.Current.Id, host, port, 30 , timeout);
            OcsConnector.Instance.OnConnectionStateChanged += Instance_OnConnectionStateChanged;
            OcsConnector.Instance.OnCommandTimeout += Instance_OnTimeOut;
        }

        /// <summary>
        /// Passes the connector's state change on to this class's OnConnectionStateChanged
        /// subscribers, with this DataProvider as the sender.
        /// </summary>
        void Instance_OnConnectionStateChanged(ConnectionStateChangedEventArgs connectionStateChangedEventArgs)
        {
            FireOnConnectionStateChanged(connectionStateChangedEventArgs);
        }

        /// <summary>
        /// Passes the connector's command timeout on to OnTimeOut subscribers. This is independent
        /// of the TimeoutAfterAsync limit in the public methods, which raises no event.
        /// </summary>
        private void Instance_OnTimeOut(CommandTimeoutEventArgs timeOutEventArgs)
        {
            FireOnTimeout(timeOutEventArgs);
        }

        /// <summary>
        /// Raised for each connection state change that the connector reports after Init has
        /// subscribed to it.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> OnConnectionStateChanged;

        /// <summary>
        /// Raised when the connector reports a command timeout.
        /// </summary>
        public event EventHandler<CommandTimeoutEventArgs> OnTimeOut;

        /// <summary>
        /// Internal so other code in this assembly can raise the event too. With no subscribers,
        /// nothing happens.
        /// </summary>
        internal void FireOnConnectionStateChanged(ConnectionStateChangedEventArgs args)
        {
            if (OnConnectionStateChanged != null)
                OnConnectionStateChanged(this, args);
        }

        /// <summary>
        /// Raises OnTimeOut only when it has subscribers, so a timeout with no listeners does not
        /// throw.
        /// </summary>
        internal void FireOnTimeout(CommandTimeoutEventArgs args)
        {
            if (OnTimeOut != null)
                OnTimeOut(this, args);
        }
    }
}
