using CashMobile.Constantes;

namespace CashMobile.Constantes
{
    /// <summary>
    /// Process-wide static state shared between pages. The values last only while the app runs and
    /// are never saved.
    /// </summary>
    public class Const_General
    {
        public static bool CM_OnResume { get; set; }    //Indicamos si ha entrado en el Resume();
        public static bool MensaCoc_Salir { get; set; } //El Const_MensaCoc, lo guardamos para luego tener acceso desde el Page.
        public static bool ModificarNota_Salir { get; set; } //El Const_ModificarNota, lo guardamos para luego tener acceso desde el Page.
        public static bool Total_Salir { get; set; } //El Const_Total, lo guardamos para luego tener acceso desde el Page.
        public static bool Camarero_Salir { get; set; } //El Const_Camarero, lo guardamos para luego tener acceso desde el Page.
        public static int Tpv_UltimoGrupo { get; set; } //Ultimo Grupo seleccionado para guardarlo.

        /// <summary>
        /// Used so the screen refreshes when a barcode comes in without going through a menu.
        /// </summary>
        public static bool VerCodBarras { get; set; } //Mira si sale algún código de barras, para que refresque sin in menú.

        public static int NumTerminal { get; set; }
        /// <summary>
        /// Zero until loaded, and amounts formatted before then show no decimals.
        /// </summary>
        public static int DecimalesMoneda { get; set; }     //Lo leemos del objeto CfGlobal
        public static int DecimalesCantidad { get; set; }   //Lo leemos del objeto CfGlobal

        public static int CodigoCliente { get; set; }
        public static int CodigoLocal { get; set; }
        /// <summary>
        /// Business-day cut-off as hours times 100 plus minutes, for example 600 for 06:00. 0 means
        /// the day changes at midnight.
        /// </summary>
        public static int HoraCambioDia { get; set; }
        public static string TestWifi_IPServer { get; set; }
        public static int TestWifi_MinimoSenyal { get; set; }

        public Const_General(){ }

    }
}
