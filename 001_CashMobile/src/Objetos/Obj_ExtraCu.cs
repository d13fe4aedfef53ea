/*
 * Describes one extra item inside a group: article, tariff, price and cost, validity window,
 * active flag and display colours and font, exposing formatted price, colour and font values for
 * Xamarin.Forms bindings.
 */
using System;
using Xamarin.Forms;

namespace CashMobile.Objetos
{
    public class Obj_ExtraCu
    {
        public int Grupo { get; set; }
        public int Posi { get; set; }
        public int ArticuloID { get; set; }
        public string Descripcion { get; set; }
        public int Tarifa { get; set; }
        public double Precio { get; set; }
        public double Coste { get; set; }

        /// <summary>
        /// Uses the current culture's currency pattern with two decimals.
        /// </summary>
        public string PrecioFmt => string.Format("{0:C2}", Precio);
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
        /// When GrupExtraCargaColor is false, and also when converting the stored value throws, the
        /// same fixed hex colour is returned, so ColorFondo is shown only when the flag is true.
        /// </summary>
        public Color ColorFondoFmt
        {
            get
            {
                try
                {
                    if (GrupExtraCargaColor)
                    {
                        // The int becomes unprefixed hex text; -1, the ColorTexto default, gives
                        // FFFFFFFF.
                        return Color.FromHex(ColorFondo.ToString("X"));
                    }
                    else { return Color.FromHex("#EA7F36"); }
                }
                catch { return Color.FromHex("#EA7F36"); }
            }
        }
        /// <summary>
        /// Any exception while converting ColorTexto falls back to Color.White.
        /// </summary>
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
        /// Every numeric field starts at zero except Activo 1, font size 14 and AtoCuadro 70;
        /// Descripcion stays null.
        /// </summary>
        public Obj_ExtraCu()
        {
            Grupo = 0;
            Posi = 0;
            ArticuloID = 0;
            Tarifa = 0;
            Precio = 0;
            Coste = 0;
            DeFecha = DateTime.Parse("01/01/2000 0:00:00");
            HaFecha = DateTime.Parse("01/01/2999 0:00:00");
            Activo = 1;
            ColorFondo = -1411288;
            ColorTexto = -1;
            FuenteSize = 14;
            FuenteNegrita = false;
            AtoCuadro = 70;
        }
    }
}
