/*
 * Supplies the app's shared look-and-feel values, delivery table range and register codes through
 * static properties, plus a per-instance business date and version string. Every construction
 * recomputes the date and resets every static property to the defaults written here, so a static
 * value changed at runtime is overwritten whenever another instance is created, as Obj_Nota_Ca
 * does for each note header. The date depends on Const_General.HoraCambioDia, which must be set
 * before an instance is built. The base palette is assigned before the properties that copy from
 * it.
 */
using System;
using Xamarin.Forms;
using CashMobile.Constantes;

namespace CashMobile.Config
{
    public class Cfg_Global
    {
        /// <summary>
        /// Business date fixed once in the constructor; an instance kept past the day-change hour
        /// keeps the earlier date.
        /// </summary>
        public DateTime Fecha { get; }
        public string  Version { get; }

        /// <summary>
        /// Base palette; later properties copy these values during construction, and since Color is
        /// a struct, changing ColorNaranja afterwards leaves Nota_ColorArtiOld, GrupCa_ColorFondo
        /// and the others with the old colour.
        /// </summary>
        public static Color ColorNaranja { get; set; }
        public static Color ColorGrisFuerte { get; set; }
        public static Color ColorGrisFlojo { get; set; }
        public static Color ColorBlanco { get; set; }

        public static Color Main_ColorFondo { get; set; }    //Fondo de la páginas principal
        public static int Main_Margen { get; set; }    //Margen de la página principal

        public static double Opciones_Alto { get; set; }     //Altura de las páginas de la opciones.
        public static Color Opciones_ColorFondo { get; set; }    //Backgound de las páginas de las opciones.

        public static double Funciones_Alto { get; set; }    //Altura de las páginas de las funciones.
        public static Color Funciones_ColorFondo { get; set; }   //Backgound de las páginas de las funciones.

        public static float ModificarNota_FuenteSize { get; set; }

        public static float Nota_FuenteSize { get; set; }    //Letra de las filas de la nota.
        public static int Nota_AltoFila { get; set; }         //Altura de las filas de la nota.
        public static Color Nota_ColorFondo { get; set; }    //Backgound de las filas de la nota.
        public static Color Nota_ColorArti { get; set; }    //Color de las letras de los artículos que vienen en pantalla completa.
        public static Color Nota_ColorExtra { get; set; }   //Color de las letras de los extras que vienen en pantalla completa.
        public static Color Nota_ColorArtiOld { get; set; } //Color de las letras de los artículos que ya estan en el servidor.
        public static Color Nota_ColorExtraOld { get; set; } //Color de las letras de los extras que ya estan en el servidor.

        public static int GrupCa_AltoFila { get; set; }        //Altura de las botones de cabecera de grupos.
        public static Color GrupCa_ColorFondo { get; set; }   //Backgound de las filas de la cabecera de grupos.
        public static Color GrupCa_ColorLetra { get; set; }
        public static int GrupCa_RotarLetra { get; set; }    //Si ponemos la letra en vertical: Vertical=1.

        public static int GrupCu_AltoFila { get; set; }
        public static Color GrupCu_ColorFondo { get; set; }
        public static Color GrupCu_ColorTecla { get; set; }
        public static Color GrupCu_ColorLetra { get; set; }

        public static int ExtraCa_AltoFila { get; set; }
        public static Color ExtraCa_ColorFondo { get; set; }
        public static Color ExtraCa_ColorLetra { get; set; }
        public static int ExtraCa_RotarLetra { get; set; }    //Si ponemos la letra en vertical: Vertical=1.

        public static int ExtraCu_AltoFila { get; set; }
        public static Color ExtraCu_ColorFondo { get; set; }
        public static Color ExtraCu_ColorTecla { get; set; }
        public static Color ExtraCu_ColorLetra { get; set; }

        public static int PlanoMesas_LogoCC_Alto { get; set; } //Altura del logo
        public static float PlanoMesas_Cab_FuenteSize { get; set; } //Letra de las páginas Principales.
        public static int PlanoMesas_Cab_Alto { get; set; }   //Tamaño de la Cabecera del PlanoMesas.

        public static float Tpv_Cab_FuenteSize { get; set; }  //Tamaño de la letra de la Cabecera del Tpv.
        public static int Tpv_Cab_Alto { get; set; }          //Tamaño de la Cabecera del Tpv.

        public static int Total_FCobro_FuenteSize { get; set; }
        public static int Total_FCobro_AltoFila { get; set; }
        
        public static float MensaCoc_FuenteSize { get; set; }

        /// <summary>
        /// Bounds of the table-number range for delivery, reset to 9000 and 9999 on each
        /// construction.
        /// </summary>
        public static int MesaIniDelivery { get; set; }
        public static int MesaFinDelivery { get; set; }

        public static int LonDescArticulo { get; set; } //Longitud máxima para la descripción del artículo en el Tiket.


        /// <summary>
        /// A 22-character string of 0s and 1s, restored on each construction.
        /// </summary>
        public static string Reg_Config { get; set; }
        /// <summary>
        /// Integer register codes assigned in the constructor: 1, 2 and 3, then 6 through 21; no
        /// property here gets 4 or 5.
        /// </summary>
        public static int Reg_Factura { get; set; }
        public static int Reg_ImpreFac { get; set; }
        public static int Reg_ImprePro { get; set; }
        public static int Reg_CajaX { get; set; }
        public static int Reg_CajaZ { get; set; }
        public static int Reg_CambMesa { get; set; }
        public static int Reg_DiviMesa { get; set; }
        public static int Reg_ReimTick { get; set; }
        public static int Reg_Listados { get; set; }
        public static int Reg_ModiFPago { get; set; }
        public static int Reg_Desperdi { get; set; }
        public static int Reg_Apertura { get; set; }
        public static int Reg_Cierre { get; set; }
        public static int Reg_ListadoEMail { get; set; }
        public static int Reg_Procesos { get; set; }
        public static int Reg_StockOut { get; set; }
        public static int Reg_RecuperaFac { get; set; }
        public static int Reg_AbonoFac { get; set; }
        public static int Reg_MasArtiMenu { get; set; }

        /// <summary>
        /// Text labels that say what the V1 to V4 value slots hold for each register kind, for
        /// example V1 is the source table and V2 the destination for a table change.
        /// </summary>
        public static string Reg_Factura_1_Valores { get; set; }
        public static string Reg_Factura_2_Valores { get; set; }
        public static string Reg_Factura_3_Valores { get; set; }
        public static string Reg_Factura_4_Valores { get; set; }
        public static string Reg_Factura_5_Valores { get; set; }
        public static string Reg_Factura_7_Valores { get; set; }
        public static string Reg_ImpreFac_Valores { get; set; }
        public static string Reg_ImprePro_Valores { get; set; }
        public static string Reg_CajaX_Valores { get; set; }
        public static string Reg_CajaZ_Valores { get; set; }
        public static string Reg_CambMesa_Valores { get; set; }
        public static string Reg_DiviMesa_Valores { get; set; }
        public static string Reg_ReimTick_Valores { get; set; }
        public static string Reg_Listados_Valores { get; set; }
        public static string Reg_ModiFP_Valores { get; set; }
        public static string Reg_Desper_Valores { get; set; }
        public static string Reg_Apertura_Valores { get; set; }
        public static string Reg_Cierre_Valores { get; set; }
        public static string Reg_StockOut_Valores { get; set; }
        public static string Reg_RecuperaFac_Valores { get; set; }
        public static string Reg_AbonoFac_Valores { get; set; }
        public static string Reg_Mas_ArticulosMenu { get; set; }



        /// <summary>
        /// Order matters here: the palette is assigned before any property that copies a palette
        /// colour.
        /// </summary>
        public Cfg_Global()
        {

            Version = "15.00.20 230620";

            // Zero disables the day shift, so Fecha is simply today's date.
            int HoraCambioDia = Const_General.HoraCambioDia;
            if (HoraCambioDia != 0)
            {
                // Compares the current time as hours*100+minutes with HoraCambioDia in the same
                // form: with HoraCambioDia 600, at 03:45 the value 345 is below 600 and Fecha
                // becomes yesterday, while at 07:10 the value 710 is not below 600 and Fecha is
                // today.
                if ((DateTime.Now.Hour * 100) + DateTime.Now.Minute < HoraCambioDia)
                    Fecha = DateTime.Now.AddDays(-1).Date;
                else
                    Fecha = DateTime.Now.Date;
            }
            else
                Fecha = DateTime.Now.Date;

            // Assigned first because the note, group and extra colours below copy these values
            // when their own lines run.
            ColorGrisFuerte = Color.FromRgb(153, 152, 157);
            ColorGrisFlojo = Color.FromRgb(236, 237, 239);
            ColorNaranja = Color.FromRgb(234, 127, 54);
            ColorBlanco = Color.White;

            Main_ColorFondo = ColorGrisFlojo;
            Main_Margen = 5;

            Opciones_Alto = 80;
            Opciones_ColorFondo = ColorGrisFlojo;

            Funciones_Alto = 80;
            Funciones_ColorFondo = Color.Gray;

            //**************************************************************************************

            ModificarNota_FuenteSize = 14;

            //**************************************************************************************

            Nota_FuenteSize = 12;
            Nota_AltoFila = 30;
            Nota_ColorFondo = Color.White;
            Nota_ColorArti = Color.Black;
            Nota_ColorExtra = Color.Navy;
            // Both lines take orange from ColorNaranja, which was just assigned above in this same
            // constructor.
            Nota_ColorArtiOld = Config.Cfg_Global.ColorNaranja;
            Nota_ColorExtraOld = Config.Cfg_Global.ColorNaranja;

            GrupCa_AltoFila = 80;
            GrupCa_ColorFondo= Config.Cfg_Global.ColorNaranja;
            GrupCa_ColorLetra = Config.Cfg_Global.ColorBlanco;
            GrupCa_RotarLetra = 0;

             GrupCu_AltoFila = 40;
            GrupCu_ColorFondo = Config.Cfg_Global.ColorGrisFlojo;
            GrupCu_ColorTecla = Config.Cfg_Global.ColorGrisFuerte;
            GrupCu_ColorLetra = Config.Cfg_Global.ColorBlanco;

             ExtraCa_AltoFila = 80;
            ExtraCa_ColorFondo = Config.Cfg_Global.ColorGrisFuerte;
            ExtraCa_ColorLetra = Config.Cfg_Global.ColorBlanco;
            ExtraCa_RotarLetra = 0;

             ExtraCu_AltoFila = 40;
            ExtraCu_ColorFondo = Config.Cfg_Global.ColorGrisFlojo;
            ExtraCu_ColorTecla = Config.Cfg_Global.ColorNaranja;
            ExtraCu_ColorLetra = Config.Cfg_Global.ColorBlanco;


            //**************************************************************************************

            LonDescArticulo = 25;

            //**************************************************************************************

            PlanoMesas_LogoCC_Alto = 40;
            PlanoMesas_Cab_FuenteSize = 14;
            PlanoMesas_Cab_Alto = 40;

            //**************************************************************************************

            Tpv_Cab_FuenteSize = 14;
            Tpv_Cab_Alto = 40;

            //**************************************************************************************

            MensaCoc_FuenteSize = 20;


            //**************************************************************************************

            Total_FCobro_FuenteSize = 14;
            Total_FCobro_AltoFila = 30;


            //**************************************************************************************

            MesaIniDelivery = 9000;
            MesaFinDelivery = 9999;

            //**************************************************************************************

            Reg_Config = "0000011111111111111111";
            Reg_Factura = 1;
            Reg_ImpreFac = 2;
            Reg_ImprePro = 3;
            Reg_CajaX = 6;
            Reg_CajaZ = 7;
            Reg_CambMesa = 8;
            Reg_DiviMesa = 9;
            Reg_ReimTick = 10;
            Reg_Listados = 11;
            Reg_ModiFPago = 12;
            Reg_Desperdi = 13;
            Reg_Apertura = 14;
            Reg_Cierre = 15;
            Reg_ListadoEMail = 16;
            Reg_Procesos = 17;
            Reg_StockOut = 18;
            Reg_RecuperaFac = 19;
            Reg_AbonoFac = 20;
            Reg_MasArtiMenu = 21;

            Reg_Factura_1_Valores = "V1=Total, V2=Factura, V3=Mesa, Normal";
            Reg_Factura_2_Valores = "V1=Total, V2=Factura, V3=Mesa, Sin Imprimir ";
            Reg_Factura_3_Valores = "V1=Total, V2=Factura, V3=Mesa, DivMesa Normal";
            Reg_Factura_4_Valores = "V1=Total, V2=Factura, V3=Mesa, DivMesa SinImp";
            Reg_Factura_5_Valores = "V1=Total, V2=Factura, V3=Mesa, Delivery ";
            Reg_Factura_7_Valores = "V1=Total, V2=Factura, V3=Mesa, Speedy ";
            Reg_ImpreFac_Valores= "V1=Total, V2=Factura, V3=Mesa ";
            Reg_ImprePro_Valores = "V1=Total, V2=0, V3=Mesa ";
            // An empty string means no value slots are described for that register kind; the same
            // holds for Reg_CajaZ_Valores and Reg_Listados_Valores.
            Reg_CajaX_Valores= "";
            Reg_CajaZ_Valores = "";
            Reg_CambMesa_Valores = "V1=Desde Mesa, V2=Hasta Mesa ";
            Reg_DiviMesa_Valores = "V1=Mesa ";
            Reg_ReimTick_Valores = "V1=Factura";
            Reg_Listados_Valores = "";
            Reg_ModiFP_Valores = "V1=Factura";
            Reg_Desper_Valores = "V1=N.Desperdicio, V2=Cantidad, V3=PVP, V4=Mesa ";
            Reg_Apertura_Valores = "Apertura del Sistema ";
            Reg_Cierre_Valores = "Cierre del Sistema ";
            Reg_StockOut_Valores= "Guardar Stock Out";
            Reg_RecuperaFac_Valores = "V1=Factura, V2=Serie, V3=De Mesa, V4=A Mesa";
            Reg_AbonoFac_Valores = "V1=Factura, V2=Serie, V3=Fac.Abono, V4=Serie";
            Reg_Mas_ArticulosMenu = "V1=Mesa";

        }


    }
}
