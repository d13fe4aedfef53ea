/*
 * Header of a note: location, table and account, operator and terminal, promotion, order and
 * delivery details. All are mapped to PascalCase JSON keys, unlike the camelCase keys of the
 * neighbouring objects. It travels as Nota_Ca inside Obj_ProcesarNota alongside the line items.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_Nota_Ca
    {
        [JsonProperty("CodigoLocal")]
        public int CodigoLocal;
        [JsonProperty("SerieFacturas")]
        public int SerieFacturas;
        [JsonProperty("Sala")]
        public int Sala;
        [JsonProperty("Mesa")]
        public int Mesa;
        [JsonProperty("Cuenta")]
        public int Cuenta;
        [JsonProperty("Personas")]
        public int Personas;
        [JsonProperty("NumOperador")]
        public int NumOperador;
        [JsonProperty("NombreOperador")]
        public String NombreOperador;
        [JsonProperty("NumTerminal")]
        public int NumTerminal;
        [JsonProperty("CodPromocion")]
        public int CodPromocion;
        [JsonProperty("DtoPromocion")]
        public int DtoPromocion;
        [JsonProperty("NomPromocion")]
        public String NomPromocion;
        [JsonProperty("FamPromocion")]
        public String FamPromocion;
        /// <summary>
        /// Unlike the string UltimoMensaje of Obj_NotaTotal, this one is an int, so values cannot
        /// be copied between the two without conversion.
        /// </summary>
        [JsonProperty("UltimoMensaje")]
        public int UltimoMensaje;
        [JsonProperty("HoraMensaje")]
        public DateTime HoraMensaje;
        [JsonProperty("NumPedido")]
        public int NumPedido;
        [JsonProperty("Abierta")]
        public Boolean Abierta;
        [JsonProperty("Fecha")]
        public DateTime Fecha;
        [JsonProperty("ConfigImpre")]
        public int ConfigImpre;
        [JsonProperty("DefaultConfigTPV")]
        public int DefaultConfigTPV;
        [JsonProperty("Pedido")]
        public String Pedido;
        [JsonProperty("MarketOrderCode")]
        public String MarketOrderCode;
        [JsonProperty("TipoOrden")]
        public int TipoOrden;
        [JsonProperty("Cliente")]
        public String Cliente;
        [JsonProperty("Telefono")]
        public String Telefono;
        [JsonProperty("WhatsApp")]
        public int WhatsApp;
        [JsonProperty("Direccion")]
        public String Direccion;
        [JsonProperty("ObsPedido")]
        public String ObsPedido;
        [JsonProperty("ObsDireccion")]
        public String ObsDireccion;
        [JsonProperty("Alergias")]
        public String Alergias;
        [JsonProperty("HistoMensajes")]
        public String HistoMensajes;
        /// <summary>
        /// This is a decimal, while Obj_Total keeps its amounts as double, so moving a value
        /// between them needs an explicit cast.
        /// </summary>
        [JsonProperty("ConsumoMinimo")]
        public decimal ConsumoMinimo;

        /// <summary>
        /// Gives most strings an empty value so a freshly built header serializes without nulls.
        /// FamPromocion is not assigned and stays null. HoraMensaje and Fecha stay at
        /// DateTime.MinValue until set. Numeric fields not listed here are 0 by default, the same
        /// as the explicit assignments.
        /// </summary>
        public Obj_Nota_Ca()
        {
            NumOperador = 0;
            NumTerminal = 0;
            NombreOperador = "";
            NomPromocion = "";
            NumTerminal = 0;
            Abierta = false;
            Pedido = String.Empty;
            MarketOrderCode = String.Empty;
            TipoOrden = 0;
            Cliente = String.Empty;
            Telefono = String.Empty;
            WhatsApp = 0;
            Direccion = String.Empty;
            ObsPedido = String.Empty;
            ObsDireccion = String.Empty;
            Alergias = String.Empty;
            HistoMensajes = String.Empty;
            ConsumoMinimo = 0;
        }
    }
}
