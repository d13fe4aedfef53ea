/*
 * Wraps a TPV configuration and a mobile code in a command that travels as UTF-8 JSON. GetContent
 * serializes the whole object, and the Deserialize overloads rebuild it: the byte overload decodes
 * UTF-8 and hands off to the string overload, which lets Json.NET call the constructor marked
 * JsonConstructor.
 */
using MobileCash.Shared.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Petición del servidor a guardar la configuración del TPV
	/// </summary>
	public class GuardaCfgTpvRequest:CommandBase
    {
		//Parámetros
		[JsonProperty("cfg_Tpv")]
		public IConfigTpv Cfg_Tpv;

		[JsonProperty("codMobile")]
		public int CodMobile;

		//Constructor
		public GuardaCfgTpvRequest(int codMobile, IConfigTpv cfg_Tpv)
			: base(CommandTypes.GuardaCfgTpvRequest)
		{
			Cfg_Tpv = cfg_Tpv;
			CodMobile = codMobile;
		}

		/// <summary>
		/// Json.NET cannot create an interface, so this overload names the concrete
		/// Config.ConfigTpv type. The JSON keys cfg_Tpv and codMobile are matched to these
		/// parameters by name.
		/// </summary>
		[JsonConstructor]
		public GuardaCfgTpvRequest(int codMobile, Config.ConfigTpv cfg_Tpv)
			: base(CommandTypes.GuardaCfgTpvRequest)
		{
			Cfg_Tpv = cfg_Tpv;
			CodMobile = codMobile;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		public static GuardaCfgTpvRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<GuardaCfgTpvRequest>(json);
		}

		public static GuardaCfgTpvRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
