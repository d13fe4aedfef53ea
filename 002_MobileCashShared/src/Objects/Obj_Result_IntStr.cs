/*
 * Generic outcome of an operation: a success flag, an integer code and a message.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Result_IntStr
    {
        [JsonProperty("correcto")]
        public Boolean Correcto;
        [JsonProperty("codigo")]
        public Int32 Codigo;
        [JsonProperty("mensaje")]
        public String Mensaje;

        /// <summary>
        /// The empty form reads as a failure with code 0 and an empty message. Json.NET uses it, so
        /// missing keys keep those values.
        /// </summary>
        public Obj_Result_IntStr()
        {
            Correcto = false;
            Codigo = 0;
            Mensaje = "";
        }

        public Obj_Result_IntStr(Boolean correcto, Int32 codigo, String mensaje)
        {
            Correcto = correcto;
            Codigo = codigo;
            Mensaje = mensaje;
        }
    }
}
