/*
 * Pairs a table number with a state code. Json.NET fills both through the constructor, whose
 * parameter names match the JSON keys.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_MesaEstado
    {
        [JsonProperty("mesa")]
        public Int32 Mesa;
        [JsonProperty("estado")]
        public Int32 Estado;

        public Obj_MesaEstado(Int32 mesa, Int32 estado)
        {
            Mesa = mesa;
            Estado = estado;
        }
    }
}
