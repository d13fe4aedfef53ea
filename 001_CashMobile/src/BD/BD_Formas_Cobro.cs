/*
 * Loads the active payment methods of one local into Lis_FormasCobro. It keeps only rows flagged
 * as at least one of Efectivo, Tarjeta, Ticket or Cuenta. Cargar returns false on any exception,
 * and items read before it stay in the list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CashMobile.Clases;
using CashMobile.Objetos;

namespace CashMobile.BD
{
    public class BD_Formas_Cobro
    {
        /// <summary>
        /// Cargar adds to this list and does not clear it.
        /// </summary>
        public List<Obj_Formas_Cobro> Lis_FormasCobro { get; set; }
        private string FormError = "(BD_Formas_Cobro) ";
        public BD_Formas_Cobro()
        {
            Lis_FormasCobro = new List<Obj_Formas_Cobro>();
        }

       public async Task<Boolean> Cargar(int _CodigoLocal)
       {
            Boolean _Result = true;
            try
            {
                utils u = new utils();
                ConexionBD cnBD = new ConexionBD(u.ConexionDatos);
                // Example: a row with all four flags at 0 is left out even when Activo = 1.
                cnBD.SQL = "SELECT Codigo "
                         + "	,Descripcion "
                         + "	,Imagen "
                         + "	,Efectivo "
                         + "	,Tarjeta "
                         + "	,Ticket "
                         + "	,Cuenta"
                         + " FROM Formas_Cobro "
                         + " WHERE CodigoLocal = @Param0 AND Activo = 1"
                         + "   AND ( Efectivo = 1 OR Tarjeta = 1 OR Ticket = 1 OR Cuenta = 1 ) ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);

                await cnBD.abrirConexion();
                await cnBD.ejecutar();
                while (await cnBD.siguiente())
                {
                    Obj_Formas_Cobro _iForCobro = new Obj_Formas_Cobro();
                    if (!await cnBD.esNulo(0)) { _iForCobro.Codigo = int.Parse(cnBD.leer(0).ToString());  }
                    if (!await cnBD.esNulo(1)) { _iForCobro.Descripcion = cnBD.leer(1).ToString();  }
                    if (!await cnBD.esNulo(2)) { _iForCobro.Imagen = cnBD.leer(2).ToString();  }
                    // Boolean.Parse needs the column text to be True or False, in any letter case;
                    // any other text throws and ends the load with false. A null column keeps the
                    // item's default.
                    if (!await cnBD.esNulo(3)) { _iForCobro.Efectivo = Boolean.Parse(cnBD.leer(3).ToString()) ;  }
                    if (!await cnBD.esNulo(4)) { _iForCobro.Tarjeta = Boolean.Parse(cnBD.leer(4).ToString()) ;  }
                    if (!await cnBD.esNulo(5)) { _iForCobro.Ticket = Boolean.Parse(cnBD.leer(5).ToString());  }
                    if (!await cnBD.esNulo(6)) { _iForCobro.Cuenta = Boolean.Parse(cnBD.leer(6).ToString());  }


                    Lis_FormasCobro.Add(_iForCobro);
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                var a = new GestorErrores(FormError + "Error al Cargar Formas Cobro ", ex, "");
                _Result = false;
            }

            return _Result;
        }
    }
}
