using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del servidor a la petición de procesar nota
	/// </summary>
	public class ProcesarNotaAsyncResponse : CommandBase
    {
		//Parámetros
		[JsonProperty("correcto")]
		public Obj_Result_IntStr Correcto;

		//Constructor
		public ProcesarNotaAsyncResponse(Obj_Result_IntStr correcto)
			: base(CommandTypes.ProcesarNotaAsyncResponse)
		{
			// Message code 88 answers request code 87.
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
		public static ProcesarNotaAsyncResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<ProcesarNotaAsyncResponse>(json);
		}

		/// <summary>
		/// A null or empty array throws. Other input is decoded as UTF-8.
		/// </summary>
		public static ProcesarNotaAsyncResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
