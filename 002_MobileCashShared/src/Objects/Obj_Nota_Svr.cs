/*
 * One line of a note as exchanged with the server: the table, account and position it belongs to,
 * the article, quantities and prices, tax flags, four printer slots and grouping fields. Lists of
 * these travel as LisNota in Obj_ProcesarNota.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Nota_Svr
    {
        [JsonProperty("sala")]
        public Int32 Sala;
        [JsonProperty("mesa")]
        public Int32 Mesa;
        [JsonProperty("cuenta")]
        public Int32 Cuenta;
        [JsonProperty("posi")]
        public Int32 Posi;
        [JsonProperty("articuloID")]
        public Int32 ArticuloID;
        [JsonProperty("descripcion")]
        public String Descripcion;
        [JsonProperty("cantidad")]
        public Double Cantidad;
        [JsonProperty("precio")]
        public Double Precio;
        [JsonProperty("importe")]
        public Double Importe;
        [JsonProperty("precioBruto")]
        public Double PrecioBruto;
        [JsonProperty("importeBruto")]
        public Double ImporteBruto;
        [JsonProperty("coste")]
        public Double Coste;
        [JsonProperty("precioIni")]
        public Double PrecioIni;
        [JsonProperty("precioIniBruto")]
        public Double PrecioIniBruto;
        [JsonProperty("prioridad")]
        public Int32 Prioridad;
        [JsonProperty("tipo")]
        public String Tipo;
        [JsonProperty("tipoIva")]
        public Int32 TipoIva;
        [JsonProperty("ivaIncluido")]
        public Boolean IvaIncluido;
        [JsonProperty("hora")]
        public DateTime Hora;
        [JsonProperty("tarifa")]
        public Int32 Tarifa;
        /// <summary>
        /// Impresora through Impresora4 are four independent printer slots. Each starts at 0 and is
        /// assigned exactly once in the constructor, though not in field order.
        /// </summary>
        [JsonProperty("impresora")]
        public Int32 Impresora;
        [JsonProperty("impresora2")]
        public Int32 Impresora2;
        [JsonProperty("impresora3")]
        public Int32 Impresora3;
        [JsonProperty("impresora4")]
        public Int32 Impresora4;
        [JsonProperty("menu")]
        public Int32 Menu;
        [JsonProperty("operador")]
        public Int32 Operador;
        [JsonProperty("familia")]
        public Int32 Familia;
        [JsonProperty("tmpZoomSeparador")]
        public String TmpZoomSeparador;
        [JsonProperty("personas")]
        public Int32 Personas;
        [JsonProperty("codPromocion")]
        public Int32 CodPromocion;
        [JsonProperty("tipoIni")]
        public String TipoIni;
        [JsonProperty("posicionJuntar")]
        public Int32 PosicionJuntar;
        /// <summary>
        /// Not assigned in the constructor, like Personas and CodPromocion, so all three start at 0
        /// through the field default.
        /// </summary>
        [JsonProperty("decimalesMoneda")]
        public Int32 DecimalesMoneda;
        /// <summary>
        /// Sets every field to a neutral start. The only values that are not zero or empty are
        /// Prioridad 1, Tipo "N", IvaIncluido true and Hora at the local time of construction.
        /// Json.NET calls this constructor first, so a line whose JSON lacks those keys keeps these
        /// defaults rather than 0, null or false.
        /// </summary>
        public Obj_Nota_Svr()
        {
            Sala = 0;
            Mesa = 0;
            Cuenta = 0;
            Posi = 0;
            ArticuloID = 0;
            Descripcion = "";
            Cantidad = 0;
            Precio = 0;
            Importe = 0;
            PrecioBruto = 0;
            ImporteBruto = 0;
            Coste = 0;
            PrecioIni = 0;
            PrecioIniBruto = 0;
            Prioridad = 1;
            Tipo = "N";
            TipoIva = 0;
            IvaIncluido = true;
            Hora = DateTime.Now;
            Tarifa = 0;
            Impresora = 0;
            Impresora2 = 0;
            Menu = 0;
            Operador = 0;
            Impresora3 = 0;
            Impresora4 = 0;
            Familia = 0;
            TmpZoomSeparador = "";
            TipoIni = "";
            PosicionJuntar = 0;
        }
    }
}
