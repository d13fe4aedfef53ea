/*
 * Carries the settings for one calculator-style input, split by the trailing comments into a
 * numeric group (titles, range, sign, decimals, default) and a text group (title, length, default,
 * password mode, keyboard).
 */
using Xamarin.Forms;

namespace CashMobile.Objetos
{
    public class Obj_Cf_Calculadora
    {
        public string Titulo1 { get; set; }         // Numero
        public string Titulo2 { get; set; }         // Numero
        public string Titulo3 { get; set; }         // Numero

        public double MinNumero { get; set; }       // Numero
        public double MaxNumero { get; set; }       // Numero
        public bool Negativo { get; set; }          // Numero
        public int Decimales { get; set; }          // Numero
        public double PorDefecto { get; set; }      // Numero


        public string Texto_Titulo1 { get; set; }    // Texto
        public int Texto_Longitud { get; set; }      // Texto
        public string Texto_PorDefecto { get; set; } // Texto
        public bool Texto_Password { get; set; }     // Texto
        public Keyboard Texto_Teclado { get; set; }  // Texto

        /// <summary>
        /// The defaults accept whole non-negative numbers from 0 to 999999 starting at 0, and plain
        /// visible text with the default keyboard; Titulo1 to Titulo3 are left null.
        /// </summary>
        public Obj_Cf_Calculadora()
        {
            MinNumero = 0;
            MaxNumero = 999999;
            Negativo = false;
            Decimales = 0;
            PorDefecto = 0;

            Texto_Titulo1 = "";
            Texto_Longitud = 0;
            Texto_PorDefecto = "";
            Texto_Password = false;
            Texto_Teclado = Keyboard.Default;
        }
    }
}
