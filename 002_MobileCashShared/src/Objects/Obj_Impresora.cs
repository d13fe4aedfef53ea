/*
 * Identifies a printer by a local code and a code, with a description and a CopiaPase string, for
 * JSON exchange. Its only constructor takes codLocal first, and Json.NET must use it to build
 * instances.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects {
    public class Obj_Impresora {

        [JsonProperty("CodigoLocal")]
        public int CodigoLocal;

        [JsonProperty("Codigo")]
        public int Codigo;

        [JsonProperty("Descripcion")]
        public string Descripcion;

        [JsonProperty("CopiaPase")]
        public string CopiaPase;

        public Obj_Impresora(int codLocal, int codigo, string descripcion, string copiaPase) {
            Codigo = codigo;
            CodigoLocal = codLocal;
            Descripcion = descripcion;
            CopiaPase = copiaPase;
        }
    }
}
