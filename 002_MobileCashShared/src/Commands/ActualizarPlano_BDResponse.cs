/*
 * Carries a list of Obj_MesaEstado records as a command of type ActualizarPlano_BDResponse. It
 * turns itself into UTF-8 JSON for sending, and rebuilds itself from a JSON string or from the
 * bytes of one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class ActualizarPlano_BDResponse : CommandBase
    {
        /// <summary>
        /// Written under the key "estados". A null list is written as JSON null, and an empty list
        /// as [], which reads back as an empty list rather than null.
        /// </summary>
        [JsonProperty("estados")]
        public List<Obj_MesaEstado> Estado;

        public ActualizarPlano_BDResponse(List<Obj_MesaEstado> estado) : base(CommandTypes.ActualizarPlano_BDResponse)
        {
            this.Estado = estado;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static ActualizarPlano_BDResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<ActualizarPlano_BDResponse>(json);
        }

        public static ActualizarPlano_BDResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            // Decodes the bytes as UTF-8 and passes them on, so a payload of only spaces gets past
            // the length check but fails in the string overload.
            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
