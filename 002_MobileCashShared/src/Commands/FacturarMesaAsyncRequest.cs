/*
 * Wraps an Obj_FacturarMesa as the 0x33 message and converts it to and from UTF-8 JSON.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class FacturarMesaAsyncRequest : CommandBase
    {
        [JsonProperty("facturarMesa")]
        public Obj_FacturarMesa FacturarMesa;

        public FacturarMesaAsyncRequest(Obj_FacturarMesa facturarMesa)
            : base(CommandTypes.FacturarMesaAsyncRequest)
        {
            FacturarMesa = facturarMesa;
        }

        /// <summary>
        /// FacturarMesa is nested under "facturarMesa" as a JSON object, or written as null when
        /// unset.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Whitespace-only text throws. Json.NET parses "facturarMesa" into Obj_FacturarMesa and
        /// passes it to the constructor.
        /// </summary>
        public static FacturarMesaAsyncRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<FacturarMesaAsyncRequest>(json);
        }

        /// <summary>
        /// Null or zero-length data throws. Everything else is decoded as UTF-8 and parsed.
        /// </summary>
        public static FacturarMesaAsyncRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
