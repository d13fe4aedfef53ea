/*
 * Runs the sequence that sends or cancels a note's items through a BD_Nota. ProcesarNotaAsync
 * first loads the copy-pass configuration and copies the operator, terminal, printer and
 * invoice-series data from Nota_Ca onto the BD_Nota. It then registers cancellations, prints the
 * authorisations for cancellations and invitations, registers the proforma, lowers the stock-out
 * counts, prints to the kitchen and finally saves the note.
 */
using CashMobile.Clases;
using CashMobile.Objetos;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_ProcesarNota
    {
        /// <summary>
        /// Nombre del mensaje que almancena el mensaje de error
        /// </summary>
        private string FormError = "(BD_ProcesarNota) ";

        public BD_ProcesarNota()
        {
        }
        
        /// <summary>
        /// Proceso de envio o anula articulos a cocina
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ProcesarNotaAsync(Obj_ProcesarNota _ProcesarNota)
        {
            bool _Result = true;

            try
            {
                #region Envio Nota

                BD_Nota _Nota = new BD_Nota();

                // If the copy-pass load fails, the error is logged under a fixed code with the
                // page name, and processing stops with false before any other step runs.
                if (!await _Nota.CargaCopiaPase())
                {
                    new GestorErrores("(1102) Error al Cargar Copia Pase " , "TPVPage");
                    return false;
                }


                _Nota.CodigoLocal = _ProcesarNota.Nota_Ca.CodigoLocal;
                _Nota.NumOperador = _ProcesarNota.Nota_Ca.NumOperador;
                _Nota.NombreOperador = _ProcesarNota.Nota_Ca.NombreOperador;
                _Nota.NumTerminal = _ProcesarNota.Nota_Ca.NumTerminal;
                _Nota.ConfigImpre = _ProcesarNota.Nota_Ca.ConfigImpre;
                _Nota.SerieFacturas = _ProcesarNota.Nota_Ca.SerieFacturas;
                #endregion


                // The return values of these steps are not checked. Only an exception stops the
                // chain and makes the result false, and any steps already run stay done.
                await _Nota.RegistraAnula(_ProcesarNota.LisNota, _ProcesarNota.Nota_Ca, _ProcesarNota.MesaIvaIncluido, 1);

                await _Nota.ImprimeAutorizacionAnula(_ProcesarNota.ComprobaAnula, _ProcesarNota.LisNota, _ProcesarNota.Nota_Ca);

                await _Nota.ImprimeAutorizacionInvita(_ProcesarNota.ComprobaInvita, _ProcesarNota.LisNota, _ProcesarNota.Nota_Ca);

                await _Nota.RegistraProforma(_ProcesarNota.LisNota, _ProcesarNota.Nota_Ca);

                await _Nota.RebajaStockOut(_ProcesarNota.LisNota, _ProcesarNota.Nota_Ca);

                //Imprimir a cocina
                await _Nota.Imprime(_ProcesarNota.LisNota, 0);

                await _Nota.GuardarNota(_ProcesarNota.LisNota, _ProcesarNota.Nota_Ca, _ProcesarNota.JuntaArtiPedido);


            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Procesar nota", ex, "");
                _Result = false;
            }

            return _Result;
        }
    }
}
