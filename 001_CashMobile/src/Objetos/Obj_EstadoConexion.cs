namespace CashMobile.Objetos
{
    /// <summary>
    /// Connection health snapshot. ConexionOK covers all servers together; the other flags report
    /// each link on its own.
    /// </summary>
    public class Obj_EstadoConexion
    {
        /// <summary>
        /// True si todas las conexiones a los servidores estan OK
        /// </summary>
        public bool ConexionOK;
        /// <summary>
        /// True si OK
        /// </summary>
        public bool ConexionDatos;
        /// <summary>
        /// True si OK
        /// </summary>
        public bool ConexionConfig;
        /// <summary>
        /// True si OK
        /// </summary>
        public bool ConexionImpre;
        /// <summary>
        /// True si OK
        /// </summary>
        public bool Ping;
        /// <summary>
        /// Minimo de senyal WIFI para intentar las conexiones.
        /// </summary>
        public int MinimaSenyal;
        /// <summary>
        /// Estado de la senyal, 1 Desconocida, 2 Baja, 3 Media, 4 Alta
        /// </summary>
        public int SenyalWIFI = 1;
    }
}
