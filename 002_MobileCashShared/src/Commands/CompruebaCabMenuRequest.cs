/*
 * Sends a local code together with an Obj_CompruebaMenu as the 0x21 message, converting both to
 * and from UTF-8 JSON.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CompruebaCabMenuRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;
        [JsonProperty("obj_CompruebaMenu")]
        public Obj_CompruebaMenu Obj_CompruebaMenu;

        public CompruebaCabMenuRequest(int codLocal, Obj_CompruebaMenu obj_CompruebaMenu)
            : base(CommandTypes.CompruebaCabMenuRequest)
        {
            CodLocal = codLocal;
            Obj_CompruebaMenu = obj_CompruebaMenu;
        }

        /// <summary>
        /// CodLocal goes under "codLocal" and the menu object is nested under "obj_CompruebaMenu".
        /// The nested part uses Json.NET's default handling of that type.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Both keys are matched to constructor parameters of the same name. A missing
        /// "obj_CompruebaMenu" gives a null menu object, and a missing "codLocal" gives 0.
        /// </summary>
        public static CompruebaCabMenuRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<CompruebaCabMenuRequest>(json);
        }

        /// <summary>
        /// Null or empty data throws. Otherwise the bytes are decoded as UTF-8.
        /// </summary>
        public static CompruebaCabMenuRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
