/*
 * Describes one table as drawn on a floor plan: identity, state code, four double-valued layout
 * numbers, text styling and image paths. Three read-only properties derive display values from
 * these fields without storing anything.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_MesaPlano_Svr
    {
        [JsonProperty("sala")]
        public Int32 Sala;
        [JsonProperty("numeroMesa")]
        public Int32 NumeroMesa;
        [JsonProperty("texto")]
        public String Texto;
        [JsonProperty("textoIni")]
        public String TextoIni;
        [JsonProperty("estado")]
        public Int32 Estado;
        [JsonProperty("fila")]
        public Double Fila;
        [JsonProperty("columna")]
        public Double Columna;
        [JsonProperty("alto")]
        public Double Alto;
        [JsonProperty("ancho")]
        public Double Ancho;
        [JsonProperty("alineaTexto")]
        public Int32 AlineaTexto;
        [JsonProperty("color")]
        public Int32 Color;
        [JsonProperty("fuente")]
        public Int32 Fuente;
        [JsonProperty("imagenActual")]
        public String ImagenActual;
        [JsonProperty("imagenLibre")]
        public String ImagenLibre;
        [JsonProperty("imagenOcupada")]
        public String ImagenOcupada;
        

        public Obj_MesaPlano_Svr(Int32 sala, Int32 numeromesa, String texto, String textoini, Int32 estado, Double fila, Double columna, Double alto, Double ancho, Int32 alineatexto, Int32 color, Int32 fuente, String imagenactual, String imagenlibre, String imagenocupada)
        {
            Sala = sala;
            NumeroMesa = numeromesa;
            Texto = texto;
            TextoIni = textoini;
            Estado = estado;
            Fila = fila;
            Columna = columna;
            Alto = alto;
            Ancho = ancho;
            AlineaTexto = alineatexto;
            Color = color;
            Fuente = fuente;
            ImagenActual = imagenactual;
            ImagenLibre = imagenlibre;
            ImagenOcupada = imagenocupada;
        }

        /// <summary>
        /// True only for state 2. Ocupada is true for any non-zero state, so a proforma table also
        /// counts as occupied.
        /// </summary>
        public Boolean Proforma
        {
            get { if (Estado == 2) { return true; } else { return false; } }
        }

        public Boolean Ocupada
        {
            get { if (Estado != 0) { return true; } else { return false; } }
        }

        /// <summary>
        /// Joins the number and text with a space. 12 and "Bar" give "12 Bar", and 12 with null or
        /// empty text gives "12". Number 0 with "Bar" gives " Bar" with a leading space.
        /// </summary>
        public String TextoMostrar
        {
            get
            {
                String num = "";
                if (NumeroMesa != 0)
                {
                    num = NumeroMesa.ToString();
                }
                if (string.IsNullOrEmpty(Texto))
                {
                    return num;
                }
                else
                {
                    return num + " " + Texto;
                }
            }
        }
        /// <summary>
        /// Lowercases the whole path before replacing, so the prefix match ignores case while the
        /// inserted CashMobile keeps its casing. Backslashes then become dots, turning
        /// C:\CentralCash\Img\Libre.png into CashMobile.img.libre.png. ImagenLibre must be set,
        /// because the parameterless constructor leaves it null.
        /// </summary>
        public String ImagenLibre_Fmt_Resource
        {
            get
            {
                return ImagenLibre.ToLower().Replace("c:\\centralcash", "CashMobile").Replace("\\", ".");                
            }
        }

        /// <summary>
        /// Applies the same mapping as ImagenLibre_Fmt_Resource to ImagenOcupada.
        /// </summary>
        public String ImagenOcupada_Fmt_Resource
        {
            get
            {
                return ImagenOcupada.ToLower().Replace("c:\\centralcash", "CashMobile").Replace("\\", ".");
            }
        }

        /// <summary>
        /// Json.NET prefers this parameterless constructor when deserializing. The string fields
        /// stay null unless the JSON supplies them.
        /// </summary>
        public Obj_MesaPlano_Svr()
        {
            Sala = 0;
            NumeroMesa = 0;
            Estado = 0;
        }
    }
}
