using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Petición del cliente HT al servidor para saber si la contraseña introducida existe como operador
	/// </summary>
	public class PasswordHTRequest : CommandBase
	{
		//Parámetros
		[JsonProperty("codLocal")]
		public int CodLocal;

		/// <summary>
		/// The password travels as an int in plain JSON. Any leading zeros the operator typed do
		/// not survive the conversion.
		/// </summary>
		[JsonProperty("password")]
		public int Password;

		//Constructor
		public PasswordHTRequest(int codLocal, int password)
			: base(CommandTypes.PasswordHTRequest)
		{
			// Newtonsoft binds "codLocal" and "password" to these parameter names.
			CodLocal = codLocal;
			Password = password;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Whitespace input throws. The literal "null" returns null.
		/// </summary>
		public static PasswordHTRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<PasswordHTRequest>(json);
		}

		/// <summary>
		/// A null or empty array throws. Other input is decoded as UTF-8.
		/// </summary>
		public static PasswordHTRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
