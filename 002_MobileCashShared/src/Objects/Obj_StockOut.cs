/*
 * Stock entry for an article with description, quantity and state code. The constructor resets
 * every field and leaves the description empty rather than null.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_StockOut
    {
        [JsonProperty("articuloID")]
        public Int32 ArticuloID;
        [JsonProperty("descripcion")]
        public String Descripcion;
        [JsonProperty("cantidad")]
        public Double Cantidad;
        [JsonProperty("estado")]
        public Int32 Estado;

        public Obj_StockOut()
        {
            ArticuloID = 0;
            Descripcion = "";
            Cantidad = 0;
            Estado = 0;
        }
    }
}
