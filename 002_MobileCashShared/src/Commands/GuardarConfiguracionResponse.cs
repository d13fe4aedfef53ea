using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta a la petición de guardar la configuración de los equipos y del cliente HT
	/// </summary>
	public class GuardarConfiguracionResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("correcto")]
		public Obj_Result_IntStr Correcto;

		//Constructor
		public GuardarConfiguracionResponse(Obj_Result_IntStr correcto)
			: base(CommandTypes.GuardarConfiguracionResponse)
		{
			// Correcto carries an Obj_Result_IntStr rather than a bool, so the reply can hold more
			// than success or failure. It may be null if the JSON omits it.
			Correcto = correcto;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Whitespace input throws ArgumentNullException. The literal "null" produces a null
		/// response object.
		/// </summary>
		public static GuardarConfiguracionResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<GuardarConfiguracionResponse>(json);
		}

		/// <summary>
		/// Decoding must stay UTF-8 to match GetContent on the sending side.
		/// </summary>
		public static GuardarConfiguracionResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
