using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor al cliente HT de la comprobación de los datos de conexión para la BBDD
	/// </summary>
	public class TestearConexionesResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("estado")]
		public string Estado;

		//Constructor
		public TestearConexionesResponse(string estado)
			: base(CommandTypes.TestearConexionesResponse)
		{
			// Estado is free text chosen by the receiver. It may be null.
			Estado = estado;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Blank input throws ArgumentNullException. The literal "null" returns null.
		/// </summary>
		public static TestearConexionesResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<TestearConexionesResponse>(json);
		}

		/// <summary>
		/// The bytes must be UTF-8 JSON.
		/// </summary>
		public static TestearConexionesResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
