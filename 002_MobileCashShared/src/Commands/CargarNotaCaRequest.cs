/*
 * Sends four integers, codLocal, sala, mesa and cuenta, as a CargarNotaCaRequest command.
 * GetContent writes them with any base members as UTF-8 JSON. The byte Deserialize overload
 * decodes and reuses the string overload, which rejects blank text.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarNotaCaRequest : CommandBase
    {

        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("sala")]
        public int Sala;

        [JsonProperty("mesa")]
        public int Mesa;

        [JsonProperty("cuenta")]
        public int Cuenta;


        /// <summary>
        /// Each parameter name matches its JSON key, so Json.NET builds instances through this
        /// constructor. For example, new CargarNotaCaRequest(1, 2, 3, 4) serializes with
        /// "codLocal":1, "sala":2, "mesa":3 and "cuenta":4. Any key missing on the way back arrives
        /// as 0.
        /// </summary>
        public CargarNotaCaRequest(int codLocal, int sala, int mesa, int cuenta) : base(CommandTypes.CargarNotaCaRequest)
        {
            CodLocal = codLocal;
            Sala = sala;
            Mesa = mesa;
            Cuenta = cuenta;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarNotaCaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarNotaCaRequest>(json);
        }

        public static CargarNotaCaRequest Deserialize(byte[] data)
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
