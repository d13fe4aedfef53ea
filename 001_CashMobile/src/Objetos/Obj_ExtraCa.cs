/*
 * Describes one extras group for display: name, image, validity window, active flag and colour and
 * font settings, with read-only properties that turn those raw values into Xamarin.Forms types.
 */
using System;
using Xamarin.Forms;

namespace CashMobile.Objetos
{
    public class Obj_ExtraCa
    {
        public int Grupo { get; set; }
        public string Descripcion { get; set; }
        /// <summary>
        /// Calls ToUpper on Descripcion, which the constructor leaves null, so it must be assigned
        /// before this is read.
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
        /// Uses the stored colour only when GrupExtraCargaColor is true; otherwise it returns one
        /// fixed hex colour, and if the conversion throws, a different fixed hex colour.
        /// </summary>
        public Color ColorFondoFmt
        {
            get
            {
                try
                {
                    if (GrupExtraCargaColor)
                    {
                        // ToString("X") writes the int as hex with no prefix: negative values give
                        // eight digits in two's complement, so -1 becomes FFFFFFFF, while positive
                        // ones drop leading zeros, so 255 becomes just FF.
                        return Color.FromHex(ColorFondo.ToString("X"));
                    }
                    else
                    { return Color.FromHex("#99989D"); }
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

        public Obj_ExtraCa()
        {
            Grupo = 0;
            ColorFondo = -4144444;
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
