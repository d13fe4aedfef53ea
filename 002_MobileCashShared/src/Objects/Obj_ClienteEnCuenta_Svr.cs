/*
 * Pairs an integer code with a name for JSON exchange. The parameterless constructor gives 0 and
 * an empty string, so a record missing either key still has usable values.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects{
    public class Obj_ClienteEnCuenta_Svr {

        [JsonProperty("codigo")]
        public int Codigo;

        [JsonProperty("nombre")]
        public string Nombre;

        public Obj_ClienteEnCuenta_Svr() {
            Codigo = 0;
            Nombre = "";
        }

        public Obj_ClienteEnCuenta_Svr(int codigo, string nombre) {
            Codigo = codigo;
            Nombre = nombre;
        }
    }
}
