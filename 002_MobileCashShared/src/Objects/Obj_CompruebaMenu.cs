/*
 * Bundles a table number, a list of notes and two strings for a menu check, and can copy notes
 * into a collection of its own.
 */
using MobileCash.Shared.ErrorHandling;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MobileCash.Shared.Objects{
    public class Obj_CompruebaMenu {

        [JsonProperty("mesa")]
        public int Mesa;

        [JsonProperty("lisNota")]
        public ObservableCollection<Obj_Nota_Svr> LisNota;

        [JsonProperty("origen")]
        public string Origen;

        [JsonProperty("controlArticulosMenu")]
        public string ControlArticulosMenu;

        /// <summary>
        /// Replaces LisNota with a fresh collection before anything else, so an empty source leaves
        /// it empty, not null, and earlier notes are dropped. A null source makes Count throw. That
        /// exception goes to a new GestorErrores and isn't rethrown, leaving LisNota empty.
        /// </summary>
        public void CargarListaNota(ObservableCollection<Obj_Nota_Svr> _Lis_Nota_Tmp) {
            try {
                LisNota = new ObservableCollection<Obj_Nota_Svr>();
                if (_Lis_Nota_Tmp.Count < 1) {
                    return;
                }

                foreach (Obj_Nota_Svr i_Nota in _Lis_Nota_Tmp) {
                    LisNota.Add(i_Nota);
                }
            } catch (Exception exc) {
                new GestorErrores("Error al asignar nota en Obj_CompruebaMenu", exc, "");
            }
        }
    }
}
