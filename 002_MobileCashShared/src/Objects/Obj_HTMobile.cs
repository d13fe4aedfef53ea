/*
 * Holds a mobile terminal's number, description, terminal ID, name and TPV configuration as
 * strings under capitalized JSON keys. All of them start null because the constructor sets
 * nothing.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects {
    public class Obj_HTMobile {
        [JsonProperty("NumeroCM")]
        public string NumeroCM;
        [JsonProperty("Descripcion")]
        public string Descripcion;
        [JsonProperty("IDTerminal")]
        public string IDTerminal;
        [JsonProperty("Terminal")]
        public string Terminal;
        [JsonProperty("ConfigTPV")]
        public string ConfigTPV;

        public Obj_HTMobile() { }
    }
}
