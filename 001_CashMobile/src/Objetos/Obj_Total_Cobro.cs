/*
 * Holds one payment line of a total: payment form, amounts delivered, change, tip and pending
 * amount, plus its Obj_Formas_Cobro settings.
 */
using CashMobile.Constantes;
using CashMobile.Config;
using CashMobile.Clases;

namespace CashMobile.Objetos
{
    public class Obj_Total_Cobro
    {
        public int FormaCobro { get; set; }
        public string Descripcion { get; set; }
        public double Importe { get; set; }
        public double Entregado { get; set; }
        public double Cambio { get; set; }
        public double Propina { get; set; }
        public double Cliente { get; set; }
        public double Pendiente { get; set; }

        public Obj_Formas_Cobro CfCobro { get; set; }


        /// <summary>
        /// Computed on every read, so it reflects the current Entregado and the current
        /// Const_General.DecimalesMoneda.
        /// </summary>
        public string EntregadoFmt
        { 
            get
            {
                return utils.FormateaSTR(Entregado.ToString(), Const_General.DecimalesMoneda);
            }
        }

        public Obj_Total_Cobro()
        {
            Descripcion = "";
        }

    }
}
