/*
 * Exposes read-only client, device and connection settings: codes, names, IP, port, terminal.
 */
namespace MobileCash.Shared.Interfaces
{
    public interface ISettings
    {
        int CodigoCliente { get; }
        int CodigoMobile { get; }
        string IPConexion { get; }
        string NombreMobile { get; }
        int PuertoConexion { get; }
        string Terminal { get; }
    }
}
