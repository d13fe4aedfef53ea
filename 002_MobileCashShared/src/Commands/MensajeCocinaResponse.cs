using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor al cliente HT a la petición de mandar mensaje personalizado a cocina
	/// </summary>
	public class MensajeCocinaResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("correcto")]
		public bool Correcto;

		//Constructor
		public MensajeCocinaResponse(bool correcto)
			: base(CommandTypes.MensajeCocinaResponse)
		{
			// Message code 96 answers request code 95.
			Correcto = correcto;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Whitespace input throws. The JSON literal "null" returns null.
		/// </summary>
		public static MensajeCocinaResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<MensajeCocinaResponse>(json);
		}

		/// <summary>
		/// The bytes are decoded as UTF-8, matching GetContent.
		/// </summary>
		public static MensajeCocinaResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
