/*
 * Wraps an Obj_ProcesarNota and a DesbloquearMesa flag in a command sent as UTF-8 JSON. GetContent
 * serializes it. Deserialize turns bytes back into text and then into the object through Json.NET,
 * which matches the constructor's parameter names to the JSON keys.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Petición de crear la nota.
	/// </summary>
	public class ProcesarNotaAsyncRequest : CommandBase
    {
		//Parámetros
		[JsonProperty("procesarNota")]
		public Obj_ProcesarNota ProcesarNota;

		/// <summary>
		/// Serialized under desbloquearMesa; if that key is missing from the JSON, the value
		/// deserializes as false.
		/// </summary>
		[JsonProperty("desbloquearMesa")]
		public bool DesbloquearMesa;

		//Constructor
		public ProcesarNotaAsyncRequest(Obj_ProcesarNota procesarNota, bool desbloquearMesa)
			: base(CommandTypes.ProcesarNotaAsyncRequest)
		{
			ProcesarNota = procesarNota;
			DesbloquearMesa = desbloquearMesa;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		public static ProcesarNotaAsyncRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<ProcesarNotaAsyncRequest>(json);
		}

		public static ProcesarNotaAsyncRequest Deserialize(byte[] data)
		{
			// A non-empty array that decodes to only whitespace gets past this check and then
			// throws from the string overload.
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
