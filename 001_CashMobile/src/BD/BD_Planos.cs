/*
 * Loads the list of rooms (CfPlano_Ca) from the configuration database into Lis_Planos. Cargar
 * filters by sales centre only when one is given, and appends one entry per row with the room
 * number, description, colour, tariff and centre. The Foto column is selected but not read.
 */
using CashMobile.Clases;
using CashMobile.Objetos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CashMobile.BD
{
    /// <summary>
    /// Planos de Mesas
    /// </summary>
    public class BD_Planos
    {
        public List<Obj_Plano> Lis_Planos { get; set; }

        /// <summary>
        /// Nombre del mensaje que almancena el mensaje de error
        /// </summary>
        private string FormError = "(BD_Planos) ";

        public BD_Planos()
        {
            Lis_Planos = new List<Obj_Plano>();
        }

        /// <summary>
        /// Carga los planos de mesas
        /// </summary>
        /// <returns></returns>
        public async Task<bool> Cargar(int _CentroVenta)
        {
            bool _Result = true;
            try
            {
                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionConfig);

                cnBD.SQL = "SELECT Sala, Descripcion, Foto, Color, Tarifa, CentroVenta   FROM CfPlano_Ca";

                // A _CentroVenta of 0 loads every room; any other value loads rooms with no
                // centre, centre 0 or that centre. Example: centre 2 returns rooms with centre
                // null, 0 or 2, but not 3.
                if (_CentroVenta != 0)
                    cnBD.SQL += "   WHERE ( CentroVenta IS Null OR CentroVenta = 0 OR CentroVenta = @Param1 )";

                cnBD.borraParams();


                // The parameter is added only when the WHERE clause uses it.
                if (_CentroVenta != 0)
                    cnBD.anadeParametro("@Param1", _CentroVenta);

                #region Cargar Planos
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                while (await cnBD.siguiente())
                {
                    Obj_Plano _iPlano = new Obj_Plano
                    {
                        Sala = int.Parse(cnBD.leer(0).ToString()),
                        Descripcion = cnBD.leer(1).ToString(),
                        Color = int.Parse(cnBD.leer(3).ToString()),
                        Tarifa = int.Parse(cnBD.leer(4).ToString()),
                        CentroVenta = int.Parse(cnBD.leer(5).ToString())
                    };

                    // Rows are appended without clearing the list, so a second Cargar on the same
                    // instance adds the rooms again.
                    Lis_Planos.Add(_iPlano);
                }
                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
                #endregion

            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar Planos ", ex, "");
                _Result = false;
            }
            return _Result;
        }
    }
}
