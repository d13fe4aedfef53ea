/*
 * Returns one string, under the JSON key codCli, as a CargarCodigoClienteResponse command.
 * GetContent writes the instance as UTF-8 JSON. The byte Deserialize overload decodes and then
 * calls the string overload, which rejects blank text before Json.NET builds the object.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigoClienteResponse : CommandBase
    {

        /// <summary>
        /// Null is allowed; by default it is written as JSON null and read back as null.
        /// </summary>
        [JsonProperty("codCli")]
        public string CodCli;


        public CargarCodigoClienteResponse(string codCli) : base(CommandTypes.CargarCodigoClienteResponse)
        {
            this.CodCli = codCli;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarCodigoClienteResponse Deserialize(string json)
        {
            // The literal text null is not blank, so it reaches DeserializeObject, which returns
            // null.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarCodigoClienteResponse>(json);
        }

        public static CargarCodigoClienteResponse Deserialize(byte[] data)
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
