/*
 * Returns a list of Obj_StockOut, under the JSON key lisStockOut, as a CargaStockOutResponse
 * command. GetContent serializes the instance to UTF-8 JSON bytes. The byte Deserialize overload
 * decodes them and delegates to the string overload, which guards against blank input and hands
 * the rest to Json.NET.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargaStockOutResponse : CommandBase
    {

        [JsonProperty("lisStockOut")]
        public List<Obj_StockOut> LisStockOut;


        /// <summary>
        /// The caller's list reference is stored, not copied, so later changes to that list show up
        /// in GetContent output.
        /// </summary>
        public CargaStockOutResponse(List<Obj_StockOut> lisStockOut) : base(CommandTypes.CargaStockOutResponse)
        {
            this.LisStockOut = lisStockOut;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargaStockOutResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaStockOutResponse>(json);
        }

        public static CargaStockOutResponse Deserialize(byte[] data)
        {
            // Bytes that decode to whitespace pass this check. They then fail in the string
            // overload, whose exception names json rather than data.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }

}
