/*
 * Defines the TPV configuration values that some commands carry in an IConfigTpv field. Most
 * members are read-only, but CentroVenta, CodigoLocal, ConfigImpre, NombreOperador, NumOperador,
 * PermitirFactura, PermitirProforma, BloquearNoVertical, Redimensionar and SerieFacturas also have
 * setters. When a command is serialized, Json.NET writes the properties of the object's runtime
 * class. Reading it back needs a concrete class such as Config.ConfigTpv, which the
 * JsonConstructor overloads supply.
 */
namespace MobileCash.Shared.Interfaces
{
	/// <summary>
	/// Contiene la carga de los datos de la la configuración del TPV.
	/// </summary>
	public interface IConfigTpv
	{
		/// <summary>
		/// Only getters are declared here, so changing a read-only value needs the implementing
		/// class.
		/// </summary>
		int CambioTexto { get; }

		bool Cargado { get; }

		int CentroVenta { get; set; }

		bool CodigoBarras { get; }

		int CodigoLocal { get; set; }

		bool ComprobaAnula { get; }

		bool ComprobaInvita { get; }

		int ConfigImpre { get; set; }

		string ControlArticulosMenu { get; }

		int DecimalesCantidad { get; }

		int DecimalesPrecio { get; }

		int ExtraCa_AltoCuadro { get; }

		float ExtraCa_FuenteSize { get; }

		bool ExtraCa_Negrita { get; }

		int ExtraCu_AltoCuadro { get; }

		float ExtraCu_FuenteSize { get; }

		bool ExtraCu_MostrarPrecio { get; }

		bool ExtraCu_Negrita { get; }

		int GrupCa_AltoCuadro { get; }

		float GrupCa_FuenteSize { get; }

		bool GrupCa_Negrita { get; }

		int GrupCu_AltoCuadro { get; }

		int GrupCu_ColumnasCuadro { get; }

		float GrupCu_FuenteSize { get; }

		bool GrupCu_MostrarPrecio { get; }

		bool GrupCu_Negrita { get; }

		bool GrupCu_TipoLista { get; }

		bool GrupExtra_CargaColor { get; }

		int HeredarPrioridad { get; }

		int HoraCambioDia { get; }

		int JuntaArtiPedido { get; }

		int MaxPrioCorta { get; }

		int MinPrioCorta { get; }

		string NombreOperador { get; set; }

		bool Nota_MostrarPrecio { get; }

		int NumOperador { get; set; }

		bool PermitirFactura { get; set; }

		bool PermitirProforma { get; set; }

		bool BloquearNoVertical { get; set; }

		int PlanoAlto { get; }

		int PlanoAncho { get; }

		double PrecioVarios { get; }

		double Redimensionar { get; set; }

		int SerieFacturas { get; set; }

		string TextoAutomatico { get; }

		double[] Tipo_Iva { get; }

		double[] Tipo_Rec { get; }

		int Tot_Bases { get; }

		int MaxPrioridad { get; }

		int DefaultConfigTPV { get; }
	}
}
