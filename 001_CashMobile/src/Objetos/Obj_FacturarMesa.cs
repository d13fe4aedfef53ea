/*
 * Bundles what billing one table needs: TPV config, note header, totals, payment totals list,
 * detail flag and client account, plus values copied out of the totals, the table and Cfg_Global.
 */
using CashMobile.Config;
using System.Collections.ObjectModel;

namespace CashMobile.Objetos
{
    public class Obj_FacturarMesa
    {
        public Cfg_Tpv cfg_Tpv { get; set; }
        public Obj_Nota_Ca Nota_Ca { get; set; }
        public Obj_Total Obj_Total { get; set; }
        public ObservableCollection<Obj_Total_Cobro> LisTotalFCobro { get; set; }
        public bool ConDetalle { get; set; }
        public int NumPedidoFac { get; set; }
        public int ClienteCuenta { get; set; }
        public int Operador { get; set; }
        public int ConfigImpre { get; set; }
        public bool MesaIvaIncluido { get; set; }
        public int Reg_Factura { get; set; }
        public string Reg_Factura_1_Valores { get; set; }

        /// <summary>
        /// Order number, operator and print config are read from _Obj_Total, and only IVAIncluido
        /// is read from _Mesa, which is not kept. The two Reg_Factura values are taken from
        /// Cfg_Global when the object is built, so later reassignments there are not seen here.
        /// </summary>
        public Obj_FacturarMesa(Cfg_Tpv _Cfg_Tpv, Obj_Nota_Ca _Nota_Ca, Obj_Mesa _Mesa, Obj_Total _Obj_Total, ObservableCollection<Obj_Total_Cobro> _LisTotalFCobro, bool _ConDetalle, int _ClienteCuenta)
        {
            cfg_Tpv = _Cfg_Tpv;
            Nota_Ca = _Nota_Ca;
            Obj_Total = _Obj_Total;
            LisTotalFCobro = _LisTotalFCobro;
            ConDetalle = _ConDetalle;
            NumPedidoFac = _Obj_Total.NumPedido;
            ClienteCuenta = _ClienteCuenta;
            Operador = _Obj_Total.NumOperador;
            ConfigImpre = _Obj_Total.ConfigImpre;
            MesaIvaIncluido = _Mesa.IVAIncluido;
            Reg_Factura = Cfg_Global.Reg_Factura;
            Reg_Factura_1_Valores = Cfg_Global.Reg_Factura_1_Valores;
        }
    }
}
