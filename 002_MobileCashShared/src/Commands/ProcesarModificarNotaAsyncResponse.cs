using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor a la petición de procesar las líneas nuevas de una nota
	/// </summary>
	public class ProcesarModificarNotaAsyncResponse : CommandBase
	{
		//Parámetros
		[JsonProperty("correcto")]
		public Obj_Result_IntStr Correcto;
		
		//Constructor
		public ProcesarModificarNotaAsyncResponse(Obj_Result_IntStr correcto)
			: base(CommandTypes.ProcesarModificarNotaAsyncResponse)
		{
			// Correcto is an Obj_Result_IntStr rather than a bool. It may be null if the JSON
			// lacks it.
			Correcto = correcto;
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
		public static ProcesarModificarNotaAsyncResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<ProcesarModificarNotaAsyncResponse>(json);
		}

		/// <summary>
		/// The bytes are decoded as UTF-8, matching GetContent.
		/// </summary>
		public static ProcesarModificarNotaAsyncResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
