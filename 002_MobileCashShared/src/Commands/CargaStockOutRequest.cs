/*
 * Sends one integer, under the JSON key codLocal, as a CargaStockOutRequest command. GetContent
 * serializes the whole instance to UTF-8 JSON. Deserialize from bytes decodes UTF-8 and reuses the
 * string overload, which rejects null or whitespace-only input before calling Json.NET.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargaStockOutRequest : CommandBase
    {

        [JsonProperty("codLocal")]
        public int CodLocal;

        public CargaStockOutRequest(int codLocal) : base(CommandTypes.CargaStockOutRequest)
        {
            CodLocal = codLocal;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargaStockOutRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaStockOutRequest>(json);
        }

        public static CargaStockOutRequest Deserialize(byte[] data)
        {
            // Only null and zero-length arrays are refused here. Bytes that are not valid UTF-8
            // become replacement characters in GetString, and the JSON parser then decides whether
            // the result is readable.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }

}
