/*
 * Payment entry with a form code, a description, six double amounts and a nested
 * Obj_FormaCobro_Svr under cfCobro.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Total_Cobro_Svr
    {
        [JsonProperty("formaCobro")]
        public int FormaCobro;
        [JsonProperty("descripcion")]
        public String Descripcion;
        [JsonProperty("importe")]
        public Double Importe;
        [JsonProperty("entregado")]
        public Double Entregado;
        [JsonProperty("cambio")]
        public Double Cambio;
        [JsonProperty("propina")]
        public Double Propina;
        [JsonProperty("cliente")]
        public Double Cliente;
        [JsonProperty("pendiente")]
        public Double Pendiente;
        [JsonProperty("cfCobro")]
        public Obj_FormaCobro_Svr CfCobro;

        /// <summary>
        /// CfCobro is created here so callers can set its members without a null check. When a
        /// cfCobro key is present, Json.NET fills the instance it finds.
        /// </summary>
        public Obj_Total_Cobro_Svr()
        {
            Descripcion = "";
            CfCobro = new Obj_FormaCobro_Svr();
        }
    }
}
