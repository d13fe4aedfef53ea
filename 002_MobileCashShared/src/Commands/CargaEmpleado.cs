/*
 * Defines a request carrying CodigoLocal and CodEmpleado and a response carrying one Obj_Empleado.
 * Each is tagged with its CommandTypes value through CommandBase. GetContent writes the object as
 * UTF-8 JSON, and Deserialize reads it back, with the byte overload decoding UTF-8 and delegating
 * to the string overload.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaEmpleadoRequest : CommandBase
    {
        /// <summary>
        /// Código del empleado.
        /// </summary>
        [JsonProperty("codEmpleado")]
        public int CodEmpleado;

        /// <summary>
        /// Campo CODIGOLOCAL de la tabla PARAMETROS del Back Office 
        /// </summary>
        [JsonProperty("codigoLocal")]
        public int CodigoLocal;

        /// <summary>
        /// The arguments run local first, then employee, which is the reverse of the field order:
        /// new CargaEmpleadoRequest(5, 12) sets CodigoLocal 5 and CodEmpleado 12. When reading
        /// JSON, the parameters are matched by name, so key order does not matter.
        /// </summary>
        public CargaEmpleadoRequest(int codigoLocal, int codEmpleado) : base(CommandTypes.CargaEmpleadoRequest)
        {
            CodEmpleado = codEmpleado;
            CodigoLocal = codigoLocal;
        }

        public override byte[] GetContent()
        {
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }
         
        public static CargaEmpleadoRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }
            // Missing keys leave the integers at 0, and no range check is made on the values
            // parsed.
            return JsonConvert.DeserializeObject<CargaEmpleadoRequest>(json);
        }

        public static CargaEmpleadoRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }
            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CargaEmpleadoResponse : CommandBase
    {
        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft writes it under the field name "Empleado".
        /// The constructor parameter "empleado" still matches because the matching ignores case.
        /// </summary>
        public Obj_Empleado Empleado;

        public CargaEmpleadoResponse(Obj_Empleado empleado) : base(CommandTypes.CargaEmpleadoResponse)
        {
            Empleado = empleado;
        }

        public override byte[] GetContent()
        {
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaEmpleadoResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }
            return JsonConvert.DeserializeObject<CargaEmpleadoResponse>(json);
        }

        /// <summary>
        /// Null or zero-length input raises ArgumentNullException; whitespace-only bytes raise it
        /// in the string overload after decoding.
        /// </summary>
        public static CargaEmpleadoResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }
            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
