/*
 * Carries three integers as a command whose body is the UTF-8 JSON of its fields, and rebuilds one
 * from text or bytes. The byte overload decodes the bytes and defers to the string overload, so
 * both paths share its blank-input check.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class MesaOcupadaRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;
        [JsonProperty("mesa")]
        public int Mesa;
        [JsonProperty("persoEstado")]
        public int PersoEstado;

        /// <summary>
        /// With no parameterless constructor, Json.NET calls this one when deserializing and
        /// matches its parameters to the JSON names.
        /// </summary>
        public MesaOcupadaRequest(int codLocal, int mesa, int persoEstado) : base((byte)0x4b)
        {
            CodLocal = codLocal;
            Mesa = mesa;
            PersoEstado = persoEstado;
        }
        public override byte[] GetContent()
        {
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }
        public static MesaOcupadaRequest Deserialize(string json)
        {
            // Whitespace-only input also throws here, before Json.NET sees it.
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));
          
            return JsonConvert.DeserializeObject<MesaOcupadaRequest>(json);
        }
        public static MesaOcupadaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

    }
}
