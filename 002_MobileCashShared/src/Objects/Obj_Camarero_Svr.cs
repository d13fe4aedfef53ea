/*
 * Carries one waiter's record between server and client as JSON: an integer code, a name, an
 * integer access key and a set of boolean switches, each written under the camelCase key in its
 * JsonProperty attribute. Newtonsoft.Json fills the fields through the parameterless constructor
 * when reading, while the long constructor builds a fully populated record in code.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects{
    public class Obj_Camarero_Svr {

        [JsonProperty("ticket")]
        public bool Ticket;

        [JsonProperty("preTicket")]
        public bool PreTicket;

        [JsonProperty("tarifa")]
        public bool Tarifa;

        [JsonProperty("precio")]
        public bool Precio;

        [JsonProperty("invita")]
        public bool Invita;

        [JsonProperty("prioridad")]
        public bool Prioridad;

        [JsonProperty("menu")]
        public bool Menu;

        [JsonProperty("anula")]
        public bool Anula;

        [JsonProperty("modificarNota")]
        public bool ModificarNota;

        [JsonProperty("promocion")]
        public bool Promocion;

        [JsonProperty("descripcion")]
        public bool Descripcion;

        [JsonProperty("mensajesCocina")]
        public bool MensajesCocina;

        [JsonProperty("cambioMesa")]
        public bool CambioMesa;

        [JsonProperty("dividirMesa")]
        public bool DividirMesa;

        [JsonProperty("codigo")]
        public int Codigo;

        [JsonProperty("nombre")]
        public string Nombre;

        [JsonProperty("claveAcceso")]
        public int ClaveAcceso;

        [JsonProperty("ficharTrabajar")]
        public bool FicharTrabajar;

        [JsonProperty("totalSinDetalle")]
        public bool TotalSinDetalle;

        [JsonProperty("totalSinImprimir")]
        public bool TotalSinImprimir;

        [JsonProperty("consumoMinimo")]
        public bool ConsumoMinimo;

        [JsonProperty("pagaSenyalWeb")]
        public bool PagaSenyalWeb;

        /// <summary>
        /// Leaves every boolean false, both ints 0 and the name empty, so a JSON record that omits
        /// a key keeps these values instead of a null Nombre.
        /// </summary>
        public Obj_Camarero_Svr() {
            Codigo = 0;
            Nombre = "";
            ClaveAcceso = 0;
        }

        /// <summary>
        /// All 22 arguments are positional and 19 of them are bool, so the compiler cannot catch a
        /// swap. Note that cambioMesa comes before mensajesCocina here, the reverse of the field
        /// order. nombre is stored as given, null included.
        /// </summary>
        public Obj_Camarero_Svr(bool ticket, bool preTicket, bool tarifa, bool precio, bool invita, bool prioridad, bool menu, bool anula, bool modificarNota,
                            bool promocion, bool descripcion, bool cambioMesa, bool mensajesCocina, bool dividirMesa, int codigo,
                            string nombre, int claveAcceso, bool ficharTrabajar, bool totalSinDetalle, bool totalSinImprimir,
                            bool consumoMinnimo, bool pagaSenyalWeb) {
            Ticket = ticket;
            PreTicket = preTicket;
            Tarifa = tarifa;
            Precio = precio;
            Invita = invita;
            Prioridad = prioridad;
            Menu = menu;
            Anula = anula;
            ModificarNota = modificarNota;
            Promocion = promocion;
            Descripcion = descripcion;
            CambioMesa = cambioMesa;
            MensajesCocina = mensajesCocina;
            DividirMesa = dividirMesa;
            Codigo = codigo;
            Nombre = nombre;
            ClaveAcceso = claveAcceso;
            FicharTrabajar = ficharTrabajar;
            TotalSinDetalle = totalSinDetalle;
            TotalSinImprimir = totalSinImprimir;
            ConsumoMinimo = consumoMinnimo;
            PagaSenyalWeb = pagaSenyalWeb;
        }
    }
}
