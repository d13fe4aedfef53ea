/*
 * Carries one table's settings as a JSON-mapped data object, each field's wire name fixed by its
 * JsonProperty attribute.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Mesa
    {
        [JsonProperty("sala")]
        public Int32 Sala;
        [JsonProperty("mesa")]
        public Int32 Mesa;
        [JsonProperty("descripcion")]
        public String Descripcion;
        [JsonProperty("personas")]
        public Int32 Personas;
        [JsonProperty("pedirPersonas")]
        public Boolean PedirPersonas;
        [JsonProperty("noSalirTPV")]
        public Boolean NoSalirTPV;
        [JsonProperty("mostrarFormaPago")]
        public Boolean MostrarFormaPago;
        [JsonProperty("iVAIncluido")]
        public Boolean IVAIncluido;
        [JsonProperty("tarifa")]
        public Int32 Tarifa;
        [JsonProperty("tipoMesa")]
        public Int32 TipoMesa;
        [JsonProperty("autoArticulo")]
        public Int32 AutoArticulo;
        [JsonProperty("articuloID")]
        public Int32 ArticuloID;
        [JsonProperty("mostrarTotal")]
        public Boolean MostrarTotal;
        [JsonProperty("tarifasNuit")]
        public String TarifasNuit;
        [JsonProperty("bloqueada")]
        public Int32 Bloqueada;
        [JsonProperty("cargada")]
        public Boolean Cargada;
        [JsonProperty("pedirConsumoMinimo")]
        public int PedirConsumoMinimo;
        [JsonProperty("importeConsumoMinimo")]
        public decimal ImporteConsumoMinimo;

        /// <summary>
        /// Json.NET runs this parameterless constructor before filling fields, so any key missing
        /// from the JSON keeps these values: Cargada false and the two strings empty rather than
        /// null. The remaining numeric and boolean fields stay at their defaults of 0 or false.
        /// </summary>
        public Obj_Mesa()
        {
            Cargada = false;
            Descripcion = "";
            TarifasNuit = "";
        }
    }
}
