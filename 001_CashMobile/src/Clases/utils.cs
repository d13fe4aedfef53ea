using System;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using CashMobile.Config;

namespace CashMobile.Clases
{
    /// <summary>
    /// Connection strings for the three databases (built from Helpers.Settings on every read),
    /// the short press animations of the buttons, and number and text formatting.
    /// </summary>
    public class utils
    {
        private static string FormError = "(utils) ";

        #region Conexiones

        /// <summary>
        /// With nothing configured every field is empty, and the string is exactly
        /// "data source=;initial catalog=;user id=;password=", the blank template that
        /// ConexionBD.abrirConexion and ConectadoBD.TestearBD refuse to open.
        /// </summary>
        private static string CadenaConexion(string _Source, string _BD, string _User, string _PW)
        {
            return "data source=" + _Source + ";initial catalog=" + _BD + ";user id=" + _User + ";password=" + _PW;
        }

        /// <summary>
        /// Same string plus the options of a connection test: a short connect timeout
        /// (Cfg_TimeOut.General seconds) and no pooling, so every test really opens a connection.
        /// It still starts with the blank template when nothing is configured.
        /// </summary>
        private static string CadenaConexionTest(string _Source, string _BD, string _User, string _PW)
        {
            return CadenaConexion(_Source, _BD, _User, _PW) + ";connect timeout=" + Cfg_TimeOut.General.ToString() + ";pooling=false";
        }

        public string ConexionDatos
        {
            get { return CadenaConexion(Helpers.Settings.DatosSource, Helpers.Settings.DatosBD, Helpers.Settings.DatosUser, Helpers.Settings.DatosPW); }
        }

        public string ConexionConfig
        {
            get { return CadenaConexion(Helpers.Settings.ConfigSource, Helpers.Settings.ConfigBD, Helpers.Settings.ConfigUser, Helpers.Settings.ConfigPW); }
        }

        public string ConexionImpre
        {
            get { return CadenaConexion(Helpers.Settings.ImpreSource, Helpers.Settings.ImpreBD, Helpers.Settings.ImpreUser, Helpers.Settings.ImprePW); }
        }

        public string ConexionDatosTest
        {
            get { return CadenaConexionTest(Helpers.Settings.DatosSource, Helpers.Settings.DatosBD, Helpers.Settings.DatosUser, Helpers.Settings.DatosPW); }
        }

        public string ConexionConfigTest
        {
            get { return CadenaConexionTest(Helpers.Settings.ConfigSource, Helpers.Settings.ConfigBD, Helpers.Settings.ConfigUser, Helpers.Settings.ConfigPW); }
        }

        public string ConexionImpreTest
        {
            get { return CadenaConexionTest(Helpers.Settings.ImpreSource, Helpers.Settings.ImpreBD, Helpers.Settings.ImpreUser, Helpers.Settings.ImprePW); }
        }

        #endregion

        #region Pulsaciones

        // Milliseconds of each half of a press: down to the small scale, then back to 1.
        private const uint TiempoPulsacion = 60;
        private const double EscalaPulsacion = 0.9;

        /// <summary>
        /// Short press effect on an image button: it shrinks a little and comes back.
        /// </summary>
        public static Task Pulsacion(ImageButton _Boton) => Escalar(_Boton, "ImageButton");

        /// <summary>
        /// Short press effect on an image used as a button.
        /// </summary>
        public static Task Pulsacion(Image _Imagen) => Escalar(_Imagen, "Image");

        /// <summary>
        /// Short press effect on the option buttons (a Frame holding a Label): the frame, and the
        /// label with it, shrinks a little and comes back, and the text dims while pressed.
        /// </summary>
        public static async Task Pulsacion(Frame _Marco, Label _Texto)
        {
            _Texto.Opacity = 0.6;
            await Escalar(_Marco, "Frame");
            _Texto.Opacity = 1;
        }

        /// <summary>
        /// Short press effect on a table of the floor plan (its number label).
        /// </summary>
        public static Task PulsacionMesa(Label _Mesa) => Escalar(_Mesa, "Mesa");

        private static async Task Escalar(VisualElement _Elemento, string _Tipo)
        {
            try
            {
                await _Elemento.ScaleTo(EscalaPulsacion, TiempoPulsacion);
                await _Elemento.ScaleTo(1, TiempoPulsacion);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Pulsacion " + _Tipo, ex);
            }
        }

        #endregion

        #region Formatos

        /// <summary>
        /// Rounds to Decimales places (money amounts use Const_General.DecimalesMoneda).
        /// </summary>
        public static double FormateaDOUBLE(double Numero, int Decimales)
        {
            try
            {
                return Math.Round(Numero, Decimales);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al FormateaDOUBLE ", ex);
                return Numero;
            }
        }

        /// <summary>
        /// Parses with the current culture, rounds to Decimales and formats as es-ES currency with
        /// no symbol. For example "1234.567" with 2 decimals becomes "1.234,57". An empty string
        /// gives an empty string; on failure the input is returned unchanged.
        /// </summary>
        public static string FormateaSTR(string Numero, int Decimales)
        {
            try
            {
                if (Numero != "")
                {
                    double temp = 0;
                    System.Globalization.NumberFormatInfo NumberFormatInfoDetallado = new System.Globalization.CultureInfo("es-ES", false).NumberFormat;
                    NumberFormatInfoDetallado.CurrencyDecimalDigits = Decimales;
                    NumberFormatInfoDetallado.CurrencySymbol = "";
                    temp = Math.Round(double.Parse(Numero), Decimales);
                    return temp.ToString("C", NumberFormatInfoDetallado);
                }
                else
                { return ""; }
            }
            catch (Exception ex) { new GestorErrores(FormError + "Error al FormateaSTR ", ex); return Numero; }
        }

        /// <summary>
        /// True when the value has a fractional part. For example, 2.5 gives true and 3.0 gives
        /// false.
        /// </summary>
        public static bool TieneDecimales(double vNumero)
        {
            return (vNumero != Math.Truncate(vNumero));
        }

        /// <summary>
        /// Cleans a text before it is bound as a string parameter, so no invalid characters reach
        /// the database: a null becomes "", and control characters (tabs, line breaks and the
        /// like) become spaces.
        /// iOpc: 0 leaves the case as it is, 1 upper case, 2 lower case.
        /// bEspacios: true keeps the spaces as they are; false trims them from both ends.
        /// </summary>
        public static string formatString(string strValor, int iOpc, bool bEspacios)
        {
            try
            {
                if (strValor == null) { return ""; }

                StringBuilder sbValor = new StringBuilder(strValor.Length);
                foreach (char c in strValor)
                {
                    sbValor.Append(char.IsControl(c) ? ' ' : c);
                }
                string strResultado = sbValor.ToString();

                switch (iOpc)
                {
                    case 1:
                        strResultado = strResultado.ToUpper();
                        break;
                    case 2:
                        strResultado = strResultado.ToLower();
                        break;
                }

                if (!bEspacios)
                {
                    strResultado = strResultado.Trim();
                }

                return strResultado;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al formatString ", ex);
                return strValor;
            }
        }

        #endregion
    }
}
