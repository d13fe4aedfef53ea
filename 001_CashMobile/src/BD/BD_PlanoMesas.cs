/*
 * Builds and refreshes the table layout of one room. CrearPlano_BD reads the CfPlano_Cu rows of a
 * sala from the configuration database, turns each row into an Obj_MesaPlano with scaled position
 * and size, and stores the list in Plano. ActualizarPlano_BD takes such a list, resets every state
 * to 0 and copies the Estado of each note in Notas_Ca onto the entries with the same table number,
 * then stores the same list back in Plano. Both methods catch exceptions and report them through
 * GestorErrores.
 */
using CashMobile.Clases;
using CashMobile.Objetos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CashMobile.BD
{

    public class BD_PlanoMesas
    {
        public List<Obj_MesaPlano> Plano { get; set; }


        /// <summary>
        /// Nombre del mensaje que almancena el mensaje de error
        /// </summary>
        private string FormError = "(BD_PlanoMesas) ";

        public BD_PlanoMesas()
        {
        }

        /// <summary>
        /// Crea el plano de mesas de una sala
        /// </summary>
        /// <param name="_Sala"></param>
        /// <param name="_Redimensionar"></param>
        /// <returns></returns>
        public async Task<bool> CrearPlano_BD(int _Sala, double _Redimensionar)
        {
            bool _Result = true;

            // The list is built locally and assigned to Plano at the end even after an exception,
            // so a failed load leaves Plano holding the rows read before the error.
            List<Obj_MesaPlano> _Plano = new List<Obj_MesaPlano>();

            try
            {
                #region Inicializa Variables
                utils utils = new utils();

                // The layout comes from the configuration database (ConexionConfig), while the
                // notes use ConexionDatos.
                ConexionBD cnBD = new ConexionBD(utils.ConexionConfig);

                cnBD.SQL = "SELECT Sala" +
                                    "      ,Posicion" +
                                    "      ,Mesa" +
                                    "      ,ImagenLibre" +
                                    "      ,ImagenOcupada" +
                                    "      ,Fila" +
                                    "      ,Columna" +
                                    "      ,Alto" +
                                    "      ,Ancho" +
                                    "      ,AlineaTexto" +
                                    "      ,Color" +
                                    "      ,Fuente" +
                                    "      ,TextoIni" +
                                    "      ,Texto" +
                                    "  FROM CfPlano_Cu" +
                                    "  WHERE Sala = @Param1 ";

                cnBD.borraParams();

                cnBD.anadeParametro("@Param1", _Sala);

                #endregion

                #region Cargar Mesas
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                while (await cnBD.siguiente())
                {
                    // Each entry gets its own new Image in ImagenAsociada.
                    Image _Mesa_Img = new Image();

                    Obj_MesaPlano _iPlano = new Obj_MesaPlano();

                    if (!await cnBD.esNulo(0))
                        _iPlano.Sala = int.Parse(cnBD.leer(0).ToString());

                    if (!await cnBD.esNulo(2))
                        _iPlano.NumeroMesa = int.Parse(cnBD.leer(2).ToString());

                    if (!await cnBD.esNulo(13))
                        _iPlano.Texto = cnBD.leer(13).ToString();

                    if (!await cnBD.esNulo(12))
                        _iPlano.TextoIni = cnBD.leer(12).ToString();

                    // Row and column are increased by 1 here, before they are scaled below.
                    if (!await cnBD.esNulo(5))
                        _iPlano.Fila = int.Parse(cnBD.leer(5).ToString()) + 1;

                    if (!await cnBD.esNulo(6))
                        _iPlano.Columna = int.Parse(cnBD.leer(6).ToString()) + 1;

                    if (!await cnBD.esNulo(7))
                        _iPlano.Alto = int.Parse(cnBD.leer(7).ToString());

                    if (!await cnBD.esNulo(8))
                        _iPlano.Ancho = int.Parse(cnBD.leer(8).ToString());

                    // Column 11 (Fuente) is read twice, into Fuente and into FontSize, so both
                    // hold the same number.
                    if (!await cnBD.esNulo(11))
                        _iPlano.Fuente = int.Parse(cnBD.leer(11).ToString());

                    if (!await cnBD.esNulo(9))
                        _iPlano.AlineaTexto = int.Parse(cnBD.leer(9).ToString());

                    if (!await cnBD.esNulo(10))
                        _iPlano.Color = int.Parse(cnBD.leer(10).ToString());

                    if (!await cnBD.esNulo(11))
                        _iPlano.FontSize = int.Parse(cnBD.leer(11).ToString());



                    // Every table starts with Estado 0 and bold text; ActualizarPlano_BD sets the
                    // real state later.
                    _iPlano.Estado = 0;

                    _iPlano.FontAttributes = FontAttributes.Bold;

                    _iPlano.ImagenAsociada = _Mesa_Img;

                    _iPlano.ImagenLibre = cnBD.leer(3).ToString();

                    _iPlano.ImagenOcupada = cnBD.leer(4).ToString();

                    // Position and size are multiplied by _Redimensionar. Example: a stored Fila
                    // of 2 becomes 3 after the shift and 4.5 with a factor of 1.5, and an Ancho of
                    // 80 becomes 120.
                    _iPlano.Fila = _iPlano.Fila * _Redimensionar;

                    _iPlano.Columna = _iPlano.Columna * _Redimensionar;

                    _iPlano.Ancho = _iPlano.Ancho * _Redimensionar;

                    _iPlano.Alto = _iPlano.Alto * _Redimensionar;

                    _Plano.Add(_iPlano);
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

            Plano = _Plano;

            return _Result;
        }

        /// <summary>
        /// Actualiza el estado de las mesas del plano
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ActualizarPlano_BD(List<Obj_MesaPlano> _Plano)
        {
            try
            {
                // A null list returns false without touching Plano; every other path returns true,
                // including when the query throws.
                if (_Plano == null)
                    return false;

                string _Mesas = "";

                foreach (Obj_MesaPlano Imesa in _Plano)
                {
                    // Every state is reset first, so a table with no note row ends up at 0.
                    Imesa.Estado = 0;

                    // Tables numbered 0 are left out of the IN list. Example: entries 3, 0 and 7
                    // give the text "3,7".
                    if (Imesa.NumeroMesa != 0)
                    {
                        if (_Mesas != "")
                            _Mesas += ",";

                        _Mesas += Imesa.NumeroMesa.ToString();
                    }
                }

                #region Inicializa Variables
                utils utils = new utils();

                ConexionBD cnBD = new ConexionBD(utils.ConexionDatos);

                #endregion

                int _Mesa = 0;
                int _MesaEstado = 0;

                // The query does not filter by local or sala, so any note whose table number is in
                // the list counts.
                cnBD.SQL = "SELECT Estado, Mesa " +
                                "  FROM Notas_Ca" +
                                " WHERE Mesa in ( " + _Mesas + ")";

                #region Cargar Mesas
                await cnBD.abrirConexion();
                await cnBD.ejecutar();

                while (await cnBD.siguiente())
                {
                    // A null Estado or Mesa is read as 0.
                    if (!await cnBD.esNulo(0))
                        _MesaEstado = int.Parse(cnBD.leer(0).ToString());
                    else
                        _MesaEstado = 0;


                    if (!await cnBD.esNulo(1))
                        _Mesa = int.Parse(cnBD.leer(1).ToString());
                    else
                        _Mesa = 0;



                    // Every plan entry with the matching number takes the state, so repeated table
                    // numbers all get it; when one table has several notes, the last row read
                    // wins.
                    foreach (Obj_MesaPlano _Iplano in _Plano)
                    {
                        if (_Iplano.NumeroMesa == _Mesa)
                        {
                            _Iplano.Estado = _MesaEstado;
                        }
                    }
                }

                cnBD.cerrarConexion();

                #endregion


            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Actualizar plano de Mesas", ex, "");
            }

            // Plano ends up pointing to the caller's list, whose entries were changed in place.
            Plano = _Plano;

            return true;
        }


    }
}
