/*
 * Runs the invoicing sequence for a table through one BD_Nota. It calls CargaCopiaPase, copies the
 * header fields from Nota_Ca, records a proforma movement and calls FactuNota. Only when an
 * invoice number above zero comes back does it call Registros and ImprimirFactura. The method
 * returns false only when an exception is thrown, so a non-positive invoice number still returns
 * true.
 */
using System;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    public class BD_FacturarMesa
    {
        private string FormError = "(BDFacturarMesa) ";

        public async Task<bool> FacturarMesaAsync(Obj_FacturarMesa _FacturarMesa)
        {
            bool _Result = true;

            try
            { 
                // Operator, terminal, local, print config and series are copied onto _Nota after
                // CargaCopiaPase and before the movement, invoice and print calls.
                BD_Nota _Nota = new BD_Nota();
                await _Nota.CargaCopiaPase();
                _Nota.CodigoLocal = _FacturarMesa.Nota_Ca.CodigoLocal;
                _Nota.NumOperador = _FacturarMesa.Nota_Ca.NumOperador;
                _Nota.NombreOperador = _FacturarMesa.Nota_Ca.NombreOperador;
                _Nota.NumTerminal = _FacturarMesa.Nota_Ca.NumTerminal;
                _Nota.ConfigImpre = _FacturarMesa.Nota_Ca.ConfigImpre;
                _Nota.SerieFacturas = _FacturarMesa.Nota_Ca.SerieFacturas;

                await _Nota.Movimientos_Proforma(_FacturarMesa.Nota_Ca.SerieFacturas
                    , _FacturarMesa.Nota_Ca.NumTerminal, _FacturarMesa.Nota_Ca.NumOperador, 0, _FacturarMesa.Nota_Ca.Mesa
                    , "TPV", "Hacer Factura", "", 0, 0, false);




                double NumFactura = await _Nota.FactuNota(_FacturarMesa.cfg_Tpv, _FacturarMesa.Nota_Ca.SerieFacturas, _FacturarMesa.MesaIvaIncluido,
                                              _FacturarMesa.Obj_Total, _FacturarMesa.LisTotalFCobro, _FacturarMesa.ClienteCuenta);
                // A NumFactura of 0 or less skips Registros and ImprimirFactura without raising an
                // error.
                if (NumFactura > 0)
                {
                    await _Nota.Registros(_FacturarMesa.Nota_Ca.SerieFacturas, _FacturarMesa.Reg_Factura, _FacturarMesa.Nota_Ca.NumTerminal, _FacturarMesa.Nota_Ca.NumOperador, _FacturarMesa.Obj_Total.Importe, NumFactura, _FacturarMesa.Nota_Ca.Mesa, 1, _FacturarMesa.Reg_Factura_1_Valores);
                    await _Nota.ImprimirFactura(_FacturarMesa.ConDetalle, _FacturarMesa.ConfigImpre, _FacturarMesa.Obj_Total.Mesa, NumFactura, _FacturarMesa.Nota_Ca.SerieFacturas, _FacturarMesa.NumPedidoFac, _FacturarMesa.Operador);
                }
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Facturar Nota ", ex,"");
                _Result = false;
            }

            return _Result;
        }

    }
}
