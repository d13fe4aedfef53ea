/*
 * Defines a request carrying CodLocal, Mesa and a decimal ConsumoMinimo, and a response carrying
 * one bool. Each is tagged with its CommandTypes value through CommandBase. Both serialize their
 * own public fields to UTF-8 JSON, and both deserialize through a string overload, which the byte
 * overload reaches after decoding UTF-8.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CambiarConsumoMinimoRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("mesa")]
        public int Mesa;

        /// <summary>
        /// Written as a JSON number, which always uses a dot as the decimal separator whatever the
        /// machine's culture. It is read back into decimal because that is the target type.
        /// </summary>
        [JsonProperty("consumoMinimo")]
        public decimal ConsumoMinimo;

        /// <summary>
        /// Newtonsoft rebuilds the request through this constructor, matching codLocal, mesa and
        /// consumoMinimo by name; a missing consumoMinimo arrives as 0.
        /// </summary>
        public CambiarConsumoMinimoRequest(int codLocal, int mesa, decimal consumoMinimo) : base(CommandTypes.CambiarConsumoMinimoRequest)
        {
            CodLocal = codLocal;
            Mesa = mesa;
            ConsumoMinimo = consumoMinimo;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CambiarConsumoMinimoRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            // Parse errors from Newtonsoft, such as text in place of a number, propagate to the
            // caller unchanged.
            return JsonConvert.DeserializeObject<CambiarConsumoMinimoRequest>(json);
        }

        public static CambiarConsumoMinimoRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CambiarConsumoMinimoResponse : CommandBase
    {
        [JsonProperty("correcto")]
        public bool Correcto;

        /// <summary>
        /// This is the only constructor, so deserialization passes the correcto key straight in;
        /// when the key is absent the value is false.
        /// </summary>
        public CambiarConsumoMinimoResponse(bool correcto) : base(CommandTypes.CambiarConsumoMinimoResponse)
        {
            Correcto = correcto;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CambiarConsumoMinimoResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CambiarConsumoMinimoResponse>(json);
        }

        /// <summary>
        /// Length zero and null both raise ArgumentNullException here, while whitespace-only bytes
        /// raise it one step later in the string overload.
        /// </summary>
        public static CambiarConsumoMinimoResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
