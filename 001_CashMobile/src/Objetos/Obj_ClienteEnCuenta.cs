/*
 * Plain pair of a numeric code and a name, with no defaults.
 */
namespace CashMobile.Objetos
{
    public class Obj_ClienteEnCuenta
    {
        public int Codigo { get; set; }
        public string Nombre { get; set; }
    }
}
