/*
 * Holds three timestamps, a kitchen message code and message text for a note, serialized with
 * camelCase keys.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_NotaTotal
    {
        [JsonProperty("horaApertura")]
        public DateTime HoraApertura;
        [JsonProperty("horaUltimoPedido")]
        public DateTime HoraUltimoPedido;
        [JsonProperty("horaUltimoMensaje")]
        public DateTime HoraUltimoMensaje;
        [JsonProperty("codigoMensajeCocina")]
        public int CodigoMensajeCocina;
        [JsonProperty("empladoApertura")]
        public String EmpladoApertura;
        [JsonProperty("ultimoMensaje")]
        public String UltimoMensaje;
        [JsonProperty("histoMensajes")]
        public String HistoMensajes;

        /// <summary>
        /// All three times start at the local DateTime.Now of construction, and keys present in the
        /// JSON overwrite them. The empladoApertura key must keep its exact spelling to match the
        /// serialized form.
        /// </summary>
        public Obj_NotaTotal()
        {
            HoraApertura = DateTime.Now;
            HoraUltimoMensaje = DateTime.Now;
            HoraUltimoPedido = DateTime.Now;
            CodigoMensajeCocina = 0;
            EmpladoApertura = "";
            UltimoMensaje = "";
            HistoMensajes = "";
        }
    }
}
