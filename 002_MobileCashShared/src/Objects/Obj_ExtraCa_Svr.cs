/*
 * Describes one extras group record for JSON exchange: number, description, image, an active date
 * window, an Activo int, and display settings. The display settings are the background and text
 * colours as packed ints, font size, bold and tile height. The parameterless constructor supplies
 * defaults that keys missing from the JSON leave in place.
 */
using Newtonsoft.Json;
using System;
using System.Drawing;

namespace MobileCash.Shared.Objects {
    public class Obj_ExtraCa_Svr {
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

        public Obj_ExtraCa_Svr(int grupo, string descripcion, string imagen, DateTime deFecha, DateTime haFecha, int activo,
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
        /// Descripcion and Imagen aren't set here and stay null, and GrupExtraCargaColor stays
        /// false.
        /// </summary>
        public Obj_ExtraCa_Svr() {
            Grupo = 0;
            ColorFondo = -4144444;
            // FromArgb with three components fixes alpha at 255, so ToArgb yields an opaque colour
            // packed into a signed int.
            ColorTexto = Color.FromArgb(255, 255, 255).ToArgb();
            // DateTime.Parse uses the current culture, but day and month are both 01, so either
            // order gives 1 January. The default window runs from 2000 to 2999.
            DeFecha = DateTime.Parse("01/01/2000 0:00:00");
            HaFecha = DateTime.Parse("01/01/2999 0:00:00");
            Activo = 1;
            FuenteSize = 14;
            FuenteNegrita = false;
            AltoCuadro = 70;
        }
    }
}
