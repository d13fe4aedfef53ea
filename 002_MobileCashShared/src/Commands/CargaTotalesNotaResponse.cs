/*
 * Returns one Obj_NotaTotal, under the JSON key totalNota, as a CargaTotalesNotaResponse command.
 * GetContent serializes the instance to UTF-8 JSON bytes. The byte Deserialize overload decodes
 * them and reuses the string overload's null and whitespace guard before Json.NET reads the text.
 */
using System;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargaTotalesNotaResponse : CommandBase
    {

        [JsonProperty("totalNota")]
        public Obj_NotaTotal TotalNota;


        /// <summary>
        /// Json.NET matches the parameter totalNota to the key of the same name. If that key is
        /// absent, this constructor receives null.
        /// </summary>
        public CargaTotalesNotaResponse(Obj_NotaTotal totalNota) : base(CommandTypes.CargaTotalesNotaResponse)
        {
            this.TotalNota = totalNota;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargaTotalesNotaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaTotalesNotaResponse>(json);
        }

        public static CargaTotalesNotaResponse Deserialize(byte[] data)
        {
            // Empty and null arrays throw here. Other byte content is only judged after decoding.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }

}
