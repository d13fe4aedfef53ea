/*
 * Sends two integers, codLocal and mesa, and one flag, ordenarPrioridad, as a
 * CargarHistoNotaRequest command. GetContent serializes all of them with any base members to UTF-8
 * JSON. The byte Deserialize overload decodes and then uses the string overload, which refuses
 * blank text.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarHistoNotaRequest : CommandBase
    {

        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("mesa")]
        public int Mesa;

        [JsonProperty("ordenarPrioridad")]
        public bool OrdenarPrioridad;


        /// <summary>
        /// Each parameter name matches its JSON key, so Json.NET binds through this constructor.
        /// Missing keys give 0 for the integers and false for the flag; for example, {"mesa":4}
        /// yields CodLocal 0, Mesa 4 and OrdenarPrioridad false.
        /// </summary>
        public CargarHistoNotaRequest(int codLocal, int mesa, bool ordenarPrioridad) : base(CommandTypes.CargarHistoNotaRequest)
        {
            CodLocal = codLocal;
            Mesa = mesa;
            OrdenarPrioridad = ordenarPrioridad;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarHistoNotaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarHistoNotaRequest>(json);
        }

        public static CargarHistoNotaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }
}
