/*
 * Carries two integers, codLocal and mesa, as a CargaTotalesNotaRequest command. GetContent writes
 * the instance as UTF-8 JSON. The byte Deserialize overload decodes and forwards to the string
 * overload, which refuses null or whitespace text.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargaTotalesNotaRequest : CommandBase
    {

        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("mesa")]
        public int Mesa;


        /// <summary>
        /// Parameter names match the JSON keys, so Json.NET binds through this constructor. A key
        /// missing from the JSON arrives as 0; for example, {"codLocal":5} yields CodLocal 5 and
        /// Mesa 0.
        /// </summary>
        public CargaTotalesNotaRequest(int codLocal, int mesa) : base(CommandTypes.CargaTotalesNotaRequest)
        {
            CodLocal = codLocal;
            Mesa = mesa;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargaTotalesNotaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaTotalesNotaRequest>(json);
        }

        public static CargaTotalesNotaRequest Deserialize(byte[] data)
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
