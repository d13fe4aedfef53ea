/*
 * Returns one string, under the JSON key seriesFacturas, as a CargarSeriesFacturasResponse
 * command. GetContent writes the instance as UTF-8 JSON. The byte Deserialize overload decodes and
 * delegates to the string overload, which rejects null or whitespace input before calling
 * Json.NET.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarSeriesFacturasResponse : CommandBase
    {

        [JsonProperty("seriesFacturas")]
        public string SeriesFacturas;


        /// <summary>
        /// The parameter name matches the JSON key seriesFacturas, so Json.NET can deserialize
        /// through this constructor. An absent key yields null.
        /// </summary>
        public CargarSeriesFacturasResponse(string seriesFacturas) : base(CommandTypes.CargarSeriesFacturasResponse)
        {
            this.SeriesFacturas = seriesFacturas;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarSeriesFacturasResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarSeriesFacturasResponse>(json);
        }

        public static CargarSeriesFacturasResponse Deserialize(byte[] data)
        {
            // Invalid UTF-8 is not rejected here. GetString replaces it before parsing.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }
}
