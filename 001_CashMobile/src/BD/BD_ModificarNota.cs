/*
 * Saves an edited note through one BD_Nota, in a fixed order. It first loads the copy settings
 * with CargaCopiaPase and copies the local, operator, terminal, printer settings and invoice
 * series from the note header. It then calls EliminarNota and RegistraAnula, the two authorization
 * printers, RegistraProformaModificarNota and RebajaStockOutModificarNota, and Imprime for the
 * removed lines. GuardarNota stores the remaining lines last. The method returns false if the copy
 * settings fail to load or any step throws.
 */
using System;
using CashMobile.Clases;
using CashMobile.Objetos;
using CashMobile.Config;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace CashMobile.BD
{
   public class BD_ModificarNota
    {

        private string FormError = "(BD_ModificarNota) ";

        public BD_ModificarNota()
        {
          
        }

        /// <summary>
        /// Only the CargaCopiaPase result is checked. Later calls affect the outcome only by
        /// throwing, and steps finished before an exception are not undone.
        /// </summary>
        public async Task<bool> ProcesarModificarNotaAsync(Obj_ProcesarNota _ProcesarNota, ObservableCollection<Obj_Nota> _LisElimina)
        {
            

            bool  _Result = true;
            try
            {

                BD_Nota _Nota = new BD_Nota();
                // When this load fails, no later step has run yet and the method stops with false.
                if (!await _Nota.CargaCopiaPase()) 
                {
                    new GestorErrores("(1102) Error al Cargar Copia Pase ", "Modificar Nota");
                    return false;
                }

                // The header's identity and printing settings are copied onto _Nota before any of
                // the calls that follow.
                _Nota.CodigoLocal = _ProcesarNota.Nota_Ca.CodigoLocal;
                _Nota.NumOperador = _ProcesarNota.Nota_Ca.NumOperador;
                _Nota.NombreOperador = _ProcesarNota.Nota_Ca.NombreOperador;
                _Nota.NumTerminal = _ProcesarNota.Nota_Ca.NumTerminal;
                _Nota.ConfigImpre = _ProcesarNota.Nota_Ca.ConfigImpre;
                _Nota.SerieFacturas = _ProcesarNota.Nota_Ca.SerieFacturas;


                // True when the edited note has no lines left. EliminarNota receives this flag
                // together with the header.
                bool _NotaVacia = _ProcesarNota.LisNota.Count <= 0;
                await _Nota.EliminarNota(_ProcesarNota.Nota_Ca, _NotaVacia);
                await _Nota.RegistraAnula(_LisElimina, _ProcesarNota.Nota_Ca, _ProcesarNota.MesaIvaIncluido, 2);
                // ImprimeAutorizacion
                await _Nota.ImprimeAutorizacionAnulaModificarNota(_ProcesarNota.ComprobaAnula, _LisElimina, _ProcesarNota.Nota_Ca);
                await _Nota.ImprimeAutorizacionInvitaModificarNota(_ProcesarNota.ComprobaInvita, _ProcesarNota.LisNota, _ProcesarNota.Nota_Ca);
                // Registra Proforma Modificar Pedido
                await _Nota.RegistraProformaModificarNota(_ProcesarNota.LisNota, _ProcesarNota.Nota_Ca, _LisElimina);
                await _Nota.RebajaStockOutModificarNota(_LisElimina, _ProcesarNota.Nota_Ca);

                // Imprime gets the removed lines with 0 as its second argument. GuardarNota then
                // runs as the last step, with the remaining lines, the header and the
                // JuntaArtiPedido flag.
                await _Nota.Imprime(_LisElimina,0);

                await _Nota.GuardarNota(_ProcesarNota.LisNota, _ProcesarNota.Nota_Ca, _ProcesarNota.JuntaArtiPedido);





            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error al Procesar nota en Modificar Nota", e, "");
                _Result = false;
            }
            return _Result;
        }

    }
}
