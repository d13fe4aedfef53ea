/*
 * Describes one payment method: code, description, image and flags marking it as cash, card,
 * ticket or account.
 */
namespace CashMobile.Objetos
{
    public class Obj_Formas_Cobro
    {
        public int Codigo { get; set; }
        public string Descripcion { get; set; }
        public string Imagen { get; set; }
        public bool Efectivo { get; set; }
        public bool Tarjeta { get; set; }
        public bool Ticket { get; set; }
        public bool Cuenta { get; set; }
    }
}
