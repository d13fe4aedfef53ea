/*
 * Client-side copy of an Obj_FormaCobro_Svr: a code, description, image and four boolean flags,
 * created either empty or field by field from the server object.
 */
namespace CashMobile.Objetos
{
    public class Obj_FormaCobro
    {
        public int Codigo { get; set; }

        public string Descripcion { get; set; }

        public string Imagen { get; set; }

        public bool Efectivo { get; set; }

        public bool Tarjeta { get; set; }

        public bool Ticket { get; set; }

        public bool Cuenta { get; set; }

        public Obj_FormaCobro()
        {
            // Only Descripcion gets a non-null default; Imagen stays null.
            this.Descripcion = "";
        }

        /// <summary>
        /// Copies each field one to one without checks; a null argument throws
        /// NullReferenceException.
        /// </summary>
        public Obj_FormaCobro(MobileCash.Shared.Objects.Obj_FormaCobro_Svr obj_FormaCobro_Svr)
        {
            this.Codigo = obj_FormaCobro_Svr.Codigo;
            this.Descripcion = obj_FormaCobro_Svr.Descripcion;
            this.Imagen = obj_FormaCobro_Svr.Imagen;
            this.Efectivo = obj_FormaCobro_Svr.Efectivo;
            this.Tarjeta = obj_FormaCobro_Svr.Tarjeta;
            this.Ticket = obj_FormaCobro_Svr.Ticket;
            this.Cuenta = obj_FormaCobro_Svr.Cuenta;
        }

    }
}
