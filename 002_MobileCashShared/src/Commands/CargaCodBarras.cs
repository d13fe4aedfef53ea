/*
 * Defines a request holding CodLocal and a configuration typed as IConfigTpv, and a response
 * holding a list of Obj_CodBarras. The request has two constructors: the interface one for
 * callers, and a JsonConstructor one taking Config.ConfigTpv that forwards to it. Both classes
 * write themselves as UTF-8 JSON in GetContent, and the static Deserialize overloads check the
 * input, decode bytes as UTF-8 and let Newtonsoft rebuild the object.
 */
using MobileCash.Shared.Interfaces;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaCodBarrasRequest : CommandBase
    {
        /// <summary>
        /// Sent under "codLocal", which is also the parameter name the JsonConstructor uses to
        /// receive it.
        /// </summary>
        [JsonProperty("codLocal")]
        public int CodLocal;

        /// <summary>
        /// Declared as the interface IConfigTpv. On serialization the runtime object's fields are
        /// written, and on deserialization the JsonConstructor builds a ConfigTpv.
        /// </summary>
        [JsonProperty("cfg_Tpv")]
        public IConfigTpv Cfg_Tpv;

        /// <summary>
        /// Callers holding any IConfigTpv use this constructor, and the JsonConstructor overload
        /// also ends up here, so the field assignments live in one place.
        /// </summary>
        public CargaCodBarrasRequest(int codLocal, IConfigTpv cfg_Tpv) : base(CommandTypes.CargaCodBarrasRequest)
        {
            CodLocal = codLocal;
            Cfg_Tpv = cfg_Tpv;
        }

        /// <summary>
        /// Parameter names match "codLocal" and "cfg_Tpv", so deserialization goes through this
        /// constructor, which builds the concrete ConfigTpv that Newtonsoft cannot make of the
        /// interface.
        /// </summary>
        [JsonConstructor]
        public CargaCodBarrasRequest(int codLocal, Config.ConfigTpv cfg_Tpv) : this(codLocal, (IConfigTpv)cfg_Tpv)
        {
        }

        /// <summary>
        /// Whatever IConfigTpv implementation was passed, Deserialize can only rebuild a ConfigTpv.
        /// Keys that ConfigTpv lacks are skipped under Newtonsoft's default settings.
        /// </summary>
        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaCodBarrasRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            // Goes through the JsonConstructor, so the resulting Cfg_Tpv is a ConfigTpv, or null
            // when the key is absent or null.
            return JsonConvert.DeserializeObject<CargaCodBarrasRequest>(json);
        }

        public static CargaCodBarrasRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CargaCodBarrasResponse : CommandBase
    {
        /// <summary>
        /// A null list becomes JSON null; an empty one becomes [] and reads back empty.
        /// </summary>
        [JsonProperty("codBarras")]
        public List<Obj_CodBarras> CodBarras;

        public CargaCodBarrasResponse(List<Obj_CodBarras> codBarras) : base(
                      CommandTypes.CargaCodBarrasResponse)
        {
            CodBarras = codBarras;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaCodBarrasResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaCodBarrasResponse>(json);
        }

        /// <summary>
        /// Null or zero-length input raises ArgumentNullException; otherwise the bytes are decoded
        /// as UTF-8 and parsed by the string overload.
        /// </summary>
        public static CargaCodBarrasResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
