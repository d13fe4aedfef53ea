using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor a la petición de facturación de una mesa
	/// </summary>
	public class FacturarMesaAsyncResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("correcto")]
		public bool Correcto;

		//Constructor
		public FacturarMesaAsyncResponse(bool correcto)
			: base(CommandTypes.FacturarMesaAsyncResponse)
		{
			// The byte passed to the base constructor identifies this message type and must match
			// the code the other side expects for this response. Changing it breaks routing
			// between handheld and server.
			Correcto = correcto;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			// The peer decodes these bytes as UTF-8 in Deserialize(byte[]). Both ends must use the
			// same encoding.
			return Encoding.UTF8.GetBytes(jsonString);
		}

		public static FacturarMesaAsyncResponse Deserialize(string json)
		{
			// Blank or whitespace-only text is rejected here as well as null. The literal "null"
			// passes this check and makes Newtonsoft return null.
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			// With no parameterless constructor, Newtonsoft binds the "correcto" JSON value to the
			// constructor parameter of the same name. Renaming the parameter leaves Correcto at
			// false.
			return JsonConvert.DeserializeObject<FacturarMesaAsyncResponse>(json);
		}

		public static FacturarMesaAsyncResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				// An empty array is reported as ArgumentNullException, not ArgumentException.
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
