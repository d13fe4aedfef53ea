/*
 * Carries a TPV configuration together with an Obj_ConfigHT as one command serialized to UTF-8
 * JSON. GetContent turns the object into JSON bytes, and Deserialize reverses that: bytes are
 * decoded as UTF-8 and passed to the string overload, which hands the text to Json.NET.
 */
using MobileCash.Shared.Interfaces;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Petición para guardar la configuración de los equipos y del cliente HT.
	/// </summary>
	public class GuardarConfiguracionRequest : CommandBase
    {
		//Parámetros
		[JsonProperty("configTpv")]
		public IConfigTpv ConfigTpv;

		[JsonProperty("configHT")]
		public Obj_ConfigHT ConfigHT;

		//Constructor
		public GuardarConfiguracionRequest(IConfigTpv configTpv, Obj_ConfigHT configHT)
			: base(CommandTypes.GuardarConfiguracionRequest)
		{
			ConfigTpv = configTpv;
			ConfigHT = configHT;
		}

		/// <summary>
		/// Json.NET uses this constructor when reading, because the configTpv field is typed as an
		/// interface. The concrete Config.ConfigTpv parameter tells it which class to build before
		/// the value is stored in the field.
		/// </summary>
		[JsonConstructor]
		public GuardarConfiguracionRequest(Config.ConfigTpv configTpv, Obj_ConfigHT configHT)
			: base(CommandTypes.GuardarConfiguracionRequest)
		{
			ConfigTpv = configTpv;
			ConfigHT = configHT;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		public static GuardarConfiguracionRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<GuardarConfiguracionRequest>(json);
		}

		public static GuardarConfiguracionRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
