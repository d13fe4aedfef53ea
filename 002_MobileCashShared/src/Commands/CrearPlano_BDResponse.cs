/*
 * Returns a list of Obj_MesaPlano_Svr as the 0x52 message and converts it to and from UTF-8 JSON.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CrearPlano_BDResponse : CommandBase
    {
        [JsonProperty("plano")]
        public List<Obj_MesaPlano_Svr> Plano;

        public CrearPlano_BDResponse(List<Obj_MesaPlano_Svr> plano)
            : base(CommandTypes.CrearPlano_BDResponse)
        {
            Plano = plano;
        }

        /// <summary>
        /// Plano becomes a JSON array under "plano". An empty list gives [] and a null list gives
        /// null, and the two stay distinct after deserializing.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            

        }

        /// <summary>
        /// Blank text throws. Each array element is deserialized into an Obj_MesaPlano_Svr before
        /// the list is passed to the constructor.
        /// </summary>
        public static CrearPlano_BDResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<CrearPlano_BDResponse>(json);
        }

        /// <summary>
        /// Rejects null or zero-length data, then decodes it as UTF-8.
        /// </summary>
        public static CrearPlano_BDResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }


}
