/*
 * Holds a table's open flag, diner count, integer state and TiempoProforma flag, all starting at
 * false or 0. With no JsonProperty attributes, they serialize under their property names.
 */
namespace MobileCash.Shared.Objects {
    public class Obj_EstadoMesa {
        public bool Abierta { get; set; }
        public int Comensales { get; set; }
        public int Estado { get; set; }
        public bool TiempoProforma { get; set; }

        public Obj_EstadoMesa() {
            Abierta = false;
            Comensales = 0;
            Estado = 0;
            TiempoProforma = false;
        }
    }
}
