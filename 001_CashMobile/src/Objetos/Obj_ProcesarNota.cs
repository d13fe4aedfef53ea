/*
 * Bundles what is needed to process a note: its header, a copy of its lines, and the IVA and check
 * flags taken from Cfg_Tpv and Obj_Mesa.
 */
using System;
using System.Collections.ObjectModel;
using CashMobile.Config;


namespace CashMobile.Objetos
{
    public class Obj_ProcesarNota
    {
        public Obj_Nota_Ca Nota_Ca { get; set; }
        public ObservableCollection<Obj_Nota> LisNota { get; set; }
        public Boolean MesaIvaIncluido { get; set; }
        public Boolean ComprobaAnula { get; set; }
        public Boolean ComprobaInvita { get; set; }
        public int JuntaArtiPedido { get; set; }

        /// <summary>
        /// All four arguments are dereferenced, so a null one throws. LisNota is a new collection,
        /// so adding or removing lines later does not change the caller's collection.
        /// </summary>
        public Obj_ProcesarNota(Cfg_Tpv _Cfg_Tpv, Obj_Nota_Ca _Nota_Ca, Obj_Mesa _Mesa, ObservableCollection<Obj_Nota> _LisNota)
        {
            Nota_Ca = _Nota_Ca;
            MesaIvaIncluido = _Mesa.IVAIncluido;
            ComprobaAnula = _Cfg_Tpv.ComprobaAnula;
            ComprobaInvita = _Cfg_Tpv.ComprobaInvita;
            JuntaArtiPedido = _Cfg_Tpv.JuntaArtiPedido;

            LisNota = new ObservableCollection<Obj_Nota>();
            if (_LisNota.Count > 0)
            {
                foreach (Obj_Nota _Nota in _LisNota)
                {
                    LisNota.Add(_Nota);
                }
            }

        }

    }
}
