using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
	/// <summary>
	/// Petición del servidor a cliente HT para saber si la mesa esta actualemnte bloqueada
	/// </summary>
	public class MesaBloqueadaRequest : CommandBase
    {
		//Parámetros
		[JsonProperty("codLocal")]
		public int CodLocal;

		/// <summary>
		/// The table number alone is not unique. It is always sent together with CodLocal.
		/// </summary>
		[JsonProperty("mesa")]
		public int Mesa;

		//Constructor
		public MesaBloqueadaRequest(int codLocal, int mesa)
			: base(CommandTypes.MesaBloqueadaRequest)
		{
			// Newtonsoft binds "codLocal" and "mesa" to these parameters by name.
			CodLocal = codLocal;
			Mesa = mesa;
		}

		public override byte[] GetContent()
		{
			//Serializamos el objeto en JSON y luego lo transformamos en un array de bytes
			var jsonString = JsonConvert.SerializeObject(this);
			return Encoding.UTF8.GetBytes(jsonString);
		}

		/// <summary>
		/// Whitespace input throws before parsing. The literal "null" yields null.
		/// </summary>
		public static MesaBloqueadaRequest Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				throw new ArgumentNullException(nameof(json));
			}
			return JsonConvert.DeserializeObject<MesaBloqueadaRequest>(json);
		}

		/// <summary>
		/// The bytes must be UTF-8 JSON.
		/// </summary>
		public static MesaBloqueadaRequest Deserialize(byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
			}

			return Deserialize(Encoding.UTF8.GetString(data));
		}
	}
}
