/*
 * Bundles a note header, its line items and several processing flags into one JSON payload.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class Obj_ProcesarNota
    {
        [JsonProperty("nota_Ca")]
        public Obj_Nota_Ca Nota_Ca;
        [JsonProperty("lisNota")]
        public ObservableCollection<Obj_Nota_Svr> LisNota;
        [JsonProperty("mesaIvaIncluido")]
        public Boolean MesaIvaIncluido;
        [JsonProperty("comprobaAnula")]
        public Boolean ComprobaAnula;
        [JsonProperty("comprobaInvita")]
        public Boolean ComprobaInvita;
        [JsonProperty("juntaArtiPedido")]
        public int JuntaArtiPedido;

        /// <summary>
        /// ComprobaInvita has no parameter here and stays false unless assigned afterwards.
        /// Json.NET matches constructor parameters to keys by name, so comprobaAnula,
        /// juntaArtiPedido and mesaIvaIncluido arrive through it. nota_Ca and lisNota are set on
        /// the fields after construction.
        /// </summary>
        public Obj_ProcesarNota(Boolean comprobaAnula, int juntaArtiPedido, Obj_Nota_Ca _Nota_Ca, Boolean mesaIvaIncluido, ObservableCollection<Obj_Nota_Svr> _LisNota)
        {
            Nota_Ca = _Nota_Ca;
            MesaIvaIncluido = mesaIvaIncluido;
            ComprobaAnula = comprobaAnula;
            JuntaArtiPedido = juntaArtiPedido;
            LisNota = _LisNota;
        }
    }
}
