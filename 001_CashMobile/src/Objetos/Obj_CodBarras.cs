/*
 * Links a barcode string to an article ID and an Obj_GrupCu entry that the constructor leaves
 * null.
 */
namespace CashMobile.Objetos
{
    public class Obj_CodBarras
    {
        public string CodigoBarras { get; set; }
        public int ArticuloID { get; set; }
        public Obj_GrupCu GrupCu { get; set; }
        public Obj_CodBarras()
        {
            CodigoBarras = ""; ArticuloID = 0; }
    }
}
