/*
 * Gathers fourteen lists of catalogue and configuration records into one object, so they serialize
 * as a single JSON document with each list under its own key. It has no parameterless constructor,
 * so Json.NET has to build it through the one public constructor.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MobileCash.Shared.Objects {
    public class Obj_ConfigInicial {

        /// <summary>
        /// The JSON keys mix styles, such as mesasPlano beside grupCa_Svr. Whatever reads or writes
        /// the other side must use exactly these names.
        /// </summary>
        [JsonProperty("mesasPlano")]
        public List<Obj_MesaPlano_Svr> MesasPlano_Svr;

        [JsonProperty("planos")]
        public List<Obj_Plano_Svr> Planos_Svr;

        [JsonProperty("grupCa_Svr")]
        public List<Obj_GrupCa_Svr> GrupCa_Svr;

        [JsonProperty("grupCu_Svr")]
        public List<Obj_GrupCu_Svr> GrupCu_Svr;

        [JsonProperty("extraCa_Svr")]
        public List<Obj_ExtraCa_Svr> ExtraCa_Svr;

        [JsonProperty("extraCu_Svr")]
        public List<Obj_ExtraCu_Svr> ExtraCu_Svr;

        /// <summary>
        /// Uses the same element type as GrupCu_Svr, so combo entries and ordinary group items
        /// share one shape and are told apart only by which list holds them.
        /// </summary>
        [JsonProperty("comboCu_Svr")]
        public List<Obj_GrupCu_Svr> ComboCu_Svr;

        [JsonProperty("codBarras")]
        public List<Obj_CodBarras> CodBarras;

        [JsonProperty("mensaCoc")]
        public List<Obj_MensaCoc_Svr> MensaCoc;

        [JsonProperty("clienteEnCuenta")]
        public List<Obj_ClienteEnCuenta_Svr> ClienteEnCuenta_Svr;

        [JsonProperty("formaCobro")]
        public List<Obj_FormaCobro_Svr> FormaCobro_Svr;

        [JsonProperty("impresoras")]
        public List<Obj_Impresora> Impresoras;

        [JsonProperty("servicios")]
        public List<Obj_Servicio_Svr> Servicios_Svr;

        [JsonProperty("camareros")]
        public List<Obj_Camarero_Svr> Camareros_Svr;

        /// <summary>
        /// Stores each list reference as passed, without copying, so later changes the caller makes
        /// to a list show here. A null argument leaves that field null.
        /// </summary>
        public Obj_ConfigInicial(List<Obj_MesaPlano_Svr> mesasPlanoSvr, List<Obj_Plano_Svr> planos, List<Obj_GrupCa_Svr> grupCaSvr, List<Obj_GrupCu_Svr> grupCuSvr
                             , List<Obj_ExtraCa_Svr> extraCaSvr, List<Obj_ExtraCu_Svr> extraCuSvr, List<Obj_GrupCu_Svr> comboCuSvr, List<Obj_CodBarras> codBarras
                             , List<Obj_MensaCoc_Svr> mensaCoc, List<Obj_ClienteEnCuenta_Svr> clienteEnCuenta
                             ,List<Obj_FormaCobro_Svr> formaCobro, List<Obj_Impresora> impresoras
                             , List<Obj_Servicio_Svr> servicios, List<Obj_Camarero_Svr> camareros) {
            MesasPlano_Svr = mesasPlanoSvr;
            Planos_Svr = planos;
            GrupCa_Svr = grupCaSvr;
            GrupCu_Svr = grupCuSvr;
            ExtraCa_Svr = extraCaSvr;
            ExtraCu_Svr = extraCuSvr;
            ComboCu_Svr = comboCuSvr;
            CodBarras = codBarras;
            MensaCoc = mensaCoc;
            ClienteEnCuenta_Svr = clienteEnCuenta;
            FormaCobro_Svr = formaCobro;
            Impresoras = impresoras;
            Servicios_Svr = servicios;
            Camareros_Svr = camareros;
        }
    }
}
