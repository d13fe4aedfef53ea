/*
 * Reads employee lists and terminal passwords from the data database. Cargar appends one
 * Obj_Camarero per active cashier of a local and sales centre, sorted by name. PasswordHT looks up
 * a ClavesTPV password for a local and reports whether its PortatilHT flag is set. Both methods
 * open their own connection per call and log failures through GestorErrores.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using CashMobile.Clases;
using CashMobile.Objetos;


namespace CashMobile.BD
{
    public class BD_Camareros
    {
        /// <summary>
        /// Rows are appended without clearing the list, so calling Cargar twice adds the second
        /// result after the first.
        /// </summary>
        public List<Obj_Camarero> Lis_Camareros { get; set; }

        private string FormError = "(BD_Camareros) ";

        public BD_Camareros()
        {
            Lis_Camareros = new List<Obj_Camarero>();

        }


        public async Task<bool> Cargar(int _CodigoLocal, int _CentroVenta)
        {
            bool _Result = true;
           


            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);

                // Only employees with Cajero = 1 and Activo = 1 are returned. The index comments
                // give the ordinal positions that the reads below use.
                cnBD.SQL = " SELECT Codigo " +                         //(0)
                           "       ,Nombre " +                         //(1)
                           "       ,ClaveAcceso "+                     //(2)
                           "       ,FicharTrabajar "+                   //(3)
                           "   FROM Empleado  "+
                           "  WHERE CodigoLocal = @Param0 AND "+
                           "        CentroVenta = @Param1 AND " +
                           "        Cajero = 1 AND "+
                           "        Activo = 1  "+
                           "  ORDER BY Nombre ";


                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", _CentroVenta);
                await cnBD.abrirConexion();

                await cnBD.ejecutar();

                // Each row creates a new Obj_Camarero; a null column leaves that field at the
                // object's initial value.
                while (await cnBD.siguiente())
                {                    
                    Obj_Camarero _iCamarero = new Obj_Camarero();

                    if (await cnBD.esNulo(0) == false)
                    {
                        _iCamarero.Codigo = int.Parse(cnBD.leer(0).ToString());
                    }
                    if (await cnBD.esNulo(1) == false)
                    {
                        _iCamarero.Nombre = cnBD.leer(1).ToString();
                    }
                    if (await cnBD.esNulo(2) == false)
                    {
                        _iCamarero.ClaveAcceso = int.Parse(cnBD.leer(2).ToString());
                    }
                    if (await cnBD.esNulo(3) == false)
                    {
                        _iCamarero.FicharTrabajar = bool.Parse(cnBD.leer(3).ToString());
                    }
                    
                    Lis_Camareros.Add(_iCamarero);
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
               new GestorErrores(FormError + "Error al Cargar Camareros", ex, "");
                // Employees added before the failure stay in Lis_Camareros even though the method
                // returns false.
                _Result = false;
            }

            return _Result;
        }

        /// <summary>
        /// Returns true only when a matching ClavesTPV row exists and its PortatilHT column parses
        /// as true. No row, a null value or an exception all give false.
        /// </summary>
        public async Task<bool> PasswordHT(int _CodigoLocal, int _PW)
        {
            bool _Result = false;
            try
            {
                utils _utils = new utils();
                ConexionBD cnBD = new ConexionBD(_utils.ConexionDatos);

                cnBD.SQL = " SELECT PortatilHT " +
                           "   FROM ClavesTPV  " +
                           "  WHERE CodigoLocal = @Param0 AND " +
                           "        Password = @Param1 ";
                cnBD.borraParams();
                cnBD.anadeParametro("@Param0", _CodigoLocal);
                cnBD.anadeParametro("@Param1", _PW);
                await cnBD.abrirConexion();

                await cnBD.ejecutar();

                // Only the first matching row is examined, so if several rows share a password,
                // only the first one decides the result.
                if (await cnBD.siguiente())
                {
                    if (await cnBD.esNulo(0)==false )
                    {
                        _Result = bool.Parse(cnBD.leer(0).ToString());
                    }
                }

                cnBD.cerrarLectura();
                cnBD.cerrarConexion();
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al Cargar Password de HT para cambio camareros", ex, "");
                _Result = false;
            }
            return _Result;
        }
    }
}
