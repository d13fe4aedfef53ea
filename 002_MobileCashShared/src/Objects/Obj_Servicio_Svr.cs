/*
 * Service entry with a code, description, image path and article id. The constructor makes both
 * strings empty so they start non-null.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Servicio_Svr
    {
        [JsonProperty("codigo")]
        public int Codigo;
        [JsonProperty("descripcion")]
        public String Descripcion;
        [JsonProperty("imagen")]
        public String Imagen;
        [JsonProperty("articuloID")]
        public int ArticuloID;

        public Obj_Servicio_Svr()
        {
            Descripcion = "";
            Imagen = "";
        }
    }
}
