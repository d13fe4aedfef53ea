using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor al cliente HT de la imprimir un ticket de nota
	/// </summary>
	public class ImprimirProformaResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("correcto")]
		public bool Correcto;

		//Constructor
		public ImprimirProformaResponse(bool correcto)
			: base(CommandTypes.ImprimirProformaResponse)
		{
			// Message code 98 is the reply to request code 97.
			Correcto = correcto;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Input that is blank or only whitespace throws. The literal "null" returns null.
		/// </summary>
		public static ImprimirProformaResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<ImprimirProformaResponse>(json);
		}

		/// <summary>
		/// The bytes must be UTF-8 JSON.
		/// </summary>
		public static ImprimirProformaResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
