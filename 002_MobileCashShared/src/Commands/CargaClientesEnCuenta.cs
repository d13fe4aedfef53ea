using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Request que se envía desde el ClienteA Con motivo de obtener la lista de clientes en cuenta.
    /// </summary>
    public class CargaClientesEnCuentaRequest : CommandBase
    {
        /// <summary>
        /// Id de local. 
        /// </summary>
        [JsonProperty("codLocal")]
        public int CodLocal;

        /// <summary>
        /// Constructor por defecto de la clase.
        /// </summary>
        /// <param name="codLocal"></param>
        public CargaClientesEnCuentaRequest(int codLocal) : base(CommandTypes.CargaClientesEnCuentaRequest)
        {
            // Only the premises id goes on the wire. The request uses code 21, and the reply uses
            // code 22.
            CodLocal = codLocal;
        }

        /// <summary>
        /// Devuelve el paquete de datos que se transmitirá junto con  el comando.
        /// </summary>
        /// <returns>Payload del comando.</returns>
        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Newtonsoft builds the request through the constructor because "codLocal" matches the
        /// parameter name. Whitespace-only text throws.
        /// </summary>
        public static CargaClientesEnCuentaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaClientesEnCuentaRequest>(json);
        }

        /// <summary>
        /// Rejects null and zero-length arrays, then decodes the bytes as UTF-8.
        /// </summary>
        public static CargaClientesEnCuentaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    /// <summary>
    /// Respuesta que recibe el cliente a la consulta de la tabla Clientes en cuenta.
    /// </summary>
    public class CargaClientesEnCuentaResponse : CommandBase
    {
        /// <summary>
        /// Lista de clientes en cuenta.
        /// </summary>
        [JsonProperty("clientesEnCuenta")]
        public List<Obj_ClienteEnCuenta_Svr> ClientesEnCuenta;

        /// <summary>
        /// Constructor por defecto de la clase.
        /// </summary>
        /// <param name="clientesEnCuenta">Lista de clientes en cuenta.</param>
        public CargaClientesEnCuentaResponse(List<Obj_ClienteEnCuenta_Svr> clientesEnCuenta) : base(CommandTypes.CargaClientesEnCuentaResponse)
        {
            // The list is kept by reference, and a null list goes out as JSON null under
            // "clientesEnCuenta". An empty list is sent as [].
            ClientesEnCuenta = clientesEnCuenta;
        }

        /// <summary>
        /// Devuelve el paquete de datos que se transmitirá junto con  el comando.
        /// </summary>
        /// <returns>Payload del comando.</returns>
        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Empty or whitespace text throws ArgumentNullException. The text "null" returns a null
        /// response rather than an empty list.
        /// </summary>
        public static CargaClientesEnCuentaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaClientesEnCuentaResponse>(json);
        }

        /// <summary>
        /// Bytes must be UTF-8 JSON. Null or empty input throws.
        /// </summary>
        public static CargaClientesEnCuentaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
