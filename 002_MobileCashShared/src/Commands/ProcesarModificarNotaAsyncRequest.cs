/*
 * Sends an Obj_ProcesarNota, a list of Obj_Nota_Svr items under lisElimina, and a date as one
 * command encoded as UTF-8 JSON. GetContent serializes the object. The Deserialize overloads
 * decode UTF-8 bytes, reject null, empty or whitespace-only input with ArgumentNullException, and
 * let Json.NET rebuild the object through the constructor.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Petición de procesar las líneas nuevas de una nota
	/// </summary>
	public class ProcesarModificarNotaAsyncRequest : CommandBase
	{
		//Parámetros
		[JsonProperty("procesarNota")]
		public Obj_ProcesarNota ProcesarNota;

		/// <summary>
		/// An empty collection is written as [] and a null one as null, and each comes back the
		/// same way after Deserialize.
		/// </summary>
		[JsonProperty("lisElimina")]
		public ObservableCollection<Obj_Nota_Svr> LisElimina;

		[JsonProperty("fecha")]
		public DateTime Fecha;

		//Constructor
		public ProcesarModificarNotaAsyncRequest(Obj_ProcesarNota procesarNota, ObservableCollection<Obj_Nota_Svr> lisElimina, DateTime fecha)
			: base(CommandTypes.ProcesarModificarNotaAsyncRequest)
		{
			ProcesarNota = procesarNota;
			LisElimina = lisElimina;
			Fecha = fecha;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		public static ProcesarModificarNotaAsyncRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<ProcesarModificarNotaAsyncRequest>(json);
		}

		public static ProcesarModificarNotaAsyncRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
