/*
 * Packs the data for invoicing a table into one JSON message. It holds two double arrays, Tipo_Iva
 * and Tipo_Rec, with an int Tot_Bases; the note header and totals objects; per-payment totals;
 * detail and print flags; and customer, operator and printer-configuration codes. It also carries
 * the invoice register fields, a date, a time and a default TPV configuration. With no
 * parameterless constructor, Json.NET has to build it through the constructor below.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace MobileCash.Shared.Objects{
    public class Obj_FacturarMesa {
        [JsonProperty("tot_Bases")]
        public int Tot_Bases;

        [JsonProperty("tipo_Iva")]
        public double[] Tipo_Iva;

        [JsonProperty("tipo_Rec")]
        public double[] Tipo_Rec;

        [JsonProperty("nota_Ca")]
        public Obj_Nota_Ca Nota_Ca;

        [JsonProperty("obj_Total")]
        public Obj_Total Obj_Total;

        [JsonProperty("lisTotalFCobro")]
        public ObservableCollection<Obj_Total_Cobro_Svr> LisTotalFCobro;

        [JsonProperty("conDetalle")]
        public bool ConDetalle;

        [JsonProperty("conImpresion")]
        public bool ConImpresion;

        [JsonProperty("numPedidoFac")]
        public int NumPedidoFac;

        [JsonProperty("clienteCuenta")]
        public int ClienteCuenta;

        [JsonProperty("operador")]
        public int Operador;

        [JsonProperty("configImpre")]
        public int ConfigImpre;

        [JsonProperty("mesaIvaIncluido")]
        public bool MesaIvaIncluido;

        [JsonProperty("reg_Factura")]
        public int Reg_Factura;

        [JsonProperty("reg_Factura_1_Valores")]
        public string Reg_Factura_1_Valores;

        [JsonProperty("fecha")]
        public DateTime Fecha;

        [JsonProperty("hora")]
        public DateTime Hora;

        [JsonProperty("defaultConfigTPV")]
        public int DefaultConfigTPV;

        /// <summary>
        /// Eighteen positional arguments whose order differs from the field order: _ClienteCuenta
        /// comes before MesaIvaIncluido and NumPedidoFac. Several adjacent int parameters,
        /// NumPedidoFac through Reg_Factura, can be swapped without a compile error.
        /// </summary>
        public Obj_FacturarMesa(int _Tot_Bases, double[] _Tipo_Iva, double[] _Tipo_Rec, Obj_Nota_Ca _Nota_Ca, 
            Obj_Total _Obj_Total, ObservableCollection<Obj_Total_Cobro_Svr> _LisTotalFCobro, 
            bool _ConDetalle, bool _ConImpresion, int _ClienteCuenta, 
            bool MesaIvaIncluido, int NumPedidoFac, int Operador, int ConfigImpre, 
            int Reg_Factura, string Reg_Factura_1_Valores, DateTime _Fecha, DateTime _Hora, int _DefaultConfigTPV) {

            Tot_Bases = _Tot_Bases;
            // The two arrays, and the collection below, are stored by reference, so later changes
            // the caller makes to their contents show here.
            Tipo_Iva = _Tipo_Iva;
            Tipo_Rec = _Tipo_Rec;
            Nota_Ca = _Nota_Ca;
            Obj_Total = _Obj_Total;
            LisTotalFCobro = _LisTotalFCobro;
            ConDetalle = _ConDetalle;
            ConImpresion = _ConImpresion;
            // Parameters named exactly like their fields need the this. prefix. Without it the
            // parameter would be assigned to itself and the field would keep its default.
            this.NumPedidoFac = NumPedidoFac;
            ClienteCuenta = _ClienteCuenta;
            this.Operador = Operador;
            this.ConfigImpre = ConfigImpre;
            this.MesaIvaIncluido = MesaIvaIncluido;
            this.Reg_Factura = Reg_Factura;
            this.Reg_Factura_1_Valores = Reg_Factura_1_Valores;
            Fecha = _Fecha;
            Hora = _Hora;
            DefaultConfigTPV = _DefaultConfigTPV;
        }
    }
}
