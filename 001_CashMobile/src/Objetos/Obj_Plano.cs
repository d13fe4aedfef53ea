/*
 * Holds a Sala's description, integer colour code, Tarifa and CentroVenta; only Descripcion starts
 * non-default.
 */
namespace CashMobile.Objetos
{
    public  class Obj_Plano
    {
        public int Sala { get; set; }
        public string Descripcion { get; set; }
        public int Color { get; set; }
        public int Tarifa { get; set; }
        public int CentroVenta { get; set; }

        public Obj_Plano()
        {
            Descripcion = "";
        }

    }
}
