/*
 * Reads and writes the per-device Cash Mobile setup held in the configuration database, in the
 * tables CfCashMobile and CfConfig. Each method builds its own ConexionBD from a new utils, opens
 * it, runs one statement and closes it, so no connection or reader is shared between calls.
 * GuardarConfiguracion is the write path. It first calls TestearConexiones, and only when that
 * returns an empty string does it look up the mobile code and rewrite the row, provided the row is
 * free or already bound to the same terminal. Failures are caught inside each method and come back
 * as an empty string or as a result with Correcto false.
 */
using System;

using System.Threading.Tasks;
using CashMobile;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;


#region BASE DE DATOS

namespace CashMobile.BD
{
    public class BD_ConfigBP
    {
        /// <summary>
        /// Prefix put in front of each GestorErrores message built in this class.
        /// </summary>
        private string FormError = "(ConfigBP) ";

        /// <summary>
        /// Builds a readable list of active mobile codes, one line per row, each led by two
        /// markers: "=&gt; " when the row's IDTerminal equals _CrossDeviceInfoID, and "? " when its
        /// Terminal is null or empty. Example: a row with IDTerminal equal to the device ID, an
        /// empty Terminal, NumeroCM 5 and Descripcion Barra gives "=&gt; ? 5 : Barra". On an
        /// exception the text built so far is returned without the legend.
        /// </summary>
        public async Task<string> CargarCodigosMobile(string _CrossDeviceInfoID)
        {
            string _Texto = "";
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = "SELECT NumeroCM, Descripcion, IDTerminal, Terminal  "
                         + "  FROM CfCashMobile "
                         + " WHERE Activo = 1 ";
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                while (await cnBD.siguiente())
                {
                    // A null IDTerminal stays "", so such a row matches only when
                    // _CrossDeviceInfoID is also "".
                    string _IDTerminal = "";
                    if (!await cnBD.esNulo(2))
                    {
                        _IDTerminal = _IDTerminal + cnBD.leer(2).ToString();
                    }

                    if (_IDTerminal == _CrossDeviceInfoID)
                    {
                        _Texto = _Texto + "=> ";
                    }
                    else
                    {
                        _Texto = _Texto + "     ";
                    }

                    string _Terminal = "";
                    if (!await cnBD.esNulo(3))
                    {
                        _Terminal = _Terminal + cnBD.leer(3).ToString();
                    }
                    if (String.IsNullOrEmpty(_Terminal))
                    {
                        _Texto = _Texto + "? ";
                    }
                    else
                    {
                        _Texto = _Texto + "   ";
                    }

                    if (!await cnBD.esNulo(0))
                    {
                        _Texto = _Texto + cnBD.leer(0).ToString() + " : " + cnBD.leer(1).ToString()
                               + Environment.NewLine;
                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                // The leading newline leaves an empty line between the last row and the legend
                // that explains both markers.
                _Texto = _Texto + Environment.NewLine + "(?) = Libre , (=>) = Mi Terminal ";
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Cargar Codigos de Mobile de CfCashMobile", ex, "");
            }
            return _Texto;
        }

        /// <summary>
        /// Returns CodigoCliente from the first row of CfConfig and ignores any later rows. It
        /// returns "" when the table is empty, the value is null or the query throws.
        /// </summary>
        public async Task<string> CargarCodigoCliente()
        {
            string _Texto = "";
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = "SELECT CodigoCliente  "
                         + "  FROM CfConfig ";
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                    {
                        _Texto = cnBD.leer(0).ToString();
                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Cargar Codigos de Cliente de CfConfig", ex, "");
            }
            return _Texto;
        }

        public async Task<string> CargarNombreMobile(string _CodMobile)
        {
            string _Texto = "";
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = "SELECT Descripcion  "
                         + "  FROM CfCashMobile "
                         + " WHERE NumeroCM = @Param0";
                await cnBD.abrirConexion();

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodMobile);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                    {
                        _Texto = cnBD.leer(0).ToString();
                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Cargar Nombre de Mobile", ex, "");
            }
            return _Texto;
        }

        /// <summary>
        /// Checks the three connection sources, then binds the mobile code to this terminal. Result
        /// codes are 0 for a failed connection test (Mensaje holds the test text) or an exception,
        /// 1 when saved, 2 when the row is bound to a different Terminal, and 3 when no row has
        /// that NumeroCM.
        /// </summary>
        public async Task<Obj_Result_IntStr> GuardarConfiguracion (Obj_ConfigHT _ConfigHT)
        {
            Obj_Result_IntStr _Result = new Obj_Result_IntStr();
            
            try
            {
                // An empty string means all three test connections opened; any other text is
                // passed back unchanged as the message.
                string _ErrorConexion = await TestearConexiones(_ConfigHT.DatosSource, _ConfigHT.ImpreSource, _ConfigHT.ConfigSource);
                if (_ErrorConexion != "")
                {
                    _Result.Correcto = false;
                    _Result.Codigo = 0;
                    _Result.Mensaje = _ErrorConexion;
                    return _Result;
                }


                utils _utils = new utils();
                string _Terminal = "";
                Boolean _Encontrado = false;

                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = "SELECT Terminal    "
                         + "    ,Activo  "
                         + "  FROM CfCashMobile "
                         + " WHERE NumeroCM = @Param0 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _ConfigHT.CodigoMobile);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                    {
                        _Terminal = cnBD.leer(0).ToString();
                    }
                    if (!await cnBD.esNulo(1))
                    {
                        // Boolean.Parse needs the text True or False; any other text throws and
                        // ends in the catch with code 0.
                        Boolean _Activo = Boolean.Parse(cnBD.leer(1).ToString()) ;
                    }
                    _Encontrado = true;
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                if (_Encontrado)
                {
                    // Example: a stored Terminal of "T1" with _ConfigHT.Terminal "T1" proceeds, as
                    // does a stored "" or null; a stored "T2" returns code 2.
                    if (_Terminal == _ConfigHT.Terminal || String.IsNullOrEmpty(_Terminal))
                    {
                        // Loads the Cfg_Tpv for this code and saves it back through
                        // GuardarConfiguracionBD before the row update; the update below runs
                        // whatever Hecho holds.
                        Cfg_Tpv o = new Cfg_Tpv();
                        o = await o.CargarConfiguracionBD(_ConfigHT.CodigoMobile);
                        Boolean Hecho = await o.GuardarConfiguracionBD(_ConfigHT.CodigoMobile, o);

                        // A fresh ConexionBD runs the update, since cnBD was closed after the
                        // lookup.
                        ConexionBD cnBD1 = new ConexionBD(_utils.ConexionConfig);
                        
                        cnBD1.SQL = " UPDATE CfCashMobile "
                             + "    SET Terminal = @Param1 "
                             + "      , Descripcion = @Param2 "
                             + "      ,FEdit = @Param3 "
                             + "      ,IDTerminal = @Param4"
                             + "        ,TipoConexion = @Param5, IP = @Param6, Puerto = @Param7 "
                             + "  WHERE NumeroCM = @Param0 ";

                        await cnBD1.abrirConexion();
                        cnBD1.borraParams();
                        cnBD1.anadeParametro("@Param0", _ConfigHT.CodigoMobile);
                        cnBD1.anadeParametro("@Param1", _ConfigHT.Terminal);
                        cnBD1.anadeParametro("@Param2", _ConfigHT.NombreMobile);
                        cnBD1.anadeParametro("@Param3", DateTime.Now);
                        // CargarCodigosMobile later compares this IDTerminal with the device ID to
                        // mark this device's row with "=>".
                        cnBD1.anadeParametro("@Param4", _ConfigHT.CrossDeviceInfoID);

                        cnBD1.anadeParametro("@Param5", _ConfigHT.TipoConexion);
                        cnBD1.anadeParametro("@Param6", _ConfigHT.IPConexion);
                        cnBD1.anadeParametro("@Param7", _ConfigHT.PuertoConexion);


                        await cnBD1.ejecutar();
                        cnBD1.cerrarConexion();

                        _Result.Correcto = true;
                        _Result.Codigo = 1;
                        _Result.Mensaje = "Configuracion guardada";
                        return _Result;
                    }
                    else
                    {
                        _Result.Correcto = false;
                        _Result.Codigo = 2;
                        _Result.Mensaje = "Licencia no valida, resetee el terminal desde el EasyCash";
                        return _Result;
                    }
                }
                else
                {
                    _Result.Correcto = false;
                    _Result.Codigo = 3;
                    _Result.Mensaje = "Código de Cash Mobile no Encontrado";
                    return _Result;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup, the Cfg_Tpv calls or the update all end here with
                // code 0 and a fixed message.
                var a = new GestorErrores(FormError + "Error al Guardar Condiguracion de CfCashMobile", ex, "");
                _Result.Correcto = false;
                _Result.Codigo = 0;
                _Result.Mensaje = "Error al guardar configuracion en BD";
                return _Result;
            }
            
        }

        /// <summary>
        /// Returns "" when the config, data and printer test connections all open, and a message
        /// otherwise. The three source strings are only checked for being non-empty; the
        /// connections come from utils.ConexionConfigTest, ConexionDatosTest and ConexionImpreTest.
        /// </summary>
        public async Task<string> TestearConexiones(string _DatosSource, string _ImpreSource, string _ConfigSource)
        {
            string _Result = "";
            if (String.IsNullOrEmpty(_DatosSource) || String.IsNullOrEmpty(_ImpreSource) || String.IsNullOrEmpty(_ConfigSource))
            {
                _Result = "Conexión No definida";
                return _Result;
            }


            utils _utils = new utils();

            try
            {
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfigTest);
                ConexionBD cnBD1 = new ConexionBD(_utils.ConexionDatosTest);
                ConexionBD cnBD2 = new ConexionBD(_utils.ConexionImpreTest);

                // All three opens are tried before the check, so the message can report each one.
                // Example: if only the printer fails, the lines read Config = True, Datos = True
                // and Impre = False.
                Boolean vConfig = await cnBD.abrirConexion();
                Boolean vDatos = await cnBD1.abrirConexion();
                Boolean vImpre = await cnBD2.abrirConexion();


                if (!(vConfig && vDatos && vImpre))
                {
                    var a = new GestorErrores("CONFIG BP", "ERROR DE CONEXION : Config = " + vConfig.ToString()
                                                               + " Datos = " + vDatos.ToString()
                                                               + " Impre = " + vImpre.ToString() );
                    _Result = "ERROR DE CONEXION : " + Environment.NewLine
                                   + " Config = " + vConfig.ToString() + Environment.NewLine
                                   + " Datos = " + vDatos.ToString() + Environment.NewLine 
                                   + " Impre = " + vImpre.ToString();
                }

                // Each connection is closed whether or not it opened.
                cnBD.cerrarConexion();
                cnBD1.cerrarConexion();
                cnBD2.cerrarConexion();
            }
            catch (Exception ex)
            {
                // An exception, as opposed to a false from abrirConexion, is reported as the
                // server being off.
                _Result = "Servidor Apagado, compruebelo y vuelva a ejecutar la aplicacion"; 
                var a = new GestorErrores(FormError + "Error al conectar con la base de datos Config, Posiblemente el servidor este apagado o conexion mal definida", ex, "");
            }
            return _Result;
        }

    }
}



#endregion
