using MobileCash.Shared.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Petición del cliente HT al servidor de comprobación de los datos de conexión para la BBDD
	/// </summary>
	public class TestearConexionesRequest : CommandBase
    {
		//Parámetros
		[JsonProperty("datosSource")]
		public string DatosSource;

		/// <summary>
		/// The three source strings are sent verbatim in the JSON body. Any credentials they
		/// contain travel with the message.
		/// </summary>
		[JsonProperty("impreSource")]
		public string ImpreSource;

		[JsonProperty("configSource")]
		public string ConfigSource;

		//Constructor
		public TestearConexionesRequest(string datosSource, string impreSource, string configSource)
			: base(CommandTypes.TestearConexionesRequest)
		{
			// Newtonsoft binds the three strings to these parameters by name. Null values are
			// allowed and not checked.
			DatosSource = datosSource;
			ImpreSource = impreSource;
			ConfigSource = configSource;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Whitespace input throws. The literal "null" yields null.
		/// </summary>
		public static TestearConexionesRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<TestearConexionesRequest>(json);
		}

		/// <summary>
		/// The bytes are decoded as UTF-8, matching GetContent.
		/// </summary>
		public static TestearConexionesRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
