/*
 * Stores, loads and builds the terminal configuration (Cfg_Tpv) in the configuration database.
 * GuardarConfiguracion writes the whole object as JSON into the CfCashMobile row of a mobile
 * terminal. CargarConfiguracion reads that JSON back, sets the global terminal number, clears the
 * row's Actualizar flag and fills in the operator name through BD_Nota. CopiarConfiguracion starts
 * from the stored configuration, overwrites it with the CfConfig values of another terminal and
 * leaves the result in Configuracion. NombreCliente reads a single text column from CfConfig.
 */
using System;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Constantes;
using Newtonsoft.Json;

namespace CashMobile.BD
{ 
    public class BD_Cfg_Tpv
    {
        /// <summary>
        /// The constructor does not set this property, so it stays null until CopiarConfiguracion
        /// succeeds.
        /// </summary>
        public Cfg_Tpv Configuracion { get; set; }

        private string FormError = "(BD_Cfg_Tpv) ";

        public BD_Cfg_Tpv()
        {

        }

        /// <summary>
        /// The whole object is stored as one JSON text, so every public property that JsonConvert
        /// serializes is kept and read back together by CargarConfiguracion.
        /// </summary>
        public async Task<bool> GuardarConfiguracion(int _CodMobile,  Cfg_Tpv _cfg_Tpv)
        {
            bool _Result = true;
            try
            {
                utils _utils = new utils();
                string _Config = JsonConvert.SerializeObject(_cfg_Tpv);

                // ConexionConfig is used instead of ConexionDatos, so this row lives in the
                // configuration database.
                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = "UPDATE CfCashMobile " +
                           "   SET ConfigTPV = @Param1, "+
                           "       FEdit = @Param2 " +
                           " WHERE NumeroCM = @Param0 ";
                // The method does not check how many rows were updated, so true means only that no
                // exception was raised.
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodMobile);
                cnBD.anadeParametro("@Param1", _Config);
                cnBD.anadeParametro("@Param2", System.DateTime.Now);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                cnBD.cerrarConexion();

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Guardar Configuracion del Cash Mobile", ex , "");
                _Result = false;
            }
            return _Result;
        }

        /// <summary>
        /// The method always returns an object. It is a new Cfg_Tpv when nothing is stored or an
        /// error occurs, and the deserialized one otherwise.
        /// </summary>
        public async Task<Cfg_Tpv> CargarConfiguracion(int _CodMobile)
        {
            Cfg_Tpv _Cfg_Tpv = new Cfg_Tpv();
            string  _Config = "";
            int _NumTerminal = 0;
            try
            {
                utils _utils = new utils();

                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);
                cnBD.SQL = "SELECT ConfigTPV, NumTerminal " +
                           "  FROM  CfCashMobile " +
                           " WHERE NumeroCM = @Param0 ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodMobile);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();


                // Both columns are optional. A missing row or a null ConfigTPV leaves _Config
                // empty, and the default object is returned.
                if (await cnBD.siguiente())
                {
                    if (await cnBD.esNulo(0) == false)
                    {
                        _Config = cnBD.leer(0).ToString();
                    }
                    if (await cnBD.esNulo(1) == false)
                    {
                        _NumTerminal = int.Parse(cnBD.leer(1).ToString());
                    }
                }


                cnBD.cerrarLectura();

                cnBD.cerrarConexion();


                // A second connection resets Actualizar and stamps FEdit. This runs after the
                // read, even when no row or no configuration was found.
                ConexionBD cnBD1 = new ConexionBD(_utils.ConexionConfig);
                cnBD1.SQL = "UPDATE CfCashMobile " +
                            "   SET Actualizar = 0, "+
                            "       FEdit = @Param1 "+
                            " WHERE NumeroCM = @Param0 ";
                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", _CodMobile);
                cnBD1.anadeParametro("@Param1", System.DateTime.Now);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();

                cnBD1.cerrarConexion();


                // Cargado is set to true and Const_General.NumTerminal is updated only here, so an
                // empty configuration leaves the global terminal number as it was.
                if (_Config != "")
                {
                    _Cfg_Tpv = JsonConvert.DeserializeObject<Cfg_Tpv>(_Config);
                    _Cfg_Tpv.Cargado = true;
                    Const_General.NumTerminal = _NumTerminal;
                }


                // CargaCopiaPase is awaited before CodigoLocal is set, and EmpleadoNombre then
                // receives NumOperador from the loaded configuration, or from the default object
                // when none was stored.
                BD_Nota _Nota = new BD_Nota();
                await _Nota.CargaCopiaPase();
                _Nota.CodigoLocal = _Cfg_Tpv.CodigoLocal;
                _Cfg_Tpv.NombreOperador = await _Nota.EmpleadoNombre(_Cfg_Tpv.NumOperador);
            }
            catch (Exception ex )
            {
                // The exception is logged and not rethrown; the caller gets whatever _Cfg_Tpv held
                // at that moment, which may be deserialized but without NombreOperador.
                new GestorErrores(FormError + "Configuracion del Cash Mobile" ,ex, "");
            }
            return _Cfg_Tpv;
        }

        /// <summary>
        /// The result is true only when CfConfig has a row for _Terminal and every present column
        /// parsed. Only then is Configuracion replaced, and nothing is written back to the database
        /// here.
        /// </summary>
        public async Task<bool> CopiarConfiguracion(int _Terminal, int _CodMobile)
        {
            bool _Result = false;
            try
            {
                utils _utils = new utils();
                
                Cfg_Tpv _cfg_tpv = new Cfg_Tpv();
                // Starting from the stored configuration means that any Cfg_Tpv field not listed
                // in the query below keeps its stored value after the copy.
                _cfg_tpv = await _cfg_tpv.CargarConfiguracionBD(_CodMobile);

                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);

                // The numbered comments give the ordinal index that each read below uses, so the
                // list and the reads must change together.
                cnBD.SQL = "SELECT CodigoLocal " +      //(0)
                           "      ,SerieFacturas " +    //(1)
                           "      ,CentroVenta " +      //(2)
                           "      ,ConfiguracionImpre " +   //(3)
                           "      ,DecimalesCantidad " +    //(4)
                           "      ,DecimalesMoneda " +      //(5)
                           "      ,CambiarTexto " +         //(6)
                           "      ,TextoAutomatico " +      //(7)
                           "      ,PrecioVarios " +         //(8)
                           "      ,ArticulosMenu " +        //(9)
                           "      ,JuntaArtiPedido " +      //(10)
                           "      ,MinPrioCorta " +         //(11)
                           "      ,MaxPrioCorta " +         //(12)
                           "      ,ComprobaAnula " +        //(13)
                           "      ,ComprobaInvita " +       //(14)
                           "      ,IVA0 " +                 //(15)
                           "      ,IVA1 " +                 //(16)
                           "      ,IVA2 " +                 //(17)
                           "      ,IVA3 " +                 //(18)
                           "      ,IVA4 " +                 //(19)
                           "      ,HoraCambioDia " +        //(20)
                           "      ,HeredaPrioridad, " +      //(21)
                           "CodBarras "+                      //(22)
                           "  FROM CfConfig "+
                           " WHERE Terminal = @Param0 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _Terminal);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                // Only the first row for the terminal is used; if no row exists, _Result stays
                // false and Configuracion is left untouched.
                if (await cnBD.siguiente())
                {
                    if (await cnBD.esNulo(0) == false)
                    {
                        _cfg_tpv.CodigoLocal = int.Parse(cnBD.leer(0).ToString());
                    }
                    if (await cnBD.esNulo(1) == false)
                    {
                        _cfg_tpv.SerieFacturas = int.Parse(cnBD.leer(1).ToString());
                    }
                    if (await cnBD.esNulo(2) == false)
                    {
                        _cfg_tpv.CentroVenta = int.Parse(cnBD.leer(2).ToString());
                    }
                    if (await cnBD.esNulo(3) == false)
                    {
                        _cfg_tpv.ConfigImpre = int.Parse(cnBD.leer(3).ToString());
                    }
                    if (await cnBD.esNulo(4) == false)
                    {
                        _cfg_tpv.DecimalesCantidad = int.Parse(cnBD.leer(4).ToString());
                    }
                    if (await cnBD.esNulo(5) == false)
                    {
                        _cfg_tpv.DecimalesPrecio = int.Parse(cnBD.leer(5).ToString());
                    }
                    if (await cnBD.esNulo(6) == false)
                    {
                        _cfg_tpv.CambioTexto = int.Parse(cnBD.leer(6).ToString());
                    }
                    if (await cnBD.esNulo(7) == false)
                    {
                        _cfg_tpv.TextoAutomatico = cnBD.leer(7).ToString();
                    }
                    if (await cnBD.esNulo(8) == false)
                    {
                        // Both ToString and double.Parse use the current culture, so the decimal
                        // separator in the text matches the one the parse expects on the same
                        // device.
                        _cfg_tpv.PrecioVarios = double.Parse(cnBD.leer(8).ToString());
                    }
                    if (await cnBD.esNulo(9) == false)
                    {
                        _cfg_tpv.ControlArticulosMenu = cnBD.leer(9).ToString();
                    }
                    if (await cnBD.esNulo(10)==false )
                    {
                        _cfg_tpv.JuntaArtiPedido = int.Parse(cnBD.leer(10).ToString());
                    }
                    if (await cnBD.esNulo(11) == false)
                    {
                        _cfg_tpv.MinPrioCorta = int.Parse(cnBD.leer(11).ToString());
                    }
                    if (await cnBD.esNulo(12) == false)
                    {
                        _cfg_tpv.MaxPrioCorta = int.Parse(cnBD.leer(12).ToString());
                    }
                    if (await cnBD.esNulo(13) == false)
                    {
                        _cfg_tpv.ComprobaAnula = bool.Parse(cnBD.leer(13).ToString());
                    }
                    if (await cnBD.esNulo(14) == false)
                    {
                        _cfg_tpv.ComprobaInvita = bool.Parse(cnBD.leer(14).ToString());
                    }
                    if (await cnBD.esNulo(15) == false)
                    {
                        // Columns IVA0 to IVA4 fill Tipo_Iva positions 0 to 4. This requires the
                        // array to have at least five entries; otherwise the index exception is
                        // caught and the method returns false.
                        _cfg_tpv.Tipo_Iva[0] = double.Parse(cnBD.leer(15).ToString());
                    }
                    if (await cnBD.esNulo(16) == false)
                    {
                        _cfg_tpv.Tipo_Iva[1] = double.Parse(cnBD.leer(16).ToString());
                    }
                    if (await cnBD.esNulo(17) == false)
                    {
                        _cfg_tpv.Tipo_Iva[2] = double.Parse(cnBD.leer(17).ToString());
                    }
                    if (await cnBD.esNulo(18) == false)
                    {
                        _cfg_tpv.Tipo_Iva[3] = double.Parse(cnBD.leer(18).ToString());
                    }
                    if (await cnBD.esNulo(19) == false)
                    {
                        _cfg_tpv.Tipo_Iva[4] = double.Parse(cnBD.leer(19).ToString());
                    }
                    if (await cnBD.esNulo(20) == false)
                    {
                        // The time is packed as hours times 100 plus minutes. For example, a
                        // stored 06:30 becomes 6 * 100 + 30 = 630.
                        _cfg_tpv.HoraCambioDia = (Convert.ToDateTime(cnBD.leer(20).ToString())).Hour * 100 + Convert.ToDateTime(cnBD.leer(20).ToString()).Minute;
                    }
                    if (await cnBD.esNulo(21) == false)
                    {
                        _cfg_tpv.HeredarPrioridad = int.Parse(cnBD.leer(21).ToString());
                    }
                    if (await cnBD.esNulo(22) == false)
                    {
                        // bool.Parse accepts only the text True or False, so any other text in
                        // CodBarras throws and sends control to the catch.
                        _cfg_tpv.CodigoBarras = bool.Parse(cnBD.leer(22).ToString());
                    }
                      


                    _Result = true;
                }


                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                if(_Result)
                {
                    Configuracion = _cfg_tpv;
                }

            }
            catch (Exception ex)
            {
                // The message names both terminals involved so the log identifies which copy
                // failed.
                new GestorErrores(FormError + "Error al copiar configuracion del terminal " + _Terminal.ToString() + " al Terminal CM " + _CodMobile.ToString(), ex, "");
                _Result = false;
            }

            return _Result;
        }


        /// <summary>
        /// Returns an empty string when the table has no row, when the value is null or when an
        /// error occurs.
        /// </summary>
        public async Task<string> NombreCliente()
        {
            string _Result = "";
         
            try
            {
                utils _utils = new utils();

                ConexionBD cnBD = new ConexionBD(_utils.ConexionConfig);

                // The query has no WHERE clause and therefore no parameters, so only the first row
                // CfConfig returns is read.
                cnBD.SQL = "SELECT NombreCliente " +      //(0)
                            "  FROM CfConfig ";

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (await cnBD.esNulo(0) == false)
                    {
                        _Result = cnBD.leer(0).ToString();
                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

              }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al cargar nombre de cliente ", ex, "");
                
            }

            return _Result;
        }

    }


}
