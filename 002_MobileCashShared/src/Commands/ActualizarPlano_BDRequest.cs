/*
 * Wraps one SQL text in a command of type ActualizarPlano_BDRequest and round-trips it as UTF-8
 * JSON. GetContent produces the bytes, and the byte overload of Deserialize decodes them and hands
 * off to the string overload.
 */
using System;
using System.Text;
using OCSWrapperShared;
using MobileCash.Shared.Objects;
using MobileCash.Shared;
using System.Net.Sockets;
using Newtonsoft.Json;

namespace MobileCash.Shared.Commands
{
    public class ActualizarPlano_BDRequest : CommandBase
    {
        [JsonProperty("mesasSQL")]
        public string MesasSQL;

        public ActualizarPlano_BDRequest(string mesasSQL) : base(CommandTypes.ActualizarPlano_BDRequest)
        {
            MesasSQL = mesasSQL;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Blank or whitespace-only text is rejected before Json.NET sees it. MesasSQL is then
        /// filled through the constructor, whose parameter name matches the mesasSQL key.
        /// </summary>
        public static ActualizarPlano_BDRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            return JsonConvert.DeserializeObject<ActualizarPlano_BDRequest>(json);
        }

        public static ActualizarPlano_BDRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
