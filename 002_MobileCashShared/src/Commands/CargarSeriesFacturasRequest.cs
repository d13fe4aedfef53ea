/*
 * Requests CargarSeriesFacturas data and has no fields of its own, so GetContent's JSON carries
 * only base-class members. The byte Deserialize overload decodes UTF-8 and forwards to the string
 * overload.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarSeriesFacturasRequest : CommandBase
    {

        /// <summary>
        /// Json.NET calls this parameterless constructor. Every instance therefore hands
        /// CargarSeriesFacturasRequest to the base.
        /// </summary>
        public CargarSeriesFacturasRequest() : base(CommandTypes.CargarSeriesFacturasRequest)
        {
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarSeriesFacturasRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarSeriesFacturasRequest>(json);
        }

        public static CargarSeriesFacturasRequest Deserialize(byte[] data)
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
