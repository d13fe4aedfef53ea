/*
 * Defines a request with the CodLocal, Mesa and Comensales integers and a response holding one
 * bool. Each passes its CommandTypes value to CommandBase. GetContent writes the object as UTF-8
 * JSON, and the Deserialize pairs read it back after rejecting null, empty or whitespace input
 * with ArgumentNullException, before Newtonsoft is called.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CambiarComensalesRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("mesa")]
        public int Mesa;

        [JsonProperty("comensales")]
        public int Comensales;

        /// <summary>
        /// This is also the constructor Newtonsoft calls when reading JSON: the keys codLocal, mesa
        /// and comensales feed the parameters of the same names, and any missing key leaves its
        /// value at 0.
        /// </summary>
        public CambiarComensalesRequest(int codLocal, int mesa, int comensales) : base(CommandTypes.CambiarComensalesRequest)
        {
            CodLocal = codLocal;
            Mesa = mesa;
            Comensales = comensales;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CambiarComensalesRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CambiarComensalesRequest>(json);
        }

        /// <summary>
        /// A one-byte payload holding a space passes this length check, decodes to " ", and is then
        /// rejected by the string overload.
        /// </summary>
        public static CambiarComensalesRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CambiarComensalesResponse : CommandBase
    {
        /// <summary>
        /// Written as JSON true or false. A JSON object without this key yields false, the default
        /// that gets passed to the constructor.
        /// </summary>
        [JsonProperty("correcto")]
        public bool Correcto;

        public CambiarComensalesResponse(bool correcto) : base(CommandTypes.CambiarComensalesResponse)
        {
            Correcto = correcto;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CambiarComensalesResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CambiarComensalesResponse>(json);
        }

        public static CambiarComensalesResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
