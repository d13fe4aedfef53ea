/*
 * Loads the groups of one local (Grup_Ca rows) into Lis_GrupCa. It joins Color for the background
 * and text colour codes and copies the GrupCa font and box settings from Cfg_Tpv onto each group.
 * When Cfg_Tpv.CentroVenta is non-zero, only groups for that sales centre or for none are kept.
 * Cargar returns false on any exception.
 */
using System;
using System.Collections.Generic;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    public class BD_GrupCa
    {
        /// <summary>
        /// Cargar adds to this list without clearing it, so repeated calls duplicate the groups.
        /// </summary>
        public List<Obj_GrupCa> Lis_GrupCa { get; set; }
        private string FormError = "(BD_GrupCa) ";
        public BD_GrupCa()
        {
            Lis_GrupCa = new List<Obj_GrupCa>();
        }

        public async System.Threading.Tasks.Task<bool> Cargar(int _CodigoLocal, Cfg_Tpv _Cfg_Tpv)
        {
            bool _Result = true;
            var Centro = _Cfg_Tpv.CentroVenta;

            try
            {
                utils u = new utils();
                ConexionBD cnBD = new ConexionBD(u.ConexionDatos);
                cnBD.SQL = "SELECT Ca.Grupo "
                         + "   ,Ca.Descripcion "
                         + "   ,Ca.Color "
                         + "   ,Ca.Imagen "
                         + "   ,Ca.CentroVenta "
                         + "   ,Ca.Activo "
                         + "   ,Ca.DeFecha "
                         + "   ,Ca.HaFecha "
                         + "   ,C.Color "
                         + "   ,C.ColorTexto "
                         + " FROM Grup_Ca Ca "
                         + " LEFT JOIN Color C ON C.CodigoLocal = Ca.CodigoLocal AND Ca.Color = C.Codigo "
                         + " WHERE Ca.CodigoLocal = @Param0 ";
                // The filter and @Param1 share one condition, which keeps the SQL and its
                // parameters in step. Example: Centro 2 keeps rows with CentroVenta null, 0 or 2,
                // while Centro 0 keeps them all.
                if (Centro != 0)
                {
                    cnBD.SQL = cnBD.SQL + " AND ( Ca.CentroVenta IS Null OR Ca.CentroVenta = 0 OR Ca.CentroVenta = @Param1 )";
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
                    Obj_GrupCa _iGrupCa = new Obj_GrupCa();
                    // Indices follow the SELECT order. Imagen is column 3, and columns 8 and 9 are
                    // the joined colours, which are null when no Color row matches.
                    if (!await cnBD.esNulo(0)) { _iGrupCa.Grupo = int.Parse(cnBD.leer(0).ToString()); }
                    if (!await cnBD.esNulo(1)) { _iGrupCa.Descripcion = cnBD.leer(1).ToString(); }
                    if (!await cnBD.esNulo(3)) { _iGrupCa.Imagen = cnBD.leer(3).ToString(); }
                    if (!await cnBD.esNulo(5)) { _iGrupCa.Activo = int.Parse(cnBD.leer(5).ToString()); }
                    if (!await cnBD.esNulo(6)) { _iGrupCa.DeFecha = DateTime.Parse(cnBD.leer(6).ToString()); }
                    if (!await cnBD.esNulo(7)) { _iGrupCa.HaFecha = DateTime.Parse(cnBD.leer(7).ToString()); }
                    if (!await cnBD.esNulo(8)) { _iGrupCa.ColorFondo = int.Parse(cnBD.leer(8).ToString()); }
                    if (!await cnBD.esNulo(9)) { _iGrupCa.ColorTexto = int.Parse(cnBD.leer(9).ToString()); }

                    _iGrupCa.FuenteSize = _Cfg_Tpv.GrupCa_FuenteSize;
                    _iGrupCa.FuenteNegrita = _Cfg_Tpv.GrupCa_Negrita;
                    _iGrupCa.GrupExtraCargaColor = _Cfg_Tpv.GrupExtra_CargaColor;
                    _iGrupCa.AtoCuadro = _Cfg_Tpv.GrupCa_AltoCuadro;

                    Lis_GrupCa.Add(_iGrupCa);
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Cargar Grup_Ca ", ex, "");
                // Groups read before the failure stay in the list.
                _Result = false;
            }
            return _Result;
        }





    }
}
