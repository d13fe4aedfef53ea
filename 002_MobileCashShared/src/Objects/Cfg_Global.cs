/*
 * Static settings shared across the process: version strings, a brand choice, a colour palette
 * with the sizes and colours of each screen area, a delivery table range, and numeric Reg_ codes
 * with _Valores texts that describe their fields. Fecha and FechaHora compute a business date that
 * moves back one day before a configured hour, read from Const_General on each access. Every field
 * is a public mutable static, so a change made anywhere lasts for the rest of the process.
 */
using System;
using System.Drawing;

namespace MobileCash.Shared.Objects
{
    // Configuracion Global que utilizaran todas las capas
    public class Cfg_Global
    {
        #region Constantes y Variables
        public static string Version_CM = "30.20.00";
        public static string Version_Service = "30.20.00-x32";

        /// <summary>
        /// Stored as the int value of the MarcaSoft enum below; ObneRix is 0.
        /// </summary>
        public static int MarcaSoftware = (int)MarcaSoft.ObneRix;

        /// <summary>
        /// Colours are built from red, green and blue parts. Fields such as Main_ColorFondo copy
        /// these values during type initialization, so reassigning ColorNaranja later does not
        /// change fields already set from it.
        /// </summary>
        public static Color ColorNaranja = Color.FromArgb(234,127,54);
        public static Color ColorGrisFuerte = Color.FromArgb(153,152,157);
        public static Color ColorGrisFlojo = Color.FromArgb(236,237,239);
        public static Color ColorBlanco = Color.White;

        // Generales
        public static int Size_Fuente_General = 12;
        
        // Formularios
        public static Color Main_ColorFondo = ColorGrisFlojo;
        public static int Main_Margen = 5;

        public static double Opciones_Alto = 80;
        public static Color Opciones_ColorFondo = ColorGrisFlojo;

        public static double Funciones_Alto = 80;
        public static Color Funciones_ColorFondo = Color.Gray;


        //Modificar Nota
        public static float ModificarNota_FuenteSize = 14f;

        //Nota
        public static float Nota_FuenteSize = 12f;
        public static int Nota_AltoFila = 30;
        public static Color Nota_ColorFondo = Color.White;
        public static Color Nota_ColorArti = Color.Black;
        public static Color Nota_ColorExtra = Color.Navy;

        public static Color Nota_ColorArtiOld = ColorNaranja;
        public static Color Nota_ColorExtraOld = ColorNaranja;

        //Grupos
        public static int GrupCa_AltoFila = 80;
        public static Color GrupCa_ColorFondo = ColorNaranja;
        public static Color GrupCa_ColorLetra = ColorBlanco;
        public static int GrupCa_RotarLetra = 0; //en grados

        public static int GrupCu_AltoFila = 40;
        public static Color GrupCu_ColorFondo = ColorGrisFlojo;
        public static Color GrupCu_ColorTecla = ColorGrisFuerte;
        public static Color GrupCu_ColorLetra = ColorBlanco;

        //Extras
        public static int ExtraCa_AltoFila = 80;
        public static Color ExtraCa_ColorFondo = ColorGrisFuerte;
        public static Color ExtraCa_ColorLetra = ColorBlanco;
        public static int ExtraCa_RotarLetra = 0; //en grados

        public static int ExtraCu_AltoFila = 40;
        public static Color ExtraCu_ColorFondo = ColorGrisFlojo;
        public static Color ExtraCu_ColorTecla = ColorNaranja;
        public static Color ExtraCu_ColorLetra = ColorBlanco;

        //Plano Mesas
        public static int PlanoMesas_LogoCC_Alto = 40;

        public static float PlanoMesas_Cab_FuenteSize = 14;
        public static int PlanoMesas_Cab_Alto = 40;

        //TPV
        public static float Tpv_Cab_FuenteSize = 14;
        public static int Tpv_Cab_Alto = 40;

        //Total a Pagar
        public static int Total_FCobro_FuenteSize = 14;
        public static int Total_FCobro_AltoFila = 30;

        //Mensajes Cocina
        public static float MensaCoc_FuenteSize = 20;

        //Constantes

        //Inicio y Final de Delivery Mesa
        public static int MesaIniDelivery = 9000;
        public static int MesaFinDelivery = 9999;
        //Configurar Articulo Largo en Comandera(25 caracteres instalación por defecto)
        //para configurar en la instalación su valor puede ser distinto
        public static int LonDescArticulo = 25;

        public static String Reg_Config = "0000011111111111111111";

        /// <summary>
        /// Entry codes run from 1 to 21; no constant here takes 4 or 5.
        /// </summary>
        public static int Reg_Factura = 1;
        public static int Reg_ImpreFac = 2;
        public static int Reg_ImprePro = 3;

        public static int Reg_CajaX = 6;
        public static int Reg_CajaZ = 7;

        public static int Reg_CambMesa = 8;
        public static int Reg_DiviMesa = 9;
        public static int Reg_ReimTick = 10;
        public static int Reg_Listados = 11;
        public static int Reg_ModiFPago = 12;
        public static int Reg_Desperdi = 13;

        public static int Reg_Apertura = 14;
        public static int Reg_Cierre = 15;
        public static int Reg_ListadoEMail = 16;
        public static int Reg_Procesos = 17;

        public static int Reg_StockOut = 18;
        public static int Reg_RecuperaFac = 19;

        //Movimientos
        public static int Reg_AbonoFac = 20;

        public static int Reg_MasArtiMenu = 21;
        
        //Valores
        public static String Reg_Factura_1_Valores = "V1=Total, V2=Factura, V3=Mesa, Normal";
        public static String Reg_Factura_2_Valores = "V1=Total, V2=Factura, V3=Mesa, Sin Imprimir ";
        public static String Reg_Factura_3_Valores = "V1=Total, V2=Factura, V3=Mesa, DivMesa Normal";
        public static String Reg_Factura_4_Valores = "V1=Total, V2=Factura, V3=Mesa, DivMesa SinImp";
        public static String Reg_Factura_5_Valores = "V1=Total, V2=Factura, V3=Mesa, Delivery ";
        public static String Reg_Factura_7_Valores = "V1=Total, V2=Factura, V3=Mesa, Speedy ";

        public static String Reg_ImpreFac_Valores = "V1=Total, V2=Factura, V3=Mesa ";
        public static String Reg_ImprePro_Valores = "V1=Total, V2=0, V3=Mesa ";

        public static String Reg_CajaX_Valores = "";
        public static String Reg_CajaZ_Valores = "";

        public static String Reg_CambMesa_Valores = "V1=Desde Mesa, V2=Hasta Mesa ";
        public static String Reg_DiviMesa_Valores = "V1=Mesa ";

        public static String Reg_ReimTick_Valores = "V1=Factura";
        public static String Reg_Listados_Valores = "";
        public static String Reg_ModiFP_Valores = "V1=Factura";

        public static String Reg_Desper_Valores = "V1=N.Desperdicio, V2=Cantidad, V3=PVP, V4=Mesa ";

        public static String Reg_Apertura_Valores = "Apertura del Sistema ";
        public static String Reg_Cierre_Valores = "Cierre del Sistema ";
        public static String Reg_StockOut_Valores = "Guardar Stock Out";
        public static String Reg_RecuperaFac_Valores = "V1=Factura, V2=Serie, V3=De Mesa, V4=A Mesa";


        public static String Reg_AbonoFac_Valores = "V1=Factura, V2=Serie, V3=Fac.Abono, V4=Serie";
        public static String Reg_Mas_ArticulosMenu = "V1=Mesa";

        #endregion


        /// <summary>
        /// Business date. With HoraCambioDia at 600, a read at 05:30 gives 530, which is below 600,
        /// so the result is yesterday's date; at 06:00, 600 is not below 600, so it is today. A
        /// value of 0 skips the check. Each read copies Const_General.HoraCambioDia into
        /// HoraCambioDia first.
        /// </summary>
        public static DateTime Fecha
        {
            get
            {
                HoraCambioDia = Const_General.HoraCambioDia;

                if (HoraCambioDia != 0)
                {
                    if ((DateTime.Now.Hour * 100 + DateTime.Now.Minute) < HoraCambioDia)
                    {
                        // AddDays is applied before Date so month and year rollovers work, e.g. 1
                        // March at 02:00 gives the last day of February.
                        return DateTime.Now.AddDays(-1).Date;
                    }
                }

                return DateTime.Now.Date;
            }
        }
        /// <summary>
        /// Same rule as Fecha but keeps the time of day: at 05:30 with 600, the result is yesterday
        /// at 05:30, exactly 24 hours earlier.
        /// </summary>
        public static DateTime FechaHora
        {
            get
            {
                HoraCambioDia = Const_General.HoraCambioDia;

                if (HoraCambioDia != 0)
                {
                    if ((DateTime.Now.Hour * 100 + DateTime.Now.Minute) < HoraCambioDia)
                    {
                        return DateTime.Now.AddDays(-1);
                    }
                }

                return DateTime.Now;
            }
        }
        /// <summary>
        /// Only Fecha and FechaHora set this, so it mirrors Const_General.HoraCambioDia as of the
        /// last date read and is 0 before either is read.
        /// </summary>
        public static int HoraCambioDia { get; private set; }


        //Enumerados
        public enum MarcaSoft
        {
            /// <summary>
            /// Values are fixed explicitly because MarcaSoftware stores the number, not the name.
            /// </summary>
            ObneRix = 0,
            IxdeTra = 1,
        }


    }
}
