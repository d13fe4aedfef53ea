/*
 * Packs tax data, an Obj_Nota_Ca, a date, a time and an operator number into one command sent as
 * UTF-8 JSON. The single constructor fills every field, and because its parameter names match the
 * JSON keys, Json.NET uses it to rebuild the object in Deserialize. The byte overload decodes
 * UTF-8 and delegates to the string overload, which rejects empty or whitespace-only text.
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
	/// Petición del cliente HT al servidor para imprimir un ticket de nota
	/// </summary>
	public class ImprimirProformaRequest:CommandBase
    {
		//Parámetros
		[JsonProperty("tot_Bases")]
		public int Tot_Bases;

		/// <summary>
		/// Both arrays are stored by reference, not copied, so changes the caller makes to them
		/// before GetContent appear in the JSON.
		/// </summary>
		[JsonProperty("tipo_Iva")]
		public double[] Tipo_Iva;

		[JsonProperty("tipo_Rec")]
		public double[] Tipo_Rec;

		[JsonProperty("ivaIncluido")]
		public bool IvaIncluido;

		[JsonProperty("nota_Ca")]
		public Obj_Nota_Ca Nota_Ca;

		[JsonProperty("fecha")]
		public DateTime Fecha;

		/// <summary>
		/// Hora is a full DateTime serialized on its own, separate from Fecha.
		/// </summary>
		[JsonProperty("hora")]
		public DateTime Hora;

		[JsonProperty("operador")]
		public int Operador;

		//Constructor
		public ImprimirProformaRequest(int tot_Bases, double[] tipo_Iva, double[] tipo_Rec, bool ivaIncluido, Obj_Nota_Ca nota_Ca, DateTime fecha, DateTime hora, int operador)
			: base(CommandTypes.ImprimirProformaRequest)
		{
			Tot_Bases = tot_Bases;
			Tipo_Iva = tipo_Iva;
			Tipo_Rec = tipo_Rec;
			IvaIncluido = ivaIncluido;
			Nota_Ca = nota_Ca;
			Fecha = fecha;
			Hora = hora;
			Operador = operador;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		public static ImprimirProformaRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<ImprimirProformaRequest>(json);
		}

		public static ImprimirProformaRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
