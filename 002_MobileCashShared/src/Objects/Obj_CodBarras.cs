/*
 * Links a barcode string to an article ID and a nested Obj_GrupCu_Svr record. GrupCu stays null
 * unless the JSON supplies it.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects{
    public class Obj_CodBarras {

        [JsonProperty("codigoBarras")]
        public string CodigoBarras;

        [JsonProperty("articuloID")]
        public int ArticuloID;

        [JsonProperty("grupCu")]
        public Obj_GrupCu_Svr GrupCu;

        public Obj_CodBarras() {
            CodigoBarras = "";
            ArticuloID = 0;
        }
    }
}
