/*
 * Returns an ObservableCollection of Obj_Nota_Svr, under the JSON key lis_Nota, as a
 * CargarHistoNotaResponse command. GetContent serializes the instance to UTF-8 JSON bytes. The
 * byte Deserialize overload decodes them and delegates to the string overload, which rejects blank
 * input before Json.NET rebuilds the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarHistoNotaResponse : CommandBase
    {

        [JsonProperty("lis_Nota")]
        public ObservableCollection<Obj_Nota_Svr> Lis_Nota;


        /// <summary>
        /// The collection is kept by reference. Items the caller adds after construction are
        /// included when GetContent serializes.
        /// </summary>
        public CargarHistoNotaResponse(ObservableCollection<Obj_Nota_Svr> lis_Nota) : base(CommandTypes.CargarHistoNotaResponse)
        {
            this.Lis_Nota = lis_Nota;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarHistoNotaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarHistoNotaResponse>(json);
        }

        public static CargarHistoNotaResponse Deserialize(byte[] data)
        {
            // Only null and zero-length arrays are refused here. Invalid UTF-8 becomes replacement
            // characters before parsing.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }
}
