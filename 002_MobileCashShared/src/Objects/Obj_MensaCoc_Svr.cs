/*
 * Describes one kitchen message for JSON exchange: a code, its text, an Impresion int and a
 * DesdePrioridad and HastaPrioridad pair of ints. The constructor zeroes the ints and blanks the
 * text, so missing keys read as 0 or empty.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects{
    public class Obj_MensaCoc_Svr {

        [JsonProperty("codigo")]
        public int Codigo;

        [JsonProperty("descripcion")]
        public string Descripcion;

        [JsonProperty("impresion")]
        public int Impresion;

        [JsonProperty("desdePrioridad")]
        public int DesdePrioridad;

        [JsonProperty("hastaPrioridad")]
        public int HastaPrioridad;

        public Obj_MensaCoc_Svr() {
            Codigo = 0;
            Descripcion = "";
            Impresion = 0;
            DesdePrioridad = 0;
            HastaPrioridad = 0;
        }
    }
}
