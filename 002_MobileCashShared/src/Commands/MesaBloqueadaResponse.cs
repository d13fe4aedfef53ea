using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Respuesta del cliente HT a la petición del servidor de mesa bloqueada o no
	/// </summary>
	public class MesaBloqueadaResponse : CommandBase
    {
		//Parámetros
		[JsonProperty("bloqueada")]
		public int Bloqueada;
		
		//Constructor
		public MesaBloqueadaResponse(int bloqueada)
			: base(CommandTypes.MesaBloqueadaResponse)
		{
			// Bloqueada is an int, not a bool, so the reply can carry more than two states. Its
			// values are set by the code that builds the reply.
			Bloqueada = bloqueada;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Blank input throws ArgumentNullException. The literal "null" yields null.
		/// </summary>
		public static MesaBloqueadaResponse Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}
			return JsonConvert.DeserializeObject<MesaBloqueadaResponse>(json);
		}

		/// <summary>
		/// The bytes are decoded as UTF-8, matching GetContent.
		/// </summary>
		public static MesaBloqueadaResponse Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
