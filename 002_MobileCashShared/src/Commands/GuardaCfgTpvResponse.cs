using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor a la petición de guardar la configuración del TPV
	/// </summary>
	public class GuardaCfgTpvResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("result")]
		public bool Result;

		//Constructor
		public GuardaCfgTpvResponse(bool result)
			: base(CommandTypes.GuardaCfgTpvResponse)
		{
			// The message code is 16, paired with request code 15. Keep both in step with the
			// peer.
			Result = result;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Whitespace input throws before parsing. The JSON literal "null" yields a null result, so
		/// callers must check for it.
		/// </summary>
		public static GuardaCfgTpvResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<GuardaCfgTpvResponse>(json);
		}

		public static GuardaCfgTpvResponse Deserialize(byte[] data)
		{
			// The bytes are decoded as UTF-8, matching the encoding used in GetContent.
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
