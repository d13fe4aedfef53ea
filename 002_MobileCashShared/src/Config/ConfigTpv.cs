/*
 * Carries one terminal's point-of-sale settings as JSON-mapped properties, with defaults from the
 * constructor that hold until a loaded configuration overwrites them; Cargado marks that such a
 * load has happened. Font size, bold flag and box height come in four prefixed groups, GrupCa,
 * GrupCu, ExtraCa and ExtraCu, which share one shape; only the Cu groups add a price flag.
 * ConfigTpv_Svr pairs a configuration with a terminal number and builds a default ConfigTpv up
 * front, so the nested object exists even when the JSON leaves it out.
 */
using System.Runtime.CompilerServices;
using MobileCash.Shared.Interfaces;
using Newtonsoft.Json;

namespace MobileCash.Shared.Config
{
    // Configuracion local del TPV 
    public class ConfigTpv : IConfigTpv
    {
        #region ConfTPV3_Camarero

        
        [JsonProperty("CodigoLocal")]
        public int CodigoLocal { get; set; }

        [JsonProperty("SerieFacturas")]
        public int SerieFacturas { get; set; }
        
        [JsonProperty("CentroVenta")]
        public int CentroVenta { get; set; }

        [JsonProperty("NumOperador")]
        public int NumOperador { get; set; }

        [JsonProperty("NombreOperador")]
        public string NombreOperador { get; set; }

        [JsonProperty("ConfigImpre")]
        public int ConfigImpre { get; set; }

        [JsonProperty("Nota_MostrarPrecio")]
        public bool Nota_MostrarPrecio { get; set; }

        [JsonProperty("GrupExtra_CargaColor")]
        public bool GrupExtra_CargaColor { get; set; }

        [JsonProperty("GrupCa_FuenteSize")]
        public float GrupCa_FuenteSize { get; set; }
        
        [JsonProperty("GrupCa_Negrita")]
        public bool GrupCa_Negrita { get; set; }

        [JsonProperty("GrupCa_AltoCuadro")]
        public int GrupCa_AltoCuadro { get; set; }


        [JsonProperty("GrupCu_FuenteSize")]
        public float GrupCu_FuenteSize { get; set; }

        [JsonProperty("GrupCu_Negrita")]
        public bool GrupCu_Negrita { get; set; }
        
        [JsonProperty("GrupCu_MostrarPrecio")]
        public bool GrupCu_MostrarPrecio { get; set; }

        [JsonProperty("GrupCu_TipoLista")]
        public bool GrupCu_TipoLista { get; set; }
        
        [JsonProperty("GrupCu_AltoCuadro")]
        public int GrupCu_AltoCuadro { get; set; }

        [JsonProperty("GrupCu_ColumnasCuadro")]
        public int GrupCu_ColumnasCuadro { get; set; }


        [JsonProperty("ExtraCa_FuenteSize")]
        public float ExtraCa_FuenteSize { get; set; }
        [JsonProperty("ExtraCa_Negrita")]
        public bool ExtraCa_Negrita { get; set; }
        [JsonProperty("ExtraCa_AltoCuadro")]
        public int ExtraCa_AltoCuadro { get; set; }


        [JsonProperty("ExtraCu_FuenteSize")]
        public float ExtraCu_FuenteSize { get; set; }
        [JsonProperty("ExtraCu_Negrita")]
        public bool ExtraCu_Negrita { get; set; }
        [JsonProperty("ExtraCu_MostrarPrecio")]
        public bool ExtraCu_MostrarPrecio { get; set; }
        [JsonProperty("ExtraCu_AltoCuadro")]
        public int ExtraCu_AltoCuadro { get; set; }


        [JsonProperty("DecimalesCantidad")]
        public int DecimalesCantidad { get; set; }

        [JsonProperty("DecimalesPrecio")]
        public int DecimalesPrecio { get; set; }

        [JsonProperty("CambioTexto")]
        public int CambioTexto { get; set; }

        [JsonProperty("TextoAutomatico")]
        public string TextoAutomatico { get; set; }

        [JsonProperty("PrecioVarios")]
        public double PrecioVarios { get; set; }
        
        [JsonProperty("ControlArticulosMenu")]
        public string ControlArticulosMenu { get; set; }

        [JsonProperty("PlanoAlto")]
        public int PlanoAlto { get; set; }        
        
        [JsonProperty("PlanoAncho")]
        public int PlanoAncho { get; set; }
        
        [JsonProperty("Redimensionar")]
        public double Redimensionar { get; set; }
        
        [JsonProperty("JuntaArtiPedido")]
        public int JuntaArtiPedido { get; set; }

        [JsonProperty("MinPrioCorta")]
        public int MinPrioCorta { get; set; }

        [JsonProperty("MaxPrioCorta")]
        public int MaxPrioCorta { get; set; }

        [JsonProperty("ComprobaAnula")]
        public bool ComprobaAnula { get; set; }

        [JsonProperty("ComprobaInvita")]
        public bool ComprobaInvita { get; set; }
        
        [JsonProperty("PermitirFactura")]
        public bool PermitirFactura { get; set; }

        [JsonProperty("PermitirProforma")]
        public bool PermitirProforma { get; set; }

        /// <summary>
        /// The JSON key is spelled BloquerNoVertical, unlike the property, so stored configurations
        /// must use that exact key or the value keeps its default of true.
        /// </summary>
        [JsonProperty("BloquerNoVertical")]
        public bool BloquearNoVertical { get; set; }

        [JsonProperty("HeredarPrioridad")]
        public int HeredarPrioridad { get; set; }
        
        [JsonProperty("CodigoBarras")]
        public bool CodigoBarras { get; set; }

        
        [JsonProperty("Tot_Bases")]
        public int Tot_Bases { get; set; }
        
        /// <summary>
        /// Indexed by base from 0 to Tot_Bases - 1; the constructor fills five rates, and a JSON
        /// array replaces the whole array with however many entries it holds.
        /// </summary>
        [JsonProperty("Tipo_Iva")]
        public double[] Tipo_Iva { get; set; }

        /// <summary>
        /// Parallel to Tipo_Iva by index; all five defaults are 0.
        /// </summary>
        [JsonProperty("Tipo_Rec")]
        public double[] Tipo_Rec { get; set; }
                
        [JsonProperty("HoraCambioDia")]
        public int HoraCambioDia { get; set; }

        [JsonProperty("MaxPrioridad")]
        public int MaxPrioridad { get; set; }

        [JsonProperty("DefaultConfigTPV")]
        public int DefaultConfigTPV { get; set; }


        [JsonProperty("Cargado")]
        public bool Cargado { get; set; } //Es cuando se carga la configuracion de la BD (conftpv)

        #endregion

        /// <summary>
        /// Gives every property a value, so a fresh instance is usable before any load;
        /// Newtonsoft.Json calls this first and then overwrites only the keys present in the JSON.
        /// </summary>
        public ConfigTpv()
        {
            this.CodigoLocal = 0;
            this.SerieFacturas = 0;
            this.CentroVenta = 0;
            this.NumOperador = 0;
            this.NombreOperador = "";
            this.ConfigImpre = 0;
            this.Cargado = false;

            //Config Grupos y extras
            this.GrupExtra_CargaColor = true;
            // Group and extra cells all default to a 14-point font, not bold, with a height of 70;
            // only GrupCu also sets a column count, 3.
            this.GrupCa_FuenteSize = 14;
            this.GrupCa_Negrita = false;
            this.GrupCa_AltoCuadro = 70;

            this.GrupCu_FuenteSize = 14;
            this.GrupCu_Negrita = false;
            this.GrupCu_MostrarPrecio = false;
            this.GrupCu_TipoLista = false;
            this.GrupCu_AltoCuadro = 70;
            this.GrupCu_ColumnasCuadro = 3;

            this.ExtraCa_FuenteSize = 14;
            this.ExtraCa_Negrita = false;
            this.ExtraCa_AltoCuadro = 70;

            this.ExtraCu_FuenteSize = 14;
            this.ExtraCu_Negrita = false;
            this.ExtraCu_MostrarPrecio = false;
            this.ExtraCu_AltoCuadro = 70;
            
            this.DecimalesCantidad = 0;
            // Quantities default to whole numbers and prices to two decimal places.
            this.DecimalesPrecio = 2;
            
            this.PlanoAlto = 768;
            this.PlanoAncho = 1024;
            this.Redimensionar = 0.9;
            
            this.CambioTexto = 0;
            this.TextoAutomatico = "*TEXTO*";
            
            this.PrecioVarios = -0.01;
            this.JuntaArtiPedido = 0;
            
            this.MinPrioCorta = 0;
            this.MaxPrioCorta = 0;

            this.ComprobaAnula = true;
            this.ComprobaInvita = true;

            this.HoraCambioDia = 600;

            this.ControlArticulosMenu = "00000";
            this.PermitirFactura = false;
            this.PermitirProforma = false;
            this.BloquearNoVertical = true;
            this.HeredarPrioridad = 0;
            this.CodigoBarras = false; 
            //Bases
            this.Tot_Bases = 5;
            // The rate arrays are sized from Tot_Bases only at this point; setting Tot_Bases
            // later, for example from JSON, does not resize them.
            this.Tipo_Iva = new double[this.Tot_Bases];
            this.Tipo_Iva[0] = 0.00;
            this.Tipo_Iva[1] = 4.00;
            this.Tipo_Iva[2] = 10.00;
            this.Tipo_Iva[3] = 21.00;
            this.Tipo_Iva[4] = 44.00;
            // Built with the same length as Tipo_Iva, so each base index has a matching entry in
            // both arrays.
            this.Tipo_Rec = new double[this.Tot_Bases];
            this.Tipo_Rec[0] = 0.00;
            this.Tipo_Rec[1] = 0.00;
            this.Tipo_Rec[2] = 0.00;
            this.Tipo_Rec[3] = 0.00;
            this.Tipo_Rec[4] = 0.00;
            
            this.MaxPrioridad = 4;

            this.DefaultConfigTPV = 1;
        }
    }
    

    /// <summary>
    /// Pairs a terminal number with its ConfigTpv under the camelCase keys numTerminal and
    /// configTPV.
    /// </summary>
    public class ConfigTpv_Svr
    {
        [JsonProperty("numTerminal")]
        public int NumTerminal { get; set; }

        [JsonProperty("configTPV")]
        public ConfigTpv ConfigTPV { get; set; }
        
        /// <summary>
        /// Creates the nested configuration up front, so ConfigTPV stays non-null unless the JSON
        /// sets it to null; when the key is present, Newtonsoft.Json by default fills this existing
        /// instance, keeping the defaults for keys it lacks.
        /// </summary>
        public ConfigTpv_Svr()
        {
            this.NumTerminal = 0;
            this.ConfigTPV = new ConfigTpv();
        }
    }
}
