/*
 * Describes one payment method for JSON exchange: a code, a description, an image and four boolean
 * kind flags. With no constructor declared, the strings start null and the flags false.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects{
    public class Obj_FormaCobro_Svr {

        [JsonProperty("codigo")]
        public int Codigo;

        [JsonProperty("descripcion")]
        public string Descripcion;

        [JsonProperty("imagen")]
        public string Imagen;

        [JsonProperty("efectivo")]
        public bool Efectivo;

        [JsonProperty("tarjeta")]
        public bool Tarjeta;

        [JsonProperty("ticket")]
        public bool Ticket;

        [JsonProperty("cuenta")]
        public bool Cuenta;
    }
}
