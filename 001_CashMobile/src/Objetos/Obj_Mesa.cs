/*
 * Holds one table's settings: Sala and Mesa numbers, description, Personas, behaviour flags, VAT
 * inclusion, tariff, type, automatic article and a Bloqueada code.
 */
namespace CashMobile.Objetos
{
    public class Obj_Mesa
    {
        public int Sala { get; set; }
        public int Mesa { get; set; }
        public string Descripcion { get; set; }
        public int Personas { get; set; }
        public bool PedirPersonas { get; set; }
        public bool NoSalirTPV { get; set; }
        public bool MostrarFormaPago { get; set; }
        public bool IVAIncluido { get; set; }
        public int Tarifa { get; set; }
        public int TipoMesa { get; set; }
        public int AutoArticulo { get; set; }
        public int ArticuloID { get; set; }
        public bool MostrarTotal { get; set; }
        public string TarifasNuit { get; set; }
        public int Bloqueada { get; set; }
        /// <summary>
        /// Se carga para las cuentas, por defecto siempre estara a false
        /// </summary>
        public bool Cargada { get; set; }
        /// <summary>
        /// Only Cargada is set, to false; the other numbers start at 0, the flags false and the
        /// strings null until they are assigned.
        /// </summary>
        public Obj_Mesa()
        {
            Cargada = false;
        }

    }
}
