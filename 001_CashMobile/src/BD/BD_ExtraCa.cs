/*
 * Loads the extra-group headers of one local (Extra_Ca rows with Extra > 0) into Lis_ExtraCa. It
 * joins Color for the background and text colour codes and copies the font and box settings from
 * the passed Cfg_Tpv onto every item. When Cfg_Tpv.CentroVenta is non-zero, the query also keeps
 * only rows for that sales centre or for none. Cargar returns false on any exception.
 */
using System;
using System.Collections.Generic;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;
using Xamarin.Forms;

namespace CashMobile.BD
{
    public class BD_ExtraCa
    {
        /// <summary>
        /// Cargar adds to this list and never clears it, so a second call appends the rows again.
        /// </summary>
        public List<Obj_ExtraCa> Lis_ExtraCa { get; set; }
        private string FormError = "(BD_ExtraCa) ";
        public BD_ExtraCa()
        {
            Lis_ExtraCa = new List<Obj_ExtraCa>();	
        }
        
        public async System.Threading.Tasks.Task<Boolean> Cargar(int _CodigoLocal, Cfg_Tpv _Cfg_Tpv)
        {
            Boolean _Result = true;
            var Centro = _Cfg_Tpv.CentroVenta;

            try
            {
                utils u = new utils();
                ConexionBD cnBD = new ConexionBD(u.ConexionDatos);
                cnBD.SQL = "SELECT E.Extra "
                         + "    ,E.Descripcion "
                         + "    ,E.Imagen "
                         + "    ,E.Color "
                         + "    ,E.CentroVenta "
                         + "    ,E.Activo "
                         + "    ,E.DeFecha "
                         + "    ,E.HaFecha "

                         + "    ,C.Color "
                         + "    ,C.ColorTexto "

                         + "  FROM Extra_Ca E "
                         + "  LEFT JOIN Color C ON C.CodigoLocal = E.CodigoLocal AND E.Color = C.Codigo "

                         + " WHERE E.Extra > 0 AND E.CodigoLocal = @Param0 ";

                // The filter and @Param1 are added under the same condition, so the parameters
                // match the SQL. Example: Centro 3 keeps rows whose CentroVenta is null, 0 or 3,
                // while Centro 0 keeps every centre.
                if (Centro != 0)
                {
                    cnBD.SQL = cnBD.SQL 
                            + "   AND ( E.CentroVenta IS Null OR  E.CentroVenta = 0 OR E.CentroVenta = @Param1 )";
                }


                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                if (Centro != 0)
                {
                    cnBD.anadeParametro("@Param1", Centro);
                }

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                while (await cnBD.siguiente())
                {
                    Obj_ExtraCa _iExtraCa = new Obj_ExtraCa();
                    // Indices follow the SELECT order. Columns 8 and 9 are the joined C.Color and
                    // C.ColorTexto; they are null when no Color row matches, which leaves the
                    // item's defaults.
                    if (!await cnBD.esNulo(0)) { _iExtraCa.Grupo = int.Parse(cnBD.leer(0).ToString()); }
                    if (!await cnBD.esNulo(1)) { _iExtraCa.Descripcion = cnBD.leer(1).ToString(); }
                    if (!await cnBD.esNulo(5)) { _iExtraCa.Activo = int.Parse(cnBD.leer(5).ToString()); }
                    if (!await cnBD.esNulo(6)) { _iExtraCa.DeFecha = DateTime.Parse(cnBD.leer(6).ToString()); }
                    if (!await cnBD.esNulo(7)) { _iExtraCa.HaFecha = DateTime.Parse(cnBD.leer(7).ToString()); }
                    if (!await cnBD.esNulo(8)) { _iExtraCa.ColorFondo = int.Parse(cnBD.leer(8).ToString()); }
                    if (!await cnBD.esNulo(9)) { _iExtraCa.ColorTexto = int.Parse(cnBD.leer(9).ToString()); }

                    _iExtraCa.FuenteSize = _Cfg_Tpv.ExtraCa_FuenteSize;
                    _iExtraCa.FuenteNegrita = _Cfg_Tpv.ExtraCa_Negrita;
                    _iExtraCa.GrupExtraCargaColor = _Cfg_Tpv.GrupExtra_CargaColor;
                    _iExtraCa.AtoCuadro = _Cfg_Tpv.ExtraCa_AltoCuadro;


                    Lis_ExtraCa.Add(_iExtraCa);
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Cargar Extra_Ca ", ex, "");
                // Items added before the exception stay in Lis_ExtraCu.
                _Result = false;            }
            return _Result;        }
    }



}
