/*
 * Mirrors the request as a one-field reply. It passes a different command byte to the base, uses
 * the same JSON-over-UTF-8 encoding and has the same two decoding paths.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class MesaOcupadaResponse : CommandBase
    {
        [JsonProperty("persoEstado")]
        public int PersoEstado;
        /// <summary>
        /// The parameter name matches the JSON key, so deserialization can fill the field through
        /// this constructor.
        /// </summary>
        public MesaOcupadaResponse(int persoEstado) : base((byte)0x4c)
        {
            PersoEstado = persoEstado;
        }
        public override byte[] GetContent()
        {
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }
        public static MesaOcupadaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            return JsonConvert.DeserializeObject<MesaOcupadaResponse>(json);
        }
        public static MesaOcupadaResponse Deserialize(byte[] data)
        {
            // An empty array is rejected here, and bytes that decode to whitespace are rejected by
            // the string overload.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

    }
}
