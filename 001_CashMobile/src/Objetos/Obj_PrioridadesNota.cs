/*
 * Holds eleven double counters for a note: CabMenu, and article and maximum figures as totals and
 * per level P1 to P4. Every counter starts at zero.
 */
namespace CashMobile.Objetos
{
    public class Obj_PrioridadesNota
    {
        public double CabMenu { get; set; }
        public double ArtiTotal { get; set; }
        public double ArtiP1 { get; set; }
        public double ArtiP2 { get; set; }
        public double ArtiP3 { get; set; }
        public double ArtiP4 { get; set; }
        public double MaxTotal { get; set; }
        public double MaxP1 { get; set; }
        public double MaxP2 { get; set; }
        public double MaxP3 { get; set; }
        public double MaxP4 { get; set; }


        public Obj_PrioridadesNota()
        {
            CabMenu = 0;
            ArtiTotal = 0;
            ArtiP1 = 0;
            ArtiP2 = 0;
            ArtiP3 = 0;
            ArtiP4 = 0;
            MaxTotal = 0;
            MaxP1 = 0;
            MaxP2 = 0;
            MaxP3 = 0;
            MaxP4 = 0;
        }


    }
}
