/*
 * Defines a request with CodLocal and CodEmpleado and a response with a single Nombre string. Both
 * are tagged with their CommandTypes value through CommandBase. Each writes itself as UTF-8 JSON
 * of its public fields, and each reads back through Deserialize, which rejects null, empty or
 * whitespace input before calling Newtonsoft.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaEmpleadoNombreRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("codEmpleado")]
        public int CodEmpleado;

        /// <summary>
        /// Newtonsoft rebuilds the request through this constructor, matching codLocal and
        /// codEmpleado by name; absent keys give 0.
        /// </summary>
        public CargaEmpleadoNombreRequest(int codLocal, int codEmpleado) : base(CommandTypes.CargaEmpleadoNombreRequest)
        {
            CodLocal = codLocal;
            CodEmpleado = codEmpleado;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaEmpleadoNombreRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaEmpleadoNombreRequest>(json);
        }

        public static CargaEmpleadoNombreRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CargaEmpleadoNombreResponse : CommandBase
    {
        /// <summary>
        /// A null name is written as JSON null and comes back as null; an empty string round-trips
        /// as an empty string.
        /// </summary>
        [JsonProperty("nombre")]
        public string Nombre;

        public CargaEmpleadoNombreResponse(string nombre) : base(
                      CommandTypes.CargaEmpleadoNombreResponse)
        {
            Nombre = nombre;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaEmpleadoNombreResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaEmpleadoNombreResponse>(json);
        }

        /// <summary>
        /// Bytes are decoded as UTF-8, so non-ASCII characters in Nombre survive the round trip
        /// from GetContent.
        /// </summary>
        public static CargaEmpleadoNombreResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
