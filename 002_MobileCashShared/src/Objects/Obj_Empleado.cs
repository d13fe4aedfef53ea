/*
 * Carries an employee code and name with two message strings, under capitalized JSON keys unlike
 * the camelCase keys used by most records here. Json.NET must build it through its only
 * constructor, which takes codigo before nombre.
 */
using Newtonsoft.Json;
namespace MobileCash.Shared.Objects{
    public class Obj_Empleado {

        [JsonProperty("Nombre")]
        public string Nombre;

        [JsonProperty("Codigo")]
        public int Codigo;

        [JsonProperty("MensajeIni")]
        public string MensajeIni;

        [JsonProperty("MensajeFin")]
        public string MensajeFin;

        public Obj_Empleado(int codigo, string nombre, string mensajeIni, string mensajeFin) {
            Codigo = codigo;
            Nombre = nombre;
            MensajeIni = mensajeIni;
            MensajeFin = mensajeFin;
        }
    }
}
