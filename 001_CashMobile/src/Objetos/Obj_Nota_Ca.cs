/*
 * Holds the header of a note: location, Sala and Mesa, account, operator, terminal, promotion,
 * messages and order number. Its constructor stamps the business date from a new Cfg_Global.
 */
using System;
using CashMobile.Config;

namespace CashMobile.Objetos
{
    public class Obj_Nota_Ca
    {
        public int CodigoLocal { get; set; }
        public int SerieFacturas { get; set; }
        public int Sala { get; set; }
        public int Mesa { get; set; }
        public int Cuenta { get; set; }
        public int Personas { get; set; }
        public int NumOperador { get; set; }
        public string NombreOperador { get; set; }
        public int NumTerminal { get; set; }
        public int CodPromocion { get; set; }
        public int DtoPromocion { get; set; }
        public string NomPromocion { get; set; }
        public string FamPromocion { get; set; }
        public int UltimoMensaje { get; set; }
        public DateTime HoraMensaje { get; set; }
        public int NumPedido { get; set; }
        public bool Abierta { get; set; }
        public DateTime Fecha { get; set; }
        public int ConfigImpre { get; set; }

        public Obj_Nota_Ca()
        {
            NumOperador = 0;
            NumTerminal = 0;
            NombreOperador = "";
            NomPromocion = "";
            NumTerminal = 0;
            Abierta = false;

            // Building a Cfg_Global here also resets every static Cfg_Global property to its
            // defaults, and Fecha is the business date after the HoraCambioDia shift.
            Cfg_Global _Cfg_Global = new Cfg_Global();
            Fecha = _Cfg_Global.Fecha; 

        }
    }
}
