/*
 * Holds a service's code, description, image string and ArticuloID, with empty-string text
 * defaults.
 */
namespace CashMobile.Objetos
{
    public class Obj_Servicio
    {
        public int Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        public int ArticuloID { get; set; }

        public Obj_Servicio()
        {
            Descripcion = "";
            Imagen = "";
        }

    }
}
