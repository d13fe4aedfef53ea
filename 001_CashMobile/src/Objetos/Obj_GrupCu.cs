/*
 * Describes one article button inside a group, with pricing, extras, combo, priority, menu kind,
 * VAT type, four printer slots, family, validity window and display settings, plus read-only
 * properties that format price, colours, font and a one-letter type for the view.
 */
using System;
using Xamarin.Forms;

namespace CashMobile.Objetos
{
    public class Obj_GrupCu
    {
        public int Grupo { get; set; }
        public int Posi { get; set; }
        public int ArticuloID { get; set; }
        public string Descripcion { get; set; }
        public int Tarifa { get; set; }
        public double Precio { get; set; }

        /// <summary>
        /// Current-culture currency text with two decimals.
        /// </summary>
        public string PrecioFmt => string.Format("{0:C2}", Precio);
        public int Extra { get; set; }
        public int CanExtras { get; set; }
        public int Combo { get; set; }
        public double Coste { get; set; }
        public int Prioridad { get; set; }
        public int Menu { get; set; }
        public int TipoIva { get; set; }
        public int Impresora { get; set; }
        public int Impresora2 { get; set; }
        public int Impresora3 { get; set; }
        public int Impresora4 { get; set; }
        public int Familia { get; set; }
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
        /// Returns the stored colour only when GrupExtraCargaColor is true; otherwise a fixed hex
        /// colour, and a different fixed hex colour if the conversion throws.
        /// </summary>
        public Color ColorFondoFmt
        {
            get
            {
                try
                {
                    if (GrupExtraCargaColor)
                    {
                        // Unprefixed hex of the int: negative values give eight digits, so -1
                        // gives FFFFFFFF, while 255 gives only FF.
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

        /// <summary>
        /// Maps Menu to a letter: 2 gives M, 3 gives C, and 0, 1 or any other value gives N; C and
        /// M are letters that Obj_Nota.TipoFmt labels, while N gets no label there.
        /// </summary>
        public string Tipo
        {
            get
            {
                if (Menu == 0 || Menu == 1)
                { return "N"; }
                else if (Menu == 2)
                { return "M"; }
                else if (Menu == 3)
                { return "C"; }
                else
                { return "N"; }
            }
        }

        /// <summary>
        /// Descripcion starts empty, so it is never null. FuenteNegrita defaults to true here,
        /// unlike the group classes, and fields not listed, such as Coste, Menu, TipoIva and the
        /// printers, stay 0, so Tipo starts as N.
        /// </summary>
        public Obj_GrupCu()
        {
            Grupo = 0;
            Posi = 0;
            ArticuloID = 0;
            Descripcion = "";
            Tarifa = 0;
            Precio = 0;
            Extra = 0;
            CanExtras = 0;
            Combo = 0;
            Familia = 0;
            DeFecha = DateTime.Parse("01/01/2000 0:00:00");
            HaFecha = DateTime.Parse("01/01/2999 0:00:00");
            Activo = 1;
            ColorFondo = -1411288;
            ColorTexto = -1;
            FuenteSize = 14;
            FuenteNegrita = true;
            AtoCuadro = 70;
        }
    }
}
