/*
 * Reads the lines of the note of one table from Notas_Cu and turns each row into an Obj_Nota in
 * LisNota. Each line gets the article's family from Articulo, and the party size and promotion
 * code from Notas_Ca. The caller decides whether the rows come back ordered by priority and
 * position. Errors are logged through GestorErrores and reported as a false result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    /// <summary>
    /// LisNota is the only output. CargarHisto appends to it, so reusing one instance for several
    /// tables mixes their lines.
    /// </summary>
    public class BD_HistoNota
    {

        private string FormError = "(BD_HistoNota) ";
        /// <summary>
        /// Both the initializer and the constructor create an empty list, so LisNota is not null
        /// after construction.
        /// </summary>
        public List<Obj_Nota> LisNota = new List<Obj_Nota>();

        public BD_HistoNota()
        {
            LisNota = new List<Obj_Nota>();
        }

        /// <summary>
        /// Returns true when all rows were read and false after any exception. Rows read before the
        /// failure stay in LisNota.
        /// </summary>
        public async Task<bool> CargarHisto(int _CodigoLocal, int _Mesa, bool OrdenarPrioridad)
        {
            bool _Result = true;
            try
            {
                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);
                    // Notas_Ca is matched by local and table alone, so every line of the table
                    // carries the same Personas and Promocion values. Column 0 is the local code,
                    // and the reads below start at index 1, following this column order.
                    cnBD.SQL = "SELECT Cu.CodigoLocal" +
                                "      ,Cu.Sala" +
                                "      ,Cu.Mesa" +
                                "      ,Cu.Cuenta" +
                                "      ,Cu.Posi" +
                                "      ,Cu.ArticuloID" +
                                "      ,Cu.Descripcion" +
                                "      ,Cu.Cantidad" +
                                "      ,Cu.Precio" +
                                "      ,Cu.Importe" +
                                "	   ,Cu.PrecioBruto" +
                                "      ,Cu.ImporteBruto" +
                                "      ,Cu.Coste" +
                                "      ,Cu.PrecioIni" +
                                "      ,Cu.PrecioIniBruto" +
                                "      ,Cu.Prioridad" +
                                "      ,Cu.Tipo" +
                                "      ,Cu.Iva" +
                                "      ,Cu.IvaIncluido" +
                                "      ,Cu.Hora" +
                                "      ,Cu.Tarifa" +
                                "      ,Cu.Impresora" +
                                "      ,Cu.Impresora2" +
                                "      ,Cu.Menu" +
                                "      ,Cu.Operador" +
                                "      ,Cu.Impresora3" +
                                "      ,Cu.Impresora4" +
                                "      ,A.Familia" +
                                "      , Ca.Personas" +
                                "      , Ca.Promocion" +
                                "   FROM Notas_Cu Cu" +
                                "   LEFT JOIN Articulo A" +
                                "     ON Cu.CodigoLocal = A.CodigoLocal" +
                                "    AND Cu.ArticuloID = A.ArticuloID " +
                                "   LEFT JOIN Notas_Ca Ca" +
                                "     ON Cu.CodigoLocal = Ca.CodigoLocal" +
                                "    AND Cu.Mesa = Ca.Mesa" +
                                "  WHERE Cu.CodigoLocal = @Param0 AND Cu.Mesa = @Param1 ";

                   

                    // Without OrdenarPrioridad no ORDER BY is added, and the lines come in
                    // whatever order the database returns. With it, lines sort by Prioridad and
                    // then by Posi. For example, lines at positions 1, 2 and 3 with priorities 2,
                    // 1 and 1 come back as positions 2, 3, 1.
                    if (OrdenarPrioridad)
                    {
                        cnBD.SQL += "  ORDER BY Cu.Prioridad, Cu.Posi  ";
                    }


                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", _CodigoLocal);
                    cnBD.anadeParametro("@Param1", _Mesa);
                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();
                    while (await cnBD.siguiente())
                    {
                        Obj_Nota _iNota = new Obj_Nota();
                        if (!await cnBD.esNulo(1)) { _iNota.Sala = int.Parse(cnBD.leer(1).ToString()); }
                        if (!await cnBD.esNulo(2)) { _iNota.Mesa = int.Parse(cnBD.leer(2).ToString()); }
                        if (!await cnBD.esNulo(3)) { _iNota.Cuenta = int.Parse(cnBD.leer(3).ToString()); }
                        if (!await cnBD.esNulo(4)) { _iNota.Posi = int.Parse(cnBD.leer(4).ToString()); }
                        if (!await cnBD.esNulo(5)) { _iNota.ArticuloID = int.Parse(cnBD.leer(5).ToString()); }
                        if (!await cnBD.esNulo(6)) { _iNota.Descripcion = cnBD.leer(6).ToString(); }
                        // Amounts go through ToString and double.Parse, so they are parsed with
                        // the current culture's number format, and Hora below is parsed with
                        // DateTime.Parse in the same way.
                        if (!await cnBD.esNulo(7)) { _iNota.Cantidad = double.Parse(cnBD.leer(7).ToString()); }
                        if (!await cnBD.esNulo(8)) { _iNota.Precio = double.Parse(cnBD.leer(8).ToString()); }
                        if (!await cnBD.esNulo(9)) { _iNota.Importe = double.Parse(cnBD.leer(9).ToString()); }
                        if (!await cnBD.esNulo(10)) { _iNota.PrecioBruto = double.Parse(cnBD.leer(10).ToString()); }
                        if (!await cnBD.esNulo(11)) { _iNota.ImporteBruto = double.Parse(cnBD.leer(11).ToString()); }
                        if (!await cnBD.esNulo(12)) { _iNota.Coste = double.Parse(cnBD.leer(12).ToString()); }
                        if (!await cnBD.esNulo(13)) { _iNota.PrecioIni = double.Parse(cnBD.leer(13).ToString()); }
                        if (!await cnBD.esNulo(14)) { _iNota.PrecioIniBruto = double.Parse(cnBD.leer(14).ToString()); }
                        if (!await cnBD.esNulo(15)) { _iNota.Prioridad = int.Parse(cnBD.leer(15).ToString()); }
                        // Tipo is kept as text, unlike the numeric fields around it.
                        if (!await cnBD.esNulo(16)) { _iNota.Tipo = cnBD.leer(16).ToString(); }
                        if (!await cnBD.esNulo(17)) { _iNota.TipoIva = int.Parse(cnBD.leer(17).ToString()); }
                        // bool.Parse accepts only the text True or False, ignoring case and
                        // surrounding spaces. Any other text throws and ends the load with false.
                        if (!await cnBD.esNulo(18)) { _iNota.IvaIncluido = bool.Parse(cnBD.leer(18).ToString()); }
                        if (!await cnBD.esNulo(19)) { _iNota.Hora = DateTime.Parse(cnBD.leer(19).ToString()); }
                        if (!await cnBD.esNulo(20)) { _iNota.Tarifa = int.Parse(cnBD.leer(20).ToString()); }
                        if (!await cnBD.esNulo(21)) { _iNota.Impresora = int.Parse(cnBD.leer(21).ToString()); }
                        if (!await cnBD.esNulo(22)) { _iNota.Impresora2 = int.Parse(cnBD.leer(22).ToString()); }
                        if (!await cnBD.esNulo(23)) { _iNota.Menu = int.Parse(cnBD.leer(23).ToString()); }
                        if (!await cnBD.esNulo(24)) { _iNota.Operador = int.Parse(cnBD.leer(24).ToString()); }
                        if (!await cnBD.esNulo(25)) { _iNota.Impresora3 = int.Parse(cnBD.leer(25).ToString()); }
                        if (!await cnBD.esNulo(26)) { _iNota.Impresora4 = int.Parse(cnBD.leer(26).ToString()); }
                        if (!await cnBD.esNulo(27)) { _iNota.Familia = int.Parse(cnBD.leer(27).ToString()); }
                        // Personas and CodPromocion come from the Notas_Ca join. When the table
                        // has no header row they are NULL and stay at their defaults.
                        if (!await cnBD.esNulo(28)) { _iNota.Personas = int.Parse(cnBD.leer(28).ToString()); }
                        if (!await cnBD.esNulo(29)) { _iNota.CodPromocion = int.Parse(cnBD.leer(29).ToString()); }
                        LisNota.Add(_iNota);
                    }
                    cnBD.cerrarLectura();
                    cnBD.cerrarConexion();
                
            }
            catch (Exception e)
            {

                // The exception is logged with the class prefix and swallowed, and the method
                // returns false.
                new GestorErrores(FormError + "Error al cargar Nota_cu de la mesa", e, "");
                _Result = false;
            }
            return _Result;
        }


    }


}
