/*
 * Describes one extra item within an extras group, placed by group number and position and tied to
 * an article ID. It also holds a Tarifa int, price and cost as doubles, an active date window and
 * the same display fields as the group records. The long constructor's parameters follow the field
 * order one for one. The parameterless one supplies the defaults Json.NET keeps for keys absent
 * from the JSON.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;

namespace MobileCash.Shared.Objects{
    public class Obj_ExtraCu_Svr {

        [JsonProperty("grupo")]
        public int Grupo;

        [JsonProperty("posi")]
        public int Posi;

        [JsonProperty("articuloID")]
        public int ArticuloID;

        [JsonProperty("descripcion")]
        public string Descripcion;

        [JsonProperty("tarifa")]
        public int Tarifa;

        [JsonProperty("precio")]
        public double Precio;

        [JsonProperty("coste")]
        public double Coste;

        [JsonProperty("deFecha")]
        public DateTime DeFecha;

        [JsonProperty("haFecha")]
        public DateTime HaFecha;

        [JsonProperty("activo")]
        public int Activo;

        [JsonProperty("colorFondo")]
        public int ColorFondo;

        [JsonProperty("colorTexto")]
        public int ColorTexto;

        [JsonProperty("fuenteSize")]
        public float FuenteSize;

        [JsonProperty("fuenteNegrita")]
        public bool FuenteNegrita;

        [JsonProperty("grupExtraCargaColor")]
        public bool GrupExtraCargaColor;

        [JsonProperty("altoCuadro")]
        public int AltoCuadro;

        public Obj_ExtraCu_Svr(int grupo, int posi, int articuloID, string descripcion, int tarifa, double precio, double coste
            , DateTime deFecha, DateTime haFecha, int activo, int colorFondo, int colorTexto, float fuenteSize, bool fuenteNegrita, bool grupExtraCargaColor, int altoCuadro) {
            Grupo = grupo;
            Posi = posi;
            ArticuloID = articuloID;
            Descripcion = descripcion;
            Tarifa = tarifa;
            Precio = precio;
            Coste = coste;
            DeFecha = deFecha;
            HaFecha = haFecha;
            Activo = activo;
            ColorFondo = colorFondo;
            ColorTexto = colorTexto;
            FuenteSize = fuenteSize;
            FuenteNegrita = fuenteNegrita;
            GrupExtraCargaColor = grupExtraCargaColor;
            AltoCuadro = altoCuadro;
        }

        /// <summary>
        /// Descripcion is left null. The numeric fields are zeroed explicitly, although the CLR
        /// would already give 0.
        /// </summary>
        public Obj_ExtraCu_Svr() {
            Grupo = 0;
            Posi = 0;
            ArticuloID = 0;
            Tarifa = 0;
            Precio = 0;
            Coste = 0;
            // Parsed with the current culture. Because day and month are both 01, the window is 1
            // January 2000 to 1 January 2999 whichever order the culture uses.
            DeFecha = DateTime.Parse("01/01/2000 0:00:00");
            HaFecha = DateTime.Parse("01/01/2999 0:00:00");
            Activo = 1;
            // This background default differs from Obj_ExtraCa_Svr's but matches Obj_GrupCa_Svr
            // and Obj_GrupCu_Svr.
            ColorFondo = -1411288;
            ColorTexto = Color.FromArgb(255, 255, 255).ToArgb();
            FuenteSize = 14;
            FuenteNegrita = false;
            AltoCuadro = 70;
        }
    }
}
