/*
 * Loads the active rows of MensaCocDesc for one local into Lis_MensaCoc. Each row carries its
 * code, text, print setting and a priority range from DesdePrioridad to HastaPrioridad. Cargar
 * logs through GestorErrores and returns false when the query or a parse fails.
 */
using System;
using System.Collections.Generic;
using CashMobile.Clases;
using CashMobile.Objetos;
using System.Threading.Tasks;
using CashMobile.Config;

namespace CashMobile.BD
{
    public class BD_MensaCoc
    {
        private string FormError = "(BD_MensaCoc) ";
        public List<Obj_MensaCoc> Lis_MensaCoc { get; set; }
        public BD_MensaCoc()
        {
            Lis_MensaCoc = new List<Obj_MensaCoc>();
        }

        /// <summary>
        /// Only rows with Activo = 1 are read. Results are appended, so calling Cargar twice on one
        /// instance duplicates them, and rows read before a failure stay in the list.
        /// </summary>
        public async Task<bool> Cargar(int _CodigoLocal)
        {

            bool _Result = true;
            try
            {
                utils utils = new utils();
                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);

                cnBD.SQL = " SELECT Codigo" +
                           "      ,Descripcion" +
                           "     ,Impresion" +
                           "     ,DesdePrioridad" +
                           "     ,HastaPrioridad" +
                           "    FROM MensaCocDesc " +
                           "  WHERE CodigoLocal = @Param0 AND Activo = 1 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                while (await cnBD.siguiente())
                {
                    Obj_MensaCoc _iMensaCoc = new Obj_MensaCoc();
                    // A NULL column leaves the default value. Non-numeric text in a numeric column
                    // throws and ends the load.
                    if (!await cnBD.esNulo(0)) { _iMensaCoc.Codigo = int.Parse(cnBD.leer(0).ToString()); }
                    if (!await cnBD.esNulo(1)) { _iMensaCoc.Descripcion = cnBD.leer(1).ToString(); }
                    if (!await cnBD.esNulo(2)) { _iMensaCoc.Impresion = int.Parse(cnBD.leer(2).ToString()); }
                    if (!await cnBD.esNulo(3)) { _iMensaCoc.DesdePrioridad = int.Parse(cnBD.leer(3).ToString()); }
                    if (!await cnBD.esNulo(4)) { _iMensaCoc.HastaPrioridad = int.Parse(cnBD.leer(4).ToString()); }
                    Lis_MensaCoc.Add(_iMensaCoc);
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error al Mensajes a Cocina", e, "");
                _Result = false;
            }
            return _Result;
        }
    }
}
