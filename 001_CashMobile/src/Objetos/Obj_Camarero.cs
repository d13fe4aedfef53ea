/*
 * Holds one camarero record: a numeric code, a name, a numeric access key and a set of yes/no
 * permission flags.
 */
namespace CashMobile.Objetos
{
    public class Obj_Camarero
    {
        public int Codigo { get; set; }
        public string Nombre { get; set; }
        public int ClaveAcceso { get; set; }
        public bool FicharTrabajar { get; set; }
        public bool Ticket { get; set; }
        public bool PreTicket { get; set; }
        public bool Tarifa { get; set; }
        public bool Precio { get; set; }
        public bool Invita { get; set; }
        public bool Prioridad { get; set; }
        public bool Menu { get; set; }
        public bool Anula { get; set; }
        public bool ModificarNota { get; set; }
        public bool Promocion { get; set; }
        public bool Descripcion { get; set; }
        public bool CambioMesa { get; set; }
        public bool MensajesCocina { get; set; }
        public bool DividirMesa { get; set; }
        public bool TotalSinDetalle { get; set; }
        /// <summary>
        /// Only the code, name and key are set here, and every bool flag starts false, so each
        /// permission has to be granted after construction.
        /// </summary>
        public Obj_Camarero()
        {
            Codigo = 0;
            Nombre = "";
            ClaveAcceso = 0;
        }
    }
}
