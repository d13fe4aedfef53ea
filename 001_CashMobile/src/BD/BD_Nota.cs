/*
 * Keeps a Mesa's open order (a header row in Notas_Ca and item rows in Notas_Cu) in the data
 * database, and turns it into print jobs, invoices, audit rows and stock updates. Print jobs are
 * written into buffer tables and not sent to a printer here. ImpreUltim hands out a job code from
 * the Buffer_Ultim counters. ImprePed, ReImprePed and the component helpers write the lines into
 * Buffer_Ped, and ImpreGes writes the matching Buffer_Ges row, which names the physical printer
 * that ImpreFisica found in the configuration database. FactuNota copies an order into Ticket_Ca,
 * Ticket_Cu and Ticket_Co and then deletes it. Every method reads the instance properties, and
 * CargaCopiaPase has to run before Imprime or ImprePed. The methods catch their own exceptions,
 * log them through GestorErrores and return a flag or a fallback value instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Constantes;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    /// <summary>
    /// One instance carries the context that all of its queries need: local code, operator,
    /// terminal, business date, printer configuration and three connection strings. The constructor
    /// fills the connection strings, Fecha and Hora. The caller has to set CodigoLocal, the
    /// operator fields, NumTerminal, ConfigImpre, SerieFacturas and MinutosProforma itself, because
    /// otherwise they keep their default of zero or null.
    /// </summary>
    public class BD_Nota
    {
        /// <summary>
        /// Used as the first key in almost every Notas_Ca, Notas_Cu, Mesas and Registros query. The
        /// constructor does not set it, so it stays 0 until the caller assigns it. Some methods key
        /// on _Nota_Ca.CodigoLocal instead, for example the Notas_Cu insert in GuardarNota and the
        /// Anulaciones and StockOut code, so the two values must agree.
        /// </summary>
        public int CodigoLocal { get; set; }
        /// <summary>
        /// Written as the operator into every Buffer_Ped row made by ImprePed and Despiece, into
        /// the Buffer_Ges rows of Imprime, ImprimirFactura and MensajeCocina, and as the closing
        /// operator (OperadorCierra) of an invoice.
        /// </summary>
        public int NumOperador { get; set; }
        /// <summary>
        /// Printed name stored in Buffer_Ped.NombreOpe by ImprePed and Despiece. ReImprime looks
        /// the name up again through EmpleadoNombre instead of using this value.
        /// </summary>
        public string NombreOperador { get; set; }
        /// <summary>
        /// Terminal number put into Buffer_Ges jobs, into Ticket_Ca.Terminal and into the Registros
        /// and Registros_Proforma rows written for a change of Mesa.
        /// </summary>
        public int NumTerminal { get; set; }
        /// <summary>
        /// Business date taken from Cfg_Global when the object is built. It is the date of
        /// invoices, invoice lines, payments, Buffer_Ped rows and audit rows, so an instance kept
        /// across a date change keeps writing the old date.
        /// </summary>
        public DateTime Fecha { get; set; }
        /// <summary>
        /// Time of construction on the fixed 30/12/1899 date. FactuNota writes it as the invoice
        /// closing time (HoraFin), so that time is when this object was built, not when FactuNota
        /// ran.
        /// </summary>
        public DateTime Hora { get; set; }
        /// <summary>
        /// Printer configuration number. ImpreFisica compares it with CfImpreFacturas.Terminal.
        /// Imprime and MensajeCocina pass this property, while the proforma, invoice and
        /// authorization methods pass a value taken from their arguments.
        /// </summary>
        public int ConfigImpre { get; set; }
        public int SerieFacturas { get; set; }
        /// <summary>
        /// Minutes after which MesaOcupada reports a Mesa in state 2 as state 3. A value of 0 or
        /// less turns that check off.
        /// </summary>
        public int MinutosProforma { get; set; }
        /// <summary>
        /// Connection string of the data database: orders, invoices, articles, employees, Mesas and
        /// audit tables.
        /// </summary>
        public string ConexionDatosBD { get; set; }
        /// <summary>
        /// Connection string of the print buffer database, which holds Buffer_Ultim, Buffer_Ges and
        /// Buffer_Ped.
        /// </summary>
        public string ConexionImpreBD { get; set; }
        /// <summary>
        /// Connection string of the configuration database, which holds CfImpreFacturas,
        /// CfImprePedidos, CfImpreFisicas and CfPlano_Cu.
        /// </summary>
        public string ConexionConfigBD { get; set; }
        /// <summary>
        /// Prefix added to every logged message so the log shows which class raised it.
        /// </summary>
        private string FormError = "(BD_Nota) ";

        /// <summary>
        /// One string per row of the Impresora table, in Codigo order, each a comma-separated list
        /// of printer numbers. CargaCopiaPase fills it and ImpCopiaComanda reads it by list
        /// position.
        /// </summary>
        private List<string> ImpreCopiaComanda = new List<string>();
        /// <summary>
        /// Highest Impresora.Codigo that CargaCopiaPase has seen. It is the upper bound of the
        /// logical-printer loop in Imprime, so while it is 0 Imprime writes no jobs. It only rises:
        /// a reload never lowers it.
        /// </summary>
        private int MaxImpreLogicas;
        /// <summary>
        /// Per-VAT-type accumulators for FactuNota, sized to _Cfg_Tpv.Tot_Bases on each call and
        /// indexed by the Iva column of Notas_Cu.
        /// </summary>
        private double[] Total;
        private double[] Base;
        private double[] Iva;
        /// <summary>
        /// Length of the string array that ImpreFisica returns. The Col_Imp_ fields below are the
        /// positions inside that array.
        /// </summary>
        public int Max_Col_Imp = 9;
        /// <summary>
        /// Slots 0 to 2 describe the invoice printer (physical number, copies, whether to open the
        /// cash drawer). Slots 3 to 5 describe the first order printer (physical number, title,
        /// copies) and slots 6 to 8 the second one. Numbers are kept as strings, so callers use
        /// int.Parse on them.
        /// </summary>
        public int Col_Imp_Facturas = 0;
        public int Col_Imp_CopiasFac = 1;
        public int Col_Imp_AbrirCajon = 2;
        public int Col_Imp_Pedidos = 3;
        public int Col_Imp_Titulo = 4;
        public int Col_Imp_Copias = 5;
        public int Col_Imp_Pedidos2 = 6;
        public int Col_Imp_Titulo2 = 7;
        public int Col_Imp_Copias2 = 8;

        /// <summary>
        /// Reads the three connection strings from utils and the business date from Cfg_Global, so
        /// a new instance can run queries once CodigoLocal and the operator fields are set.
        /// </summary>
        public BD_Nota()
        {
            utils cUtils = new utils();
            ConexionDatosBD = cUtils.ConexionDatos;
            ConexionImpreBD = cUtils.ConexionImpre;
            ConexionConfigBD = cUtils.ConexionConfig;

            Cfg_Global Cfg_Global = new Cfg_Global();
            Fecha = Cfg_Global.Fecha;
            // Builds a DateTime from the fixed date 30/12/1899 and the current long time string.
            // The same pattern appears in most time columns written by this class, so only the
            // time of day varies between rows. DateTime.Parse reads the string with the current
            // culture.
            Hora = DateTime.Parse("30/12/1899 " + DateTime.Now.ToLongTimeString() );
        }




        /// <summary>
        /// Saves a batch of new lines for one Mesa. It makes sure the Notas_Ca header exists and
        /// finds the highest Posi. When _JuntaArtiPedido is 0 it merges lines that match rows
        /// already stored, then inserts what is left with Posi numbers after the last one. It
        /// returns false if any header, position or insert step failed. Merge errors are only
        /// logged.
        /// </summary>
        public async Task<bool> GuardarNota(ObservableCollection<Obj_Nota> _Lis_Nota_Tmp,
                                            Obj_Nota_Ca _Nota_Ca,
                                            int _JuntaArtiPedido)
        {
            bool _Result = true;

            try
            {
                // An empty batch returns true at once, without opening a connection or creating a
                // header.
                if (_Lis_Nota_Tmp.Count < 1)
                {
                    return _Result;
                }

                // The merge step removes lines from the list, so it works on this local collection
                // and the caller's collection keeps all its items.
                ObservableCollection<Obj_Nota> _Lis_Nota = new ObservableCollection<Obj_Nota>();

                try
                {
                    foreach (Obj_Nota x in _Lis_Nota_Tmp)
                    {
                        _Lis_Nota.Add(x);
                    }
                }
                catch (Exception ex)
                {
                    // A failure while copying stops the whole save with false, before any database
                    // work.
                    GestorErrores Error = new GestorErrores(FormError + "Error al copiar LisNota a otro objeto para usar en GuardarNota", ex, "");
                    return false;
                }

                // Two connections are needed because the merge step keeps a reader open on cnBD
                // while it runs UPDATE and DELETE statements on cnBD1.
                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                ConexionBD cnBD1 = new ConexionBD(ConexionDatosBD);


                #region Grabar Nota_Ca

                // If the lookup throws, Existe stays false and the code goes on to the insert path
                // with _Result already false.
                bool Existe = false;


                try
                {
                    // A header is identified by the four columns CodigoLocal, Sala, Mesa and
                    // Cuenta. The same key is used by the line queries below and by FactuNota.
                    cnBD.SQL = " SELECT * FROM Notas_Ca " +
                               "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 AND Cuenta = @Param3 ";

                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", CodigoLocal);
                    cnBD.anadeParametro("@Param1", _Nota_Ca.Sala);
                    cnBD.anadeParametro("@Param2", _Nota_Ca.Mesa);
                    cnBD.anadeParametro("@Param3", _Nota_Ca.Cuenta);

                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();
                    Existe = await cnBD.siguiente();
                    cnBD.cerrarLectura();
                }
                catch (Exception ex) 
                {
                    _Result = false;
                    GestorErrores Error = new GestorErrores(FormError + "Error al buscar mesa en Notas_Ca", ex, "");
                }

                try
                {
                    // An existing header only gets Personas and HoraPedido refreshed. Its Estado,
                    // opening time and opening operator stay as they were.
                    if(Existe)
                    {   // Actualizar
                        cnBD.SQL = " UPDATE Notas_Ca SET Personas = @Param5, HoraPedido = @Param6 " +
                                   "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 AND Cuenta = @Param3 ";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", _Nota_Ca.Sala);
                        cnBD.anadeParametro("@Param2", _Nota_Ca.Mesa);
                        cnBD.anadeParametro("@Param3", _Nota_Ca.Cuenta);
                        cnBD.anadeParametro("@Param5", _Nota_Ca.Personas);
                        cnBD.anadeParametro("@Param6", ("30/12/1899 " + DateTime.Now.ToLongTimeString()));  // Hora
                    } else
                    {   // Insertar
                        cnBD.SQL = " INSERT INTO Notas_Ca ( " +
                                   " CodigoLocal, " +
                                   " Sala,    " +
                                   " Mesa,    " +
                                   " Cuenta,  " +
                                   " Estado,  " +
                                   " Personas, "+
                                   " HoraApertura, "+
                                   " OperadorAbre, "+
                                   " HoraPedido, "+
                                   " NumPedido,  "+ 
                                   " UltimMensaje, "+
                                   " HoraMensaje, "+
                                   " Promocion " +
                                   ") VALUES " +
                                   "( "+
                                   "@Param0, "+
                                   "@Param1, "+
                                   "@Param2, "+
                                   "@Param3, "+
                                   "@Param4, "+
                                   "@Param5, "+
                                   "@Param6, "+
                                   "@Param7, "+
                                   "@Param8, "+
                                   "@Param9, "+
                                   "@Param10,"+
                                   "@Param11,"+
                                   "@Param12" +
                                   ")";

                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", _Nota_Ca.Sala);
                        cnBD.anadeParametro("@Param2", _Nota_Ca.Mesa);
                        cnBD.anadeParametro("@Param3", _Nota_Ca.Cuenta);
                        // New headers start with Estado 1. ImprimirProforma later sets 2, and
                        // MesaEnProforma and MesaOcupada test for 2.
                        cnBD.anadeParametro("@Param4", 1);
                        cnBD.anadeParametro("@Param5", _Nota_Ca.Personas);
                        cnBD.anadeParametro("@Param6", ("30/12/1899 " + DateTime.Now.ToLongTimeString()));  // Hora apertura
                        cnBD.anadeParametro("@Param7", _Nota_Ca.NumOperador);
                        cnBD.anadeParametro("@Param8", ("30/12/1899 " + DateTime.Now.ToLongTimeString())); // Hora pedido
                        cnBD.anadeParametro("@Param9", _Nota_Ca.NumPedido);
                        cnBD.anadeParametro("@Param10", _Nota_Ca.UltimoMensaje);
                        // HoraMensaje starts at 0. MensajeCocina later writes the message time
                        // here.
                        cnBD.anadeParametro("@Param11", 0);
                        cnBD.anadeParametro("@Param12", _Nota_Ca.CodPromocion);

                    }

                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();
                    cnBD.borraParams();
                }
                catch (Exception ex)
                {
                    _Result = false;
                    GestorErrores Error = new GestorErrores(FormError + "Error al insertar o actualizar Notas_Ca", ex, "");
                }

                // The header connection is closed before the position query, which opens it again.
                cnBD.cerrarConexion();
                #endregion

                #region Buscar ultima posicion en Notas_Cu

                // MaxPosi stays 0 when the Mesa has no lines yet, so the first inserted line gets
                // Posi 10.
                int MaxPosi = 0;

                try
                {
                    // MAX(Posi) returns one row holding NULL when no line exists, and that NULL is
                    // mapped to 0 below instead of being parsed.
                    cnBD.SQL =   " SELECT MAX( Posi ) " +
                                 "   FROM Notas_Cu " +
                                 "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa   = @Param2 AND Cuenta = @Param3 ";
                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", CodigoLocal);
                    cnBD.anadeParametro("@Param1", _Nota_Ca.Sala);
                    cnBD.anadeParametro("@Param2", _Nota_Ca.Mesa);
                    cnBD.anadeParametro("@Param3", _Nota_Ca.Cuenta);

                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();

                    if (await cnBD.siguiente())
                    {
                        if (!await cnBD.esNulo(0))
                        {
                            MaxPosi = int.Parse(cnBD.leer(0).ToString());
                        }
                        else
                        {
                            MaxPosi = 0;
                        }
                    }

                    cnBD.cerrarLectura();
                }
                catch (Exception ex)
                {
                    _Result = false;
                    GestorErrores Error = new GestorErrores(FormError + "Error al buscar la ultima posicion de Notas_Cu", ex, "");
                }


                #endregion

                #region Juntar Articulos de la Nota con la Tabla de Notas_Cu
                /*
                 Esto a veces ocasiona Problemas, imprime en alguna cocina con HT, y luego en Administrativa,
                 por esta razon se ha optado por mandar el pedido todo junto
                 
                 */
                if (_JuntaArtiPedido == 0)
                {
                    // Merging runs only when _JuntaArtiPedido is 0. With any other value every
                    // line of the batch is inserted as a new row.
                    try
                    {
                        // Column positions read below: 3 Posi, 4 ArticuloID, 5 Descripcion, 6
                        // Cantidad, 7 Precio, 9 PrecioBruto, 14 Prioridad, 15 Tipo, 19 Tarifa, 22
                        // Menu. Rows come newest first because of the descending Posi order.
                        cnBD.SQL = " SELECT Sala,		     Mesa,	    Cuenta,    Posi,           ArticuloID," +
                                   "Descripcion, Cantidad,  Precio,      Importe,        PrecioBruto," +
                                   "       ImporteBruto, Coste,     PrecioIni,      PrecioIniBruto," +
                                   "    Prioridad, " +
                                   "Tipo,	       Iva,\t\t   IvaIncluido, Hora,\t   Tarifa,\t          " +
                                   "Impresora,    Impresora2,Menu,      Operador     " +

                                   "FROM Notas_Cu " +

                                   "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa   = @Param2 AND Cuenta = @Param3 " +
                                   "  ORDER BY Posi Desc ";

                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        // The stored rows are searched with Sala and Cuenta passed as "0" and with
                        // the Mesa from _Nota_Ca. The UPDATE and DELETE below key on the values in
                        // _Nota_Ca.
                        cnBD.anadeParametro("@Param1", "0");
                        cnBD.anadeParametro("@Param2", _Nota_Ca.Mesa);
                        cnBD.anadeParametro("@Param3", "0");


                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                        // vTipo is the Tipo of the current stored row. vLastTipo is the Tipo of
                        // the row read just before it, which, with rows read in descending Posi,
                        // is the row with the next higher Posi.
                        string vTipo = "N";
                        string vLastTipo = "N"; // Para que no Actualice cuando hay una Invitacion
                        double vCantidad = 0.00;
                        double vImporte = 0.00;
                        double vImporteBruto = 0.00;
                        // Index of the batch line after xFila, used to see whether that next line
                        // is an "E" line.
                        int xFila_Sig = 0;


                        while (await cnBD.siguiente())
                        {
                            // A NULL Tipo counts as "N", so the row can still be merged.
                            if (!await cnBD.esNulo(15))
                            {
                                vTipo = cnBD.leer(15).ToString();
                            }
                            else
                            {
                                vTipo = "N";
                            }

                            // A stored row is left alone when it is itself an "E" line, or when
                            // the row just above it in Posi order is an "E" line. For example,
                            // with Posi 10 "N" and Posi 20 "E", row 20 is skipped as an "E" line
                            // and row 10 is skipped because of row 20.
                            if (vTipo != "E" && vLastTipo != "E")
                            {

                                for (int xFila = 0; xFila <= _Lis_Nota.Count - 1; xFila++)
                                {
                                    // For the last line of the batch there is no next line, so the
                                    // line is compared with itself. The check then only looks at
                                    // its own Tipo.
                                    if (xFila < (_Lis_Nota.Count - 1)) {
                                        xFila_Sig = xFila + 1;
                                    }else
                                    {
                                        xFila_Sig = xFila;
                                    }

                                    // A batch line can merge only if it is not already merged
                                    // ("B"), is not an "E" line, is not followed by an "E" line,
                                    // and has the same description as the stored row. The single &
                                    // operators evaluate every side, but none of them has side
                                    // effects.
                                    if (_Lis_Nota[xFila].Tipo != "B" & _Lis_Nota[xFila].Tipo != "E" &
                                        _Lis_Nota[xFila_Sig].Tipo != "E"// Si es un Modificador no Actualiza
                                        && _Lis_Nota[xFila].Descripcion == cnBD.leer(5).ToString()
                                        )
                                    {
                                        // Beyond the description, ArticuloID, Precio, Prioridad,
                                        // Tipo, Tarifa and Menu must all match, and both
                                        // quantities must be whole numbers. A stored 1.5 or a new
                                        // 0.5 is never merged and becomes a line of its own.
                                        if (_Lis_Nota[xFila].ArticuloID.ToString() == cnBD.leer(4).ToString() &&
                                            _Lis_Nota[xFila].Precio == double.Parse(cnBD.leer(7).ToString()) &&
                                            _Lis_Nota[xFila].Prioridad == int.Parse(cnBD.leer(14).ToString()) &&
                                            _Lis_Nota[xFila].Tipo == cnBD.leer(15).ToString() &&
                                            _Lis_Nota[xFila].Tarifa == int.Parse(cnBD.leer(19).ToString()) &&
                                            _Lis_Nota[xFila].Menu == int.Parse(cnBD.leer(22).ToString()) &&
                                            !TieneDecimales(cnBD.leer(6).ToString()) && !TieneDecimales(_Lis_Nota[xFila].Cantidad)
                                            )
                                        {
                                            //Es el mismo articulo, actualizamos la linea que ya hay y no añadimos una nueva
                                            vCantidad = double.Parse(cnBD.leer(6).ToString()) + _Lis_Nota[xFila].Cantidad;
                                            // Worked example: a stored row of 2 at Precio 3.00 and
                                            // PrecioBruto 3.63, plus a new line of 1, gives
                                            // vCantidad 3, Importe 9.00 and ImporteBruto 10.89.
                                            // The stored unit prices are used, not the ones of the
                                            // new line.
                                            vImporte = vCantidad * double.Parse(cnBD.leer(7).ToString());
                                            vImporteBruto = vCantidad * double.Parse(cnBD.leer(9).ToString());
                                            // Any result other than exactly zero rewrites the
                                            // stored row. A negative result, such as 1 stored plus
                                            // -2 new, is written as -1.
                                            if (vCantidad != 0.00) { //No ha anulado el total del articulo
                                                cnBD1.SQL = " UPDATE Notas_Cu SET Cantidad = @Param5, Importe = @Param6, ImporteBruto = @Param7 " +
                                                            "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 AND Cuenta = @Param3 AND Posi = @Param4";
                                                cnBD1.borraParams();
                                                cnBD1.anadeParametro("@Param0", CodigoLocal);
                                                cnBD1.anadeParametro("@Param1", _Nota_Ca.Sala);
                                                cnBD1.anadeParametro("@Param2", _Nota_Ca.Mesa);
                                                cnBD1.anadeParametro("@Param3", _Nota_Ca.Cuenta);
                                                // The stored row's Posi picks the one row to change,
                                                // so other rows of the same article are untouched.
                                                cnBD1.anadeParametro("@Param4", cnBD.leer(3).ToString());
                                                cnBD1.anadeParametro("@Param5", vCantidad);
                                                cnBD1.anadeParametro("@Param6", vImporte);
                                                cnBD1.anadeParametro("@Param7", vImporteBruto);
                                                await cnBD1.abrirConexion();
                                                await cnBD1.ejecutar();
                                                cnBD1.cerrarConexion();
                                            }
                                            else
                                            {   // Si es 0.00 eliminamos la linea
                                                // A zero total, for example 2 stored plus -2 new,
                                                // removes the stored row instead of keeping a line
                                                // with quantity 0.
                                                cnBD1.SQL = " DELETE FROM Notas_Cu " +
                                                            "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 AND Cuenta = @Param3 AND Posi = @Param4";
                                                cnBD1.borraParams();
                                                cnBD1.anadeParametro("@Param0", CodigoLocal);
                                                cnBD1.anadeParametro("@Param1", _Nota_Ca.Sala);
                                                cnBD1.anadeParametro("@Param2", _Nota_Ca.Mesa);
                                                cnBD1.anadeParametro("@Param3", _Nota_Ca.Cuenta);
                                                cnBD1.anadeParametro("@Param4", cnBD.leer(3).ToString());
                                                await cnBD1.abrirConexion();
                                                await cnBD1.ejecutar();
                                                cnBD1.cerrarConexion();
                                            }
                                            // Marking the line "B" makes later stored rows skip
                                            // it, so each batch line merges into at most one
                                            // stored row. The break stops the search for the
                                            // current stored row.
                                            _Lis_Nota[xFila].Tipo = "B";
                                            break; // Salimos del For
                                        }
                                    }//if
                                }//for
                            }//If

                            // Set after every stored row, including skipped ones, so the "E" check
                            // above always refers to the row just read.
                            vLastTipo = cnBD.leer(15).ToString();
                        }//WHILE

                        cnBD.cerrarLectura();


                        // Quitamos de la lista los articulos en los que la cantidad es cero
                        int I = 0;
                        // Merged ("B") lines are removed so they are not inserted again. The index
                        // only moves on when nothing was removed, because RemoveAt shifts the next
                        // line into the same slot.
                        while (I < _Lis_Nota.Count)
                        {
                            if (_Lis_Nota[I].Tipo == "B")
                            {
                                _Lis_Nota.RemoveAt(I);
                            }
                            else
                            {
                                I++;
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        // A failure while merging is logged without changing _Result. Lines that
                        // were not merged stay in the list and are inserted as new rows below.
                        GestorErrores Error = new GestorErrores(FormError + "Error al Juntar Articulos de la Nota con la Tabla de Notas_Cu", ex, "");
                    }
                }
                #endregion


                #region Insertar datos en Notas_Cu
                // Each remaining line gets the next Posi. A failed insert is logged and the loop
                // goes on with the following lines, so a batch can be saved in part.
                foreach (Obj_Nota Nota in _Lis_Nota)
                {

                    try
                    {
                        cnBD.SQL = " INSERT INTO Notas_Cu (" +
                                   "    CodigoLocal," +     //0
                                   "    Sala,\t\t" +        //1
                                   "    Mesa,\t   " +       //2
                                   "    Cuenta,   " +       //3
                                   "    Posi,        " +    //4
                                   "    ArticuloID," +      //5
                                   "    Descripcion, " +    //6
                                   "    Cantidad,   " +     //7
                                   "    Precio,     " +     //8
                                   "    Importe, " +        //9
                                   "    PrecioBruto, " +    //10
                                   "    ImporteBruto, " +   //11
                                   "    Coste, " +          //12
                                   "    PrecioIni, " +      //13
                                   "    PrecioIniBruto,  " +//14
                                   "    Prioridad, " +      //15
                                   "    Tipo, " +           //16
                                   "    Iva, " +            //17
                                   "    IvaIncluido, " +    //18
                                   "    Hora, " +           //19
                                   "    Tarifa, " +         //20
                                   "    Impresora, " +      //21
                                   "    Impresora2," +      //22
                                    "    Menu, " +           //23
                                    "    Operador, " +       //24
                                    "    Impresora3, " +     //25
                                    "    Impresora4"         //26
                                    + ") VALUES ( " +
                                    "     @Param0, " + //0
                                    "     @Param1, " + //1
                                    "     @Param2, " + //2
                                    "     @Param3, " + //3
                                    "     @Param4, " + //4
                                    "     @Param5, " + //5  ArticuloID
                                    "     @Param6, " + //6  Descripcion
                                    "     @Param7, " + //7  Cantidad
                                    "     @Param8, " +//8  Precio
                                    "     @Param9, " +//9  Importe
                                    "     @Param10,  " +//10 PrecioBruto
                                    "     @Param11,  " +//11  ImporteBruto
                                    "     @Param12,  " +//12  Coste
                                    "     @Param13,  " +//13  PrecioIni
                                    "     @Param14,  " +//14 PrecioIniBruto
                                    "     @Param15,  " +//15  Prioridad
                                    "     @Param16,  " +//16  Tipo
                                    "     @Param17,  " +//17  Iva
                                    "     @Param18,  " +//18  IvaIncluido
                                    "     @Param19,  " +//19  Hora
                                    "     @Param20,  " +//20  Tarifa
                                    "     @Param21,  " +//21  Impresora
                                    "     @Param22,  " + //22  Impresora2
                                    "     @Param23,   " +//23  Menu
                                    "     @Param24,   " +//24  Operador
                                    "     @Param25,   " +//25  Impresora3
                                    "     @Param26   "   //26 Impresora4
                                    + " )";


                        // MaxPosi is raised before each insert. With a stored maximum of 40, three
                        // new lines get Posi 50, 60 and 70. A line whose insert fails still uses
                        // up its number.
                        MaxPosi += 10;

                        cnBD.borraParams();
                        // This insert takes CodigoLocal from _Nota_Ca, while the header and merge
                        // queries above use the CodigoLocal property.
                        cnBD.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                        cnBD.anadeParametro("@Param1", _Nota_Ca.Sala);
                        cnBD.anadeParametro("@Param2", _Nota_Ca.Mesa);
                        cnBD.anadeParametro("@Param3", _Nota_Ca.Cuenta);
                        cnBD.anadeParametro("@Param4", MaxPosi);
                        cnBD.anadeParametro("@Param5", Nota.ArticuloID);
                        // Trailing spaces are cut from the description, so stored text has no
                        // padding. The merge comparison above reads this stored text.
                        cnBD.anadeParametro("@Param6", Nota.Descripcion.TrimEnd());
                        cnBD.anadeParametro("@Param7", Nota.Cantidad);
                        cnBD.anadeParametro("@Param8", Nota.Precio);
                        cnBD.anadeParametro("@Param9", Nota.Importe);
                        cnBD.anadeParametro("@Param10", Nota.PrecioBruto);
                        cnBD.anadeParametro("@Param11", Nota.ImporteBruto);
                        cnBD.anadeParametro("@Param12", Nota.Coste);
                        cnBD.anadeParametro("@Param13", Nota.PrecioIni);
                        cnBD.anadeParametro("@Param14", Nota.PrecioIniBruto);
                        cnBD.anadeParametro("@Param15", Nota.Prioridad);
                        cnBD.anadeParametro("@Param16", Nota.Tipo);
                        cnBD.anadeParametro("@Param17", Nota.TipoIva);
                        cnBD.anadeParametro("@Param18", Nota.IvaIncluido);
                        cnBD.anadeParametro("@Param19", Nota.Hora);
                        cnBD.anadeParametro("@Param20", Nota.Tarifa);
                        cnBD.anadeParametro("@Param21", Nota.Impresora);
                        cnBD.anadeParametro("@Param22", Nota.Impresora2);
                        cnBD.anadeParametro("@Param23", Nota.Menu);
                        cnBD.anadeParametro("@Param24", Nota.Operador);
                        cnBD.anadeParametro("@Param25", Nota.Impresora3);
                        cnBD.anadeParametro("@Param26", Nota.Impresora4);

                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                    }
                    catch (Exception ex)
                    {
                        _Result = false;
                        // The log entry repeats the SQL text and every value of the line, so a
                        // single failed line can be rebuilt from the log.
                        GestorErrores Error = new GestorErrores(FormError + "Error al insertar articulo en Notas_Cu", ex,
                                cnBD.SQL + "MaxPosi:" + MaxPosi.ToString() + " | " +
                                                 "ArticuloID:" + Nota.ArticuloID.ToString() + " | " +
                                                 "Descripcion:" + Nota.Descripcion + " | " +
                                                 "Cantidad:" + Nota.Cantidad.ToString() + " | " +
                                                 "Precio:" + Nota.Precio.ToString() + " | " +
                                                 "Importe:" + Nota.Importe.ToString() + " | " +
                                                 "Precio Bruto:" + Nota.PrecioBruto.ToString() + " | " +
                                                 "Importe Bruto:" + Nota.ImporteBruto.ToString() + " | " +
                                                 "Coste:" + Nota.Coste.ToString() + " | " +
                                                 "PrecioIni:" + Nota.PrecioIni.ToString() + " | " +
                                                 "PrecioIniBruto:" + Nota.PrecioIniBruto.ToString() + " | " +
                                                 "Prioridad:" + Nota.Prioridad.ToString() + " | " +
                                                 "Tipo:" + Nota.Tipo + " | " +
                                                 "IVA:" + Nota.TipoIva.ToString() + " | " +
                                                 "IVAIncluido:" + Nota.IvaIncluido.ToString() + " | " +
                                                 "Hora:" + Nota.Hora.ToString() + " | " +
                                                 "Tarifa:" + Nota.Tarifa.ToString() + " | " +
                                                 "Impresora:" + Nota.Impresora.ToString() + " | " +
                                                 "Impresora2:" + Nota.Impresora2.ToString() + " | " +
                                                 "Menu:" + Nota.Menu.ToString()
                                                 );

                    }
                }
                // Both connections are closed after all lines, whether or not the merge step ran.
                cnBD.cerrarConexion();
                cnBD1.cerrarConexion();
                #endregion


            }
            catch (Exception ex)
            {
                // Any exception not caught by an inner block, for example a null _Nota_Ca, ends
                // here and makes the save return false.
                _Result = false;
                GestorErrores Error = new GestorErrores(FormError + "Error al Guardar nota en Notas_Cu", ex, "");
            }
                

            return _Result;
        }



        /// <summary>
        /// True when the value has a fractional part. 2.0 gives false, while 2.5 and -1.5 give
        /// true. The merge step uses it to leave fractional quantities alone.
        /// </summary>
        private bool TieneDecimales(double vNumero)
        {
            return (vNumero != Math.Truncate(vNumero));
        }

        /// <summary>
        /// The same test for text read from the database. Text that double.Parse cannot read gives
        /// false, which the merge step treats the same as a whole number.
        /// </summary>
        private bool TieneDecimales(string vNumero)
        {
            try
            {
                return (double.Parse(vNumero) != Math.Truncate(double.Parse(vNumero)));
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Returns the physical printer settings for a Mesa as nine strings at the Col_Imp_
        /// positions. "Fac" fills only the invoice slots, "Ped" fills invoice and order slots for
        /// one logical printer, and any other vTipo returns the defaults. If no configuration row
        /// matches, or the lookup throws, the defaults come back, so the physical number 0 tells
        /// callers that nothing is set up.
        /// </summary>
        private async Task<string[]> ImpreFisica(string vTipo, int vConfigImpre, int vSala, int vMesa, int vCuenta, int vImpreLogica)
        {
            string[] Resultado = new string[Max_Col_Imp];
            Resultado[Col_Imp_Facturas] = "0" ;           // Impresora Fisica de Facturacion y Proforma
            Resultado[Col_Imp_CopiasFac] = "1";           // Copias 1
            Resultado[Col_Imp_AbrirCajon] = "0";          // Abrir Cajon
            Resultado[Col_Imp_Pedidos] = "0";             // Impresora Fisica de Pedidos
            Resultado[Col_Imp_Titulo] = "";               // Titulo en impreso de pedidos
            Resultado[Col_Imp_Copias] = "1";              // Copias 1
            Resultado[Col_Imp_Pedidos2] = "0";            // Impresora pedido 2
            Resultado[Col_Imp_Titulo2] = "";              // Titulo 2
            Resultado[Col_Imp_Copias2] = "1";             // Copias 1



            #region CONFIGURACION IMPRESORAS FACTURAS
            // Invoice configuration: a row matches when ConfigImpre equals Terminal and both Sala
            // and Mesa fall inside the row's inclusive ranges.
            if (vTipo == "Fac")
            {
                try
                {
                    ConexionBD cnBD = new ConexionBD(ConexionConfigBD);
                    // For example, DesdeMesa 1 and HastaMesa 20 cover Mesa 1 to 20. Only the first
                    // matching row is read, so overlapping ranges depend on the order the database
                    // returns. Positions read: 6 FisicaFactura, 7 CantCopiasFactura, 8 AbrirCajon.
                    cnBD.SQL = " SELECT F.Terminal,\t\tF.DesdeSala,\tF.HastaSala,\t\t F.DesdeMesa,  F.HastaMesa,\t\t " +
                               "        F.CodigoImpresion, F.FisicaFactura,F.CantCopiasFactura, F.AbrirCajon, F.LongitudFactura   " +
                               "   FROM CfImpreFacturas F " +
                               "  WHERE (F.Terminal = @Param1 ) " +
                               "    AND (F.DesdeSala <= @Param2 ) AND (F.HastaSala >= @Param3 ) " +
                               "	  AND (F.DesdeMesa <= @Param4 ) AND (F.HastaMesa >= @Param5 ) ";

                    cnBD.borraParams();

                    cnBD.anadeParametro("@Param1", vConfigImpre);
                    cnBD.anadeParametro("@Param2", vSala);
                    cnBD.anadeParametro("@Param3", vSala);
                    cnBD.anadeParametro("@Param4", vMesa);
                    cnBD.anadeParametro("@Param5", vMesa);

                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();

                    if (await cnBD.siguiente())
                    {
                        if (!await cnBD.esNulo(6))
                        {
                            Resultado[Col_Imp_Facturas] = cnBD.leer(6).ToString();
                        }

                        if (!await cnBD.esNulo(7))
                        {
                            Resultado[Col_Imp_CopiasFac] = cnBD.leer(7).ToString();
                        }

                        if (!await cnBD.esNulo(8))
                        {
                            // AbrirCajon is read back as text and parsed with bool.Parse, so it
                            // has to read "True" or "False". Only True turns the drawer slot to
                            // "1".
                            if (bool.Parse(cnBD.leer(8).ToString()))
                            {
                                Resultado[Col_Imp_AbrirCajon] = "1";
                            }
                        }

                        // The order slots are reset to their defaults because an invoice lookup
                        // describes no order printer.
                        Resultado[Col_Imp_Pedidos] = "0";
                        Resultado[Col_Imp_Titulo] = "";
                        Resultado[Col_Imp_Copias] = "1";
                        Resultado[Col_Imp_Pedidos2] = "0";
                        Resultado[Col_Imp_Titulo2] = "";
                        Resultado[Col_Imp_Copias2] = "1";
                    }

                    cnBD.cerrarLectura();
                    cnBD.cerrarConexion();

                }
                catch (Exception ex)
                {
                    GestorErrores Error = new GestorErrores(FormError + "Error al buscar impresora fisica en congfiguracion de impresoras.", ex, "");
                }
            }

            #endregion

            #region CONFIGURACION IMPRESORAS PEDIDOS
            // Order configuration joins the invoice row with CfImprePedidos through
            // CodigoImpresion and keeps only the row for the logical printer vImpreLogica. The
            // Sala and Mesa ranges apply as in the invoice case.
            if (vTipo == "Ped")
            {

                try
                {
                    ConexionBD cnBD = new ConexionBD(ConexionConfigBD);
                    cnBD.SQL = " SELECT F.Terminal,\t\tF.DesdeSala,\t  F.HastaSala,\t\t   F.DesdeMesa,  F.HastaMesa,\t\t " +
                               "        F.CodigoImpresion, F.FisicaFactura,  F.CantCopiasFactura, F.AbrirCajon, F.LongitudFactura, " +
                               "		  P.Logica,\t\t\tP.Fisica,\t\t  P.Titulo,\t\t\t   P.CantCopias, P.FisicaCopia, " +
                               "		  P.TituloCopia,		P.CantCopiasCopia " +
                               "   FROM CfImpreFacturas F INNER JOIN " +
                               "		 CfImprePedidos P ON F.CodigoImpresion = P.CodigoImpresion " +
                               "  WHERE (F.Terminal = @Param1 ) " +
                               "    AND (F.DesdeSala <= @Param2 ) AND (F.HastaSala >= @Param3 ) " +
                               "	 AND (F.DesdeMesa <= @Param4 ) AND (F.HastaMesa >= @Param5 ) " +
                               "	 AND (P.Logica = @Param6 )";

                    cnBD.borraParams();

                    cnBD.anadeParametro("@Param1", vConfigImpre);
                    cnBD.anadeParametro("@Param2", vSala);
                    cnBD.anadeParametro("@Param3", vSala);
                    cnBD.anadeParametro("@Param4", vMesa);
                    cnBD.anadeParametro("@Param5", vMesa);
                    cnBD.anadeParametro("@Param6", vImpreLogica);

                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();

                    if (await cnBD.siguiente())
                    {
                        if (!await cnBD.esNulo(6))
                        {
                            Resultado[Col_Imp_Facturas] = cnBD.leer(6).ToString();
                        }

                        if (!await cnBD.esNulo(7))
                        {
                            Resultado[Col_Imp_CopiasFac] = cnBD.leer(7).ToString();
                        }

                        if (!await cnBD.esNulo(8))
                        {
                            if (bool.Parse(cnBD.leer(8).ToString()))
                            {
                                Resultado[Col_Imp_AbrirCajon] = "1";
                            }
                        }

                        // Positions 11 to 13 (Fisica, Titulo, CantCopias) fill the first order
                        // printer, and 14 to 16 (FisicaCopia, TituloCopia, CantCopiasCopia) fill
                        // the second. A NULL column leaves that slot at its default.
                        if (!await cnBD.esNulo(11))
                        {
                            Resultado[Col_Imp_Pedidos] = cnBD.leer(11).ToString();
                        }

                        if (!await cnBD.esNulo(12))
                        {
                            Resultado[Col_Imp_Titulo] = cnBD.leer(12).ToString();
                        }

                        if (!await cnBD.esNulo(13))
                        {
                            Resultado[Col_Imp_Copias] = cnBD.leer(13).ToString();
                        }

                        if (!await cnBD.esNulo(14))
                        {
                            Resultado[Col_Imp_Pedidos2] = cnBD.leer(14).ToString();
                        }

                        if (!await cnBD.esNulo(15))
                        {
                            Resultado[Col_Imp_Titulo2] = cnBD.leer(15).ToString();
                        }

                        if (!await cnBD.esNulo(16))
                        {
                            Resultado[Col_Imp_Copias2] = cnBD.leer(16).ToString();
                        }

                    }


                    cnBD.cerrarLectura();
                    cnBD.cerrarConexion();

                }
                catch (Exception ex)
                {
                    GestorErrores Error = new GestorErrores(FormError + "Error al buscar impresora fisica en congfiguracion de impresoras.", ex, "");
                }

            }
            #endregion


            // The array is returned in every case. A failed lookup gives back the defaults, which
            // callers read as no printer configured.
            return Resultado;


        }



        /// <summary>
        /// Increments and returns one of the two counters in the single Buffer_Ult row: "Gestor"
        /// for job codes and "Pedido" for order numbers. It returns 0 when the transaction fails or
        /// an exception occurs, and callers must treat 0 as no code, which ImpreGes and ImprePed
        /// reject.
        /// </summary>
        private async Task<int> ImpreUltim(string vCampo)
        {

            try
            {
                int Respuesta = 0;

                ConexionBD cnBD = new ConexionBD(ConexionImpreBD);
                cnBD.SQL = " SELECT CodigoImpre, NumeroPedido " +
                           "   FROM Buffer_Ultim ";

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                // If the table is empty, a single row with both counters at 0 is created, so the
                // first call returns 1.
                if (!await cnBD.siguiente())
                {   // No hay registro, lo creamos
                    try
                    {
                        ConexionBD cnBDu1 = new ConexionBD(ConexionImpreBD);
                        cnBDu1.SQL = " INSERT INTO Buffer_Ultim ( CodigoImpre, NumeroPedido ) " +
                                     "  VALUES ( 0, 0 ) ";
                        await cnBDu1.abrirConexion();
                        await cnBDu1.ejecutar();
                        cnBDu1.cerrarConexion();

                    }
                    catch (Exception ex)
                    {
                        GestorErrores Error = new GestorErrores(FormError + "Error al Crear un nuevo registro en Buffer_Ultim  ", ex, "");
                    }

                }

                cnBD.cerrarLectura();




                bool TransOK = true;
                // If iniciarTransaccion returns false, nothing is incremented, TransOK stays true,
                // commit is still called and 0 is returned.
                if (cnBD.iniciarTransaccion())
                {

                    if (vCampo == "Gestor")
                    {
                        cnBD.SQL = " UPDATE Buffer_Ultim SET CodigoImpre = CodigoImpre + 1";
                    }

                    if (vCampo == "Pedido")
                    {
                        cnBD.SQL = " UPDATE Buffer_Ultim SET NumeroPedido = NumeroPedido + 1";
                    }

                    // The counter is raised before it is read, inside the same transaction, so the
                    // value read back is the one this call stored.
                    TransOK = TransOK && await cnBD.ejecutar();

                    if (vCampo == "Gestor")
                    {
                        cnBD.SQL = " SELECT CodigoImpre FROM Buffer_Ultim ";
                    }

                    if (vCampo == "Pedido")
                    {
                        cnBD.SQL = " SELECT NumeroPedido FROM Buffer_Ultim ";
                    }
                   
                    TransOK = TransOK && await cnBD.ejecutar();

                    if (await cnBD.siguiente())    //Puede dar error al actualizar desde TPV
                    {
                        if (!await cnBD.esNulo(0))
                        {
                            Respuesta = int.Parse(cnBD.leer(0).ToString());
                        }
                    }
                    cnBD.cerrarLectura();


                    // Job codes wrap to 1 after 9999. A stored 9999 becomes 10000, which is over
                    // the limit, so 1 is stored and returned.
                    if (vCampo == "Gestor"  && Respuesta > 9999)
                    {
                        Respuesta = 1;
                        cnBD.SQL = " UPDATE Buffer_Ultim SET CodigoImpre = @Param0";

                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", Respuesta);
                        TransOK = TransOK && await cnBD.ejecutar();
                    }

                    // Order numbers wrap to 1 after 999. A stored 999 becomes 1000 and is replaced
                    // by 1.
                    if (vCampo == "Pedido" && Respuesta > 999)
                    {
                        Respuesta = 1;
                        cnBD.SQL = " UPDATE Buffer_Ultim SET NumeroPedido = @Param0";

                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", Respuesta);
                        TransOK = TransOK && await cnBD.ejecutar();
                    }
                }


                // A failed step rolls back both the increment and any wrap, logs the value that
                // had been read, and makes the method return 0.
                if (TransOK)
                {
                    cnBD.commit();

                }
                else
                {
                    cnBD.rollback();

                    GestorErrores Error = new GestorErrores("(1100) Error al leer y actualizar Buffer_Ultim ", Respuesta.ToString());

                    Respuesta = 0;
                }


                cnBD.cerrarConexion();


                // Job codes are reused after the wrap at 9999, so a Buffer_Ges row with this code
                // may still exist. It is logged and deleted together with its Buffer_Ped lines
                // before the caller inserts new rows with the same code.
                if (vCampo == "Gestor" && Respuesta > 0)
                {   // Comprobamos que no exista ya este registro en el Gges, para evitar un Crash, (pasa cuando todas las impresoras no estan encendidas

                    try
                    {
                        ConexionBD cnBDu1 = new ConexionBD(ConexionImpreBD);
                        cnBDu1.SQL = " SELECT CodigoImpre    ," +
                                     "        Terminal      ," +
                                     "        Fisica      , " +
                                     "        Proceso      ," +
                                     "        Factura      ," +
                                     "        Serie      ," +
                                     "        Sala      ," +
                                     "        Mesa      ," +
                                     "        Cuenta      ," +
                                     "        TituloPedido         ," +
                                     "        Operador      ," +
                                     "        AbrirCajon    ," +
                                     "        LongiFac    " +
                                     "   FROM Buffer_Ges " +
                                     "  WHERE CodigoImpre = @Param1 ";

                        await cnBDu1.abrirConexion();
                        cnBDu1.borraParams();
                        cnBDu1.anadeParametro("@Param1", Respuesta);

                        await cnBDu1.ejecutar();


                        if (await cnBDu1.siguiente())
                        {
                            GestorErrores Error = new GestorErrores("(1100) Borrar registro de Buffer_Ges, para evitar Key Violation. Revisar que tengan todas las impresoras encendidas ",
                                                                    cnBDu1.leer(0).ToString() + " | " +
                                                                    cnBDu1.leer(1).ToString() + " | " +
                                                                    cnBDu1.leer(2).ToString() + " | " +
                                                                    cnBDu1.leer(3).ToString() + " | " +
                                                                    cnBDu1.leer(4).ToString() + " | " +
                                                                    cnBDu1.leer(5).ToString() + " | " +
                                                                    cnBDu1.leer(6).ToString() + " | " +
                                                                    cnBDu1.leer(7).ToString() + " | " +
                                                                    cnBDu1.leer(8).ToString() + " | " +
                                                                    cnBDu1.leer(9).ToString() + " | " +
                                                                    cnBDu1.leer(10).ToString() + " | " +
                                                                    cnBDu1.leer(11).ToString() + " | " +
                                                                    cnBDu1.leer(12).ToString()
                                                                    );

                            ConexionBD cnBDu3 = new ConexionBD(ConexionImpreBD);
                            cnBDu3.SQL = " DELETE FROM Buffer_Ges WHERE CodigoImpre = @Param1 ";
                            cnBDu3.borraParams();
                            cnBDu3.anadeParametro("@Param1", Respuesta);

                            await cnBDu3.abrirConexion();
                            await cnBDu3.ejecutar();

                            cnBDu3.SQL = " DELETE FROM Buffer_Ped WHERE CodigoImpre = @Param1 ";
                            cnBDu3.borraParams();
                            cnBDu3.anadeParametro("@Param1", Respuesta);

                            await cnBDu3.abrirConexion();
                            await cnBDu3.ejecutar();

                            cnBDu3.cerrarConexion();

                        }
                        cnBDu1.cerrarLectura();
                        cnBDu1.cerrarConexion();

                    }
                    catch (Exception ex)
                    {
                        GestorErrores Error = new GestorErrores(FormError + "Error al comprobar y borrar el registro de Buffer_Ges Para evitar Key Violation ", ex, "");

                    }
                }


                // Only a positive Respuesta is a usable code. A failure in the cleanup above is
                // logged but still returns the new code.
                return Respuesta;
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Coger Valor en Buffer_Ultim  ", ex, "");
                return 0;
            }

        }






        /// <summary>
        /// Inserts one job header into Buffer_Ges for a physical printer. vProceso tells the job
        /// type ("Ped", "Fac", "Fad", "Pro", "Men", "Aut"), and vFactura carries the invoice,
        /// message or VAT flag depending on the caller. It returns the result of ejecutar, or false
        /// on a rejected code or an exception.
        /// </summary>
        private async Task<bool> ImpreGes(int vCodigoImpre, int vTerminal, int vFisica, string vProceso, double vFactura, int vSerie, int vSala, int vMesa, int vCuenta, string vTituloPed, int vOperador, int vAbrirCajon, string vVarios)
        {

            bool _Result = false;
            try
            {
                // A code below 1 means ImpreUltim failed or was never called. All arguments are
                // logged and nothing is inserted.
                if (vCodigoImpre < 1){
                    GestorErrores Error = new GestorErrores("(1130) Error al insertar registro en Buffer_Ges ", " CodigoImpre " + vCodigoImpre.ToString()
                                                         + " Terminal " + vTerminal.ToString() + " Fisica " + vFisica.ToString() + " Proceso " + vProceso
                                                         + " Factura " + vFactura.ToString() + " Serie " + vSerie.ToString() + " Mesa " + vMesa.ToString()
                                                         + " TituloPedido " + vTituloPed + " Operador " + vOperador.ToString());
                    return false;
                }
                    

                ConexionBD cnBDg = new ConexionBD(ConexionImpreBD);
                 cnBDg.SQL =     " INSERT INTO Buffer_Ges ( " +
                                     " CodigoImpre, " +
                                     " Terminal, " +
                                     " Fisica,  " +
                                     " Proceso,  " +
                                     " Factura, " +
                                     " Serie,  " +
                                     " Sala,   " +
                                     " Mesa,   " +
                                     " Cuenta, " +
                                     " TituloPedido, " +
                                     " Operador,  " +
                                     " AbrirCajon, " +                                                                   
                                     " LongiFac, " +                                                                    
                                     " Varios ) " +
                                " VALUES " +
                                "(" +
                                "@Param1," +
                                "@Param2," +
                                "@Param3," +
                                "@Param4," +
                                "@Param5," +
                                "@Param6," +
                                "@Param7," +
                                "@Param8," +
                                "@Param9," +
                                "@Param10," +
                                "@Param11," +
                                "@Param12," +
                                "@Param13," +
                                "@Param14" +
                                ")";

                
                cnBDg.borraParams();
                cnBDg.anadeParametro("@Param1", vCodigoImpre);
                cnBDg.anadeParametro("@Param2", vTerminal);
                cnBDg.anadeParametro("@Param3", vFisica); 
                cnBDg.anadeParametro("@Param4", vProceso);
                cnBDg.anadeParametro("@Param5", vFactura);
                cnBDg.anadeParametro("@Param6", vSerie);
                cnBDg.anadeParametro("@Param7", vSala);
                cnBDg.anadeParametro("@Param8", vMesa);
                cnBDg.anadeParametro("@Param9", vCuenta);
                cnBDg.anadeParametro("@Param10", vTituloPed);
                cnBDg.anadeParametro("@Param11", vOperador);
                cnBDg.anadeParametro("@Param12", vAbrirCajon);
                // LongiFac is always written as 0. vVarios carries free text such as a custom
                // message.
                cnBDg.anadeParametro("@Param13", 0);
                cnBDg.anadeParametro("@Param14", vVarios);


                await cnBDg.abrirConexion();
                _Result = await cnBDg.ejecutar();

                cnBDg.cerrarConexion();

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al insertar registro en Buffer_Ges ", ex, "");
                _Result = false;
            }

            return _Result;
        }



        /// <summary>
        /// Writes into Buffer_Ped every line of _Lis_Nota that goes to one logical printer, under
        /// job code vCodigoImpre, each line followed by its component lines. vImpreImpre2 (1 to 4)
        /// chooses which of the four printer columns of a line is compared with vImpreLogica. It
        /// returns false for a null or empty list, a code below 1, or an insert that reports
        /// failure.
        /// </summary>
        private async Task<bool> ImprePed(int vCodigoImpre, int vNumPedido, int vImpreLogica, int vImpreImpre2, ObservableCollection<Obj_Nota> _Lis_Nota)
        {
            int vImpreNota = 0;
            bool Devolver = true;


            try
            {
                if(_Lis_Nota == null)
                {
                    return false;
                }

                if(_Lis_Nota.Count <= 0)
                {
                    return false;
                }


                // With no valid job code, every line is logged so the order is not lost without
                // trace, and no rows are written.
                if (vCodigoImpre < 1)
                {
                    foreach (Obj_Nota Nota in _Lis_Nota)
                    {
                        GestorErrores Error = new GestorErrores("(1130) Error al insertar registro en Buffer_Ges ", " CodigoImpre " + vCodigoImpre.ToString()
                                                             + " NumPedido " + vNumPedido.ToString() + " Logica " + vImpreLogica.ToString()
                                                             + " Impre2 " + vImpreImpre2 + " ID  " + Nota.ArticuloID + " Descripcion " + Nota.Descripcion + " Cantidad "
                                                             + Nota.CantidadFmt + " Importe " + Nota.ImporteFmt);
                    }

                    return false;
                }



                ConexionBD cnBD = new ConexionBD(ConexionImpreBD);

                // iFila drives Posi. It goes up by one for every line and by the number of
                // components written after a line.
                int iFila = 0;

                foreach (Obj_Nota Nota in _Lis_Nota)
                {
                    iFila++;
                    // Values 1 to 4 select Impresora, Impresora2, Impresora3 or Impresora4 of the
                    // line.
                    switch (vImpreImpre2)
                    {
                        case 1:
                            vImpreNota = Nota.Impresora;
                            break;
                        case 2:
                            vImpreNota = Nota.Impresora2;
                            break;
                        case 3:
                            vImpreNota = Nota.Impresora3;
                            break;
                        case 4:
                            vImpreNota = Nota.Impresora4;
                            break;
                    }

                    int vImpCopiaComanda = 0;
                    // A line printed on its own printer gets copy flag 0. Otherwise
                    // ImpCopiaComanda returns the line's printer number when vImpreLogica lists it
                    // as a copy printer, and 0 when it does not.
                    if (vImpreLogica == vImpreNota){
                        vImpCopiaComanda = 0;
                    }else{
                        vImpCopiaComanda = ImpCopiaComanda(vImpreLogica, vImpreNota);
                    }


                    // A line goes into this job when it belongs to the printer, or when the
                    // printer takes copies of the line's printer. The copy flag is stored in
                    // ImpCopiaComanda.
                    if (vImpreLogica == vImpreNota || vImpCopiaComanda != 0)
                    {

                        #region Registro del Pedido
                        try
                        {

                            cnBD.SQL =   " INSERT INTO Buffer_Ped (" +
                                         "    CodigoImpre," +        //0
                                         "    Posi,"+                //1
                                         "\tNumeroPedido, " +      //2
                                         "   Operador, " +         //3
                                         "   NombreOpe, " +         //4
                                         "   Personas, " +          //5
                                         "   Fecha, " +             //6
                                         "   Hora, " +              //7
                                         "   Cantidad, " +          //8
                                         "   Descripcion, " +       //9
                                         "   Tipo, " +              //10
                                         "   Menu, " +              //11
                                         "   Prioridad, " +         //12
                                         "   ImpCopiaComanda "+    //13
                                  " ) " +

                                  " VALUES (" +
                                         "     @Param1, "+ // 0 
                                         "     @Param2, "+ // 1
                                         "     @Param3, "+ // 2
                                         "     @Param4, "+ // 3
                                         "     @Param5, "+ // 4
                                         "     @Param6, "+ // 5
                                         "     @Param7, "+ // 6
                                         "     @Param8, "+ // 7
                                         "     @Param9,  "+ // 8
                                         "     @Param10, "+ // 9
                                         "     @Param11, "+ // 10
                                         "     @Param12, " +// 11
                                         "     @Param13, "+ // 12
                                         "     @Param14 "+ // 13
                                    " ) ";

                            cnBD.borraParams();
                            cnBD.anadeParametro("@Param1", vCodigoImpre);
                            // Posi is iFila × 10. The first printed line of a fresh job is at 10
                            // if it is also the first line of the list.
                            cnBD.anadeParametro("@Param2", (iFila * 10));
                            cnBD.anadeParametro("@Param3", vNumPedido);
                            cnBD.anadeParametro("@Param4", NumOperador);
                            cnBD.anadeParametro("@Param5", NombreOperador);
                            cnBD.anadeParametro("@Param6", Nota.Personas);
                            cnBD.anadeParametro("@Param7", Fecha);
                            cnBD.anadeParametro("@Param8", Nota.Hora);
                            cnBD.anadeParametro("@Param9", Nota.Cantidad);
                            cnBD.anadeParametro("@Param10", Nota.Descripcion.TrimEnd());
                            cnBD.anadeParametro("@Param11", Nota.Tipo);
                            cnBD.anadeParametro("@Param12", Nota.Menu);
                            cnBD.anadeParametro("@Param13", Nota.Prioridad);
                            cnBD.anadeParametro("@Param14", vImpCopiaComanda);

                            await cnBD.abrirConexion();

                            // Only a false result from ejecutar sets the return value to false. An
                            // exception is logged and the loop goes on with Devolver unchanged.
                            if (!await cnBD.ejecutar())
                            {
                                Devolver = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir articulo por cocina", ex, "ArticuloID:" + Nota.ArticuloID + " | Descripcion:" + Nota.Descripcion + " | ");
                        }
                        #endregion


                        #region Despiece

                        try
                        {
                            // Components are placed right after the line. With the line at iFila 1
                            // (Posi 10) and two components, they get Posi 20 and 30, iFila becomes
                            // 3, and the next line gets iFila 4 (Posi 40).
                            iFila += await Despiece(vCodigoImpre, vNumPedido, iFila + 1, Nota.Hora.ToString(), Nota.ArticuloID, Nota.Cantidad, Nota.Prioridad, vImpCopiaComanda, Nota.Personas);
                        }
                        catch (Exception ex)
                        {
                            GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir Despiece ", ex, "ArticuloID:" + Nota.ArticuloID + " | Descripcion:" + Nota.Descripcion + " | ");
                        }

                        #endregion


                    }//Si es impresora logica o si es modificador
                }//for


                cnBD.borraParams();
                cnBD.cerrarConexion();


            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir Pedido por Cocina", ex, "");
                Devolver = false;
            }

            return Devolver;

        }




        #region CopiasPase
        /// <summary>
        /// Reloads the copy-printer lists from the Impresora table and raises MaxImpreLogicas. It
        /// must run before Imprime, which loops up to MaxImpreLogicas, and before ImprePed, which
        /// reads the lists. It returns false on any exception, and the list may then be only partly
        /// loaded.
        /// </summary>
        public async Task<bool> CargaCopiaPase()
        {

            bool _Result = true;

            try
            {

                // The list is cleared so a reload does not add entries twice. MaxImpreLogicas is
                // not reset, so it only keeps rising.
                ImpreCopiaComanda.Clear();

                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);

                // Rows are read in Codigo order, so the position of an entry in the list follows
                // that order, not the Codigo value itself.
                cnBD.SQL = "SELECT CodigoLocal      ,Codigo      ,Descripcion      ,CopiaPase " +
                           "  FROM Impresora " +
                           " ORDER BY Codigo ";


                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                int i = 0;
                int vCodigo = 0;
                string vCopiaPase = "";

                while (await cnBD.siguiente())
                {

                    if (!await cnBD.esNulo(1))
                    {
                        vCodigo = int.Parse(cnBD.leer(1).ToString());
                    }else{
                       vCodigo = 0;
                    }

                    if (!await cnBD.esNulo(3))
                    {
                        vCopiaPase = cnBD.leer(3).ToString();
                    }else{
                        vCopiaPase = "";
                    }

                    i++;
                    // An entry is added for every row, including rows with a NULL CopiaPase
                    // (stored as ""), so list positions stay in step with row order.
                    ImpreCopiaComanda.Add(vCopiaPase);

                    // A NULL Codigo counts as 0 and never raises the maximum.
                    if (vCodigo > MaxImpreLogicas)
                    {
                        MaxImpreLogicas = vCodigo;
                    }

                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al cargar Impresora para Copias Pase de otras partidas ", ex, "");
                _Result = false;
            }

            return _Result;

        }

        /// <summary>
        /// Returns vCopiaPase when that printer number appears in the comma-separated list stored
        /// at position vImpresora, and 0 otherwise. For example, an entry "3,5" with vCopiaPase 5
        /// returns 5, and with 4 returns 0.
        /// </summary>
        private int ImpCopiaComanda(int vImpresora, int vCopiaPase)
        {
            int vResultado = 0;
            try
            {
                string [] separado;
                // The list is indexed by position. An index outside the list, for example when
                // CargaCopiaPase has not run, throws and is logged, and 0 is returned.
                separado = ImpreCopiaComanda[vImpresora].Split(',');

                foreach (string c in separado) 
                {
                    if (c.Trim() != "")
                    {
                        // Empty pieces such as the one after a trailing comma are skipped.
                        // int.Parse accepts spaces around a number like " 5", but a piece that is
                        // not a number throws, is logged, and gives 0 even if a later piece would
                        // have matched.
                        if (int.Parse(c) == vCopiaPase )
                        {
                            vResultado = vCopiaPase;
                            break;
                        }
                    }
                }


             }
                catch (Exception ex)
                {
                    GestorErrores Error = new GestorErrores(FormError + "Error al buscar impresora de Copia Pase de otra partida ", ex,
                                                            "Imprseora "  + vImpresora.ToString() + " Copia Pase 2 " + vCopiaPase.ToString());
                }

            return vResultado;
        }
        #endregion





        /// <summary>
        /// Writes the component rows of one article, read from Articulo_Despiece, into the same
        /// Buffer_Ped job right after the article's line. It returns how many component rows were
        /// read, which ImprePed adds to its row counter.
        /// </summary>
        private async Task<int> Despiece(int vCodigoImpre, int vNumPedido, int vPosi, string vHora, int vArticuloID, double vCantidad, int vPrioridad, int vImpCopiaComanda, int Personas)
        {

            #region Despiece

            // vFila counts the component rows read and is also their offset from vPosi.
            int vFila = 0;

            try
            {
                ConexionBD cnBD1 = new ConexionBD(ConexionDatosBD);
                cnBD1.SQL = " SELECT CodigoLocal, ArticuloID, Posi, Descripcion" +
                           "   FROM Articulo_Despiece " +
                           "  WHERE CodigoLocal = @Param0 AND ArticuloID = @Param1 ";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", CodigoLocal);
                cnBD1.anadeParametro("@Param1", vArticuloID);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();

                string vDescripcion = "";


                ConexionBD cnBD = new ConexionBD(ConexionImpreBD);
                // Each component becomes its own Buffer_Ped row. A NULL description is written as
                // an empty string.
                while (await cnBD1.siguiente())
                {
                    if (!await cnBD1.esNulo(3))
                    {
                        vDescripcion = cnBD1.leer(3).ToString();
                    }else{
                        vDescripcion = "";
                    }

                    #region Insertar Linea Despiece
                    try
                    {
                        cnBD.SQL = " INSERT INTO Buffer_Ped (" +
                                   "    CodigoImpre," +    //0
                                   "    Posi,"+            //1
                                   "\tNumeroPedido, " +  //2
                                   "   Operador, " +     //3
                                   "   NombreOpe, " +     //4
                                   "   Personas, " +      //5
                                   "   Fecha, " +         //6
                                   "   Hora, " +          //7
                                   "   Cantidad, " +      //8
                                   "   Descripcion, " +   //9
                                   "   Tipo, " +          //10
                                   "   Menu, " +          //11
                                   "   Prioridad, " +     //12
                                   "  ImpCopiaComanda "+         //13 
                                   " ) " +
                                  " VALUES (" +
                                         "     @Param1, " +  // 0
                                         "     @Param2, " +  // 1
                                         "     @Param3, " +  // 2
                                         "     @Param4, " +  // 3
                                         "     @Param5, " +  // 4
                                         "     @Param6, " +  // 5
                                         "     @Param7, " +  // 6
                                         "     @Param8, " +  // 7
                                         "     @Param9,  " +  // 8
                                         "     @Param10, "+ // 9
                                         "     @Param11, "+ // 10
                                         "     @Param12, "+ // 11
                                         "     @Param13, "+ // 12
                                        "     @Param14  " + //  13
                                    " ) ";

                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param1", vCodigoImpre);
                        // Posi is (vPosi + vFila) × 10. When vPosi is 2, the components go to 20,
                        // 30 and so on, which fills the gap that ImprePed leaves after the line.
                        cnBD.anadeParametro("@Param2", ((vPosi + vFila) * 10));
                        cnBD.anadeParametro("@Param3", vNumPedido);
                        cnBD.anadeParametro("@Param4", NumOperador);
                        cnBD.anadeParametro("@Param5", NombreOperador);
                        cnBD.anadeParametro("@Param6", Personas);
                        cnBD.anadeParametro("@Param7", Fecha);
                        cnBD.anadeParametro("@Param8", vHora);
                        cnBD.anadeParametro("@Param9", vCantidad);
                        cnBD.anadeParametro("@Param10", vDescripcion);
                        // Component rows are stored with Tipo "D" and Menu 0, and they take the
                        // quantity, time, priority and copy flag of the parent line.
                        cnBD.anadeParametro("@Param11", "D");
                        cnBD.anadeParametro("@Param12", 0);
                        cnBD.anadeParametro("@Param13", vPrioridad);
                        cnBD.anadeParametro("@Param14", vImpCopiaComanda);


                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();





                    }
                    catch (Exception ex)
                    {
                        GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir despiece del articulo por cocina", ex, "ArticuloID:" + vArticuloID);
                    }
                    #endregion

                    // Raised even when the insert failed, so the caller skips the Posi of a failed
                    // row as well.
                    vFila++;

                }//WHILE
                cnBD.borraParams();
                cnBD.cerrarConexion();
                cnBD1.cerrarLectura();
                cnBD1.cerrarConexion();



            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir despiece del articulo por cocina", ex, "ArticuloID:" + vArticuloID);
            }

            #endregion

            // On an exception before or during the read, the count gathered so far is returned,
            // which may be 0.
            return vFila;

        }



        /// <summary>
        /// Adds one line to the end of a Buffer_Ped job and returns the Posi it used. It is used
        /// for the annulment and invitation authorization jobs, whose lines have no components.
        /// </summary>
        private async Task<int> InsertaBufferPed(int vCodigoImpre, int vNumPedido, int vNumOperador, string vOperador, int vPersonas, string vFecha, string vHora, double vCantidad, string vDescripcion, string vTipo, int vMenu, int vPrioridad)
        {
            int MaxPosi = 0;
            try
            {
                ConexionBD cnBD1 = new ConexionBD(ConexionImpreBD);
                cnBD1.SQL = " SELECT MAX( Posi ) " +
                           "   FROM Buffer_Ped " +
                           "  WHERE CodigoImpre = @Param0 ";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", vCodigoImpre);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();

                if (await cnBD1.siguiente())
                {
                    if (!await cnBD1.esNulo(0))
                    {
                        MaxPosi = int.Parse(cnBD1.leer(0).ToString());
                    }
                    else
                    {
                        MaxPosi = 0;
                    }
                }

                cnBD1.cerrarLectura();
                cnBD1.cerrarConexion();

                // The new line goes 10 after the highest Posi of the job, so repeated calls for
                // one code give 10, 20, 30 and so on.
                MaxPosi += 10;


                ConexionBD cnBD = new ConexionBD(ConexionImpreBD);
                cnBD.SQL = " INSERT INTO Buffer_Ped (" +
                                         "    CodigoImpre," +    //0
                                         "    Posi,"+            //1
                                         "\tNumeroPedido, " +  //2
                                         "   Operador, " +     //3
                                         "   NombreOpe, " +     //4
                                         "   Personas, " +      //5
                                         "   Fecha, " +         //6
                                         "   Hora, " +          //7
                                         "   Cantidad, " +      //8
                                         "   Descripcion, " +   //9
                                         "   Tipo, " +          //10
                                         "   Menu, " +          //11
                                         "   Prioridad, " +     //12
                                         "   ImpCopiaComanda "+    //13
                                    " ) " +
                                    " VALUES (" +
                                         "     @Param1, " + 
                                         "     @Param2, " + 
                                         "     @Param3, " + 
                                         "     @Param4, " + 
                                         "     @Param5, " + 
                                         "     @Param6, " +
                                         "     @Param7, " + 
                                         "     @Param8, " + 
                                         "     @Param9,  " +
                                         "     @Param10, " + 
                                         "     @Param11, " + 
                                         "     @Param12, " +
                                         "     @Param13, "+ 
                                        "     @Param14 "+
                                    " ) ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param1", vCodigoImpre);
                cnBD.anadeParametro("@Param2", MaxPosi);
                cnBD.anadeParametro("@Param3", vNumPedido);
                cnBD.anadeParametro("@Param4", vNumOperador);
                cnBD.anadeParametro("@Param5", vOperador);
                cnBD.anadeParametro("@Param6", vPersonas);
                cnBD.anadeParametro("@Param7", vFecha);
                cnBD.anadeParametro("@Param8", vHora);
                cnBD.anadeParametro("@Param9", vCantidad);
                cnBD.anadeParametro("@Param10", vDescripcion);
                cnBD.anadeParametro("@Param11", vTipo);
                cnBD.anadeParametro("@Param12", vMenu);
                cnBD.anadeParametro("@Param13", vPrioridad);
                // The copy flag is always 0, because these lines are not copies from another
                // printer.
                cnBD.anadeParametro("@Param14", 0);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                cnBD.cerrarConexion();

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar linea para imprimir Anulaciones o invitaciones", ex, "");
            }
            // If an exception happens after the position query, the Posi that was computed is
            // still returned, even if no row was inserted.
            return MaxPosi;

        }






        #region ProformaYMOVIMIENTOSAposteriori

        /// <summary>
        /// Builds one fixed-width text line for a Registros_Proforma observation: quantity padded
        /// left to 7, description padded right to 25, and the amount formatted by utils.FormateaSTR
        /// and padded left to 9. A Tipo suffix and the initial amount may follow. It returns
        /// "ERROR" on any exception.
        /// </summary>
        private string FormateaObsMovProforma(string vCant, string vDesc, string vImpo, string vPreIni, string vTipo)
        {
            try
            {
                vCant = vCant.Trim();
                vDesc = vDesc.Trim();
                vImpo = vImpo.Trim();
                vPreIni = vPreIni.Trim();


                string vResultado = "";

                // char.Parse needs a string of exactly one character, so an empty or longer vTipo
                // throws and the method returns "ERROR".
                if (char.Parse(vTipo) == 'E')
                {
                    // "E" lines have no quantity. Eight spaces take the place of the 7-wide
                    // quantity and its separator, so the description lines up with the other
                    // lines.
                    vResultado = "        " + vDesc.PadRight(25) + " " + utils.FormateaSTR(vImpo, Const_General.DecimalesMoneda).PadLeft(9);
                }
                else
                {
                    // For a quantity "2" and description "Agua", the line starts with six spaces,
                    // "2", one space, and "Agua" padded with spaces to 25 characters.
                    vResultado = vCant.PadLeft(7) + " " + vDesc.PadRight(25) + " " + utils.FormateaSTR(vImpo, Const_General.DecimalesMoneda).PadLeft(9);


                    // Suffixes: C gives "Me", M gives "me", G gives "In" and N gives two spaces.
                    // Other Tipo values get no suffix.
                    if (vTipo.Trim() == "C")
                    {
                        vResultado += "Me";
                    }

                    if (vTipo.Trim() == "M")
                    {
                        vResultado += "me";
                    }

                    if (vTipo.Trim() == "G")
                    {
                        vResultado += "In";
                    }

                    if (vTipo.Trim() == "N")
                    {
                        vResultado += "  ";
                    }

                    try
                    {
                        // Initial amount is quantity × initial price. For example, 2 × 1.50 gives
                        // 3 before formatting. If either value cannot be parsed, the raw initial
                        // price is shown instead under the label Pre.Ini.
                        string vImpIni = utils.FormateaSTR((double.Parse(vCant) * double.Parse(vPreIni)).ToString(), Const_General.DecimalesMoneda);

                        if (vImpIni != "")
                        {
                            vResultado += " (Imp.Ini.=" + vImpIni.Trim() + ")";
                        }
                    }
                    catch
                    {
                        if (vPreIni != "")
                        {
                            vResultado += " (Pre.Ini.=" + vPreIni + ")";
                        }
                    }
                }
                return vResultado;
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Formatear Linea para registro de Movimientos despues de proforma", ex, "");
                return "ERROR";
            }

        }




        /// <summary>
        /// Writes a Registros_Proforma row, but only for a Mesa in proforma (Estado 2) or when
        /// CambioMesa is true. The row gets the next Registro number for CodigoLocal and vSerie. It
        /// returns true when nothing needed writing or the insert ran, and false after an
        /// exception.
        /// </summary>
        public async Task<bool> Movimientos_Proforma(int vSerie, int vTerminal, int vOperador, int vSala, int vMesa, string vFuncion, string vDetalle, string vObs, double vImporte, double vTotalNota, bool CambioMesa)
        {
            bool _Result = true;

            try
            {

                // CambioMesa true skips the state lookup. CambiaMesa needs this, because by then
                // the origin Mesa may no longer have a header to check.
                bool Proforma = CambioMesa;
                
                if (Proforma == false)
                {
                    Proforma = await MesaEnProforma(vSala, vMesa);
                }

                if (Proforma)
                {
                    double MaxRegistro = 0;

                    ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                    cnBD.SQL = " SELECT MAX( Registro ) " +
                               "   FROM Registros_Proforma " +
                               "  WHERE CodigoLocal = @Param0 AND Serie = @Param1 ";

                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", CodigoLocal);
                    cnBD.anadeParametro("@Param1", vSerie);

                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();

                    if (await cnBD.siguiente())
                    {
                        if (!await cnBD.esNulo(0))
                        {
                            MaxRegistro = double.Parse(cnBD.leer(0).ToString());
                        }

                    }
                    // Registro is the highest number for this local and series plus 1, or 1 when
                    // there are none yet.
                    MaxRegistro++;

                    cnBD.cerrarLectura();
                    cnBD.cerrarConexion();


                    #region Grabar
                    try
                    {
                        ConexionBD cnBD1 = new ConexionBD(ConexionDatosBD);
                        cnBD1.SQL = " INSERT INTO Registros_Proforma " +
                                    "   ( CodigoLocal " +   //0
                                    "    ,Registro " +    //1
                                    "    ,Serie    "  +    //2
                                    "    ,Fecha     " +    //3
                                    "    ,Hora    " +      //4
                                    "    ,Terminal" +      //5
                                    "    ,Operador"  +      //6
                                    "    ,Sala     " +      //7
                                    "    ,Mesa     " +      //8
                                    "    ,Funcion    " +    //9
                                    "    ,Detalle  " +      //10
                                    "    ,Observaciones " +       //11
                                    "    ,Zeta " +          //12
                                    ") " +
                                    " VALUES " +
                                    "(    @Param0" +   //0
                                    ",     @Param1" +  //1
                                    ",  @Param2" +    //2
                                    ",  @Param3" +    //3
                                    ",  @Param4" +    //4
                                    ",  @Param5" +    //5
                                    ",  @Param6" +    //6
                                    ",  @Param7" +    //7
                                    ",  @Param8" +    //8
                                    ",   @Param9" +    //9
                                    ",   @Param10" +   //10
                                    ",  @Param11" +    //11
                                      ",  @Param12" +    //12
                                    ") ";

                        cnBD1.borraParams();
                        cnBD1.anadeParametro("@Param0", CodigoLocal);
                        cnBD1.anadeParametro("@Param1", MaxRegistro);
                        cnBD1.anadeParametro("@Param2", vSerie);
                        cnBD1.anadeParametro("@Param3", Fecha);
                        cnBD1.anadeParametro("@Param4", ("30/12/1899 " + DateTime.Now.ToLongTimeString()));
                        cnBD1.anadeParametro("@Param5", vTerminal);
                        cnBD1.anadeParametro("@Param6", vOperador);
                        cnBD1.anadeParametro("@Param7", vSala);
                        cnBD1.anadeParametro("@Param8", vMesa);
                        cnBD1.anadeParametro("@Param9", vFuncion);
                        cnBD1.anadeParametro("@Param10", vDetalle);
                        cnBD1.anadeParametro("@Param11", vObs);
                        cnBD1.anadeParametro("@Param12", 0);

                        await cnBD1.abrirConexion();
                        await cnBD1.ejecutar();
                        cnBD1.cerrarConexion();

                        // Returns right after the insert. A failed insert falls through to the
                        // final return with _Result false.
                        return _Result;
                    }
                    catch (Exception ex)
                    {
                        GestorErrores Error = new GestorErrores(FormError + "Error al Crear un nuevo registro en Registros_Proforma  ", ex, "");
                        _Result = false;
                    }
                    #endregion
                }// IF Mesa Proforma
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar Registro * en Registros_Profroma ", ex, "");
                _Result = false;
            }

            return _Result;
        }



        #endregion







        #region REGISTROS

        /// <summary>
        /// Writes a Registros audit row for operation vFuncion when the Cfg_Global.Reg_Config flag
        /// string enables it. vInt1 to vInt4 and vChar go into the generic ValorInt and ValorChar
        /// columns, and Registro is the next number for the local and series.
        /// </summary>
        public async Task<bool> Registros(int vSerie, int vFuncion, int vTerminal, int vOperador, double vInt1, double vInt2, double vInt3, double vInt4, string vChar)
        {
            bool _Result = true;

            try
            {

                // Operation n is enabled by character n of Reg_Config. With "0101" and vFuncion 2,
                // the character at index 1 is "1" and a row is written. vFuncion 0 makes Substring
                // throw, and that is logged with false returned.
                if (Cfg_Global.Reg_Config.Length >= vFuncion - 1)
                {
                    if (Cfg_Global.Reg_Config.Substring(vFuncion - 1, 1) == "1")
                    {
                        // The highest Registro is read into a float and raised by one, giving 1
                        // when the table has no rows for the series.
                        float MaxRegistro = 0;

                        ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                        cnBD.SQL = " SELECT MAX( Registro ) " +
                                   "   FROM Registros " +
                                   "  WHERE CodigoLocal = @Param0 AND Serie = @Param1 ";

                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", vSerie);

                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                        if (await cnBD.siguiente())
                        {
                            if (!await cnBD.esNulo(0))
                            {
                                MaxRegistro = float.Parse(cnBD.leer(0).ToString());
                            }

                        }
                        MaxRegistro++;

                        cnBD.cerrarLectura();
                        cnBD.cerrarConexion();


                        #region Grabar
                        try
                        {
                            ConexionBD cnBD1 = new ConexionBD(ConexionDatosBD);
                            cnBD1.SQL = " INSERT INTO Registros " +
                                        "  ( CodigoLocal," +  //0
                                        "    Registro,"   +   //1
                                        "    Serie,"      +   //2
                                        "    Funcion," +      //3
                                        "    Fecha,"   +      //4
                                        "    Hora,"    +      //5
                                        "    Terminal,"+      //6
                                        "    Operador,"+      //7
                                        "    ValorInt1,"+     //8
                                        "    ValorInt2,"+     //9
                                        "    ValorInt3,"+     //10
                                        "    ValorInt4," +    //11
                                        "    ValorChar," +    //12
                                        "    Zeta)" +         //13
                                      " VALUES " +
                                      "(    @Param0,"  +  //0
                                        "     @Param1,"  +  //1
                                        "     @Param2,"  +  //2
                                        "     @Param3,"  +  //3
                                        "     @Param4," +  //4
                                        "     @Param5," +  //5
                                        "     @Param6," +  //6
                                        "    @Param7," +  //7
                                        "    @Param8," +  //8
                                        "    @Param9," +  //9
                                        "    @Param10," + //10
                                        "    @Param11," +  //11
                                        "    @Param12," +  //12
                                        "    @Param13" +  //13
                                        ") ";

                            cnBD1.borraParams();
                            cnBD1.anadeParametro("@Param0", CodigoLocal);
                            cnBD1.anadeParametro("@Param1", MaxRegistro);
                            cnBD1.anadeParametro("@Param2", vSerie);
                            cnBD1.anadeParametro("@Param3", vFuncion);
                            cnBD1.anadeParametro("@Param4", Fecha);
                            cnBD1.anadeParametro("@Param5", ("30/12/1899 " + DateTime.Now.ToLongTimeString()));
                            cnBD1.anadeParametro("@Param6", vTerminal);
                            cnBD1.anadeParametro("@Param7", vOperador);
                            cnBD1.anadeParametro("@Param8", vInt1);
                            cnBD1.anadeParametro("@Param9", vInt2);
                            cnBD1.anadeParametro("@Param10", vInt3);
                            cnBD1.anadeParametro("@Param11", vInt4);
                            cnBD1.anadeParametro("@Param12", vChar);
                            cnBD1.anadeParametro("@Param13", 0);


                            await cnBD1.abrirConexion();
                            await cnBD1.ejecutar();
                            cnBD1.cerrarConexion();

                            return _Result;
                        }
                        catch (Exception ex)
                        {
                            GestorErrores Error = new GestorErrores(FormError + "Error al Crear un nuevo registro en Registros  ", ex, "");
                            _Result = false;
                        }

                        #endregion
                    }// IF Registro = 1
                }
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar Registro en Registros ", ex, "");
                _Result = false;
            }

            return _Result;

        }



        #endregion




        #region VARIOS
        /// <summary>
        /// True only when the first Notas_Ca row found for this Sala and Mesa has Estado 2, the
        /// state ImprimirProforma writes. A missing row, a NULL state or an error gives false.
        /// </summary>
        private async Task<bool> MesaEnProforma(int vSala, int vMesa)
        {
            bool Resultado = false;

            try
            {
                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                cnBD.SQL = " SELECT Estado " +
                           "   FROM Notas_Ca " +
                           "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", vSala);
                cnBD.anadeParametro("@Param2", vMesa);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                    {
                        Resultado = int.Parse(cnBD.leer(0).ToString()) == 2;
                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al comprobar si mesa tiene proforma", ex, "");
                Resultado = false;
            }


            return Resultado;

        }

        #endregion






        #region TRASPASAR NOTA A FACTURA

        private int Tot_Bases { get; set; }

        /// <summary>
        /// Turns the open order of one Mesa into an invoice. It takes the next invoice number of
        /// the series, inserts the header (Ticket_Ca), copies each Notas_Cu line into Ticket_Cu,
        /// works out the VAT bases, inserts the payment lines (Ticket_Co) and finally deletes the
        /// Notas_Ca and Notas_Cu rows. It returns the invoice number, or 0 on any exception, by
        /// which time part of the rows may already be written.
        /// </summary>
        public async Task<double> FactuNota(Cfg_Tpv _Cfg_Tpv, int _SerieFacturas, bool _IvaIncluido, Obj_Total _Obj_Total, ObservableCollection<Obj_Total_Cobro> _LisTotalFCobro, int _ClienteCuenta)
        {
            try
            {

                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                ConexionBD cnBD1 = new ConexionBD(ConexionDatosBD);

                // The three arrays are rebuilt on every call, sized to the number of VAT types in
                // the terminal configuration.
                Total = new double[_Cfg_Tpv.Tot_Bases];
                Base = new double[_Cfg_Tpv.Tot_Bases];
                Iva = new double[_Cfg_Tpv.Tot_Bases];
                double vImpoTotal = 0;
                double vImpoBase = 0;
                int vSala = _Obj_Total.Sala;
                int vMesa = _Obj_Total.Mesa;
                int vCuenta = _Obj_Total.Cuenta;


                double MaxFactu = 0;

                #region Buscar ultimo numero de factura

                // Invoice numbers run per CodigoLocal and series, taken from the highest number
                // already in Ticket_Ca.
                cnBD.SQL = " SELECT MAX( Ca.Factura ) " +
                           "   FROM Ticket_Ca Ca " +
                           "  WHERE Ca.CodigoLocal = @Param0 AND Ca.Serie = @Param1 ";

                for (int i = 0; i <= _Cfg_Tpv.Tot_Bases - 1; i++)
                {
                    Total[i] = 0.00;
                    Base[i] = 0.00;
                    Iva[i] = 0.00;
                }

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", _SerieFacturas);

                await cnBD.abrirConexion();


                // Header columns read later: 4 Personas, 5 HoraApertura, 6 OperadorAbre.
                cnBD1.SQL = " SELECT Sala, Mesa, Cuenta, Estado, Personas, HoraApertura, OperadorAbre " +
                            "   FROM Notas_Ca " +
                            "  WHERE CodigoLocal = @Param0 " +
                            "    AND Sala   = @Param1 " +
                            "    AND Mesa   = @Param2 " +
                            "    AND Cuenta = @Param3 ";
                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", CodigoLocal);
                cnBD1.anadeParametro("@Param1", vSala);
                cnBD1.anadeParametro("@Param2", vMesa);
                cnBD1.anadeParametro("@Param3", vCuenta);
                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();


                // The invoice-number query runs on its own connection while the header reader on
                // cnBD1 stays open, so both results can be read at once.
                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                    {
                        MaxFactu = double.Parse(cnBD.leer(0).ToString());
                    }
                }
                // The new number is the highest plus 1, or 1 when the series has no invoices.
                MaxFactu++;
                cnBD.cerrarLectura();
                #endregion


                #region Insertar Cabecera Factura (Ticket_Ca)

                int vError;

                // The invoice header is written only when the Notas_Ca row was found. The line,
                // base, payment and delete steps below run either way.
                if (await cnBD1.siguiente())
                {
                    // Up to 20 insert attempts are allowed, each with the next number.
                    vError = 20;
                    cnBD.SQL = " INSERT INTO Ticket_Ca (" +
                               "    CodigoLocal," +           //0
                               "    Factura,"+                //1
                               "\tSerie, " +                //2
                               "   Fecha, " +                // 3
                               "   HoraIni, " +               //4
                               "   HoraFin, " +               // 5
                               "   Terminal, " +               //6
                               "   Sala, " +                 //7
                               "   Mesa, " +                 //8
                               "   Sesion, " +               //9
                               "   ImporteBruto, " +         //10
                               "   Promocion, " +            //11
                               "   Dto, " +                  //12
                               "   ImporteDto, " +           //13                               
                               "   Base0," +              //14
                               "   Base1," +              //15
                               "   Base2," +              //16
                               "   Base3," +              // 17
                               "   Base4, " +              //18
                               "   Iva," +                //19
                               "   Recargo," +            //20
                               "  TotalFactura," +       //21
                               "  IvaIncluido, " +       //22
                               "  OperadorAbre, " +        //23
                               "  OperadorCierra, " +      // 24
                               "  EncargadoDto, "+         //25
                               "  ConsumoEmpleado, " +     //26
                               "  Personas, " +             //27
                               "  Liquidacion," +           //28
                               "  Puntos," +                //29
                               "  Servicio," +              //30
                               "  Zeta, "+              //31
                               "  FechaZeta, " +         //32
                               "  ClieDelivery, " +      //33
                               "  HoraEntrega, " +       //34
                               "  Repartidor, " +        //35
                               "  ClienteTicket " +      //36
                               ") VALUES " +
                               "(" +
                               "@Param0, " +//0
                               "@Param1, " +//1
                               "@Param2, " +//2
                                    "@Param3, " +// 3
                                   "@Param4, " +//4
                                    "@Param5, " +// 5
                                    "@Param6, " +//6
                                    "@Param7, " +//7
                                    "@Param8, " +//8
                                    "@Param9, " +//9
                                    "@Param10, " +//10
                                    "@Param11, " +//11
                                    "@Param12, " +//12
                                    "@Param13, " +//13
                                    "@Param14," +//14
                                    "@Param15," +//15
                                    "@Param16," +//16
                                    "@Param17," +//17
                                    "@Param18," +//18
                                    "@Param19," +//19
                               "@Param20," +//20
                                    "@Param21, " +//21
                                    "@Param22, " +//22
                                    "@Param23, " +//23
                                    "@Param24, " +//24
                                    "@Param25, " +//25
                                    "@Param26, " +//26
                                    "@Param27, " +//27
                                    "@Param28, " +//28
                                    "@Param29, " +//29
                                    "@Param30, " +//30
                                    "@Param31, " +//31
                                    "@Param32, " +//32
                                    "@Param33, " +//33
                                    "@Param34, " +//34
                                    "@Param35, " +//35
                                    "@Param36 " +//36
                            ")";

                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", CodigoLocal);
                    cnBD.anadeParametro("@Param1", MaxFactu);
                    cnBD.anadeParametro("@Param2", _SerieFacturas);
                    cnBD.anadeParametro("@Param3", Fecha);
                    // HoraIni is the table's opening time cut to hours and minutes. HoraFin is the
                    // Hora property, the time this object was built.
                    cnBD.anadeParametro("@Param4", "30/12/1899 " + DateTime.Parse(cnBD1.leer(5).ToString()).ToShortTimeString());
                    cnBD.anadeParametro("@Param5", "30/12/1899 " + Hora.ToShortTimeString());
                    cnBD.anadeParametro("@Param6", NumTerminal);     
                    // Sala and Sesion are written as 0, and the Mesa comes from _Obj_Total.
                    cnBD.anadeParametro("@Param7", 0);
                    cnBD.anadeParametro("@Param8", vMesa);
                    cnBD.anadeParametro("@Param9", 0);
                    cnBD.anadeParametro("@Param10", _Obj_Total.Importe);     
                    cnBD.anadeParametro("@Param11", _Obj_Total.CodPromocion);     
                    cnBD.anadeParametro("@Param12", _Obj_Total.DtoPromocion);
                    cnBD.anadeParametro("@Param13", _Obj_Total.ImpPromocion);
                    // Bases, Iva and Recargo are written as 0 here and filled by the UPDATE after
                    // the lines are read.
                    cnBD.anadeParametro("@Param14", 0);
                    cnBD.anadeParametro("@Param15", 0);
                    cnBD.anadeParametro("@Param16", 0);
                    cnBD.anadeParametro("@Param17", 0);
                    cnBD.anadeParametro("@Param18", 0);
                    cnBD.anadeParametro("@Param19", 0);
                    cnBD.anadeParametro("@Param20", 0);
                    cnBD.anadeParametro("@Param21", _Obj_Total.Total);
                    cnBD.anadeParametro("@Param22", _IvaIncluido);  // Iva incluido
                    cnBD.anadeParametro("@Param23", cnBD1.leer(6));       // OperadorAbre
                    cnBD.anadeParametro("@Param24", NumOperador);         // Operador Cierra
                    cnBD.anadeParametro("@Param25", 0);                   // Encargado Dto
                    cnBD.anadeParametro("@Param26", 0);                   // Consumo Empleado
                    cnBD.anadeParametro("@Param27", cnBD1.leer(4));       // Personas
                    cnBD.anadeParametro("@Param28", 0);                   // Liquidacion
                    cnBD.anadeParametro("@Param29", 0);                   // Puntos
                    cnBD.anadeParametro("@Param30", _Obj_Total.CodServicio);   // Servicio
                    cnBD.anadeParametro("@Param31", 0);                     // Zeta
                    cnBD.anadeParametro("@Param32", 0);                     // FechaZeta
                    cnBD.anadeParametro("@Param33", 0);                     // ClieDelivery
                    cnBD.anadeParametro("@Param34", "30/12/1899 0:00:00");                     // HoraEntrega
                    cnBD.anadeParametro("@Param35", 0);                     // Repartidor
                    cnBD.anadeParametro("@Param36", 0);                    // ClienteTicket
                   


                    // If the insert fails, for example because another terminal took the same
                    // number, the number is raised and only @Param1 is replaced. With a highest
                    // stored number of 120, the tries are 121, 122 and so on, for at most 20
                    // numbers.
                    while (vError > 0 && !await cnBD.ejecutar())
                    {
                        GestorErrores Error = new GestorErrores("2020", "Error controlado al insertar Factura " + MaxFactu.ToString() + " Sumamos uno a factura y volvemos a grabarlo");
                        MaxFactu++;
                        cnBD.borraParam("@Param1");
                        cnBD.anadeParametro("@Param1", MaxFactu);

                        vError--;
                    }

                    // After 20 failed attempts, all readers and connections are closed and an
                    // exception is thrown, which the outer catch turns into a return value of 0
                    // with no invoice written.
                    if (vError <= 0)
                    {
                        GestorErrores Error = new GestorErrores("2020", "Error Ha sido imposible facturar la nota, salimos sin facturarla ");
                        cnBD.cerrarLectura();
                        cnBD.cerrarConexion();
                        cnBD1.cerrarLectura();
                        cnBD1.cerrarConexion();
                        throw new System.Exception();
                    }

                    cnBD.cerrarLectura();
                }
                cnBD1.cerrarLectura();

                #endregion


                #region Insertar Lineas de Factura

                // Line column positions: 3 Posi, 4 ArticuloID, 5 Descripcion, 6 Cantidad, 7
                // Precio, 8 Importe, 9 PrecioBruto, 10 ImporteBruto, 11 Coste, 12 PrecioIni, 13
                // PrecioIniBruto, 15 Tipo, 16 IVA, 17 IvaIncluido, 18 Hora, 19 Tarifa, 22 Menu, 23
                // Operador.
                cnBD1.SQL = "SELECT Sala,          Mesa,      Cuenta,    Posi,          ArticuloID, " +
                            "       Descripcion, Cantidad,    Precio,      Importe, PrecioBruto, " +
                            "       ImporteBruto,  Coste,     PrecioIni, PrecioIniBruto,Prioridad,  " +
                            " Tipo,        IVA,         IvaIncluido, Hora,    Tarifa,              " +
                            "Impresora,     Impresora2,Menu,      Operador " +
                            "FROM Notas_Cu " +
                            "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa   = @Param2 AND Cuenta = @Param3 ";


                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", CodigoLocal);
                cnBD1.anadeParametro("@Param1", vSala);
                cnBD1.anadeParametro("@Param2", vMesa);
                cnBD1.anadeParametro("@Param3", vCuenta);
                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();
                while (await cnBD1.siguiente())
                {
                    // Lines with IVA, ImporteBruto and Importe all present add ImporteBruto to
                    // Total and Importe to Base at the index given by IVA. That index must lie
                    // from 0 to Tot_Bases − 1, and any other value throws and ends the method with
                    // 0.
                    if (!await cnBD1.esNulo(16) && !await cnBD1.esNulo(10) && !await cnBD1.esNulo(8))
                    {
                        vImpoTotal = double.Parse(cnBD1.leer(10).ToString()) ;
                        Total[int.Parse(cnBD1.leer(16).ToString())] = Total[int.Parse(cnBD1.leer(16).ToString())] + double.Parse(vImpoTotal.ToString());

                        vImpoBase = double.Parse(cnBD1.leer(8).ToString()) ;

                        Base[int.Parse(cnBD1.leer(16).ToString())] = Base[int.Parse(cnBD1.leer(16).ToString())] + double.Parse(vImpoBase.ToString());
                    }

                    cnBD.SQL = " INSERT INTO Ticket_Cu (" +
                                "    CodigoLocal," +             //0
                                "    Factura," +                 //1
                                "    Serie,"  +                  //2
                                "    Posi,"+                     //3
                                "    Sala," +                    //4
                                "    Mesa,"  +                   //5
                                "  ArticuloID, " +               //6
                                "   Descripcion, " +             //7
                                "   Cantidad, " +                //8
                                "   Precio, " +                  //9
                                "   Importe, " +                 //10
                                "   PrecioBruto, " +             //11
                                "   ImporteBruto, " +            //12
                                "   Coste, " +                  //13
                                "   PrecioIni, " +               //14
                                "   PrecioIniBruto, " +          //15
                                "   Tipo, " +                    //16
                                "   IVA, " +                    //17
                                "   IvaIncluido, " +             //18
                                "   Fecha, " +                   //19
                                "   Hora, " +                    //20
                                "   Tarifa, " +                  //21
                                "   Operador, " +                //22
                                "   IvaTerminal, " +            //23
                                "   Menu,   " +                 //24
                                "   Puntos,  "+                 //25
                                "  Promocion ,"+               //26
                                "   Zeta "+                 //27
                                ") VALUES " +
                                "(" +
                                "@Param0, " +   //0
                                "@Param1, " +   //1
                                "@Param2, " +   //2
                                "@Param3, " +   //3
                                "@Param4, " +   //4
                                "@Param5, " +   //5
                                "@Param6, " +   //6
                                "@Param7, " +   //7
                                "@Param8, " +   //8
                                "@Param9, " +   //9
                                "@Param10, " +  //10
                                "@Param11, " +  //11
                                "@Param12, " +  //12
                                "@Param13, " +  //13
                                "@Param14,"+    //14
                                "@Param15, " +  //15
                                "@Param16, " +  //16
                                "@Param17, " +  //17
                                "@Param18, " +  //18
                                "@Param19, " +  //19
                                "@Param20, " +  //20
                                "@Param21, " +  //21
                                "@Param22, " +  //22
                                "@Param23, " +   //23
                                "@Param24, " +   //24
                                "@Param25, " +   //25
                                "@Param26, " +   //26
                                "@Param27 "+   //27
                                ") ";

                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", CodigoLocal);
                    cnBD.anadeParametro("@Param1", MaxFactu);
                    cnBD.anadeParametro("@Param2", _SerieFacturas);
                    // Each invoice line keeps the Posi of its order line, so the invoice follows
                    // the order's numbering and gaps.
                    cnBD.anadeParametro("@Param3", cnBD1.leer(3));
                    cnBD.anadeParametro("@Param4", vSala);
                    cnBD.anadeParametro("@Param5", vMesa);
                    cnBD.anadeParametro("@Param6", cnBD1.leer(4));
                    cnBD.anadeParametro("@Param7", cnBD1.leer(5));
                    cnBD.anadeParametro("@Param8", cnBD1.leer(6));
                    cnBD.anadeParametro("@Param9", cnBD1.leer(7));
                    cnBD.anadeParametro("@Param10", cnBD1.leer(8));
                    cnBD.anadeParametro("@Param11", cnBD1.leer(9));
                    cnBD.anadeParametro("@Param12", cnBD1.leer(10));
                    cnBD.anadeParametro("@Param13", cnBD1.leer(11));
                    cnBD.anadeParametro("@Param14", cnBD1.leer(12));
                    cnBD.anadeParametro("@Param15", cnBD1.leer(13));
                    cnBD.anadeParametro("@Param16", cnBD1.leer(15));
                    cnBD.anadeParametro("@Param17", cnBD1.leer(16));
                    cnBD.anadeParametro("@Param18", cnBD1.leer(17));
                    cnBD.anadeParametro("@Param19", Fecha);
                    // The line time is written on the fixed 30/12/1899 date with seconds.
                    cnBD.anadeParametro("@Param20", "30/12/1899 " + DateTime.Parse(cnBD1.leer(18).ToString()).ToLongTimeString());
                    cnBD.anadeParametro("@Param21", cnBD1.leer(19));
                    cnBD.anadeParametro("@Param22", cnBD1.leer(23));
                    cnBD.anadeParametro("@Param23", _IvaIncluido);
                    cnBD.anadeParametro("@Param24", cnBD1.leer(22));
                    cnBD.anadeParametro("@Param25", 0);
                    cnBD.anadeParametro("@Param26", 0);
                    cnBD.anadeParametro("@Param27", 0);//zeta

                   // The result of each line insert is not checked, so a failed line leaves the
                   // invoice without it while the method goes on.
                   await cnBD.ejecutar();
                    cnBD.cerrarLectura();
                }
                cnBD1.cerrarLectura();

                #endregion


                #region Actualizar Bases de Factura

                try
                {
                    // Each base is recomputed from the gross total of its VAT type and replaces
                    // the sum of Importe built above. With Total 121 and Tipo_Iva 21, the base is
                    // 121 / 1.21 = 100, rounded to the currency decimals.
                    for (int i = 0; i <= _Cfg_Tpv.Tot_Bases - 1; i++)
                    {
                         Base[i] = utils.FormateaDOUBLE(Total[i] / (1 + (_Cfg_Tpv.Tipo_Iva[i] * 0.01)), Const_General.DecimalesMoneda);
                    }
                }
                catch (Exception ex)
                {
                    GestorErrores Error = new GestorErrores(FormError + "Error al recalcular las Bases de total factura", ex, "");
                }


                // Base0 to Base4 are read from Base[0] to Base[4], so the configuration needs at
                // least five VAT types or this step throws. The VAT amount is what remains of the
                // invoice total: 121 with a single base of 100 gives Iva 21.
                cnBD.SQL = " UPDATE Ticket_Ca " +
                            "    SET Base0 = @Param14, Base1 = @Param15, Base2 = @Param16, Base3 = @Param17, Base4 = @Param18, " +
                            "        Iva = @Param19, Recargo = @Param20 " +
                            "  WHERE (CodigoLocal = @Param0 AND Factura = @Param1 AND Serie = @Param2 )";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", MaxFactu);
                cnBD.anadeParametro("@Param2", _SerieFacturas);
                cnBD.anadeParametro("@Param14", utils.FormateaDOUBLE(Base[0], Const_General.DecimalesMoneda));
                cnBD.anadeParametro("@Param15", utils.FormateaDOUBLE(Base[1], Const_General.DecimalesMoneda));
                cnBD.anadeParametro("@Param16", utils.FormateaDOUBLE(Base[2], Const_General.DecimalesMoneda));
                cnBD.anadeParametro("@Param17", utils.FormateaDOUBLE(Base[3], Const_General.DecimalesMoneda));
                cnBD.anadeParametro("@Param18", utils.FormateaDOUBLE(Base[4], Const_General.DecimalesMoneda));
                // The VAT amount is the invoice total minus bases 0 to 4.
                cnBD.anadeParametro("@Param19", utils.FormateaDOUBLE(_Obj_Total.Total - (utils.FormateaDOUBLE(Base[0], Const_General.DecimalesMoneda) +
                                                                                          utils.FormateaDOUBLE(Base[1], Const_General.DecimalesMoneda) +
                                                                                          utils.FormateaDOUBLE(Base[2], Const_General.DecimalesMoneda) +
                                                                                          utils.FormateaDOUBLE(Base[3], Const_General.DecimalesMoneda) +
                                                                                          utils.FormateaDOUBLE(Base[4], Const_General.DecimalesMoneda)), Const_General.DecimalesMoneda));
                // Recargo is written as 0.
                cnBD.anadeParametro("@Param20", 0);

                await cnBD.ejecutar();
                cnBD.cerrarLectura();
                #endregion



                #region Pago de Factura

                #region Calcular Cambio +  Pendiente  ****  Propina * Exceso  OJO los que tengan valor en el campo Cambio, Propina o Exceso solo deben de estar en el ultimo registro

                // Index of the last payment line. An empty _LisTotalFCobro gives −1 and the next
                // line throws, after the invoice header and lines have been written.
                int vMaxLineas = _LisTotalFCobro.Count - 1;
                double vCambio = 0;
                double vPropina = 0;
                double vExceso = 0;
                double vCliente = 0;


                // A negative Pendiente means more was handed over than owed. With Pendiente −5, a
                // cash last line gets Cambio 5, a card line Propina 5, and a voucher line Exceso
                // 5. Each flag is checked on its own, so a payment form with several flags fills
                // several fields.
                if (_LisTotalFCobro[vMaxLineas].CfCobro.Efectivo)
                {
                    vCambio = _Obj_Total.Pendiente * -1;
                }

                if (_LisTotalFCobro[vMaxLineas].CfCobro.Tarjeta)
                {
                    vPropina = _Obj_Total.Pendiente * -1;
                }

                if (_LisTotalFCobro[vMaxLineas].CfCobro.Ticket)
                {
                    vExceso = _Obj_Total.Pendiente * -1;
                }

                // Paying on account stores the client number from _ClienteCuenta in the Cliente
                // field of the last line.
                if (_LisTotalFCobro[vMaxLineas].CfCobro.Cuenta)
                {
                    vCliente = _ClienteCuenta;
                }
                #endregion

                for (int vLinea = 0; vLinea <= vMaxLineas; vLinea++)
                {
                    // A payment line with form code 0 is skipped and writes no row.
                    if (_LisTotalFCobro[vLinea].CfCobro.Codigo != 0)
                    {
                        cnBD.SQL =   " INSERT INTO Ticket_Co (" +
                                     "    CodigoLocal," +        //0
                                     "    Factura,"+             //1
                                     "\tSerie, " +             //2
                                     "   Posi, " +               //3
                                     "   Fecha, " +              // 4
                                     "   FormaCobro, " +         // 5
                                     "   Importe, " +            // 6
                                     "   Entregado, " +          //7
                                     "   Cambio, " +             //8
                                     "   Propina," +             //9
                                     "   Perdido," +             //10
                                     "   Cliente," +            //11
                                     "  Pendiente,"+             //12
                                     "  Zeta" +                  //13
                                  ") VALUES " +
                                  "(" +
                                    "@Param0, " +//0
                                    "@Param1, " +//1
                                    "@Param2, " +//2
                                    "@Param3, " +// 3
                                    "@Param4, " +//4
                                    "@Param5, " +//5
                                    "@Param6, " +//6
                                    "@Param7, " +//7
                                    "@Param8," +//8
                                    "@Param9," +//9
                                    "@Param10," +//10
                                    "@Param11," +//11
                                    "@Param12, "+//12
                                    "@Param13"+//13
                                    ") ";


                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", MaxFactu);
                        cnBD.anadeParametro("@Param2", _SerieFacturas);
                        // Posi comes from the list index: 10, 20, 30. A skipped line leaves its
                        // number unused.
                        cnBD.anadeParametro("@Param3", ((vLinea + 1) * 10));
                        cnBD.anadeParametro("@Param4", Fecha);
                        cnBD.anadeParametro("@Param5", _LisTotalFCobro[vLinea].CfCobro.Codigo);
                        cnBD.anadeParametro("@Param6", _LisTotalFCobro[vLinea].Importe);
                        cnBD.anadeParametro("@Param7", _LisTotalFCobro[vLinea].Entregado);

                        // Change, tip, excess and client go only on the last line, and earlier
                        // lines get 0 in those fields.
                        if (vLinea == vMaxLineas)
                        {
                            cnBD.anadeParametro("@Param8", vCambio);
                            cnBD.anadeParametro("@Param9", vPropina);
                            cnBD.anadeParametro("@Param10", vExceso);
                            cnBD.anadeParametro("@Param11", vCliente);
                            cnBD.anadeParametro("@Param12", 0);
                        }
                        else
                        {
                            cnBD.anadeParametro("@Param8", 0);
                            cnBD.anadeParametro("@Param9", 0);
                            cnBD.anadeParametro("@Param10", 0);
                            cnBD.anadeParametro("@Param11", 0);
                            cnBD.anadeParametro("@Param12", 0);
                        }
                        cnBD.anadeParametro("@Param13", 0);

                        await cnBD.ejecutar();

                        cnBD.cerrarLectura();

                    }

                } // For
                #endregion



                #region Borrar de Notas_Ca y NOtas_Cu

                #region Notas_Ca
                // The order header and all its lines are deleted once the invoice exists, which
                // closes the Mesa. A failure here leaves an invoiced order still open.
                cnBD.SQL = " DELETE Notas_Ca " +
                           "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa   = @Param2 AND Cuenta = @Param3 ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", vSala);
                cnBD.anadeParametro("@Param2", vMesa);
                cnBD.anadeParametro("@Param3", vCuenta);

                await cnBD.ejecutar();
                cnBD.cerrarLectura();
                #endregion


                #region Notas_Cu
                cnBD.SQL = " DELETE Notas_Cu " +
                           "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa   = @Param2 AND Cuenta = @Param3 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", vSala);
                cnBD.anadeParametro("@Param2", vMesa);
                cnBD.anadeParametro("@Param3", vCuenta);

                await cnBD.ejecutar();
                cnBD.cerrarLectura();
                #endregion

                #endregion

                cnBD.cerrarConexion();
                cnBD1.cerrarConexion();



                // The returned number is the one the header was finally stored under, after any
                // retries.
                return MaxFactu;




            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al traspasar Notas a Tickets", ex, "");
                return 0;
            }
        }// FactuNota


        #endregion






        #region Imprimir Factura
        /// <summary>
        /// Queues one "Fac" (with detail) or "Fad" (without detail) job per configured copy on the
        /// invoice printer for _Mesa. It returns false and logs code 1120 when no invoice printer
        /// is set up.
        /// </summary>
        public async Task<bool> ImprimirFactura(bool _ConDetalle, int _ConfigImpre, int _Mesa, double _NumFactura, int _SerieFacturas, int _NumPedidoFac, int _NumOperador)
        {
            bool _Result = true;

            try
            {
                string[] ImpresoraFisica = await ImpreFisica("Fac", _ConfigImpre, 0, _Mesa, 0, 0);

                // Physical printer 0 means ImpreFisica found no matching configuration or failed.
                if (int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()) != 0)
                {
                    // Every copy gets its own job code from ImpreUltim and its own Buffer_Ges row.
                    for (int i = 1; i <= int.Parse(ImpresoraFisica[Col_Imp_CopiasFac].ToString()); i++)
                    {
                        int UltimoCodigoImpre = await ImpreUltim("Gestor");

                        if (_ConDetalle)
                        {
                            await ImpreGes(UltimoCodigoImpre, NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Fac", _NumFactura, _SerieFacturas, 0, _NumPedidoFac, 0, "", NumOperador, int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                        }

                        if (!_ConDetalle)
                        {
                            await ImpreGes(UltimoCodigoImpre, NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Fad", _NumFactura, _SerieFacturas, 0, _NumPedidoFac, 0, "", NumOperador, int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                        }
                    }
                }
                else
                {
                    GestorErrores Error = new GestorErrores("(1120) No hay ninguna impresora definida para esta funcion", "");
                    _Result = false;
                }

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al imprimir Factura", ex, "");
                _Result = false;
            }

            return _Result;
        }

        #endregion





        #region Imprimir Proforma
        /// <summary>
        /// Queues a proforma job on the invoice printer, sets the Mesa to Estado 2, and records the
        /// operation in Registros_Proforma. The state change and the record happen even when
        /// printing failed.
        /// </summary>
        public async Task<bool> ImprimirProforma(Obj_Mesa _Mesa, Obj_Nota_Ca _Nota_Ca)
        {

            bool _Result = true;

            try
            {
                string[] ImpresoraFisica = await ImpreFisica("Fac", _Nota_Ca.ConfigImpre, 0, _Nota_Ca.Mesa, 0, 0);

                if (int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()) != 0)
                {
                    // One job code is used for the proforma. The VAT-included flag is carried in
                    // the Factura column of the job.
                    int UltimoCodigoImpre = await ImpreUltim("Gestor");

                    // si es sin iva incluido vale 0, con iva incluido vale 1
                    if (_Mesa.IVAIncluido)
                    {
                        await ImpreGes(UltimoCodigoImpre, _Nota_Ca.NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Pro", 1, 1, 0, _Nota_Ca.Mesa, 0, "", _Nota_Ca.NumOperador, int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                    }
                    else
                    {
                        await ImpreGes(UltimoCodigoImpre, _Nota_Ca.NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Pro", 0, 1, 0, _Nota_Ca.Mesa, 0, "", _Nota_Ca.NumOperador, int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                    }
                }
                else
                {    //No hay ninguna impresora definida para esta funcion
                    GestorErrores Error = new GestorErrores("(1119) No hay ninguna impresora definida para esta función Proforma", "Codigo: 1101");
                    _Result = false;
                }

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al imprimir proforma", ex, "Codigo: 1101");
                _Result = false;
            }


            #region Modificar Estado de Mesa
                try
                {
                    // Estado 2 is written for every Notas_Ca row of this Mesa, whatever its Sala
                    // or Cuenta. It has to come before Movimientos_Proforma, which checks for
                    // Estado 2 before writing its record.
                    ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                    cnBD.SQL = " UPDATE Notas_Ca SET Estado = @Param1, HoraPedido = @Param3 WHERE CodigoLocal = @Param0 AND Mesa = @Param2";
                    cnBD.borraParams();
                    cnBD.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                    cnBD.anadeParametro("@Param1", 2);
                    cnBD.anadeParametro("@Param2", _Nota_Ca.Mesa);
                    cnBD.anadeParametro("@Param3", ("30/12/1899 " + DateTime.Now.ToLongTimeString() ));  // Hora
                    await cnBD.abrirConexion();
                    await cnBD.ejecutar();
                    cnBD.cerrarConexion();
                }
                catch (Exception ex)
                {
                    GestorErrores Error = new GestorErrores(FormError + "Error al Grabar estado de Mesa Proforma ", ex, "");
                    _Result = false;
                }
            #endregion


            // Registrar operacion
            await Movimientos_Proforma(_Nota_Ca.SerieFacturas, _Nota_Ca.NumTerminal, _Nota_Ca.NumOperador, 0, _Nota_Ca.Mesa, "TPV", "Hacer Proforma", "", 0, 0,false);


            return _Result;
        }

        #endregion


        #region Mensaje cocina

        /// <summary>
        /// Sends a kitchen message. With _Obj_MensaCoc.Impresion 0 it goes to every physical
        /// printer flagged for messages, otherwise it is routed through ReImprime by the order's
        /// own printers. It then stores the message code and time on the Mesa's header.
        /// </summary>
        public async Task<bool> MensajeCocina(int _Mesa, Obj_MensaCoc _Obj_MensaCoc, string _MensajePersonalizado)
        {
            bool _Result = true;
            try
            {
                // A null message becomes "", so the Varios column never gets a null from here.
                if (String.IsNullOrEmpty(_MensajePersonalizado))
                {
                    _MensajePersonalizado = "";
                }

                if (_Obj_MensaCoc.Impresion == 0)
                {
                    #region Configuracion de impresora
                    ConexionBD cnBD1 = new ConexionBD(ConexionConfigBD);
                    // CfImpreFisicas lists physical printers with a MensajeCocina flag, which is
                    // read as text and parsed with bool.Parse.
                    cnBD1.SQL =    " SELECT\tFisica, MensajeCocina" +
                                   "   FROM CfImpreFisicas ";

                    int UltimoCodigoImpre;
                    await cnBD1.abrirConexion();
                    await cnBD1.ejecutar();

                    while (await cnBD1.siguiente())
                    {
                        if (!await cnBD1.esNulo(1))
                        {
                            if (bool.Parse(cnBD1.leer(1).ToString()) == true)
                            {
                                // Each flagged printer gets its own job code, so the message
                                // prints once on each of them.
                                UltimoCodigoImpre = await ImpreUltim("Gestor");


                                // The message code travels in the Factura column and the custom
                                // text in Varios.
                                await ImpreGes(UltimoCodigoImpre, NumTerminal, int.Parse(cnBD1.leer(0).ToString()), "Men", _Obj_MensaCoc.Codigo, SerieFacturas, 0, _Mesa, 0, "", NumOperador, 0, _MensajePersonalizado);
                            
                            }
                        }
                    }
                    #endregion
            
                    cnBD1.cerrarLectura();
                    cnBD1.cerrarConexion();
                }
                else
                {
                    // Any other Impresion value hands the work to ReImprime with the priority
                    // range of the message. ReImprime also reprints the order lines when Impresion
                    // is 2.
                    await ReImprime(_Mesa, 0, 
                                    ConfigImpre, 
                                    NumTerminal, 
                                    NumOperador, 
                                    "Men", 
                                    _Obj_MensaCoc.Codigo, 
                                    _Obj_MensaCoc.Impresion, 
                                    _Obj_MensaCoc.DesdePrioridad,
                                    _Obj_MensaCoc.HastaPrioridad,
                                    _MensajePersonalizado
                                    );
                }

                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                // The message code and time are stored on the header with Sala 0 and Cuenta 0. The
                // time is the short form, without seconds.
                cnBD.SQL = "UPDATE Notas_Ca " +
                    "   SET UltimMensaje = @Param4, HoraMensaje = @Param5 " +
                    " WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 AND Cuenta = @Param3 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", 0);
                cnBD.anadeParametro("@Param2", _Mesa);
                cnBD.anadeParametro("@Param3", 0);
                cnBD.anadeParametro("@Param4", _Obj_MensaCoc.Codigo);
                cnBD.anadeParametro("@Param5", ("30/12/1899 " + DateTime.Now.ToShortTimeString()));

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                cnBD.cerrarConexion();


            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al aceptar Mensaje en cocina", ex, "");
                _Result = false;
            }


            return _Result;

        }

        /// <summary>
        /// Re-sends a Mesa's stored order lines, or a kitchen message, to each logical printer that
        /// has lines in the given priority range. For every logical printer and slot it finds the
        /// first stored line using that printer, looks up the physical printer, and queues the
        /// jobs. It returns false only when an exception escapes.
        /// </summary>
        private async Task<bool> ReImprime(int vMesa, 
                                           int vPrioridad, 
                                           int vConfigImpre, 
                                           int vNumTerminal, 
                                           int vNumOperador, 
                                           string vTipo, 
                                           int VMensaCoc, 
                                           int vImpresion,
                                           int vMensaCocPrioIni,
                                           int vMensaCocPrioFin,
                                           string vMensaje2)
        {
            bool _Result = true;
            try
            {

                int vDesdePrio = vMensaCocPrioIni;
                int vHastaPrio = vMensaCocPrioFin;
                // A reversed range, such as 5 to 2, is replaced by 0 to 0, so only lines with
                // priority 0 are used.
                if (vDesdePrio > vHastaPrio)
                {
                    vDesdePrio = 0;
                    vHastaPrio = 0;
                }

                #region Datos con inner 1

                // Columns 21 and 22 come from the order lines, while 23 and 24 (Impresora3 and
                // Impresora4) come from the Articulo table. Column 27 is Personas from the header.
                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                cnBD.SQL =  "SELECT Cu.CodigoLocal      ,Cu.Sala\t\t\t  ,Cu.Mesa\t\t   ,Cu.Cuenta     ,Cu.Posi\t\t\t     ," +
                            "       Cu.ArticuloID     ,Cu.Descripcion   ,Cu.Cantidad ,Cu.Precio      ,Cu.Importe       ," +
                            "       Cu.PrecioBruto      ,Cu.ImporteBruto ,Cu.Coste\t\t   ,Cu.PrecioIni  ,Cu.PrecioIniBruto  ," +
                            "       Cu.Prioridad      ,Cu.Tipo\t\t   ,Cu.Iva\t\t ,Cu.IvaIncluido ,Cu.Hora       ," +
                            "       Cu.Tarifa           ,Cu.Impresora    ,Cu.Impresora2  ,Ar.Impresora3\t,Ar.Impresora4\t     ," +
                            "       Cu.Menu           ,Cu.Operador\t\t,Ca.Personas ,Ca.NumPedido" +
                            "  FROM Notas_Cu Cu LEFT JOIN Notas_Ca Ca ON Ca.CodigoLocal = Cu.CodigoLocal AND Ca.Sala = Cu.Sala AND Ca.Mesa = Cu.Mesa AND Ca.Cuenta = Cu.Cuenta   " +
                            "                    LEFT JOIN Articulo Ar ON Cu.CodigoLocal = Ar.CodigoLocal AND Cu.ArticuloID = Ar.ArticuloID " +
                            " WHERE Cu.CodigoLocal =  @Param0 AND Cu.Sala =  @Param1 AND Cu.Mesa =  @Param2 AND Cu.Cuenta =  @Param3 " +
                            "   AND Cu.Prioridad >= @Param4 AND Cu.Prioridad <= @Param5 " +
                            " ORDER By Cu.Posi ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", 0);
                cnBD.anadeParametro("@Param2", vMesa);
                cnBD.anadeParametro("@Param3", 0);
                cnBD.anadeParametro("@Param4", vDesdePrio);
                cnBD.anadeParametro("@Param5", vHastaPrio);

                await cnBD.abrirConexion();

                int UltimoPedido = 0;

                // Logical printers 1 to 24 are tried, each with slots 1 to 8, so the query runs
                // 192 times on the open connection.
                for (int ImpreLogica = 1; ImpreLogica < 25; ImpreLogica++)
                {
                    for (int i = 1; i <= 8; i++)
                    {
                        await cnBD.ejecutar();

                        while (await cnBD.siguiente())
                        {
                            int iCopias = 1;
                            int vImpreNota = 0;
                            // Slots pair up by printer column: 1 and 2 read Impresora, 3 and 4
                            // Impresora2, 5 and 6 Impresora3, 7 and 8 Impresora4. A NULL column
                            // counts as 0 and never matches.
                            if (i == 1 || i == 2)
                            {
                                if (!await cnBD.esNulo(21))
                                {
                                    vImpreNota = int.Parse(cnBD.leer(21).ToString());
                                }
                                else
                                {
                                    vImpreNota = 0;
                                }
                            }

                            if (i == 3 || i == 4)
                            {
                                if (!await cnBD.esNulo(22))
                                {
                                    vImpreNota = int.Parse(cnBD.leer(22).ToString());
                                }
                                else
                                {
                                    vImpreNota = 0;
                                }
                            }

                            if (i == 5 || i == 6)
                            {
                                if (!await cnBD.esNulo(23))
                                {
                                    vImpreNota = int.Parse(cnBD.leer(23).ToString());
                                }
                                else
                                {
                                    vImpreNota = 0;
                                }
                            }

                            if (i == 7 || i == 8)
                            {
                                if (!await cnBD.esNulo(24))
                                {
                                    vImpreNota = int.Parse(cnBD.leer(24).ToString());
                                }
                                else
                                {
                                    vImpreNota = 0;
                                }
                            }


                            if (ImpreLogica == vImpreNota)
                            {  // Buscar Impresora fisica

                                // The physical printer is looked up for Sala 0 and this Mesa, for
                                // the matching logical printer.
                                string[] ImpresoraFisica = await ImpreFisica("Ped", vConfigImpre, 0, vMesa, 0, ImpreLogica);

                                int iFisica = 0;
                                int iImpImp2 = 1;
                                string iTitulo = "";

                                #region Impresoras fisicas
                                // Odd slots use the first order printer (title and copies), even
                                // slots the second. iImpImp2 tells ReImprePed which printer column
                                // to match, from 1 to 4.
                                if (i == 1)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo].ToString();
                                    iImpImp2 = 1;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias].ToString());
                                }
                                if (i == 2)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo2].ToString();
                                    iImpImp2 = 1;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2].ToString());
                                }

                                if (i == 3)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo].ToString();
                                    iImpImp2 = 2;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias].ToString());
                                }

                                if (i == 4)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo2].ToString();
                                    iImpImp2 = 2;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2].ToString());
                                }

                                if (i == 5)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo].ToString();
                                    iImpImp2 = 3;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias].ToString());
                                }
                                if (i == 6)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo2].ToString();
                                    iImpImp2 = 3;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2].ToString());
                                }

                                if (i == 7)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo].ToString();
                                    iImpImp2 = 4;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias].ToString());
                                }

                                if (i == 8)
                                {
                                    iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2].ToString());
                                    iTitulo = ImpresoraFisica[Col_Imp_Titulo2].ToString();
                                    iImpImp2 = 4;
                                    iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2].ToString());
                                }
                                #endregion


                                // Si hay asignada una Impresora Fisica
                                if (iFisica != 0)
                                {   // Si es un mensaje a cocina

                                    // A message makes one job per slot however many copies are
                                    // set. When vImpresion is 2, the order lines in range are
                                    // added to the same job code, and the break then stops
                                    // scanning for this slot.
                                    if (vTipo == "Men")
                                    {
                                        int UltimoCodigoImpre = await ImpreUltim("Gestor");

                                        // The order number is fetched once and shared by every job
                                        // of this run.
                                        if (UltimoPedido == 0)
                                        {
                                            UltimoPedido = await ImpreUltim("Pedido");
                                        }


                                        #region Imprimir en Buffer
                                        if (vImpresion == 2)
                                        {
                                            await ReImprePed(UltimoCodigoImpre,
                                                             UltimoPedido,
                                                             ImpreLogica,
                                                             iImpImp2,
                                                             vMesa,
                                                             vNumOperador,
                                                             await EmpleadoNombre(vNumOperador),
                                                             vDesdePrio,
                                                             vHastaPrio);

                                        }
                                        #endregion


                                        await ImpreGes(UltimoCodigoImpre, vNumTerminal, iFisica, vTipo, VMensaCoc, 1, 1, vMesa, 0, iTitulo, vNumOperador, 0, vMensaje2);
                                        break;
                                    }

                                    // Any other type queues iCopias separate jobs, each with a new
                                    // job code, holding the same lines.
                                    for (int vCopiasPed = 1; vCopiasPed <= iCopias; vCopiasPed++)
                                    {


                                        int UltimoCodigoImpre = await ImpreUltim("Gestor");

                                        if (UltimoPedido == 0)
                                        {
                                            UltimoPedido = await ImpreUltim("Pedido");
                                        }


                                        await ReImprePed(UltimoCodigoImpre,
                                                         UltimoPedido,
                                                         ImpreLogica,
                                                         iImpImp2,
                                                         vMesa,
                                                         vNumOperador,
                                                         await EmpleadoNombre(vNumOperador),
                                                         vDesdePrio,
                                                         vHastaPrio);


                                        await ImpreGes(UltimoCodigoImpre, vNumTerminal, iFisica, vTipo, VMensaCoc, 1, 1, vMesa, 0, iTitulo, vNumOperador, 0, "");
                                        

                                       
                                    } // For copias pedidos


                                }//if si esta definida la impresora




                                // Only the first matching line per logical printer and slot starts
                                // jobs. ReImprePed then gathers every line that belongs to the
                                // job.
                                break;
                            }//if impreLogica
                        }

                        cnBD.cerrarLectura();
                    }

                }
                #endregion

                cnBD.cerrarConexion();

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al imprimir pedido en cocina ", ex, "");
                _Result = false;
            }


            return _Result;
        }



        /// <summary>
        /// Writes into one Buffer_Ped job the stored order lines of a Mesa that go to vImpreLogica
        /// through printer column vImpreImpre2, or that are copied to it. Each line is followed by
        /// its components. It returns true once at least one line insert ran without an exception.
        /// </summary>
        private async Task<bool> ReImprePed(int vCodigoImpre, int vNumPedido, int vImpreLogica, int vImpreImpre2, int vMesa, int vNumOperador, string vNomOperador, int vDesdePrio, int vHastaPrio)
        {

            int vImpreNota = 0;
            // Stays false when no line matches or every insert throws, so a false here can also
            // mean the job has no lines.
            bool Devolver = false;


            try
            {

                ConexionBD cnBD = new ConexionBD(ConexionImpreBD);

                int iFila = 0;
                ConexionBD cnBD1;


                cnBD1 = new ConexionBD(ConexionDatosBD);
                cnBD1.SQL =  "SELECT Cu.CodigoLocal     ,Cu.Sala\t\t     ,Cu.Mesa\t\t   ,Cu.Cuenta     ,Cu.Posi\t\t\t     ," +
                             "       Cu.ArticuloID     ,Cu.Descripcion   ,Cu.Cantidad ,Cu.Precio      ,Cu.Importe       ," +
                             "       Cu.PrecioBruto      ,Cu.ImporteBruto ,Cu.Coste\t\t   ,Cu.PrecioIni  ,Cu.PrecioIniBruto  ," +
                             "       Cu.Prioridad      ,Cu.Tipo\t\t   ,Cu.Iva\t\t ,Cu.IvaIncluido ,Cu.Hora       ," +
                             "       Cu.Tarifa           ,Cu.Impresora    ,Cu.Impresora2  ,Ar.Impresora3\t,Ar.Impresora4\t     ," +
                             "       Cu.Menu           ,Cu.Operador\t\t,Ca.Personas ,Ca.NumPedido" +
                             "  FROM Notas_Cu Cu LEFT JOIN Notas_Ca Ca ON Ca.CodigoLocal = Cu.CodigoLocal AND Ca.Sala = Cu.Sala AND Ca.Mesa = Cu.Mesa AND Ca.Cuenta = Cu.Cuenta   " +
                             "                    LEFT JOIN Articulo Ar ON Cu.CodigoLocal = Ar.CodigoLocal AND Cu.ArticuloID = Ar.ArticuloID " +
                             " WHERE Cu.CodigoLocal =  @Param0 AND Cu.Sala =  @Param1 AND Cu.Mesa =  @Param2 AND Cu.Cuenta =  @Param3 " +
                             "   AND Cu.Prioridad >= @Param4 AND Cu.Prioridad <= @Param5 " +
                             " ORDER By Cu.Posi ";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", CodigoLocal);
                cnBD1.anadeParametro("@Param1", 0);
                cnBD1.anadeParametro("@Param2", vMesa);
                cnBD1.anadeParametro("@Param3", 0);
                cnBD1.anadeParametro("@Param4", vDesdePrio);
                cnBD1.anadeParametro("@Param5", vHastaPrio);

                await cnBD1.abrirConexion();

                await cnBD1.ejecutar();
                while (await cnBD1.siguiente())
                {
                    // Raised for every stored line read, as in ImprePed, so Posi values have gaps
                    // for lines going to other printers.
                    iFila++;
                    if (vImpreImpre2 == 1)
                    {
                        if (!await cnBD1.esNulo(21))
                        {
                            vImpreNota = int.Parse(cnBD1.leer(21).ToString());
                        }
                        else
                        {
                            vImpreNota = 0;
                        }
                    }

                    if (vImpreImpre2 == 2)
                    {
                        if (!await cnBD1.esNulo(22))
                        {
                            vImpreNota = int.Parse(cnBD1.leer(22).ToString());
                        }
                        else
                        {
                            vImpreNota = 0;
                        }
                    }

                    if (vImpreImpre2 == 3)
                    {
                        if (!await cnBD1.esNulo(23))
                        {
                            vImpreNota = int.Parse(cnBD1.leer(23).ToString());
                        }
                        else
                        {
                            vImpreNota = 0;
                        }
                    }

                    if (vImpreImpre2 == 4)
                    {
                        if (!await cnBD1.esNulo(24))
                        {
                            vImpreNota = int.Parse(cnBD1.leer(24).ToString());
                        }
                        else
                        {
                            vImpreNota = 0;
                        }
                    }




                    int vImpCopiaComanda = 0;
                    if (vImpreLogica == vImpreNota)
                    {
                        vImpCopiaComanda = 0;
                    }
                    else
                    {
                        vImpCopiaComanda = ImpCopiaComanda(vImpreLogica, vImpreNota);
                    }


                    if (vImpreLogica == vImpreNota || vImpCopiaComanda != 0)
                    {
                        #region Registro del Pedido
                        try
                        {

                            cnBD.SQL =    " INSERT INTO Buffer_Ped (" +
                                     "    CodigoImpre," +    //0
                                     "    Posi,"+     //1
                                     "\tNumeroPedido, " +  //2
                                     "   Operador, " +     //3
                                     "   NombreOpe, " +     //4
                                     "   Personas, " +      //5
                                     "   Fecha, " +         //6
                                     "   Hora, " +          //7
                                     "   Cantidad, " +      //8
                                     "   Descripcion, " +   //9
                                     "   Tipo, " +          //10
                                     "   Menu, " +          //11
                                     "   Prioridad, " +     //12
                                     "   ImpCopiaComanda "+     //13
                                    " ) " +

                                    " VALUES (" +
                                     "     @Param1, " + 
                                     "     @Param2, " +
                                     "     @Param3, " +
                                     "     @Param4, " +
                                     "     @Param5, " +
                                     "     @Param6, " +
                                     "     @Param7, " +
                                     "     @Param8, " + 
                                     "     @Param9,  " +
                                     "     @Param10, " +  
                                     "     @Param11, " +
                                     "     @Param12, " +
                                     "     @Param13, " +
                                    "     @Param14 "+
                                    " ) ";


                            cnBD.borraParams();
                            cnBD.anadeParametro("@Param1", vCodigoImpre);
                            cnBD.anadeParametro("@Param2", (iFila * 10));
                            cnBD.anadeParametro("@Param3", vNumPedido);
                            cnBD.anadeParametro("@Param4", vNumOperador);
                            cnBD.anadeParametro("@Param5", vNomOperador);
                            // Personas comes from the joined header. Hora, Cantidad, Descripcion,
                            // Tipo, Menu and Prioridad come from the stored line.
                            cnBD.anadeParametro("@Param6", cnBD1.leer(27).ToString());
                            cnBD.anadeParametro("@Param7", Fecha);
                            cnBD.anadeParametro("@Param8", cnBD1.leer(19).ToString());
                            cnBD.anadeParametro("@Param9", double.Parse(cnBD1.leer(7).ToString()));
                            cnBD.anadeParametro("@Param10", cnBD1.leer(6).ToString().TrimEnd());
                            cnBD.anadeParametro("@Param11", cnBD1.leer(16).ToString());
                            cnBD.anadeParametro("@Param12", cnBD1.leer(25).ToString());
                            cnBD.anadeParametro("@Param13", cnBD1.leer(15).ToString());
                            cnBD.anadeParametro("@Param14", vImpCopiaComanda);

                            await cnBD.abrirConexion();

                            await cnBD.ejecutar();

                            Devolver = true;

                        }
                        catch (Exception ex)
                        {
                            GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir articulo por cocina", ex, "ArticuloID:" + cnBD1.leer(5) + " | Descripcion:" + cnBD1.leer(6).ToString().TrimEnd() + " | ");
                        }
                        #endregion


                        #region Despiece

                        try
                        {
                            // Components go right after the line. iFila grows by the count
                            // ReDespiece returns, as in ImprePed.
                            iFila += await ReDespiece(vCodigoImpre, vNumPedido, iFila + 1, cnBD1.leer(19).ToString(), int.Parse(cnBD1.leer(5).ToString()),
                                                    double.Parse(cnBD1.leer(7).ToString()), int.Parse(cnBD1.leer(15).ToString()),
                                                    vNumOperador, vNomOperador, int.Parse(cnBD1.leer(27).ToString()));
                        }
                        catch (Exception ex)
                        {
                            GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir Despiece ", ex, "ArticuloID:" + cnBD1.leer(5) + " | Descripcion:" + cnBD1.leer(6).ToString() + " | ");
                        }

                        #endregion


                    }
                }//while


                cnBD.borraParams();
                cnBD.cerrarConexion();

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Re-Imprimir Pedido por Cocina", ex, "");
            }
            return Devolver;

        }

        /// <summary>
        /// Same as Despiece, but the operator number and name are passed in and the copy flag is
        /// always 0. Used when reprinting from stored lines.
        /// </summary>
        private async Task<int> ReDespiece(int vCodigoImpre, int vNumPedido, int vPosi, string vHora, int vArticuloID, double vCantidad, int vPrioridad, int vNumOperador, string vNomOperador, int vPersonas)
        {

            #region Despiece



            int vFila = 0;

            try
            {




                ConexionBD cnBD1 = new ConexionBD(ConexionDatosBD);
                cnBD1.SQL = " SELECT CodigoLocal, ArticuloID, Posi, Descripcion" +
                           "   FROM Articulo_Despiece " +
                           "  WHERE CodigoLocal = @Param0 AND ArticuloID = @Param1 ";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", CodigoLocal);
                cnBD1.anadeParametro("@Param1", vArticuloID);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();

                string vDescripcion = "";


                ConexionBD cnBD = new ConexionBD(ConexionImpreBD);


                while (await cnBD1.siguiente())
                {
                    if (!await cnBD1.esNulo(3))
                    {
                        vDescripcion = cnBD1.leer(3).ToString();
                    }
                    else
                    {
                        vDescripcion = "";
                    }

                    #region Grabar despieces
                    try
                    {
                        cnBD.SQL = " INSERT INTO Buffer_Ped (" +
                                   "    CodigoImpre," +    //0
                                   "    Posi,"+      //1
                                   "\tNumeroPedido, " +  //2
                                   "   Operador, " +     //3
                                   "   NombreOpe, " +     //4
                                   "   Personas, " +      //5
                                   "   Fecha, " +         //6
                                   "   Hora, " +          //7
                                   "   Cantidad, " +      //8
                                   "   Descripcion, " +   //9
                                   "   Tipo, " +          //10
                                   "   Menu, " +          //11
                                   "   Prioridad, " +     //12
                                   "   ImpCopiaComanda "+     //13
                                   " ) " +
                                  " VALUES (" +
                                         "     @Param1, " +
                                         "     @Param2, " + 
                                         "     @Param3, " + 
                                         "     @Param4, " + 
                                         "     @Param5, " +
                                         "     @Param6, " +
                                         "     @Param7, " +
                                         "     @Param8, " + 
                                         "     @Param9,  " +
                                         "     @Param10, "+
                                         "     @Param11, "+
                                         "     @Param12, "+
                                         "     @Param13, "+
                                        "     @Param14 "+
                                    " ) ";

                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param1", vCodigoImpre);
                        // Posi is (vPosi + vFila) × 10. vPosi 4 places the components at 40, 50
                        // and so on.
                        cnBD.anadeParametro("@Param2", ((vPosi + vFila) * 10));
                        cnBD.anadeParametro("@Param3", vNumPedido);
                        cnBD.anadeParametro("@Param4", vNumOperador);
                        cnBD.anadeParametro("@Param5", vNomOperador);
                        cnBD.anadeParametro("@Param6", vPersonas);
                        cnBD.anadeParametro("@Param7", Fecha);
                        cnBD.anadeParametro("@Param8", vHora);
                        cnBD.anadeParametro("@Param9", vCantidad);
                        cnBD.anadeParametro("@Param10", vDescripcion);
                        cnBD.anadeParametro("@Param11", "D");
                        cnBD.anadeParametro("@Param12", 0);
                        cnBD.anadeParametro("@Param13", vPrioridad);
                        cnBD.anadeParametro("@Param14", 0);

                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                    }
                    catch (Exception ex)
                    {
                        GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir despiece del articulo por cocina", ex, "ArticuloID:" + vArticuloID);
                    }
                    #endregion

                    vFila++;

                }//WHILE
                cnBD.borraParams();
                cnBD.cerrarConexion();
                cnBD1.cerrarLectura();
                cnBD1.cerrarConexion();



            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Imprimir despiece del articulo por cocina", ex, "ArticuloID:" + vArticuloID);
            }

            #endregion

            return vFila;

        }

        #endregion

        #region METODOS
        /// <summary>
        /// Returns the name of the active employee with this code for the current local, or "" when
        /// there is none or the lookup fails.
        /// </summary>
        public async Task<string> EmpleadoNombre(int CodEmpleado)
        {
            string vNombre = "";

            try
            {
                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                cnBD.SQL =  " SELECT Codigo, Nombre, MensajeIni, MensajeFin " +
                            "   FROM Empleado " +
                            "  WHERE CodigoLocal = @Param0 AND Codigo = @Param1 AND Activo = 1 ";

                cnBD.borraParams();

                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", CodEmpleado);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(1))
                    {
                        vNombre = cnBD.leer(1).ToString();
                    }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al buscar Nombre Empleado ", ex, "");
            }
            return vNombre;
        }


        /// <summary>
        /// With vPersoEstado 1 it returns the Personas of the Mesa's first header row, otherwise
        /// its Estado. It returns 0 when there is no header or when reading throws. CambiaMesa
        /// treats a Personas of 0 as a free Mesa.
        /// </summary>
        public async Task<int> MesaOcupada(int vMesa, int vPersoEstado)
        {
            int Resultado = 0;

            try
            {
                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                cnBD.SQL =  " SELECT Personas, Estado, HoraPedido " +
                            "   FROM Notas_Ca " +
                            "  WHERE CodigoLocal = @Param0 AND Mesa = @Param1 ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", vMesa);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (vPersoEstado == 1)
                    {
                        // A NULL Personas or Estado makes int.Parse throw, which the outer catch
                        // turns into 0.
                        Resultado = int.Parse(cnBD.leer(0).ToString());
                    }
                    else
                    {
                        Resultado = int.Parse(cnBD.leer(1).ToString());

                        #region Comprobar si es Proforma y es mayor de tiempo max, consideramos mesa libre
                        try
                        {
                            // A proforma older than MinutosProforma is reported as state 3. Both
                            // times are converted to minutes since midnight, and a proforma taken
                            // before midnight counts the minutes across it. For example, 12:10
                            // with 30 minutes expires after 12:40.
                            if (MinutosProforma > 0 && int.Parse(cnBD.leer(1).ToString()) == 2 && (!await cnBD.esNulo(2)))
                            {
                                int HorMinutosHora = (DateTime.Now.Hour * 60) + DateTime.Now.Minute;
                                int HorMinutosBD = Convert.ToDateTime(cnBD.leer(2).ToString()).Hour * 60 + Convert.ToDateTime(cnBD.leer(2).ToString()).Minute;
                                int MinutosPasados = HorMinutosHora - HorMinutosBD;
                                if (MinutosPasados < 0)
                                {
                                    MinutosPasados += 24 * 60;
                                }
                                if (MinutosPasados > MinutosProforma)
                                {
                                    Resultado = 3;
                                }
                            }
                        }
                        catch
                        { // Hace esto para convertir la fecha
                        }

                        #endregion

                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al comprobar si esta abierta la mesa", ex, "");
                Resultado = 0;
            }


            return Resultado;

        }


        /// <summary>
        /// Moves or merges the order of one Mesa into another. Return codes: 6 for the same Mesa, 2
        /// for an origin with no guests, 3 for a destination that does not exist, 4 for different
        /// tariffs, and 1 otherwise. The final return after the catch blocks also gives 1, so a
        /// caller gets 1 even when an exception was logged.
        /// </summary>
        public async Task<int> CambiaMesa(int vMesaOrigen, int vMesaDestino)
        {

            try
            {
                if (vMesaOrigen == vMesaDestino)
                {
                    return 6; // Mesa origen y destino iguales
                }

                // An origin whose header is missing or shows 0 guests counts as free, and there is
                // nothing to move.
                if (await MesaOcupada(vMesaOrigen, 1) == 0)
                {
                    return 2;    // Mesa origen Libre
                }

                // The destination must pass all three ExisteMesa checks: a Mesas row, a number
                // below the delivery range, and a place on the floor plan.
                if (await ExisteMesa(vMesaDestino) == false)
                {
                    return 3;    // Mesa destino no existe
                }

                //Volcat el contingut de la taula origen a la DESTI, No ha d'estar la taula DESTI lliure.
                int vTarifaOri = await CargarTarifaMesa(vMesaOrigen);
                int vTarifaDes = await CargarTarifaMesa(vMesaDestino);

                // Both tariffs come from CargarTarifaMesa, which gives 1 when no value is found.
                if (vTarifaOri != vTarifaDes)
                {
                    return 4; // No es poden piulejar taules amb diferents tarifes
                }

                try
                {

                    ConexionBD cnBD;

                    // A free destination simply takes over the origin's rows by renumbering the
                    // Mesa. Positions stay as they were and the header's HoraPedido is reset to
                    // now.
                    if (await MesaOcupada(vMesaDestino, 1) == 0)
                    {
                        cnBD = new ConexionBD(ConexionDatosBD);
                        // Every row of the origin Mesa moves, whatever its Sala or Cuenta.
                        cnBD.SQL =  " UPDATE Notas_Ca " +
                                    "    SET Mesa = @Param1, HoraPedido = @Param3 " +
                                    "  WHERE CodigoLocal = @Param0 AND Mesa = @Param2";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", vMesaDestino);
                        cnBD.anadeParametro("@Param2", vMesaOrigen);
                        cnBD.anadeParametro("@Param3", ("30/12/1899 " + DateTime.Now.ToLongTimeString()));  // Hora
                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                        cnBD.SQL = " UPDATE Notas_Cu " +
                                   "    SET Mesa = @Param1 " +
                                   "  WHERE CodigoLocal = @Param0 AND Mesa = @Param2";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", vMesaDestino);
                        cnBD.anadeParametro("@Param2", vMesaOrigen);
                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                        cnBD.cerrarConexion();

                    }
                    else
                    {
                        // An occupied destination keeps its header. The origin lines are appended
                        // after the destination's last position, and then the origin header and
                        // lines are deleted.
                        int vMaxPosi = 0;

                        #region VOLCAR CONTENIDO DE UNA TAULA A SIMILAR

                        cnBD = new ConexionBD(ConexionDatosBD);
                        cnBD.SQL = " SELECT MAX(Posi) FROM Notas_CU WHERE CodigoLocal = @Param0 AND Mesa = @Param2";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param2", vMesaDestino);

                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                        if (await cnBD.siguiente())
                        {
                            if (!await cnBD.esNulo(0))
                            {
                                vMaxPosi = int.Parse(cnBD.leer(0).ToString());
                            }
                            else
                            {
                                vMaxPosi = 0;
                            }

                        }
                        cnBD.cerrarLectura();


                        // The origin lines are copied with Posi moved up by the destination
                        // maximum. With destination positions ending at 50, origin lines at 10 and
                        // 20 become 60 and 70, so no key is repeated.
                        cnBD.SQL =  " INSERT INTO Notas_Cu  " +
                                    "(CodigoLocal, Sala, Mesa, Cuenta, Posi, ArticuloID, Descripcion, Cantidad, Precio, Importe, " +
                                    "        PrecioBruto, ImporteBruto, Coste, PrecioIni, PrecioIniBruto,    Prioridad, Tipo, Iva, IvaIncluido, Hora, " +
                                    "        Tarifa, Impresora, Impresora2, Menu, Operador,Impresora3, Impresora4) " +
                                    "     SELECT CodigoLocal, Sala, @Param2, Cuenta, Posi + @Param3, ArticuloID, Descripcion, Cantidad, Precio, Importe, " +
                                    "        PrecioBruto, ImporteBruto, Coste, PrecioIni, PrecioIniBruto,             Prioridad, Tipo, Iva, IvaIncluido, Hora, " +
                                    "        Tarifa, Impresora, Impresora2, Menu, Operador,Impresora3, Impresora4" +
                                    "       FROM Notas_Cu " +
                                    "      WHERE CodigoLocal = @Param0 AND Mesa = @Param1";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", vMesaOrigen);
                        cnBD.anadeParametro("@Param2", vMesaDestino);
                        cnBD.anadeParametro("@Param3", vMaxPosi);
                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();



                        // The origin header is deleted instead of being merged, so the destination
                        // keeps its own guest count and times.
                        cnBD.SQL = " DELETE FROM Notas_Ca " +
                                   "  WHERE CodigoLocal = @Param0 AND Mesa = @Param1";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", vMesaOrigen);
                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                        cnBD.SQL = " DELETE FROM Notas_Cu " +
                                   "  WHERE CodigoLocal = @Param0 AND Mesa = @Param1";
                        cnBD.borraParams();
                        cnBD.anadeParametro("@Param0", CodigoLocal);
                        cnBD.anadeParametro("@Param1", vMesaOrigen);
                        await cnBD.abrirConexion();
                        await cnBD.ejecutar();

                        cnBD.cerrarConexion();
                        #endregion

                    }



                    #region Registro Modificacion
                    // The change is written to Registros with the origin and destination as the
                    // first two values.
                    await Registros(SerieFacturas, Cfg_Global.Reg_CambMesa, NumTerminal, NumOperador, vMesaOrigen, vMesaDestino, 0, 0, Cfg_Global.Reg_CambMesa_Valores);
                    #endregion


                    //Registrar operación
                    await Movimientos_Proforma(SerieFacturas, NumTerminal, NumOperador, 0, vMesaOrigen, "CAMBIO DE MESA HT", "Entre Mesas " + vMesaOrigen + " y " + vMesaDestino, "Toda la nota", 0, 0,true);


                    // The proforma record is forced with CambioMesa true, so it is written even
                    // though the origin header may already be gone.
                    return 1;    // Todo ha ido bien

                }
                catch (Exception ex)
                {
                    GestorErrores Error = new GestorErrores(FormError + "Error al Grabar estado de Mesa Proforma ", ex, "");
                }


            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al cambiar a Mesa", ex, "");
            }

            return 1;
        }


        /// <summary>
        /// A Mesa counts as existing only when it has a Mesas row, is numbered below
        /// Cfg_Global.MesaIniDelivery, and appears in the floor plan (CfPlano_Cu). Any failure
        /// gives false.
        /// </summary>
        private async Task<bool> ExisteMesa(int vMesa)
        {
            bool Resultado = false;

            try
            {
                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                cnBD.SQL =  " SELECT CodigoLocal, Sala, Mesa, Descripcion, PedirPersonas, Personas, NoSalirTPV, " +
                            "        MostrarFormaPago, IVAIncluido, Tarifa, TipoMesa, FEdit " +
                            "   FROM Mesas " +
                            "  WHERE CodigoLocal = @Param0 AND Mesa = @Param1 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", vMesa);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    Resultado = true;
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
                // Numbers from MesaIniDelivery upward are rejected even if the Mesas row exists.
                if (vMesa >= Cfg_Global.MesaIniDelivery)
                {
                    Resultado = false;
                }
                if (await ExisteMesaPlano(vMesa) == false)
                {
                    Resultado = false;
                }
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al comprobar si existe la mesa", ex, "");
                Resultado = false;
            }

            return Resultado;

        }



        /// <summary>
        /// True when the configuration floor plan has any row for this Mesa, in any Sala.
        /// </summary>
        private async Task<bool> ExisteMesaPlano(int vMesa)
        {
            bool Resultado = false;

            try
            {
                ConexionBD cnBD = new ConexionBD(ConexionConfigBD);
                cnBD.SQL = " SELECT Sala, Posicion, Mesa" +
                           "   FROM CfPlano_Cu" +
                           "  WHERE Mesa = @Param1";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param1", vMesa);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    Resultado = true;
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al buscar mesa en Plano ", ex, "");
                Resultado = false;
            }

            return Resultado;

        }

        /// <summary>
        /// Returns the tariff of the Mesa in Sala 0. It falls back to 1 when there is no row, the
        /// value is NULL, or the lookup fails.
        /// </summary>
        private async Task<int> CargarTarifaMesa(int vMesa) 
        {

            int vTarifa = 1;

            try
            {
                ConexionBD cnBD = new ConexionBD(ConexionDatosBD);
                cnBD.SQL = " SELECT Tarifa" +
                           "   FROM Mesas" +
                           "  WHERE CodigoLocal = @Param0 AND Sala = @Param1 AND Mesa = @Param2 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", CodigoLocal);
                cnBD.anadeParametro("@Param1", 0);
                cnBD.anadeParametro("@Param2", vMesa);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0))
                    {
                        vTarifa = int.Parse(cnBD.leer(0).ToString());
                    }
                    else
                    {
                        vTarifa = 1;
                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al cargar la tarifa de la mesa", ex, "");
            }

            return vTarifa;
        }
        #endregion

        /// <summary>
        /// Queues the kitchen jobs for a batch of new lines. For each logical printer from 1 to
        /// MaxImpreLogicas and each slot from 1 to 8, the first line of the batch that uses that
        /// printer starts iCopias jobs. ImprePed fills each job with every line that belongs to it
        /// and ImpreGes adds the header row. It returns false if any ImprePed or ImpreGes call
        /// reported failure, but an exception is logged without changing the result.
        /// </summary>
        public async Task<bool> Imprime(ObservableCollection<Obj_Nota> _Lis_Nota,int _NumPedidoFac)
        {

            bool _Result = true;

            try
            {
                if (_Lis_Nota.Count < 1)
                {
                    return _Result;
                }

                // The Mesa of the first line is used for the printer lookup and for every job, so
                // all lines are assumed to share one Mesa.
                Obj_Nota _PrimeraLinea = _Lis_Nota[0];


                // A non-zero _NumPedidoFac is used as the order number. When it is 0, a number is
                // drawn from ImpreUltim once and shared by all jobs.
                int UltimoPedido = _NumPedidoFac;


                #region Impresoras
                // The upper bound comes from CargaCopiaPase. While it is still 0, this loop does
                // nothing and the method returns true.
                for (int ImpreLogica = 1; ImpreLogica <= MaxImpreLogicas; ImpreLogica++)
                {
                    for (int i = 1; i <= 8; i++)
                    {
                        foreach (Obj_Nota Nota in _Lis_Nota)
                        {

                            int vImpreNota = 0;
                            int iCopias = 1;

                            // Slots pair up by printer column as in ReImprime: 1 and 2 Impresora,
                            // 3 and 4 Impresora2, 5 and 6 Impresora3, 7 and 8 Impresora4.
                            switch (i)
                            {
                                case 1:
                                case 2:
                                    {
                                        vImpreNota = Nota.Impresora;
                                        break;
                                    }

                                case 3:
                                case 4:
                                    {
                                        vImpreNota = Nota.Impresora2;
                                        break;
                                    }

                                case 5:
                                case 6:
                                    {
                                        vImpreNota = Nota.Impresora3;
                                        break;
                                    }
                                case 7:
                                case 8:
                                    {
                                        vImpreNota = Nota.Impresora4;
                                        break;
                                    }
                            }
                            if (ImpreLogica == vImpreNota)
                            {  // Buscar Impresora fisica

                                // The physical printer is looked up for Sala 0 and the first
                                // line's Mesa, for this logical printer.
                                string[] ImpresoraFisica = await ImpreFisica("Ped", ConfigImpre, 0, _PrimeraLinea.Mesa, 0, ImpreLogica);


                                int iFisica = 0;
                                int iImpImp2 = 1;
                                string iTitulo = "";

                                #region Impresoras fisicas
                                switch (i)
                                {
                                    case 1:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo];
                                            iImpImp2 = 1;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias]);
                                            break;
                                        }
                                    case 2:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo2];
                                            iImpImp2 = 1;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2]);
                                            break;
                                        }

                                    case 3:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo];
                                            iImpImp2 = 2;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias]);
                                            break;
                                        }

                                    case 4:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo2];
                                            iImpImp2 = 2;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2]);
                                            break;
                                        }

                                    case 5:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo];
                                            iImpImp2 = 3;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias]);
                                            break;
                                        }
                                    case 6:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo2];
                                            iImpImp2 = 3;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2]);
                                            break;
                                        }

                                    case 7:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo];
                                            iImpImp2 = 4;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias]);
                                            break;
                                        }
                                    case 8:
                                        {
                                            iFisica = int.Parse(ImpresoraFisica[Col_Imp_Pedidos2]);
                                            iTitulo = ImpresoraFisica[Col_Imp_Titulo2];
                                            iImpImp2 = 4;
                                            iCopias = int.Parse(ImpresoraFisica[Col_Imp_Copias2]);
                                            break;
                                        }
                                }
                                #endregion


                                // Si hay asignada una Impresora Fisica
                                if (iFisica != 0)
                                {  // Pedido
                                    for (int vCopiasPed = 1; vCopiasPed <= iCopias; vCopiasPed++)
                                    {
                                        int UltimoCodigoImpre = await ImpreUltim("Gestor");


                                        if (UltimoPedido == 0)
                                        {
                                            UltimoPedido = await ImpreUltim("Pedido");
                                        }


                                        // The whole batch is passed each time, and ImprePed keeps
                                        // only the lines for this logical printer, column and copy
                                        // list.
                                        if (await ImprePed(UltimoCodigoImpre, UltimoPedido, ImpreLogica, iImpImp2, _Lis_Nota) == false)
                                        {
                                            _Result = false;
                                        }


                                        if (await ImpreGes(UltimoCodigoImpre, NumTerminal, iFisica, "Ped", 0, 1, 1, _PrimeraLinea.Mesa, 0, iTitulo, NumOperador, 0, "") == false)
                                        {
                                            _Result = false;
                                        }
                                    } // For copias pedidos

                                }//if si esta definida la impresora

                                // The break ends the scan of the batch for this slot, so one
                                // matching line is enough to send the job.
                                break;
                            }//if impreLogica
                        }

                    }

                }
                #endregion



            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al imprimir pedido en cocina ", ex, "");
            }

            return _Result;

        }



        /// <summary>
        /// Copies every line with a negative quantity into Anulaciones, numbered after the last
        /// position of that local, date and series. It returns false if the position query or the
        /// whole insert block throws. A single failed insert is only logged.
        /// </summary>
        public async Task<bool> RegistraAnula(ObservableCollection<Obj_Nota> _Lis_Nota, Obj_Nota_Ca _Nota_Ca, bool _MesaIvaIncluido, int _TipoAnulacion)
        {
            bool _Result = true;

            #region Ultima posicion del articulo
            int MaxPosi = 0;
            // The Proforma column of these rows is always written as 0.
            int vProforma = 0;
            ConexionBD cnBD1;


            try
            {
                cnBD1 = new ConexionBD(ConexionDatosBD);
                // Positions run per local, business date and series, so each day's annulments are
                // numbered on their own.
                cnBD1.SQL = " SELECT MAX( Posi ) FROM Anulaciones " +
                            "  WHERE CodigoLocal = @Param0 AND Fecha = @Param1 AND Serie = @Param2 ";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                cnBD1.anadeParametro("@Param1", _Nota_Ca.Fecha);
                cnBD1.anadeParametro("@Param2", _Nota_Ca.SerieFacturas);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();

                if (await cnBD1.siguiente())
                {
                    if (!await cnBD1.esNulo(0))
                    {
                        MaxPosi = int.Parse(cnBD1.leer(0).ToString());
                    }
                    else
                    {
                        MaxPosi = 0;
                    }
                }

                cnBD1.cerrarLectura();
                cnBD1.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al buscar la ultima posicion de Anulaciones", ex, "");
                _Result = false;
            }
            #endregion


            #region Registrar datos en Tabla Anulaciones
            try
            {
                cnBD1 = new ConexionBD(ConexionDatosBD);

                for (int vFila = 0; vFila <= _Lis_Nota.Count - 1; vFila++)
                {
                    // Only negative quantities are annulments. Lines with zero or positive
                    // quantities are skipped.
                    if (_Lis_Nota[vFila].Cantidad < 0)
                    {
                        // Registramos la Anulación

                        try
                        {
                            // Each annulment takes the next step of 10, so with a stored maximum
                            // of 30 the next rows get 40, 50 and so on.
                            MaxPosi += 10;

                            cnBD1.SQL =  " INSERT INTO Anulaciones (" +
                                       "    CodigoLocal ," +     // 0
                                       "    Fecha," +     // 1
                                       "\tSerie, " +     // 2
                                       "   Posi, " +        // 3
                                       "   Sala, " +        // 4
                                       "   Mesa, " +        // 5
                                       "   Hora, " +        // 6
                                       "   Personas, " +    // 7
                                       "   Operador, " +    // 8
                                       "   ArticuloID, " +  // 9
                                       "   Descripcion, " + // 10
                                       "   Cantidad, " +    // 11
                                       "   Precio, " +    // 12
                                       "   PrecioBruto, " +    // 13
                                       "   Importe , "  +   //14
                                       "   ImporteBruto, " +// 15
                                       "   Coste, " +       // 16
                                       "   PrecioIni, " +   // 17
                                       "   PrecioIniBruto, "+  //18
                                       "   Tipo, " +        // 19
                                       "   Iva, " +         // 20
                                       "   IvaIncluido, " + //21
                                       "   Tarifa, " +      // 22
                                       "   IvaTerm, " +     // 23
                                       "   Menu, "+         //24
                                       "   Terminal, " +    // 25
                                       "   TipoAnulacion, "+//26
                                       "   HoraAnula, " +   //27
                                       "   Proforma,"+       //28
                                       "   Zeta"+        //29
                                    ") VALUES " +
                                    "("+
                                    "@Param0,   " +  //0    CodigoLocal
                                    "@Param1,   " +  //1    Fecha
                                    "@Param2,   " +  //2    Serie
                                    "@Param3,   " +  //3    Posi
                                    "@Param4,   " +  //4    Sala
                                    "@Param5,   " +  //5    Mesa
                                    "@Param6,   " +  //6    Hora
                                    "@Param7,   " +  //7    Personas
                                    "@Param8,   " +  //8    Operador
                                    "@Param9,   " +  //9    ArticuloID
                                    "@Param10,  " +  //10    Descripcion
                                    "@Param11,  " +  //11    Cantidad
                                    "@Param12,  " +  //12    Precio
                                    "@Param13,  " +  //13    PrecioBruto
                                    "@Param14,  " +  //14    Importe
                                    "@Param15,  " +  //15    ImporteBruto
                                    "@Param16,  " +  //16    Coste
                                    "@Param17,  " +  //17    PrecioIni
                                    "@Param18,  " +  //18    PrecioIniBruto
                                    "@Param19,  " +  //19    Tipo
                                    "@Param20,  " +  //20    Iva
                                    "@Param21,  " +  //21    IvaIncluido
                                    "@Param22,  " +  //22    Tarifa
                                    "@Param23,  " +  //23    IvaTerm
                                    "@Param24,  " +  //24    Menu
                                    "@Param25,  " +  //25    Terminal
                                    "@Param26,  " +  //26    TipoAnulacion
                                    "@Param27,  " +  //27    HoraAnula
                                    "@Param28,  " +  //28    Proforma
                                    "@Param29" +  //29    Zeta
                                    

                                    ")";

                            cnBD1.borraParams();
                            cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                            cnBD1.anadeParametro("@Param1",_Nota_Ca.Fecha);
                            cnBD1.anadeParametro("@Param2",_Nota_Ca.SerieFacturas);
                            cnBD1.anadeParametro("@Param3",( MaxPosi));
                            // Sala is written as "0" and IvaTerm takes the Mesa's VAT-included
                            // flag passed by the caller.
                            cnBD1.anadeParametro("@Param4",("0"));
                            cnBD1.anadeParametro("@Param5", (_Nota_Ca.Mesa));
                            cnBD1.anadeParametro("@Param6", (_Lis_Nota[vFila].Hora));
                            cnBD1.anadeParametro("@Param7", (_Nota_Ca.Personas));
                            cnBD1.anadeParametro("@Param8", (_Nota_Ca.NumOperador));      // Dependiente
                            cnBD1.anadeParametro("@Param9", (_Lis_Nota[vFila].ArticuloID));
                            cnBD1.anadeParametro("@Param10", (_Lis_Nota[vFila].Descripcion.TrimEnd()));
                            cnBD1.anadeParametro("@Param11", (_Lis_Nota[vFila].Cantidad));
                            cnBD1.anadeParametro("@Param12", (_Lis_Nota[vFila].Precio));
                            cnBD1.anadeParametro("@Param13", (_Lis_Nota[vFila].PrecioBruto));
                            cnBD1.anadeParametro("@Param14", (_Lis_Nota[vFila].Importe));
                            cnBD1.anadeParametro("@Param15", (_Lis_Nota[vFila].ImporteBruto));
                            cnBD1.anadeParametro("@Param16", (_Lis_Nota[vFila].Coste));
                            cnBD1.anadeParametro("@Param17", (_Lis_Nota[vFila].PrecioIni));
                            cnBD1.anadeParametro("@Param18", (_Lis_Nota[vFila].PrecioIniBruto));
                            cnBD1.anadeParametro("@Param19", (_Lis_Nota[vFila].Tipo));
                            cnBD1.anadeParametro("@Param20", (_Lis_Nota[vFila].TipoIva));
                            cnBD1.anadeParametro("@Param21", (_Lis_Nota[vFila].IvaIncluido));
                            cnBD1.anadeParametro("@Param22", (_Lis_Nota[vFila].Tarifa));
                            cnBD1.anadeParametro("@Param23", (_MesaIvaIncluido));
                            cnBD1.anadeParametro("@Param24", (_Lis_Nota[vFila].Menu));
                            cnBD1.anadeParametro("@Param25", _Nota_Ca.NumTerminal);
                            cnBD1.anadeParametro("@Param26", _TipoAnulacion);
                            cnBD1.anadeParametro("@Param27", ("30/12/1899 " + DateTime.Now.ToLongTimeString()));
                            cnBD1.anadeParametro("@Param28", vProforma);
                            cnBD1.anadeParametro("@Param29", 0);


                            await cnBD1.abrirConexion();
                            await cnBD1.ejecutar();


                        }
                        catch (Exception ex)
                        {
                            GestorErrores Error = new GestorErrores(FormError + "Error al insertar articulo en Anulaciones", ex, "");
                        }


                    }//if Cantidad = -
                }//for
                cnBD1.borraParams();
                cnBD1.cerrarConexion();

            }

            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar en Anualaciones", ex, "");
                _Result = false;
            }
            #endregion


            return _Result;
        }



        /// <summary>
        /// When _ComprobaAnula is true, puts every line with a negative quantity into one
        /// Buffer_Ped job and queues an "Aut" job titled ANULA on the invoice printer. No job code
        /// is taken when nothing qualifies.
        /// </summary>
        public async Task<bool> ImprimeAutorizacionAnula(bool _ComprobaAnula, ObservableCollection<Obj_Nota> _Lis_Nota, Obj_Nota_Ca _Nota_Ca)
        {
            bool _Result = true;


            try
            {

                if (_ComprobaAnula != true)
                {
                    return _Result;
                }


                int UltimoCodigoImpre = 0;

                #region Insertar en Buffer Ped


                for (int vFila = 0; vFila <= _Lis_Nota.Count - 1; vFila++)
                {
                    if (_Lis_Nota[vFila].Cantidad < 0)
                    {
                        // The job code is fetched only when the first qualifying line appears, so
                        // all of the lines share one job.
                        if (UltimoCodigoImpre == 0)
                        {
                            UltimoCodigoImpre = await ImpreUltim("Gestor");
                        }

                        // The order number is 0 and InsertaBufferPed gives consecutive positions
                        // 10, 20 and so on inside the job.
                        await InsertaBufferPed(UltimoCodigoImpre, 0, _Nota_Ca.NumOperador, _Nota_Ca.NombreOperador,
                                                _Nota_Ca.Personas, _Nota_Ca.Fecha.ToShortDateString(), ("30/12/1899 " + DateTime.Now.ToLongTimeString()),
                                                _Lis_Nota[vFila].Cantidad, _Lis_Nota[vFila].Descripcion.TrimEnd(), _Lis_Nota[vFila].Tipo,
                                                _Lis_Nota[vFila].Menu, _Lis_Nota[vFila].Prioridad);

 
                    }
                }
                #endregion



                if (UltimoCodigoImpre != 0)
                {   // Imprimir Autorizacion

                    // The printer is looked up for Sala 0 and Mesa 1, not for the Mesa of the
                    // note, so the authorization goes to the invoice printer set up for Mesa 1.
                    string[] ImpresoraFisica = await ImpreFisica("Fac", _Nota_Ca.ConfigImpre, 0, 1, 0, 0);

                    if (int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()) != 0)
                    {
                        await ImpreGes(UltimoCodigoImpre, _Nota_Ca.NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Aut", 0, 0, 0, _Nota_Ca.Mesa, 0, "ANULA", _Nota_Ca.NumOperador,  int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                    }
                    else
                    {
                        GestorErrores Error = new GestorErrores("No hay ninguna impresora definida para esta funcion", "");
                    }
                }


            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar en Anualaciones", ex, "");
                _Result = false;
            }

            return _Result;
        }



        /// <summary>
        /// Same flow as ImprimeAutorizacionAnula, but for lines of Tipo "G" or "Ç", and the job is
        /// titled INVITA.
        /// </summary>
        public async Task<bool> ImprimeAutorizacionInvita(bool _ComprobaInvita, ObservableCollection<Obj_Nota> _Lis_Nota, Obj_Nota_Ca _Nota_Ca)
        {
            bool _Result = true;


            try
            {

                if (_ComprobaInvita != true)
                {
                    return _Result;
                }


                int UltimoCodigoImpre = 0;

                #region Insertar en Buffer Ped


                for (int vFila = 0; vFila <= _Lis_Nota.Count - 1; vFila++)
                {
                    if (_Lis_Nota[vFila].Tipo == "G" || _Lis_Nota[vFila].Tipo == "Ç") 
                    {
                        if (UltimoCodigoImpre == 0)
                        {
                            UltimoCodigoImpre = await ImpreUltim("Gestor");
                        }

                        await InsertaBufferPed(UltimoCodigoImpre, 0, _Nota_Ca.NumOperador, _Nota_Ca.NombreOperador,
                                                _Nota_Ca.Personas, _Nota_Ca.Fecha.ToShortDateString(), ("30/12/1899 " + DateTime.Now.ToLongTimeString()),
                                                _Lis_Nota[vFila].Cantidad, _Lis_Nota[vFila].Descripcion.TrimEnd(), _Lis_Nota[vFila].Tipo,
                                                _Lis_Nota[vFila].Menu, _Lis_Nota[vFila].Prioridad);


                    }
                }
                #endregion

                if (UltimoCodigoImpre != 0)
                {   // Imprimir Autorizacion

                    string[] ImpresoraFisica  = await ImpreFisica("Fac", _Nota_Ca.ConfigImpre, 0, 1, 0, 0);

                    if (int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()) != 0)
                    {
                        await ImpreGes(UltimoCodigoImpre, _Nota_Ca.NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Aut", 0, 0, 0, _Nota_Ca.Mesa, 0, "INVITA", _Nota_Ca.NumOperador,int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                    }
                    else
                    {
                        GestorErrores Error = new GestorErrores("No hay ninguna impresora definida para esta funcion", "");
                    }
                }


            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar en Invitaciones", ex, "");
                _Result = false;
            }

            return _Result;
        }

        /// <summary>
        /// Builds two texts for Registros_Proforma: invited lines ("G" or "Ç", with the "E" lines
        /// that follow them) and annulled lines (negative quantities). Each text is recorded
        /// through Movimientos_Proforma, which writes it only when the Mesa is in proforma.
        /// </summary>
        public async Task<bool> RegistraProforma(ObservableCollection<Obj_Nota> _Lis_Nota, Obj_Nota_Ca _Nota_Ca)
        {
            bool _Result = true;


            try
            {
                #region Composicion Detalle INVITACION


                string vObs = "";
                string vDetalleAnula = "";


                bool UltimaInvitada = false;

                for (int vFila = 0; vFila <= _Lis_Nota.Count - 1; vFila++)
                {
                    // An "E" line is included only while the line before it was included, so
                    // modifiers follow their invited article and are dropped after any other line.
                    if (_Lis_Nota[vFila].Tipo == "G" || _Lis_Nota[vFila].Tipo == "Ç" || (_Lis_Nota[vFila].Tipo == "E" & UltimaInvitada))
                    {
                        if (vObs != "")
                        {
                            // The lines of each text are joined with "\n\r".
                            vObs += "\n\r";
                        }

                        vObs += FormateaObsMovProforma(_Lis_Nota[vFila].Cantidad.ToString(),
                                                       _Lis_Nota[vFila].Descripcion, _Lis_Nota[vFila].ImporteBruto.ToString(),
                                                       _Lis_Nota[vFila].PrecioIniBruto.ToString(), _Lis_Nota[vFila].Tipo);

                        UltimaInvitada = true;
                    }
                    else
                    {
                        UltimaInvitada = false;
                    }

                    if (_Lis_Nota[vFila].Cantidad < 0)
                    {
                        // En principi poso solo la importent ningun preu.
                        if (vDetalleAnula != "")
                        {
                            vDetalleAnula += "\n\r";
                        }

                        // For annulled lines the gross amount is also passed in as the initial
                        // price, so the initial amount shown is quantity × gross amount.
                        vDetalleAnula += FormateaObsMovProforma(_Lis_Nota[vFila].Cantidad.ToString(),
                                                                _Lis_Nota[vFila].Descripcion, _Lis_Nota[vFila].ImporteBruto.ToString(),
                                                                _Lis_Nota[vFila].ImporteBruto.ToString(), _Lis_Nota[vFila].Tipo);
                    }

                }
                #endregion



                if (vObs != "")
                {
                    await Movimientos_Proforma(_Nota_Ca.SerieFacturas, _Nota_Ca.NumTerminal, _Nota_Ca.NumOperador, 0, _Nota_Ca.Mesa, "TPV", "Invitacion", vObs, 0, 0,false);
                }


                if (vDetalleAnula != "")
                {
                    await Movimientos_Proforma(_Nota_Ca.SerieFacturas, _Nota_Ca.NumTerminal, _Nota_Ca.NumOperador, 0, _Nota_Ca.Mesa, "TPV", "Anulacion", vDetalleAnula, 0, 0,false);
                }

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Registrar cambios despues de Proforma TPV", ex, "");
                _Result = false;
            }



            return _Result;
        }



        /// <summary>
        /// Lowers the StockOut quantity of each article in the batch, but only when the local has
        /// at least one active StockOut row. Articles without a row are not affected, because the
        /// UPDATE matches nothing. A negative line quantity raises the stock, for example −1 adds
        /// 1.
        /// </summary>
        public async Task<bool> RebajaStockOut(ObservableCollection<Obj_Nota> _Lis_Nota, Obj_Nota_Ca _Nota_Ca)
        {
            bool _Result = true;

            #region Buscar cantidad de articulos de Stock Out para controlar
            int vCanStockOut = 0;        // Numero de registros que hay en Tabla StockOut
            ConexionBD cnBD1;

            try
            {
                cnBD1 = new ConexionBD(ConexionDatosBD);
                cnBD1.SQL = " SELECT COUNT( ArticuloID ) FROM StockOut " +
                            "  WHERE CodigoLocal = @Param0 AND Activo= 1 ";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();

                if (await cnBD1.siguiente())
                {
                    if (!await cnBD1.esNulo(0))
                    {
                        vCanStockOut = int.Parse(cnBD1.leer(0).ToString());
                    }
                }

                cnBD1.cerrarLectura();
                cnBD1.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al buscar la cantidad de articulos de Stock Out a controlar ", ex, "");
                _Result = false;
            }
            #endregion


            // With no active StockOut rows, no update is made. If the count query failed, the
            // count stays 0 and the method returns false here.
            if (vCanStockOut == 0)
            {
                return _Result;
            }

            #region Actualizar

            try
            {
                cnBD1 = new ConexionBD(ConexionDatosBD);

                for (int vFila = 0; vFila <= _Lis_Nota.Count - 1; vFila++)
                {
                    try
                    {
                        // Quantity is taken away per line, so two lines of the same article take
                        // away both amounts: 2 and 3 lower the stock by 5.
                        cnBD1.SQL = "UPDATE StockOut " +
                                   "   SET Cantidad = Cantidad - @Param2 " +
                                   " WHERE CodigoLocal = @Param0 AND Activo=1 AND ArticuloID = @Param1 ";

                        cnBD1.borraParams();
                        cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                        cnBD1.anadeParametro("@Param1", _Lis_Nota[vFila].ArticuloID);
                        cnBD1.anadeParametro("@Param2", _Lis_Nota[vFila].Cantidad);

                        await cnBD1.abrirConexion();
                        await cnBD1.ejecutar();
                    }
                    catch (Exception ex)
                    {
                        GestorErrores Error = new GestorErrores(FormError + "Error al actualizar StockOut del ArticuloID: " + _Lis_Nota[vFila].ArticuloID, ex, "");
                    }
                }

                cnBD1.borraParams();
                cnBD1.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al actulizar StockOut ", ex, "");
                _Result = false;
            }
            #endregion

            return _Result;


        }


        /// <summary>
        /// Deletes all Notas_Cu rows of the Mesa in every Sala and Cuenta, and also the Notas_Ca
        /// rows when _Eliminar_Ca is true. It returns false on any exception.
        /// </summary>
        public async Task<bool> EliminarNota(Obj_Nota_Ca _Nota_Ca, bool _Eliminar_Ca)
        {
            bool _Result = true;

            try
            {
                ConexionBD cnBD1 = new ConexionBD(ConexionDatosBD);


                #region Borrar registros asociados a la mesa

                cnBD1.SQL = " DELETE FROM Notas_Cu " +
                            " WHERE CodigoLocal = @Param0 AND Mesa = @Param1 ";
                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                cnBD1.anadeParametro("@Param1", _Nota_Ca.Mesa);
                cnBD1.anadeParametro("@Param2", _Nota_Ca.SerieFacturas);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();
                cnBD1.cerrarConexion();


                // With _Eliminar_Ca false, the header stays, so the Mesa still counts as open with
                // no lines.
                if (_Eliminar_Ca)
                {
                    cnBD1.SQL = " DELETE FROM Notas_Ca " +
                                          " WHERE CodigoLocal = @Param0 AND Mesa = @Param1 ";
                    cnBD1.borraParams();
                    cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                    cnBD1.anadeParametro("@Param1", _Nota_Ca.Mesa);
                    cnBD1.anadeParametro("@Param2", _Nota_Ca.SerieFacturas);

                    await cnBD1.abrirConexion();
                    await cnBD1.ejecutar();

                    cnBD1.cerrarConexion();
                }
                #endregion
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Eliminar Nota en Modificar Nota", ex, "");
                _Result = false;
            }

            return _Result;


        }

        /// <summary>
        /// Like RegistraProforma, but for an edited note. Only lines whose Tipo became "G" or "Ç"
        /// during the edit (Tipo differs from TipoIni) count as invitations, and every line in
        /// _Lis_Eliminar counts as an annulment whatever its quantity.
        /// </summary>
        public async Task<bool> RegistraProformaModificarNota(ObservableCollection<Obj_Nota> _Lis_Nota, Obj_Nota_Ca _Nota_Ca, ObservableCollection<Obj_Nota> _Lis_Eliminar)
        {
            bool _Result = true;


            try
            {
                #region Composicion Detalle INVITACION


                string vObs = "";
                string vDetalleAnula = "";


                bool UltimaInvitada = false;

                for (int vFila = 0; vFila <= _Lis_Nota.Count - 1; vFila++)
                {
                    // && binds before ||, so the test reads: (invited and changed) or ("E" line
                    // after an included line). An "E" line follows its invited article even when
                    // its own Tipo did not change.
                    if ((_Lis_Nota[vFila].Tipo == "G" || _Lis_Nota[vFila].Tipo == "Ç") && _Lis_Nota[vFila].Tipo != _Lis_Nota[vFila].TipoIni  
                        || (_Lis_Nota[vFila].Tipo == "E" & UltimaInvitada))
                    {
                        if (vObs != "")
                        {
                            vObs += "\n\r";
                        }

                        vObs += FormateaObsMovProforma(_Lis_Nota[vFila].Cantidad.ToString(),
                                                       _Lis_Nota[vFila].Descripcion, _Lis_Nota[vFila].ImporteBruto.ToString(),
                                                       _Lis_Nota[vFila].PrecioIniBruto.ToString(), _Lis_Nota[vFila].Tipo);

                        UltimaInvitada = true;
                    }
                    else
                    {
                        UltimaInvitada = false;
                    }

                }

                // Every removed line is listed, with its gross amount also used as the initial
                // price, as in RegistraProforma.
                for (int vFila = 0; vFila <= _Lis_Eliminar.Count - 1; vFila++)
                {
                    if (vDetalleAnula != "")
                    {
                        vDetalleAnula += "\n\r";
                    }

                    vDetalleAnula += FormateaObsMovProforma(_Lis_Eliminar[vFila].Cantidad.ToString(),
                                                            _Lis_Eliminar[vFila].Descripcion, _Lis_Eliminar[vFila].ImporteBruto.ToString(),
                                                            _Lis_Eliminar[vFila].ImporteBruto.ToString(), _Lis_Eliminar[vFila].Tipo);

                }
                #endregion


                if (vObs != "")
                {
                    await Movimientos_Proforma(_Nota_Ca.SerieFacturas, _Nota_Ca.NumTerminal, _Nota_Ca.NumOperador, 0, _Nota_Ca.Mesa, "MODIFICAR NOTA", "Invitacion", vObs, 0, 0,false);
                }


                if (vDetalleAnula != "")
                {
                    await Movimientos_Proforma(_Nota_Ca.SerieFacturas, _Nota_Ca.NumTerminal, _Nota_Ca.NumOperador, 0, _Nota_Ca.Mesa, "MODIFICAR NOTA", "Anulacion", vDetalleAnula, 0, 0,false);
                }

            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Registrar cambios despues de Proforma Modificar Nota", ex, "");
                _Result = false;
            }



            return _Result;
        }

        /// <summary>
        /// Same as ImprimeAutorizacionAnula for an edited note, but every line of _Lis_Eliminar
        /// goes into the job without a quantity check.
        /// </summary>
        public async Task<bool> ImprimeAutorizacionAnulaModificarNota(bool _ComprobaAnula, ObservableCollection<Obj_Nota> _Lis_Eliminar, Obj_Nota_Ca _Nota_Ca)
        {
            bool _Result = true;


            try
            {

                if (_ComprobaAnula != true)
                {
                    return _Result;
                }


                int UltimoCodigoImpre = 0;

                #region Insertar en Buffer Ped


                for (int vFila = 0; vFila <= _Lis_Eliminar.Count - 1; vFila++)
                {
                    if (UltimoCodigoImpre == 0)
                    {
                        UltimoCodigoImpre = await ImpreUltim("Gestor");
                    }

                    await InsertaBufferPed(UltimoCodigoImpre, 0, _Nota_Ca.NumOperador, _Nota_Ca.NombreOperador,
                                            _Nota_Ca.Personas, _Nota_Ca.Fecha.ToShortDateString(), ("30/12/1899 " + DateTime.Now.ToLongTimeString()),
                                            _Lis_Eliminar[vFila].Cantidad, _Lis_Eliminar[vFila].Descripcion.TrimEnd(), _Lis_Eliminar[vFila].Tipo,
                                            _Lis_Eliminar[vFila].Menu, _Lis_Eliminar[vFila].Prioridad);

                    
                }
                #endregion



                if (UltimoCodigoImpre != 0)
                {   // Imprimir Autorizacion

                    string[] ImpresoraFisica = await ImpreFisica("Fac", _Nota_Ca.ConfigImpre, 0, 1, 0, 0);

                    if (int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()) != 0)
                    {
                        await ImpreGes(UltimoCodigoImpre, _Nota_Ca.NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Aut", 0, 0, 0, _Nota_Ca.Mesa, 0, "ANULA", _Nota_Ca.NumOperador,  int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                    }
                    else
                    {
                        GestorErrores Error = new GestorErrores("No hay ninguna impresora definida para esta funcion", "");
                    }
                }


            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar en Anualaciones", ex, "");
                _Result = false;
            }

            return _Result;
        }

        /// <summary>
        /// Same as ImprimeAutorizacionInvita, but a "G" or "Ç" line is sent only when its Tipo
        /// differs from TipoIni, so invitations already present before the edit are not printed
        /// again.
        /// </summary>
        public async Task<bool> ImprimeAutorizacionInvitaModificarNota(bool _ComprobaInvita, ObservableCollection<Obj_Nota> _Lis_Nota, Obj_Nota_Ca _Nota_Ca)
        {
            bool _Result = true;


            try
            {

                if (_ComprobaInvita != true)
                {
                    return _Result;
                }


                int UltimoCodigoImpre = 0;

                #region Insertar en Buffer Ped


                for (int vFila = 0; vFila <= _Lis_Nota.Count - 1; vFila++)
                {
                    if (_Lis_Nota[vFila].Tipo == "G" || _Lis_Nota[vFila].Tipo == "Ç") 
                    {
                        if (_Lis_Nota[vFila].Tipo != _Lis_Nota[vFila].TipoIni)
                        {
                        if (UltimoCodigoImpre == 0)
                        {
                            UltimoCodigoImpre = await ImpreUltim("Gestor");
                        }

                        await InsertaBufferPed(UltimoCodigoImpre, 0, _Nota_Ca.NumOperador, _Nota_Ca.NombreOperador,
                                                _Nota_Ca.Personas, _Nota_Ca.Fecha.ToShortDateString(), ("30/12/1899 " + DateTime.Now.ToLongTimeString()),
                                                _Lis_Nota[vFila].Cantidad, _Lis_Nota[vFila].Descripcion.TrimEnd(), _Lis_Nota[vFila].Tipo,
                                                _Lis_Nota[vFila].Menu, _Lis_Nota[vFila].Prioridad);
                        }

                    }
                }
                #endregion

                if (UltimoCodigoImpre != 0)
                {   // Imprimir Autorizacion

                    string[] ImpresoraFisica = await ImpreFisica("Fac", _Nota_Ca.ConfigImpre, 0, 1, 0, 0);

                    if (int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()) != 0)
                    {
                        await ImpreGes(UltimoCodigoImpre, _Nota_Ca.NumTerminal, int.Parse(ImpresoraFisica[Col_Imp_Facturas].ToString()), "Aut", 0, 0, 0, _Nota_Ca.Mesa, 0, "INVITA", _Nota_Ca.NumOperador,  int.Parse(ImpresoraFisica[Col_Imp_AbrirCajon].ToString()), "");
                    }
                    else
                    {
                        GestorErrores Error = new GestorErrores("No hay ninguna impresora definida para esta funcion", "");
                    }
                }


            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al Insertar en Invitaciones", ex, "");
                _Result = false;
            }

            return _Result;
        }

        /// <summary>
        /// Lowers the StockOut quantities for the lines removed during an edit, with the same rules
        /// as RebajaStockOut. An empty list returns true without any query.
        /// </summary>
        public async Task<bool> RebajaStockOutModificarNota(ObservableCollection<Obj_Nota> _Lis_Eliminar, Obj_Nota_Ca _Nota_Ca)
        {
            bool _Result = true;
            ConexionBD cnBD1;

            if (_Lis_Eliminar.Count < 1)
            {
                return true;
            }

            #region Buscar cantidad de articulos de Stock Out para controlar
            int vCanStockOut = 0;        // Numero de registros que hay en Tabla StockOut


            try
            {
                cnBD1 = new ConexionBD(ConexionDatosBD);
                cnBD1.SQL = " SELECT COUNT( ArticuloID ) FROM StockOut " +
                            "  WHERE CodigoLocal = @Param0 AND Activo= 1 ";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);

                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();

                if (await cnBD1.siguiente())
                {
                    if (!await cnBD1.esNulo(0))
                    {
                        vCanStockOut = int.Parse(cnBD1.leer(0).ToString());
                    }
                }

                cnBD1.cerrarLectura();
                cnBD1.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al buscar la cantidad de articulos de Stock Out a controlar ", ex, "");
                _Result = false;
            }
            #endregion


            if (vCanStockOut == 0)
            {
                return _Result;
            }

            #region Actualizar

            try
            {
                cnBD1 = new ConexionBD(ConexionDatosBD);

                for (int vFila = 0; vFila <= _Lis_Eliminar.Count - 1; vFila++)
                {
                    try
                    {
                        // Each removed line's quantity is taken away as stored, so a line with
                        // quantity 2 lowers the stock by 2 and a negative one raises it.
                        cnBD1.SQL = "UPDATE StockOut " +
                                   "   SET Cantidad = Cantidad - @Param2 " +
                                   " WHERE CodigoLocal = @Param0 AND Activo=1 AND ArticuloID = @Param1 ";

                        cnBD1.borraParams();
                        cnBD1.anadeParametro("@Param0", _Nota_Ca.CodigoLocal);
                        cnBD1.anadeParametro("@Param1", _Lis_Eliminar[vFila].ArticuloID);
                        cnBD1.anadeParametro("@Param2", _Lis_Eliminar[vFila].Cantidad);

                        await cnBD1.abrirConexion();
                        await cnBD1.ejecutar();
                    }
                    catch (Exception ex)
                    {
                        GestorErrores Error = new GestorErrores(FormError + "Error al actualizar StockOut del ArticuloID: " + _Lis_Eliminar[vFila].ArticuloID, ex, "");
                    }
                }

                cnBD1.borraParams();
                cnBD1.cerrarConexion();
            }
            catch (Exception ex)
            {
                GestorErrores Error = new GestorErrores(FormError + "Error al actulizar StockOut ", ex, "");
                _Result = false;
            }
            #endregion

            return _Result;


        }

    }
}
