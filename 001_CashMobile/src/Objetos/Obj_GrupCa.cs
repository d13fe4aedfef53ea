/*
 * Describes one article group tile: name, image, validity window, active flag and colour and font
 * settings, with read-only properties converting them to Xamarin.Forms Color and FontAttributes
 * values.
 */
using Xamarin.Forms;
using System;

namespace CashMobile.Objetos
{
    public class Obj_GrupCa
    {
        public int Grupo { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Descripcion is not set by the constructor, so reading this before assigning it throws on
        /// ToUpper.
        /// </summary>
        public string DescripcionGrupCaFmt => Descripcion.ToUpper();
        public string Imagen { get; set; }
        public DateTime DeFecha { get; set; }
        public DateTime HaFecha { get; set; }
        public int Activo { get; set; }
        public int ColorFondo { get; set; }
        public int ColorTexto { get; set; }
        public float FuenteSize { get; set; }
        public bool FuenteNegrita { get; set; }

        public bool GrupExtraCargaColor { get; set; }
        public int AtoCuadro { get; set; }
        /// <summary>
        /// The GrupExtraCargaColor-false branch and the catch return the same fixed hex, so the
        /// stored ColorFondo is shown only when that flag is true.
        /// </summary>
        public Color ColorFondoFmt
        {
            get
            {
                try
                {
                    if (GrupExtraCargaColor)
                    {
                        // The int becomes unprefixed hex; the default -1411288 is negative, so it
                        // gives eight two's complement digits, just as -1 gives FFFFFFFF.
                        return Color.FromHex(ColorFondo.ToString("X"));
                    }
                    else
                    { return Color.FromHex("#EA7F36"); }
                }
                catch { return Color.FromHex("#EA7F36"); }
            }
        }
        public Color ColorTextoFmt
        {
            get
            {
                try
                {
                    return Color.FromHex(ColorTexto.ToString("X"));
                }
                catch { return Color.White; }
            }
        }
        public FontAttributes FuenteNegritaFmt
        {
            get
            {
                if (FuenteNegrita) { return FontAttributes.Bold; }
                else { return FontAttributes.None; }
            }
        }

        public float FuenteSizeFmt => FuenteSize;

        /// <summary>
        /// Unlike Obj_ExtraCa, Imagen starts as an empty string here.
        /// </summary>
        public Obj_GrupCa()
        {
            Grupo = 0;
            Imagen = "";
            ColorFondo = -1411288;
            ColorTexto = -1;
            DeFecha = DateTime.Parse("01/01/2000 0:00:00");
            HaFecha = DateTime.Parse("01/01/2999 0:00:00");
            Activo = 1;
            FuenteSize = 14;
            FuenteNegrita = false;
            AtoCuadro = 70;
        }
    }
}
