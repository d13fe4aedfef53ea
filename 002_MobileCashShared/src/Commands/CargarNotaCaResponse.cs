/*
 * Returns one Obj_Nota_Ca, under the JSON key notaCa, as a CargarNotaCaResponse command.
 * GetContent serializes the instance to UTF-8 JSON bytes. The byte Deserialize overload decodes
 * them and forwards to the string overload, which refuses blank text before Json.NET runs.
 */
using System;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarNotaCaResponse : CommandBase
    {

        [JsonProperty("notaCa")]
        public Obj_Nota_Ca NotaCa;


        /// <summary>
        /// Json.NET matches the parameter notaCa to the key of the same name. If that key is
        /// missing, the constructor receives null.
        /// </summary>
        public CargarNotaCaResponse(Obj_Nota_Ca notaCa) : base(CommandTypes.CargarNotaCaResponse)
        {
            this.NotaCa = notaCa;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarNotaCaResponse Deserialize(string json)
        {
            // The literal text null passes this check, and DeserializeObject then returns null.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarNotaCaResponse>(json);
        }

        public static CargarNotaCaResponse Deserialize(byte[] data)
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
