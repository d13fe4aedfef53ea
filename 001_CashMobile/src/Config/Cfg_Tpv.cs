/*
 * Holds the point-of-sale terminal settings with their defaults and moves them to and from the
 * database through BD_Cfg_Tpv. CargarConfiguracionBD loads one terminal's settings and looks up
 * the operator's name through BD_Nota. It then publishes several values into the static
 * Const_General, where ConectadoBD reads them, so it should run before such readers are built.
 * CopiarConfiguracion fetches another terminal's settings and, on success, saves them under the
 * mobile terminal's code through GuardarConfiguracionBD.
 */
using System;
using System.Threading.Tasks;
using CashMobile.BD;
using CashMobile.Clases;
using CashMobile.Constantes;

namespace CashMobile.Config
{
    public class Cfg_Tpv
    {
        #region PARAMETROS DE CONFIGURACION

        public int CodigoLocal { get; set; }
        public int SerieFacturas { get; set; }
        public int CentroVenta { get; set; }
        public int NumOperador { get; set; }
        public string NombreOperador { get; set; }
        public int ConfigImpre { get; set; }
        #region ZONA NOTA
        /// <summary>
        /// Not assigned in the constructor, so it starts as false.
        /// </summary>
        public bool Nota_MostrarPrecio { get; set; }
        public bool GrupExtra_CargaColor { get; set; }
        public float GrupCa_FuenteSize { get; set; }
        public bool GrupCa_Negrita { get; set; }
        public int GrupCa_AltoCuadro { get; set; }
        public float GrupCu_FuenteSize { get; set; }
        public bool GrupCu_Negrita { get; set; }
        public bool GrupCu_MostrarPrecio { get; set; }
        public bool GrupCu_TipoLista { get; set; }
        public int GrupCu_AltoCuadro { get; set; }
        public int GrupCu_ColumnasCuadro { get; set; }
        public float ExtraCa_FuenteSize { get; set; }
        public bool ExtraCa_Negrita { get; set; }
        public int ExtraCa_AltoCuadro { get; set; }
        public float ExtraCu_FuenteSize { get; set; }
        public bool ExtraCu_Negrita { get; set; }
        public bool ExtraCu_MostrarPrecio { get; set; }
        public int ExtraCu_AltoCuadro { get; set; }
        public int DecimalesCantidad { get; set; }
        public int DecimalesPrecio { get; set; }
        public int PlanoAlto { get; set; }
        public int PlanoAncho { get; set; }
        public double Redimensionar { get; set; }
        public int CambioTexto { get; set; }
        public string TextoAutomatico { get; set; }
        public double PrecioVarios { get; set; }
        public int JuntaArtiPedido { get; set; }
        public int MinPrioCorta { get; set; }
        public int MaxPrioCorta { get; set; }
        public bool ComprobaAnula { get; set; }
        public bool ComprobaInvita { get; set; }
        public int HoraCambioDia { get; set; }
        public string ControlArticulosMenu { get; set; }
        public bool PermitirFactura { get; set; }
        public bool PermitirProforma { get; set; }
        public int HeredarPrioridad { get; set; }
        public bool CodigoBarras { get; set; }
        public int Tot_Bases { get; set; }
        /// <summary>
        /// Both arrays are allocated with Tot_Bases entries in the constructor; changing Tot_Bases
        /// afterwards does not resize them.
        /// </summary>
        public double[] Tipo_Iva { get; set; }
        public double[] Tipo_Rec { get; set; }
        #endregion

        #region ZONA CONEXION

        public string TestWifi_IPServer { get; set; }
        public int TestWifi_MinimoSenyal { get; set; }

        #endregion

        /// <summary>
        /// Starts false, and nothing in this class sets it to true.
        /// </summary>
        public bool Cargado { get; set; }

        #endregion //PARAMETROS DE CONFIGURACION


        public Cfg_Tpv()
        {
            CodigoLocal = 0;
            SerieFacturas = 0;
            CentroVenta = 0;
            NumOperador = 0;
            NombreOperador = "";
            ConfigImpre = 0;
            Cargado = false;

            #region ZONA NOTAS
            GrupExtra_CargaColor = true;
            GrupCa_FuenteSize = 14;
            GrupCa_Negrita = false;
            GrupCa_AltoCuadro = 70;

            GrupCu_FuenteSize = 14;
            GrupCu_Negrita = false;
            GrupCu_MostrarPrecio = false;
            GrupCu_TipoLista = false;
            GrupCu_AltoCuadro = 70;
            GrupCu_ColumnasCuadro = 3;

            ExtraCa_FuenteSize = 14;
            ExtraCa_Negrita = false;
            ExtraCa_AltoCuadro = 70;
            ExtraCu_FuenteSize = 14;
            ExtraCu_Negrita = false;
            ExtraCu_MostrarPrecio = false;
            ExtraCu_AltoCuadro = 70;
            DecimalesCantidad = 0;
            DecimalesPrecio = 2;
            PlanoAlto = 768;
            PlanoAncho = 1024;
            Redimensionar = 0.9;
            CambioTexto = 0;
            TextoAutomatico = "*TEXTO*";
            PrecioVarios = -0.01;
            JuntaArtiPedido = 0;
            MinPrioCorta = 0;
            MaxPrioCorta = 0;
            ComprobaAnula = true;
            ComprobaInvita = true;
            HoraCambioDia = 600;
            ControlArticulosMenu = "00000";
            PermitirFactura = true;
            PermitirProforma = true;
            HeredarPrioridad = 0;
            CodigoBarras = false;
            Tot_Bases = 5;
            // Both arrays have exactly Tot_Bases (5) slots, so every index from 0 to 4 is assigned
            // below.
            Tipo_Iva = new double[Tot_Bases];
            Tipo_Iva[0] = 0;
            Tipo_Iva[1] = 4;
            Tipo_Iva[2] = 10;
            Tipo_Iva[3] = 21;
            Tipo_Iva[4] = 44;
            Tipo_Rec = new double[Tot_Bases];
            Tipo_Rec[0] = 0;
            Tipo_Rec[1] = 0;
            Tipo_Rec[2] = 0;
            Tipo_Rec[3] = 0;
            Tipo_Rec[4] = 0;
            #endregion


            #region ZONA CONEXION

            // These defaults reach ConectadoBD through Const_General when CargarConfiguracionBD
            // copies them. An empty IP makes its ping check count as passed.
            TestWifi_MinimoSenyal = 2;
            TestWifi_IPServer = "";

            #endregion
        }

        private string FormError = "(Cfg_Tpv) ";

        #region MAPEO CONFIGURACION DEL TPV EN LA BBDD

        /// <summary>
        /// Guarda la configuracion en la BBDD
        /// </summary>
        public async Task<bool> GuardarConfiguracionBD(int _CodMobile, Cfg_Tpv _cfg_Tpv)
        {
            bool Result = true;

            try
            {
                // Saves the _cfg_Tpv argument, not this instance. The database layer's result is
                // returned as is, and an exception is logged and becomes false.
                BD_Cfg_Tpv _BD_Cfg_Tpv = new BD_Cfg_Tpv();
                Result = await _BD_Cfg_Tpv.GuardarConfiguracion(_CodMobile, _cfg_Tpv);
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Guardar Configuracion del Cash Mobile", e, "");
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Carga la configuracion desde BBDD
        /// </summary>
        public async Task<Cfg_Tpv> CargarConfiguracionBD(int _CodMobile)
        {
            // Starts from defaults, so if the database read throws, the caller still receives a
            // filled object and Const_General receives default values.
            Cfg_Tpv _Cfg_Tpv = new Cfg_Tpv();

            try
            {
                BD_Cfg_Tpv _BD_Cfg_Tpv = new BD_Cfg_Tpv();
                _Cfg_Tpv = await _BD_Cfg_Tpv.CargarConfiguracion(_CodMobile);

                #region copia las variables constantes
                // The operator name is not taken from the stored settings but looked up by
                // NumOperador. CodigoLocal is set on the BD_Nota instance after CargaCopiaPase and
                // before that lookup.
                BD_Nota _Nota = new BD_Nota();
                await _Nota.CargaCopiaPase();
                _Nota.CodigoLocal = _Cfg_Tpv.CodigoLocal;
                _Cfg_Tpv.NombreOperador = await _Nota.EmpleadoNombre(_Cfg_Tpv.NumOperador);
                #endregion
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Cargar Configuracion del Cash Mobile", e, "");
            }

            // Runs outside the try, so Const_General is updated even when loading failed, using
            // whatever the object holds at this point. If the database read threw, those are the
            // defaults, such as a threshold of 2 and an empty IP.
            Const_General.CodigoLocal = _Cfg_Tpv.CodigoLocal;
            Const_General.DecimalesCantidad = _Cfg_Tpv.DecimalesCantidad;
            Const_General.DecimalesMoneda = _Cfg_Tpv.DecimalesPrecio;
            
            Const_General.HoraCambioDia = _Cfg_Tpv.HoraCambioDia;
            Const_General.TestWifi_IPServer = _Cfg_Tpv.TestWifi_IPServer;
            Const_General.TestWifi_MinimoSenyal = _Cfg_Tpv.TestWifi_MinimoSenyal;

            return _Cfg_Tpv;
        }

        /// <summary>
        /// Copia la configuracion de un terminal de caja a un terminal CashMobile
        /// </summary>
        public async Task<bool> CopiarConfiguracion(int _Terminal, int _CodMobile)
        {
            bool _Result = false;
            try
            {
                BD_Cfg_Tpv _BD_Cfg_Tpv = new BD_Cfg_Tpv();
                _Result = await _BD_Cfg_Tpv.CopiarConfiguracion(_Terminal, _CodMobile);
                // BD_Cfg_Tpv exposes the copied settings through its Configuracion property after
                // CopiarConfiguracion returns.
                Cfg_Tpv _cfg_Tpv = _BD_Cfg_Tpv.Configuracion;

                if (_Result)
                {
                    // The save result is not checked, so the method returns true whenever the copy
                    // succeeded, even if saving under _CodMobile failed.
                    await GuardarConfiguracionBD(_CodMobile, _cfg_Tpv);
                }                   
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + @"Error al copiar configuracion del terminal " + _Terminal.ToString() + @" al Terminal CM " + _CodMobile.ToString(), e, "");
            }
            return _Result;
        }

        #endregion //MAPEO CONFIGURACION DEL TPV EN LA BBDD
    }
}
