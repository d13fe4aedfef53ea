/*
 * Holds an article's stock-out entry: ArticuloID, description, quantity and state, all starting at
 * zero or empty.
 */
namespace CashMobile.Objetos
{
    public class Obj_StockOut
    {
        public int ArticuloID { get; set; }
        public string Descripcion { get; set; }
        public double Cantidad { get; set; }
        public int Estado { get; set; }

        public Obj_StockOut()
        { 
            ArticuloID = 0;
            Descripcion = "";
            Cantidad = 0;
            Estado = 0;
        }

    }
}
