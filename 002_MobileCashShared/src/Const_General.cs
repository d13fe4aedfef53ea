/*
 * Process-wide static state that any code can read or write: exit flags, the last group, terminal
 * number, decimal counts, shop code and day-change hour. Cfg_Global.Fecha and FechaHora read
 * HoraCambioDia on every call, so changing it moves the business date at once.
 */
namespace MobileCash.Shared
{
    public static class Const_General
    {
        public const string SERVICE_ID_HEADER = "Cash Mobile with OCS v1";

        public static bool CM_OnResume { get; set; }
        public static bool Total_Salir { get; set; }
        public static bool Camarero_Salir { get; set; }
        public static bool ConfigBP_Salir { get; set; }

        public static int Tpv_UltimoGrupo { get; set; }
        public static bool VerCodBarras { get; set; }

        public static int NumTerminal { get; set; }
        public static int DecimalesMoneda { get; set; }
        public static int DecimalesCantidad { get; set; }
        public static int CodigoLocal { get; set; }
        public static int HoraCambioDia { get; set; }
    }
}
