/*
 * Represents one line of a table's note: article, quantity, net and gross price and amount, cost,
 * priority, line type, VAT, time, tariff, four printer slots and more. Read-only properties format
 * these for lists and a zoom view. Tipo E lines get blank quantity, priority and time and hide
 * zero prices, and a non-empty TmpZoomSeparador turns a line into a separator row in the zoom
 * view. The file also defines Obj_NotaTotal, which holds timestamps and the last message for a
 * whole note.
 */
using CashMobile.Clases;
using CashMobile.Constantes;
using CashMobile.Config;
using System;
using Xamarin.Forms;

namespace CashMobile.Objetos
{
    public class Obj_Nota
    {
        public int Sala { get; set; }
        public int Mesa { get; set; }
        public int Cuenta { get; set; }
        public int Posi { get; set; }
        public int ArticuloID { get; set; }
        public string Descripcion { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
        public double Importe { get; set; }
        /// <summary>
        /// Campo que se utiliza como base para todo, ya que si es Sin Iva a la hora de mostrar por pantalla, el precio se calcula sin iva
        /// si en el campo Precio esta 1.21 se quedaria en 1.00 que no es correcto
        /// asi se guarda la cantidad bruta que no se modifica.
        /// </summary>
        public double PrecioBruto { get; set; }
        public double ImporteBruto { get; set; }
        public double Coste { get; set; }
        public double PrecioIni { get; set; }
        /// <summary>
        /// Igual que PrecioBruto solo que para PrecioInicial
        /// </summary>
        public double PrecioIniBruto { get; set; }
        public int Prioridad { get; set; }
        public string Tipo { get; set; }
        public int TipoIva { get; set; }
        public bool IvaIncluido { get; set; }
        public DateTime Hora { get; set; }
        public int Tarifa { get; set; }
        public int Impresora { get; set; }
        public int Impresora2 { get; set; }
        public int Impresora3 { get; set; }
        public int Impresora4 { get; set; }
        public int Menu { get; set; }
        public int Operador { get; set; }
        public int Familia { get; set; }
        public string TmpZoomSeparador { get; set; }
        public int Personas { get; set; }
        public int CodPromocion { get; set; }
        public string TipoIni { get; set; }
        /// <summary>
        /// Para saber que posición hay que poner el articulo para que no de error porque me lo quiero cargar con DBUpdate 
        /// y si me lo cargo queria crear otra nota y el indice del componente que lo gestionaba no era el mismo que la posi de la nota
        /// </summary>
        public int PosicionJuntar { get; set; }

        #region Gets he sets
        /// <summary>
        /// Tipo E gets three spaces rather than an empty string. Other lines use the default
        /// ToString of Cantidad, so 2.5 shows with the current culture's decimal separator and no
        /// fixed number of decimals.
        /// </summary>
        public string CantidadFmt
        {
            get
            {
                if (Tipo == "E") { return "   "; }
                else { return string.Format("{0}", Cantidad); }
            }
        }
        /// <summary>
        /// Formats PrecioBruto, not Precio, through FormateaSTR. The ToString here and the
        /// double.Parse there both use the current culture, so the text parses back. Tipo E with a
        /// zero gross price shows nothing, and ImporteFmt does the same with ImporteBruto.
        /// </summary>
        public string PrecioFmt
        {
            get
            {
                if ((Tipo == "E") && (PrecioBruto == 0)) { return ""; }
                else { return FormateaSTR(PrecioBruto.ToString(), Const_General.DecimalesMoneda); }
            }
        }
        public string ImporteFmt
        {
            get
            {
                if ((Tipo == "E") && (ImporteBruto == 0)) { return ""; }
                else { return FormateaSTR(ImporteBruto.ToString(), Const_General.DecimalesMoneda); }
            }
        }
        /// <summary>
        /// For example, Prioridad 3 gives "p3".
        /// </summary>
        public string PrioridadFmt
        {
            get
            {
                if (Tipo == "E") { return ""; }
                else { return string.Format("p{0:N0}", Prioridad); }
            }
        }
        /// <summary>
        /// G gives In, C gives Me and M gives me; any other Tipo, including the default N and E,
        /// gives an empty string.
        /// </summary>
        public string TipoFmt
        {
            get
            {
                string Tmp = "";
                switch (Tipo)
                {
                    case "G":
                        Tmp = "In";
                        break;
                    case "C":
                        Tmp = "Me";
                        break;
                    case "M":
                        Tmp = "me";
                        break;
                }

                return Tmp;
            }
        }
        /// <summary>
        /// Colour and font size are read from Cfg_Global on every access, so changing those
        /// settings affects every line the next time it is drawn.
        /// </summary>
        public Color ColorLetraFmt
        {
            get { if (Tipo == "E") { return Cfg_Global.Nota_ColorExtra; } else { return Cfg_Global.Nota_ColorArti; } }
        }
        public float FuenteSize { get { return Cfg_Global.Nota_FuenteSize; } }
        /// <summary>
        /// Uses the current culture's short time pattern.
        /// </summary>
        public string HoraFmt
        {
            get { if (Tipo == "E") { return ""; } else { return Hora.ToShortTimeString(); } }
        }
        /// <summary>
        /// Without a separator, Descripcion is right-padded to 25 characters, so "Cafe" gets 21
        /// trailing spaces, and longer text is not cut. With a separator, its text replaces the
        /// description and the quantity, amount and time columns below return empty.
        /// </summary>
        public string ZoomDescripcionFmt
        {
            get
            {
                if (string.IsNullOrEmpty(TmpZoomSeparador)) { return Descripcion.PadRight(25); }
                else { return TmpZoomSeparador; }
            }
        }
        public string ZoomCantidadFmt
        {
            get
            {
                if (string.IsNullOrEmpty(TmpZoomSeparador)) { return CantidadFmt; }
                else { return ""; }
            }
        }
        public string ZoomImporteFmt
        {
            get
            {
                if (string.IsNullOrEmpty(TmpZoomSeparador)) { return ImporteFmt; }
                else { return ""; }
            }
        }
        public string ZoomHoraFmt
        {
            get
            {
                if (string.IsNullOrEmpty(TmpZoomSeparador)) { return HoraFmt; }
                else { return ""; }
            }
        }
        #endregion

        private string FormError = "(Obj_Nota) ";

        #region ***************************************************************FUNCIONES GENERALES********************************************************
        /// <summary>
        /// Defaults: Prioridad 1, Tipo N, IvaIncluido true and Hora the creation time; Personas and
        /// CodPromocion are not listed and stay 0.
        /// </summary>
        public Obj_Nota()
        {
            Sala = 0;
            Mesa = 0;
            Cuenta = 0;
            Posi = 0;
            ArticuloID = 0;
            Descripcion = "";
            Cantidad = 0;
            Precio = 0;
            Importe = 0;
            PrecioBruto = 0;
            ImporteBruto = 0;
            Coste = 0;
            PrecioIni = 0;
            PrecioIniBruto = 0;
            Prioridad = 1;
            Tipo = "N";
            TipoIva = 0;
            IvaIncluido = true;
            Hora = DateTime.Now;
            Tarifa = 0;
            Impresora = 0;
            Impresora2 = 0;
            Menu = 0;
            Operador = 0;
            Impresora3 = 0;
            Impresora4 = 0;
            Familia = 0;
            TmpZoomSeparador = "";
            TipoIni = "";
            PosicionJuntar = 0;
        }

        /// <summary>
        /// Builds a new Obj_Nota from the argument and ignores the instance it is called on. Every
        /// field is a number, bool, date or string, so the copy shares no mutable state. TipoIni
        /// and PosicionJuntar are not copied and keep the constructor values.
        /// </summary>
        public Obj_Nota CopiarObjetoNota(Obj_Nota _Obj_Nota)
        {
            Obj_Nota DatosTmp = new Obj_Nota();
            try
            {
                DatosTmp.Sala = _Obj_Nota.Sala;
                DatosTmp.Mesa = _Obj_Nota.Mesa;
                DatosTmp.Cuenta = _Obj_Nota.Cuenta;
                DatosTmp.Posi = _Obj_Nota.Posi;
                DatosTmp.ArticuloID = _Obj_Nota.ArticuloID;
                DatosTmp.Descripcion = _Obj_Nota.Descripcion;
                DatosTmp.Cantidad = _Obj_Nota.Cantidad;
                DatosTmp.Precio = _Obj_Nota.Precio;
                DatosTmp.Importe = _Obj_Nota.Importe;
                DatosTmp.PrecioBruto = _Obj_Nota.PrecioBruto;
                DatosTmp.ImporteBruto = _Obj_Nota.ImporteBruto;
                DatosTmp.Coste = _Obj_Nota.Coste;
                DatosTmp.PrecioIni = _Obj_Nota.PrecioIni;
                DatosTmp.PrecioIniBruto = _Obj_Nota.PrecioIniBruto;
                DatosTmp.Prioridad = _Obj_Nota.Prioridad;
                DatosTmp.Tipo = _Obj_Nota.Tipo;
                DatosTmp.TipoIva = _Obj_Nota.TipoIva;
                DatosTmp.IvaIncluido = _Obj_Nota.IvaIncluido;
                // Overwrites the DateTime.Now set by the constructor with the source line's time.
                DatosTmp.Hora = _Obj_Nota.Hora;
                DatosTmp.Tarifa = _Obj_Nota.Tarifa;
                DatosTmp.Impresora = _Obj_Nota.Impresora;
                DatosTmp.Impresora2 = _Obj_Nota.Impresora2;
                DatosTmp.Impresora3 = _Obj_Nota.Impresora3;
                DatosTmp.Impresora4 = _Obj_Nota.Impresora4;
                DatosTmp.Menu = _Obj_Nota.Menu;
                DatosTmp.Operador = _Obj_Nota.Operador;
                DatosTmp.Familia = _Obj_Nota.Familia;
                DatosTmp.TmpZoomSeparador = _Obj_Nota.TmpZoomSeparador;
                DatosTmp.Personas = _Obj_Nota.Personas;
                DatosTmp.CodPromocion = _Obj_Nota.CodPromocion;
            }
            catch (Exception ex)
            { new GestorErrores(FormError + "Error al copiar Obj_nota", ex); }
            // If copying throws, for example on a null argument, the error is logged and the
            // partly filled copy is still returned.
            return DatosTmp;
        }

        /// <summary>
        /// Returns an empty string for empty input; otherwise it parses, rounds and prints the
        /// number as es-ES currency with no symbol.
        /// </summary>
        private string FormateaSTR(string Numero, int Decimales)
        {
            // On a parse or format failure the error goes to GestorErrores and the input string is
            // returned unformatted.
            try
            {
                if (Numero != "")
                {
                    double temp = 0;
                    // A new CultureInfo is built on each call, so changing its NumberFormat below
                    // touches no shared culture.
                    System.Globalization.NumberFormatInfo NumberFormatInfoDetallado = new System.Globalization.CultureInfo("es-ES", false).NumberFormat;
                    NumberFormatInfoDetallado.CurrencyDecimalDigits = Decimales;
                    NumberFormatInfoDetallado.CurrencySymbol = "";
                    // Math.Round rounds half to even by default. With 2 decimals, 3.456 becomes
                    // 3.46 and prints with a comma, as 3,46, laid out by the es-ES currency
                    // pattern with an empty symbol.
                    temp = Math.Round(double.Parse(Numero), Decimales);
                    return temp.ToString("C", NumberFormatInfoDetallado);
                }
                else
                { return ""; }
            }
            catch (Exception ex) { new GestorErrores(FormError + "Error al FormateaSTR ", ex); return Numero; }
        }
        #endregion
    }
    /// <summary>
    /// Holds timing and message data for a whole note: opening time, last order and last message
    /// times, message code, opening employee and last message text.
    /// </summary>
    public class Obj_NotaTotal
    {
        public DateTime HoraApertura { get; set; }
        public DateTime HoraUltimoPedido { get; set; }
        public DateTime HoraUltimoMensaje { get; set; }
        public int CodigoMensajeCocina { get; set; }
        public string EmpladoApertura { get; set; }
        public string UltimoMensaje { get; set; }
        /// <summary>
        /// All three times start at construction time and both strings start empty, so none of them
        /// is null.
        /// </summary>
        public Obj_NotaTotal()
        {
            HoraApertura = DateTime.Now;
            HoraUltimoMensaje = DateTime.Now;
            HoraUltimoPedido = DateTime.Now;
            CodigoMensajeCocina = 0;
            EmpladoApertura = "";
            UltimoMensaje = "";

        }
    }

}
