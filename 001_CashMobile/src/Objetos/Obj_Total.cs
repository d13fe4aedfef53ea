/*
 * Carries the totals of one table account together with its promotion, service, operator, terminal
 * and print configuration. The constructor starts every number at zero, every string at empty and
 * PedirServicio at false. The meaning and relation of Importe, Total and Pendiente are not fixed
 * by this class; they are plain values set by callers.
 */
namespace CashMobile.Objetos
{
    public class Obj_Total
    {
        public int CodigoLocal { get; set; }
        public int Sala { get; set; }
        public int Mesa { get; set; }
        public int Cuenta { get; set; }
        public int CodPromocion { get; set; }
        public int DtoPromocion { get; set; }
        public string NomPromocion { get; set; }
        public double ImpPromocion { get; set; }
        public int CodServicio { get; set; }
        public string NomServicio { get; set; }
        public double Importe { get; set; }
        public double Total { get; set; }
        public double Pendiente { get; set; }
        public int NumOperador { get; set; }
        public string NombreOperador { get; set; }
        public int NumTerminal { get; set; }
        public int ConfigImpre { get; set; }
        public int NumPedido { get; set; }
        public bool PedirServicio { get; set; }

        /// <summary>
        /// NumPedido is the only property not assigned here; it still starts at 0 by default.
        /// </summary>
        public Obj_Total()
        {
            CodigoLocal = 0;
            Sala = 0;
            Mesa = 0;
            Cuenta = 0;
            CodPromocion = 0;
            DtoPromocion = 0;
            NomPromocion = "";
            ImpPromocion = 0;
            CodServicio = 0;
            NomServicio = "";
            Importe = 0;
            Total = 0;
            Pendiente = 0;
            NumOperador = 0;
            NombreOperador = "";
            NumTerminal = 0;
            ConfigImpre = 0;
            PedirServicio = false;
        }
    }
}
