/*
 * Defines a request with CodLocal and CentroVenta and a response carrying a list of
 * Obj_Camarero_Svr. Each class passes its own CommandTypes value to CommandBase. GetContent writes
 * the object as UTF-8 JSON, and the Deserialize overloads validate their input and hand it to
 * Newtonsoft to rebuild the same type.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaCamarerosRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("centroVenta")]
        public int CentroVenta;

        /// <summary>
        /// Newtonsoft uses this constructor on deserialization, matching codLocal and centroVenta
        /// to the parameters by name regardless of case.
        /// </summary>
        public CargaCamarerosRequest(int codLocal, int centroVenta) : base(CommandTypes.CargaCamarerosRequest)
        {
            CodLocal = codLocal;
            CentroVenta = centroVenta;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaCamarerosRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaCamarerosRequest>(json);
        }

        public static CargaCamarerosRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CargaCamarerosResponse : CommandBase
    {
        /// <summary>
        /// Each element is written with the serializable members of Obj_Camarero_Svr. A null list
        /// becomes JSON null, and [] reads back as an empty list.
        /// </summary>
        [JsonProperty("camareros")]
        public List<Obj_Camarero_Svr> Camareros;

        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so later edits to that list change
        /// what GetContent produces.
        /// </summary>
        public CargaCamarerosResponse(List<Obj_Camarero_Svr> camareros) : base(
                      CommandTypes.CargaCamarerosResponse)
        {
            Camareros = camareros;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaCamarerosResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            // An empty JSON object returns a response whose Camareros is null, so readers must
            // allow for that as well as for an empty list.
            return JsonConvert.DeserializeObject<CargaCamarerosResponse>(json);
        }

        public static CargaCamarerosResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
