/*
 * Totals of one account: identity, promotion and service, amounts and pending balances, operator,
 * terminal and order number. All use camelCase JSON keys. Many field names repeat ones in
 * Obj_Nota_Ca, which uses PascalCase keys and a decimal rather than double for its minimum amount.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Total
    {
        [JsonProperty("codigoLocal")]
        public int CodigoLocal;
        [JsonProperty("sala")]
        public int Sala;
        [JsonProperty("mesa")]
        public int Mesa;
        [JsonProperty("cuenta")]
        public int Cuenta;
        [JsonProperty("codPromocion")]
        public int CodPromocion;
        [JsonProperty("dtoPromocion")]
        public int DtoPromocion;
        [JsonProperty("nomPromocion")]
        public String NomPromocion;
        [JsonProperty("impPromocion")]
        public Double ImpPromocion;
        [JsonProperty("codServicio")]
        public int CodServicio;
        [JsonProperty("nomServicio")]
        public String NomServicio;
        [JsonProperty("importe")]
        public Double Importe;
        [JsonProperty("total")]
        public Double Total;
        [JsonProperty("pendiente")]
        public Double Pendiente;
        [JsonProperty("numOperador")]
        public int NumOperador;
        [JsonProperty("nombreOperador")]
        public String NombreOperador;
        [JsonProperty("numTerminal")]
        public int NumTerminal;
        [JsonProperty("configImpre")]
        public int ConfigImpre;
        [JsonProperty("numPedido")]
        public int NumPedido;
        [JsonProperty("pedirServicio")]
        public Boolean PedirServicio;
        /// <summary>
        /// The field is ImporteConsMinimo but its wire name is importeConMinimo. Renaming the field
        /// leaves the JSON unchanged, while editing the attribute changes the key.
        /// </summary>
        [JsonProperty("importeConMinimo")]
        public Double ImporteConsMinimo;
        [JsonProperty("pendienteConsMinimo")]
        public Double PendienteConsMinimo;
        [JsonProperty("pagaSenyalWeb")]
        public Double PagaSenyalWeb;

        /// <summary>
        /// Resets each field except NumPedido, which still starts at 0 through the field default.
        /// The three strings begin empty rather than null.
        /// </summary>
        public Obj_Total()
        {
            CodigoLocal = 0;
            Sala = 0;
            Mesa = 0;
            Cuenta = 0;
            CodPromocion = 0;
            DtoPromocion = 0;
            NomPromocion = "";
            ImpPromocion = 0;
            CodServicio = 0;
            NomServicio = "";
            Importe = 0;
            Total = 0;
            Pendiente = 0;
            NumOperador = 0;
            NombreOperador = "";
            NumTerminal = 0;
            ConfigImpre = 0;
            PedirServicio = false;
            ImporteConsMinimo = 0;
            PendienteConsMinimo = 0;
            PagaSenyalWeb = 0;
        }
    }
}
