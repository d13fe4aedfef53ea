/*
 * Wraps a list of Obj_Servicio_Svr, under the JSON key lisServicios, as a CargaServiciosResponse
 * command. GetContent writes it as UTF-8 JSON bytes, and the Deserialize overloads rebuild it. The
 * byte overload decodes and then defers to the string overload, so both share one validation path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargaServiciosResponse : CommandBase
    {

        /// <summary>
        /// The list can be null; with Json.NET's default settings it is written as JSON null and
        /// comes back as null.
        /// </summary>
        [JsonProperty("lisServicios")]
        public List<Obj_Servicio_Svr> LisServicios;


        public CargaServiciosResponse(List<Obj_Servicio_Svr> lisServicios) : base(CommandTypes.CargaServiciosResponse)
        {
            this.LisServicios = lisServicios;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargaServiciosResponse Deserialize(string json)
        {
            // The literal text null passes this check, and DeserializeObject then returns null
            // instead of throwing.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaServiciosResponse>(json);
        }

        public static CargaServiciosResponse Deserialize(byte[] data)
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
