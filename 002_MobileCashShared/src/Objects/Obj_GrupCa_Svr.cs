/*
 * Describes one group record under camelCase JSON keys: number, description, image, an active date
 * window, an Activo int and display settings. The constructor with arguments sets every field in
 * declaration order. The parameterless one sets the defaults that Json.NET keeps for any key
 * missing from the JSON.
 */
using Newtonsoft.Json;
using System;

namespace MobileCash.Shared.Objects{
    public class Obj_GrupCa_Svr {

        [JsonProperty("grupo")]
        public int Grupo;

        [JsonProperty("descripcion")]
        public string Descripcion;

        [JsonProperty("imagen")]
        public string Imagen;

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

        public Obj_GrupCa_Svr(int grupo, string descripcion, string imagen, DateTime deFecha, DateTime haFecha, int activo,
                          int colorFondo, int colorTexto, float fuenteSize, bool fuenteNegrita, bool grupExtraCargaColor, int altoCuadro) {
            Grupo = grupo;
            Descripcion = descripcion;
            Imagen = imagen;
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
        /// Imagen starts empty, but Descripcion isn't set and stays null, unlike Obj_GrupCu_Svr,
        /// which blanks its description.
        /// </summary>
        public Obj_GrupCa_Svr() {
            Grupo = 0;
            Imagen = "";
            ColorFondo = -1411288;
            // Text colour is given directly as an int here, while the extras records build theirs
            // with Color.FromArgb.
            ColorTexto = -1;
            // Parsed with the current culture. Day and month are both 01, so the result is 1
            // January 2000 in either day/month order.
            DeFecha = DateTime.Parse("01/01/2000 0:00:00");
            HaFecha = DateTime.Parse("01/01/2999 0:00:00");
            Activo = 1;
            FuenteSize = 14;
            FuenteNegrita = false;
            AltoCuadro = 70;
        }
    }
}
