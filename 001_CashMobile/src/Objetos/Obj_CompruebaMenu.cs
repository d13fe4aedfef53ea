/*
 * Holds a table number, an origin, a menu-check string and a note list filled by copying
 * references from another collection.
 */
using CashMobile.Clases;
using System;
using System.Collections.ObjectModel;

namespace CashMobile.Objetos
{
    public class Obj_CompruebaMenu
    {
        public int Mesa { get; set; }
        public ObservableCollection<Obj_Nota> LisNota { get; set; }
        public string Origen { get; set; }
        public string ControlArticulosMenu { get; set; }
        private string FormError = "(Obj_CompruebaMenu) ";
        #region ***************************************************************FUNCIONES GENERALES********************************************************
        // Para eliminar sin poner un Thread.Sleep(5)
        public void CargarListaNota(ObservableCollection<Obj_Nota> _Lis_Nota_Tmp)
        {
            try
            {
                // A fresh collection replaces any earlier LisNota, so an empty input leaves it
                // empty rather than null, and code holding the old list keeps its old items.
                LisNota = new ObservableCollection<Obj_Nota>();
                // A null source throws on Count; the error is logged through GestorErrores and
                // LisNota stays the new empty collection.
                if (_Lis_Nota_Tmp.Count < 1) { return; }
                foreach (Obj_Nota item in _Lis_Nota_Tmp)
                {
                    // The same Obj_Nota instances as in the source are added, so changes to an
                    // item show in both lists.
                    LisNota.Add(item);
                }
            }
            catch (Exception ex) { new GestorErrores(FormError + "Error al asignar nota en Obj_CompruebaMenu", ex); }
        }
        #endregion
    }
}
