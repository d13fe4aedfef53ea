/*
 * Describes one sala with its description, color, tarifa and centroVenta codes. The constructor
 * sets only Descripcion, to empty, so it starts non-null.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Plano_Svr
    {
        [JsonProperty("sala")]
        public Int32 Sala;
        [JsonProperty("descripcion")]
        public String Descripcion;
        [JsonProperty("color")]
        public Int32 Color;
        [JsonProperty("tarifa")]
        public Int32 Tarifa;
        [JsonProperty("centroVenta")]
        public Int32 CentroVenta;

        public Obj_Plano_Svr()
        {
           Descripcion = "";
        }
    }
}
