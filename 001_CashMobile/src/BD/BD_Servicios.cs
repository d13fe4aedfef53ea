/*
 * Loads the active table services of one local from CfServicios into Lis_Servicios. Cargar reads
 * the code, description, image and article id of each row with Activo = 1, skips null columns, and
 * appends one Obj_Servicio per row.
 */
using CashMobile.Clases;
using CashMobile.Objetos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    /// <summary>
    /// Servicios de Mesa
    /// </summary>
    public class BD_Servicios
    {
        public List<Obj_Servicio> Lis_Servicios { get; set; }


        /// <summary>
        /// Nombre del mensaje que almancena el mensaje de error
        /// </summary>
        private string FormError = "(BD_Servicios) ";

        /// <summary>
        ///Constructor de la clase.
        /// </summary>
        public BD_Servicios()
        {
            // Created here so callers can read Lis_Servicios even before a successful Cargar, or
            // without one.
            Lis_Servicios = new List<Obj_Servicio>();
        }

        /// <summary>
        /// Cargar de Servicioes
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Cargar(int _CodigoLocal)
        {
            bool _Result = true;
            try
            {
                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);

                cnBD.SQL = "SELECT Codigo" +
                            "      ,Descripcion" +
                            "      ,Imagen" +
                            "      ,ArticuloID" +
                            "  FROM CfServicios" +
                            "  WHERE CodigoLocal = @Param0 AND Activo = 1 ";

                cnBD.borraParams();

                cnBD.anadeParametro("@Param0", _CodigoLocal);


                #region Cargar Servicios
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                while (await cnBD.siguiente())
                {
                    Obj_Servicio _iServicio = new Obj_Servicio();

                    if (!await cnBD.esNulo(0))
                        _iServicio.Codigo = int.Parse(cnBD.leer(0).ToString());

                    if (!await cnBD.esNulo(1))
                        _iServicio.Descripcion = cnBD.leer(1).ToString();

                    if (!await cnBD.esNulo(2))
                        _iServicio.Imagen = cnBD.leer(2).ToString();

                    if (!await cnBD.esNulo(3))
                        _iServicio.ArticuloID = int.Parse(cnBD.leer(3).ToString());

                    // Entries are appended without clearing, so calling Cargar twice on the same
                    // instance duplicates them.
                    Lis_Servicios.Add(_iServicio);
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
                #endregion

            }
            catch (Exception ex)
            {
                // The catch only logs. _Result is never set to false, so Cargar returns true even
                // when the load fails, and Lis_Servicios may hold only the rows read before the
                // error.
                new GestorErrores(FormError + "Error al Cargar Servicios ", ex, "");
            }
            return _Result;
        }
    }
}
