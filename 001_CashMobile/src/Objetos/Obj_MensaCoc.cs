/*
 * Holds one message record: code, description, print setting and a priority range from
 * DesdePrioridad to HastaPrioridad, all zero or empty by default.
 */
namespace CashMobile.Objetos
{
    public class Obj_MensaCoc
    {
        public int Codigo { get; set; }
        public string Descripcion { get; set; }
        public int Impresion { get; set; }
        public int DesdePrioridad { get; set; }
        public int HastaPrioridad { get; set; }
        public Obj_MensaCoc()
        {
            Codigo = 0;
            Descripcion = "";
            Impresion = 0;
            DesdePrioridad = 0;
            HastaPrioridad = 0;
        }
    }
}
