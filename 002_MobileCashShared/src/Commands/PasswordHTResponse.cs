using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor al cliente HT a la comprobación del PasswordHT
	/// </summary>
	public class PasswordHTResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("result")]
		public bool Result;

		//Constructor
		public PasswordHTResponse(bool result)
			: base(CommandTypes.PasswordHTResponse)
		{
			// Message code 6 answers request code 5.
			Result = result;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Blank input throws ArgumentNullException. The JSON literal "null" yields null.
		/// </summary>
		public static PasswordHTResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<PasswordHTResponse>(json);
		}

		/// <summary>
		/// The bytes must be UTF-8 JSON.
		/// </summary>
		public static PasswordHTResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
