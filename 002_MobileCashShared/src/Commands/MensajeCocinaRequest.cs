/*
 * Bundles a local code, a table, an Obj_MensaCoc_Svr, a free-text message and the numbers
 * NumTerminal, SerieFacturas, NumOperador and ConfigImpre into one command sent as UTF-8 JSON.
 * GetContent writes every JsonProperty field. Deserialize decodes UTF-8 bytes, rejects empty or
 * whitespace-only text with ArgumentNullException, and lets Json.NET rebuild the object through
 * the constructor.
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
	/// Petión del cliente HT al servidor para mandar el mensaje personalizado a cocina
	/// </summary>
	public class MensajeCocinaRequest : CommandBase
	{
		//Parámetros
		[JsonProperty("codLocal")]
		public int CodLocal;

		[JsonProperty("mesa")]
		public int Mesa;

		[JsonProperty("mensaCoc")]
		public Obj_MensaCoc_Svr MensaCoc;

		/// <summary>
		/// May be null; Json.NET then writes it as a JSON null and reads it back as null.
		/// </summary>
		[JsonProperty("mensajePersonalizado")]
		public string MensajePersonalizado;

		[JsonProperty("numTerminal")]
		public int NumTerminal;

		[JsonProperty("serieFacturas")]
		public int SerieFacturas;

		[JsonProperty("numOperador")]
		public int NumOperador;

		[JsonProperty("configImpre")]
		public int ConfigImpre;

		[JsonProperty("fecha")]
		public DateTime Fecha;

		//Constructor
		public MensajeCocinaRequest(int codLocal, int mesa, Obj_MensaCoc_Svr mensaCoc, string mensajePersonalizado, int numTerminal, int serieFacturas, int numOperador, int configImpre, DateTime fecha)
			: base(CommandTypes.MensajeCocinaRequest)
		{
			// Each parameter name matches its field's JSON key, and Json.NET relies on that match
			// when it calls this constructor. A renamed parameter with no matching key would be
			// left at its default value.
			CodLocal = codLocal;
			Mesa = mesa;
			MensaCoc = mensaCoc;
			MensajePersonalizado = mensajePersonalizado;
			NumTerminal = numTerminal;
			SerieFacturas = serieFacturas;
			NumOperador = numOperador;
			ConfigImpre = configImpre;
			Fecha = fecha;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		public static MensajeCocinaRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}

			return JsonConvert.DeserializeObject<MensajeCocinaRequest>(json);
		}

		public static MensajeCocinaRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
