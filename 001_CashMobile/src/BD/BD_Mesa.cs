/*
 * Reads the Mesas rows of a local and manages their locks. Cargar fills the Mesa property with one
 * table's settings. Bloquear claims a table for a terminal by writing the terminal number into
 * Bloqueada, DesBloquear clears a terminal's claims, and MesaBloqueada reads who holds a table. A
 * Bloqueada of 0 means free and any other value is the holding terminal. Apart from the Mesa
 * property filled by Cargar, the methods share no state, and each call opens and closes its own
 * connections.
 */
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;
using System;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    public class BD_Mesa
    {
        /// <summary>
        /// Filled by Cargar. A fresh instance holds an empty Obj_Mesa until then.
        /// </summary>
        public Obj_Mesa Mesa { get; set; }

        private string FormError = "(BD_Mesa) ";
        public BD_Mesa()
        {
            Mesa = new Obj_Mesa();
        }

        /// <summary>
        /// Returns true only when a row for the local and table was found and read, and
        /// Mesa.Cargada is set to the same value. Table numbers at or above
        /// Cfg_Global.MesaIniDelivery return false at once, without touching Mesa or Mesa.Cargada.
        /// </summary>
        public async Task<bool> Cargar(int _CodigoLocal, int _NumMesa)
        {
            bool _Cargada = false;
            try
            {
                if (_NumMesa >= Cfg_Global.MesaIniDelivery) { return false;}
               
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);
                // Column 0 is the local code and is not copied. The reads below start at index 1
                // and follow this column order.
                cnBD.SQL = "SELECT CodigoLocal" +
                           "   ,Sala" +
                           "   ,Mesa" +
                           "   ,Descripcion" +
                           "   ,Personas" +
                           "   ,PedirPersonas" +
                           "   ,NoSalirTPV" +
                           "   ,MostrarFormaPago" +
                           "   ,IVAIncluido" +
                           "   ,Tarifa" +
                           "   ,TipoMesa" +
                           "   ,AutoArticulo" +
                           "   ,ArticuloID" +
                           "   ,MostrarTotal" +
                           "   ,TarifasNuit" +
                           "   ,Bloqueada" +
                           "  FROM Mesas" +
                           "  WHERE CodigoLocal = @Param0 AND Mesa = @Param1";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", _NumMesa);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                // Only the first row is used. If no row matches, Mesa keeps its previous values
                // and the result stays false.
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(1)) { Mesa.Sala = int.Parse(cnBD.leer(1).ToString()); }
                    if (!await cnBD.esNulo(2)) { Mesa.Mesa = int.Parse(cnBD.leer(2).ToString()); }
                    if (!await cnBD.esNulo(3)) { Mesa.Descripcion = cnBD.leer(3).ToString(); }
                    if (!await cnBD.esNulo(4)) { Mesa.Personas = int.Parse(cnBD.leer(4).ToString()); }
                    // bool.Parse needs the text True or False, so other text in these columns
                    // throws and the load counts as failed.
                    if (!await cnBD.esNulo(5)) { Mesa.PedirPersonas = bool.Parse(cnBD.leer(5).ToString()); }
                    if (!await cnBD.esNulo(6)) { Mesa.NoSalirTPV = bool.Parse(cnBD.leer(6).ToString()); }
                    if (!await cnBD.esNulo(7)) { Mesa.MostrarFormaPago = bool.Parse(cnBD.leer(7).ToString()); }
                    if (!await cnBD.esNulo(8)) { Mesa.IVAIncluido = bool.Parse(cnBD.leer(8).ToString()); }
                    if (!await cnBD.esNulo(9)) { Mesa.Tarifa = int.Parse(cnBD.leer(9).ToString()); }
                    if (!await cnBD.esNulo(10)) { Mesa.TipoMesa = int.Parse(cnBD.leer(10).ToString()); }
                    if (!await cnBD.esNulo(11)) { Mesa.AutoArticulo = int.Parse(cnBD.leer(11).ToString()); }
                    if (!await cnBD.esNulo(12)) { Mesa.ArticuloID = int.Parse(cnBD.leer(12).ToString()); }
                    if (!await cnBD.esNulo(13)) { Mesa.MostrarTotal = bool.Parse(cnBD.leer(13).ToString()); }
                    // TarifasNuit is stored as raw text, not parsed.
                    if (!await cnBD.esNulo(14)) { Mesa.TarifasNuit = cnBD.leer(14).ToString(); }
                    if (!await cnBD.esNulo(15)) { Mesa.Bloqueada = int.Parse(cnBD.leer(15).ToString()); }
                    _Cargada = true;
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error al Cargar Mesa ", e, "");
                _Cargada = false;
            }
            Mesa.Cargada = _Cargada;
            return _Cargada;
        }
        /// <summary>
        /// Returns 0 when _Terminal holds the table after the call, and the number of the other
        /// terminal when another terminal holds it. It returns -1 when the row is missing,
        /// Bloqueada is NULL, the table reads free after the UPDATE, or an exception occurs. For
        /// terminal 3: Bloqueada 5 returns 5 without writing. Bloqueada 0 is updated to 3, read
        /// back as 3, and returns 0. If terminal 7 takes the table between the first read and the
        /// UPDATE, the UPDATE matches nothing and 7 is returned.
        /// </summary>
        public async Task<int> Bloquear(int _CodigoLocal, int _Mesa, int _Terminal)
        {
            int _Result = -1;
            try
            {
                int _Bloqueada = -1;
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);
                cnBD.SQL = "SELECT Bloqueada" +
                           "  FROM Mesas" +
                           "  WHERE CodigoLocal = @Param0 AND Mesa = @Param1";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", _Mesa);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0)) { _Bloqueada = int.Parse(cnBD.leer(0).ToString()); }
                    // A table already held by this terminal is treated as free, so the same
                    // terminal can claim it again.
                    if (_Bloqueada == _Terminal) { _Bloqueada = 0; }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

                // The UPDATE only writes while the table is still free or already held by this
                // terminal, and the value read back afterwards decides who holds the lock.
                if (_Bloqueada != 0) {return _Bloqueada; }
                
                // The UPDATE uses a second connection object, so cnBD keeps its SQL and parameters
                // for the read-back.
                ConexionBD cnBD1 = new ConexionBD(_utils.ConexionDatos);
                cnBD1.SQL = "UPDATE Mesas" +
                            "   SET Bloqueada = @Param2" +
                            " WHERE CodigoLocal = @Param0 AND Mesa = @Param1" +
                            "   AND (Bloqueada = 0 OR Bloqueada = @Param3)";

                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", _CodigoLocal);
                cnBD1.anadeParametro("@Param1", _Mesa);
                cnBD1.anadeParametro("@Param2", _Terminal);
                // @Param3 repeats the terminal for the condition that lets a terminal rewrite its
                // own claim.
                cnBD1.anadeParametro("@Param3", _Terminal);
                await cnBD1.abrirConexion();
                await cnBD1.ejecutar();
                cnBD1.cerrarConexion();

                // The first SELECT runs again to read the lock back.
                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                int _Actual = -1;
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0)) { _Actual = int.Parse(cnBD.leer(0).ToString()); }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
                _Result = (_Actual == _Terminal) ? 0 : (_Actual == 0 ? -1 : _Actual);
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error al Bloquear la mesa ", e, "");
            }
            return _Result;

        }
        /// <summary>
        /// Sets Bloqueada to 0 on every table of the local that _Terminal currently holds. _Mesa is
        /// not part of the statement, so one call frees all of that terminal's tables. Returns what
        /// ejecutar returns, or false after an exception.
        /// </summary>
        public async Task<bool> DesBloquear(int _CodigoLocal, int _Mesa, int _Terminal)
        {
            bool _Result = false;
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD1 = new ConexionBD(_utils.ConexionDatos);
                cnBD1.SQL = "UPDATE Mesas" +
                            "   SET Bloqueada = @Param2" +
                            " WHERE CodigoLocal = @Param0 AND Bloqueada = @Param1";
                cnBD1.borraParams();
                cnBD1.anadeParametro("@Param0", _CodigoLocal);
                cnBD1.anadeParametro("@Param1", _Terminal);
                cnBD1.anadeParametro("@Param2", 0);
                await cnBD1.abrirConexion();
                _Result = await cnBD1.ejecutar();
                cnBD1.cerrarConexion();
            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error al Desbloquear la mesa ", e, "");
            }
            return _Result;
        }
            /// <summary>
            /// Returns the table's Bloqueada value: the holding terminal, or 0 when free. A missing
            /// row, a NULL value or an error also give 0, so callers cannot tell these cases from a
            /// free table.
            /// </summary>
            public async Task<int> MesaBloqueada(int _CodigoLocal, int vMesa)
        {
            utils util = new utils();
            int vResult = 0;
            try
            {
      
                ConexionBD cnBD = new ConexionBD(util.ConexionDatos);
                cnBD.SQL = " SELECT Bloqueada " +
                            "  FROM Mesas " +
                            " WHERE CodigoLocal = @Param0 AND Mesa = @Param1 ";

                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", vMesa);
                await cnBD.abrirConexion();

                await cnBD.ejecutar();
                if (await cnBD.siguiente())
                {
                    if (!await cnBD.esNulo(0)) { vResult = int.Parse(cnBD.leer(0).ToString()); }
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();

            }
            catch (Exception e)
            {
                new GestorErrores(FormError + "Error Comprobar el Bloqueo de una mesa " + vMesa.ToString(), e, "");
            }
            return vResult;
        }


    }
}
