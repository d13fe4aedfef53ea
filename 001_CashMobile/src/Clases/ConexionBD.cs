/*
 * Wraps one SQL Server connection together with a general command, a data adapter and an optional
 * transaction, so callers can build SQL text and parameters, run it and read results through a
 * single object. A typical path is: set the connection string, call abrirConexion, set SQL and add
 * parameters with the anadeParametro methods, then call ejecutar. A SELECT leaves a reader that
 * siguiente, leer, leerRegistro and cerrarLectura walk through, while other statements run without
 * returning rows. Fill instead runs the adapter's SELECT into a DataSet, borrowing the general
 * command's text and parameters when its own text is empty. All five commands share one
 * connection, and the bTxAbierta flag ties them to the transaction from iniciarTransaccion until
 * commit or rollback; most failures are caught and passed to GestorErrores, and the method returns
 * false.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace CashMobile.Clases
{
    public class ConexionBD
    {

        /// <summary>
        /// The single connection that cmdConexion and all four adapter commands point at, so
        /// opening, closing or starting a transaction here affects every command.
        /// </summary>
        private SqlConnection cnConexion;
        /// <summary>
        /// Reader left open by ejecutar for a SELECT; it stays null until then, and siguiente,
        /// esNulo, leer, tipoDatos, leerRegistro and cerrarLectura all read from it.
        /// </summary>
        private SqlDataReader drConexion;
        private SqlCommand cmdConexion;
        /// <summary>
        /// Adapter whose Select, Insert, Update and Delete commands keep their own text and
        /// parameters, separate from cmdConexion.
        /// </summary>
        private SqlDataAdapter adpConexion;
        private SqlTransaction txConexion;

        /// <summary>
        /// True from iniciarTransaccion until commit or rollback; while it is set, cerrarConexion
        /// will not close and Fill attaches txConexion to the adapter commands.
        /// </summary>
        private bool bTxAbierta;
        /// <summary>
        /// Copy of the connection string that abrirConexion writes back into the connection on each
        /// open, so it must be set by a constructor or by Conexion before opening.
        /// </summary>
        private string strConexion;
        /// <summary>
        /// Prefix for the messages built in this class's catch blocks.
        /// </summary>
        private string FormError = "(ConexionBD) ";

        /// <summary>
        /// Leaves the connection string unset, so assign Conexion before abrirConexion; otherwise
        /// the open gets no string, throws inside and reports false.
        /// </summary>
        public ConexionBD()
        {
        
             cnConexion = new SqlConnection();
            // Every command, including the four adapter commands below, is bound to the same
            // connection, so they all run on it and can share its transaction.
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection= cnConexion;
            cmdConexion = sqlCommand;
            adpConexion = new SqlDataAdapter();
            adpConexion.SelectCommand = new SqlCommand();
            adpConexion.SelectCommand.Connection = cnConexion;
            adpConexion.InsertCommand = new SqlCommand();
            adpConexion.InsertCommand.Connection = cnConexion;
            adpConexion.UpdateCommand = new SqlCommand();
            adpConexion.UpdateCommand.Connection = cnConexion;
            adpConexion.DeleteCommand = new SqlCommand();
            adpConexion.DeleteCommand.Connection = cnConexion;
            bTxAbierta = false;

        }


        /// <summary>
        /// Stores the string both in the connection and in strConexion; the general command's SQL
        /// text is left empty for later assignment.
        /// </summary>
        public ConexionBD(string strCadenaConexion)
        {
            cnConexion = new SqlConnection(strCadenaConexion);
            cmdConexion = new SqlCommand();
            cmdConexion.Connection = cnConexion;
            adpConexion = new SqlDataAdapter();
            adpConexion.SelectCommand = new SqlCommand();
            adpConexion.SelectCommand.Connection = cnConexion;
            adpConexion.InsertCommand = new SqlCommand();
            adpConexion.InsertCommand.Connection = cnConexion;
            adpConexion.UpdateCommand = new SqlCommand();
            adpConexion.UpdateCommand.Connection = cnConexion;
            adpConexion.DeleteCommand = new SqlCommand();
            adpConexion.DeleteCommand.Connection = cnConexion;
            bTxAbierta = false;
            strConexion = strCadenaConexion;
        }


        /// <summary>
        /// Same wiring as the one-argument constructor, but also seeds the general command with
        /// strSentenciaSQL, so ejecutar can run right after abrirConexion.
        /// </summary>
        public ConexionBD(string strCadenaConexion, string strSentenciaSQL)
        {
             cnConexion = new SqlConnection(strCadenaConexion);
            SqlCommand sqlCommand = new SqlCommand(strSentenciaSQL);
            sqlCommand.Connection = cnConexion;
            cmdConexion = sqlCommand;
            adpConexion = new SqlDataAdapter();
            adpConexion.SelectCommand = new SqlCommand();
            adpConexion.SelectCommand.Connection = cnConexion;
            adpConexion.InsertCommand = new SqlCommand();
            adpConexion.InsertCommand.Connection = cnConexion;
            adpConexion.UpdateCommand = new SqlCommand();
            adpConexion.UpdateCommand.Connection = cnConexion;
            adpConexion.DeleteCommand = new SqlCommand();
            adpConexion.DeleteCommand.Connection = cnConexion;
            bTxAbierta = false;
            strConexion = strCadenaConexion;

        }


     

        public string Conexion
        {
            get
            {
                return this.strConexion;
            }
            set
            {
                // The same value goes into strConexion and into the live connection; SqlConnection
                // only accepts a new string while closed and throws here if it is open.
                this.cnConexion.ConnectionString = this.strConexion=value;
            }
        }


        /// <summary>
        /// Text of the general command only; the adapter commands keep their text in the
        /// SQLAdaptador properties, though Fill copies this text into an empty SELECT.
        /// </summary>
        public string SQL
        {
            get
            {
                return this.cmdConexion.CommandText;
            }
            set
            {
                this.cmdConexion.CommandText = value;
            }
        }

        /// <summary>
        /// ejecutar picks reader or non-query only by whether SQL starts with "SELECT", so a stored
        /// procedure name set with StoredProcedure normally runs as a non-query and its rows are
        /// not read.
        /// </summary>
        public CommandType TipoComando
        {
            get
            {
                return this.cmdConexion.CommandType;
            }
            set
            {

                this.cmdConexion.CommandType = value;
            }

        }

        /// <summary>
        /// Setting this to an empty string makes the next Fill copy SQL and its missing parameters
        /// into the adapter's SELECT again.
        /// </summary>
        public string SQLAdaptadorSELECT
        {
            get
            {
                return this.adpConexion.SelectCommand.CommandText;
            }
            set
            {
                this.adpConexion.SelectCommand.CommandText = value;
            }
        }
        public string SQLAdaptadorINSERT
        {
            get
            {
                return this.adpConexion.InsertCommand.CommandText;
            }
            set
            {
                this.adpConexion.InsertCommand.CommandText = value;
            }
        }
        public string SQLAdaptadorDELETE
        {
            get
            {
                return this.adpConexion.DeleteCommand.CommandText;
            }
            set
            {
                this.adpConexion.DeleteCommand.CommandText = value;
            }
        }
        public string SQLAdaptadorUPDATE
        {
            get
            {
                return this.adpConexion.UpdateCommand.CommandText;
            }
            set
            {
                this.adpConexion.UpdateCommand.CommandText = value;
            }
        }



        /// <summary>
        /// Counts only the general command's parameters, not the adapter's.
        /// </summary>
        public Int32 NumParametros
        {
            get
            {
                return this.cmdConexion.Parameters.Count;
            }
        }

        public SqlParameterCollection Parametros
        {
            get
            {
                return this.cmdConexion.Parameters;
            }
        }

        /// <summary>
        /// cConsulta picks the adapter command: 'S', 'I' and 'U' as named, and any other character
        /// reads DeleteCommand. anadeParametroAdaptador routes unknown characters to SelectCommand
        /// instead, so 'X' reads Delete here but writes Select there. A missing name throws out of
        /// the getter, since there is no catch.
        /// </summary>
        public object this[string strNombreParam, char cConsulta]
        {
            get
            {
                switch (cConsulta)
                {
                    case 'S':
                        return this.adpConexion.SelectCommand.Parameters[strNombreParam].Value;

                    case 'I':
                        return this.adpConexion.InsertCommand.Parameters[strNombreParam].Value;

                    case 'U':
                        return this.adpConexion.UpdateCommand.Parameters[strNombreParam].Value;

                    default:
                        return this.adpConexion.DeleteCommand.Parameters[strNombreParam].Value;

                }


            }
        }

        public object this[string strNombreParam]
        {
            get
            {
                // Reads the general command's parameter by name; an absent name throws to the
                // caller.
                return this.cmdConexion.Parameters[strNombreParam].Value;

            }
        }


        /// <summary>
        /// Position follows insertion order in each collection, so anadeParametro(double), which
        /// moves a parameter to the end, shifts the positions read here.
        /// </summary>
        public object this[int iPosicionParam, char cConsulta]

        {
            get
            {
                switch (cConsulta)
                {
                    case 'S':
                        return this.adpConexion.SelectCommand.Parameters[iPosicionParam].Value;

                    case 'I':
                        return this.adpConexion.InsertCommand.Parameters[iPosicionParam].Value;

                    case 'U':
                        return this.adpConexion.UpdateCommand.Parameters[iPosicionParam].Value;

                    default:
                        return this.adpConexion.DeleteCommand.Parameters[iPosicionParam].Value;
                }
            }
        }

        public object this[int iPosicionParam]
        {
            get
            {
                // Position in the general command's collection, zero-based and in insertion order.
                return this.cmdConexion.Parameters[iPosicionParam].Value;
            }
        }




        // METODOS PUBLICOS

        /// <summary>
        /// Metodo para abrir una Conexion
        /// </summary>
        /// <returns>boolean. True-></returns>
        public async Task<bool> abrirConexion()
        {
            bool resultado = false;
            // A stored string equal to this template with every field blank returns false before
            // the connection is touched.
            if (strConexion == "data source=;initial catalog=;user id=;password=") return false;

            try
            {
                
                // Only a Closed connection is opened; if it is already open the method returns
                // false without an error, so false does not by itself mean the connection is
                // unusable.
                if (cnConexion.State == ConnectionState.Closed)
                {
                    // Reapplying the stored string on each open makes a change made through
                    // Conexion take effect here.
                    cnConexion.ConnectionString = this.strConexion;
                    await cnConexion.OpenAsync();
                    resultado = true;
                }
                

               

            }
            catch (Exception ex)
            {
                // The result stays false after a failed open.
                GestorErrores ge = new GestorErrores(FormError + "Error al Abrir Conexion", ex);

            }
            return resultado;
        }


        /// <summary>
        /// Metodo para cerrar  una Conexion
        /// </summary>
        /// <returns>boolean. True-></returns>
        public bool cerrarConexion()
        {
            bool resultado = false;
            try
            {
              // Refuses to close while a transaction is pending, so commit or rollback must come
              // first; in that case, or when the connection is not open, it returns false and
              // leaves the state unchanged.
              if(cnConexion.State == ConnectionState.Open && !bTxAbierta)
              {
                    this.cnConexion.Close();


                resultado = true;
              }

            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error al Cerrar Conexion", ex);
            }
            return resultado;


        }





        /// <summary>
        /// Metodo que borra los parametros de la consulta SQL
        /// </summary>
        public void borraParams()
        {
            try
            {
                // Clears only the general command; parameters that Fill cloned into the adapter's
                // SELECT stay there.
                this.cmdConexion.Parameters.Clear();
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Borrar Parametros", ex);
            }

        }


        /// <summary>
        /// Metodo que borra los parametros del adaptador SELECT
        /// </summary>
        /// 
        public void borraParamsAdaptadorSELECT()
        {
            try
            {
                this.adpConexion.SelectCommand.Parameters.Clear();
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Borrar Parametros Adaptador SELECT", ex);
            }
        }


        /// <summary>
        /// Metodo que borra los parametros del adaptador INSERT
        /// </summary>
        /// 
        public void borraParamsAdaptadorINSERT()
        {
            try
            {
                this.adpConexion.InsertCommand.Parameters.Clear();
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Borrar Parametros Adaptador INSERT", ex);
            }
        }


        /// <summary>
        /// Metodo que borra los parametros del adaptador DELETE
        /// </summary>
        /// 
        public void borraParamsAdaptadorDELETE()
        {
            try
            {
                this.adpConexion.DeleteCommand.Parameters.Clear();
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Borrar Parametros Adaptador DELETE", ex);
            }
        }

        /// <summary>
        /// Metodo que borra los parametros del adaptador UPDATE
        /// </summary>
        public void borraParamsAdaptadorUPDATE()
        {
            try
            {
                this.adpConexion.UpdateCommand.Parameters.Clear();
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Borrar Parametros Adaptador UPDATE", ex);
            }
        }

        public bool Fill(DataSet dsDataSet, string strTabla)
        {
            bool bResultado = true;

            try
            {


                // While a transaction is pending, SqlClient rejects commands on this connection
                // that are not enlisted in it, so every adapter command gets txConexion before
                // running.
                if (bTxAbierta)
                {


                    adpConexion.SelectCommand.Transaction = txConexion;
                    adpConexion.UpdateCommand.Transaction = txConexion;
                    adpConexion.InsertCommand.Transaction = txConexion;
                    adpConexion.DeleteCommand.Transaction = txConexion;

                }

                // An empty SELECT text borrows SQL and clones each parameter not already present
                // by name. Once copied, the text stays: with SQL "SELECT * FROM t WHERE id = @id"
                // and @id = 5, the first Fill clones @id = 5; setting @id = 7 on the general
                // command and calling Fill again still sends 5, unless SQLAdaptadorSELECT is set
                // to empty and borraParamsAdaptadorSELECT is called first.
                if (adpConexion.SelectCommand.CommandText == "")
                {
                    adpConexion.SelectCommand.CommandText = this.cmdConexion.CommandText;
                    foreach (SqlParameter prmParam in this.cmdConexion.Parameters)
                    {
                        // Cloning is needed because one SqlParameter object can belong to only one
                        // parameter collection at a time.
                        if (!adpConexion.SelectCommand.Parameters.Contains(prmParam.ParameterName))
                            adpConexion.SelectCommand.Parameters.Add((SqlParameter)((ICloneable)prmParam).Clone());
                    }
                }



                // Fills or creates the table named strTabla; the adapter opens a closed connection
                // itself and closes it afterwards, but leaves an already open one open.
                adpConexion.Fill(dsDataSet, strTabla);

            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Fill ", ex, strTabla);

                // Any failure in the steps above makes the method return false instead of
                // throwing.
                bResultado = false;
            }

            return bResultado;
        }
        /// <summary>
        /// Same steps as the overload above, but rows go to the adapter's default table name,
        /// "Table" for the first result set.
        /// </summary>
        public bool Fill(DataSet dsDataSet)
        {
            bool bResultado = true;

            try
            {


                if (bTxAbierta)
                {


                    adpConexion.SelectCommand.Transaction = txConexion;
                    adpConexion.UpdateCommand.Transaction = txConexion;
                    adpConexion.InsertCommand.Transaction = txConexion;
                    adpConexion.DeleteCommand.Transaction = txConexion;

                }

                if (adpConexion.SelectCommand.CommandText == "")
                {
                    adpConexion.SelectCommand.CommandText = this.cmdConexion.CommandText;
                    foreach (SqlParameter prmParam in this.cmdConexion.Parameters)
                    {
                        if (!adpConexion.SelectCommand.Parameters.Contains(prmParam.ParameterName))
                            adpConexion.SelectCommand.Parameters.Add((SqlParameter)((ICloneable)prmParam).Clone());
                    }




                }


           
                
                // As above, a closed connection is opened and closed again by the adapter, and an
                // open one stays open.
                adpConexion.Fill(dsDataSet);

            }
            catch (Exception ex) 
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Fill", ex);

                bResultado = false;
            }

            return bResultado;
        }




        // Metodo para añadirle al conector sqlCommand los String formateados para evitar los caracteres invalidos
        public void anadeParametroString(string strParam, string strValor, int iOpc, bool bEspacios)
        {
            try
            {
                // With a name, the value first passes through utils.formatString with iOpc and
                // bEspacios, then is added or, if the name already exists, overwritten in place.
                if(strParam != "")
                {
                    strValor = utils.formatString(strValor, iOpc, bEspacios);

                        if(!this.cmdConexion.Parameters.Contains(strParam))
                        {
                        this.cmdConexion.Parameters.AddWithValue(strParam, strValor);

                         }
                            else
                            {
                                this.cmdConexion.Parameters[strParam].Value = strValor;
                            }
                }
                else
                {
                    // With an empty name the given value is not used and a DBNull parameter under
                    // that empty name is added.
                    this.cmdConexion.Parameters.AddWithValue(strParam, DBNull.Value);

                }
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Añadeparametros String", ex);
            }
        }

        public void anadeParametroFecha(String strNombre, DateTime dParam)
        {
            try
            {
                // A DateTime left at its default value is bound as a null date.
                if (dParam != DateTime.MinValue)
                {
                    // An existing parameter keeps its place and only its value changes, so
                    // positional reads stay valid.
                    if(!this.cmdConexion.Parameters.Contains(strNombre))
                    {
                    this.cmdConexion.Parameters.AddWithValue(strNombre, dParam);
                    }
                    else
                    {
                        this.cmdConexion.Parameters[strNombre].Value = dParam;
                    }
                }
                else
                {
                    if (!this.cmdConexion.Parameters.Contains(strNombre))
                    {
                        // A new null date is given an explicit DateTime type, so the parameter is
                        // typed even though its value is DBNull.
                        this.cmdConexion.Parameters.Add(strNombre, SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        this.cmdConexion.Parameters[strNombre].Value = DBNull.Value;
                    }
                }
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Añadeparametros Fecha", ex);
            }
        }

        public void anadeParametro(String strNombre, object oParam)
        {
            try
            {
                // Adds the name or overwrites its value; pass DBNull.Value for SQL NULL, since
                // SqlClient treats a parameter whose Value is null as not supplied when the
                // command runs.
                if (!this.cmdConexion.Parameters.Contains(strNombre))
                {
                    this.cmdConexion.Parameters.AddWithValue(strNombre, oParam);
                }
                else
                {
                    this.cmdConexion.Parameters[strNombre].Value =  oParam;
                }

            }
            catch (Exception ex)
            {
               GestorErrores ge = new GestorErrores(FormError + "Error Añade Parametros", ex);
            }
        }

        public void anadeParametro(string strNombre, double dParam)
        {
            try
            {
                // Remove and re-add re-infers the type as Float, dropping any asignaTipo setting,
                // and moves the parameter to the end: with @a, @b, @c, re-adding @a leaves @b at
                // position 0.
                if(this.cmdConexion.Parameters.Contains(strNombre))
                {
                    this.cmdConexion.Parameters.RemoveAt(strNombre);
                }
                this.cmdConexion.Parameters.AddWithValue(strNombre, dParam);

            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Añade Parametros", ex);
            }


        }

        public  void anadeParametroAdaptador(String strNombre, Object oParam, char cTipo)
        {
            try
            {
                // Adds only when the name is absent, so an existing parameter keeps its old value,
                // unlike anadeParametro, which overwrites; 'I', 'U' and 'D' select those commands
                // and any other character selects SELECT.
                switch (cTipo)
                {
                    case 'I':
                        if (!this.adpConexion.InsertCommand.Parameters.Contains(strNombre))
                                this.adpConexion.InsertCommand.Parameters.AddWithValue(strNombre, oParam);
                        break;

                    case 'U':
                        if (!this.adpConexion.UpdateCommand.Parameters.Contains(strNombre))
                                this.adpConexion.UpdateCommand.Parameters.AddWithValue(strNombre, oParam);
                        break;

                    case 'D':
                        if (!this.adpConexion.DeleteCommand.Parameters.Contains(strNombre))
                                this.adpConexion.DeleteCommand.Parameters.AddWithValue(strNombre, oParam);
                        break;

                    default:
                        if (!this.adpConexion.SelectCommand.Parameters.Contains(strNombre))
                                this.adpConexion.SelectCommand.Parameters.AddWithValue(strNombre, oParam);
                        break;
                }


            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Añadeparametros Adaptador", ex);
            }

        }

        public bool borraParam(string strParam)
        {
            bool bResultado = false;
            try
            {
                // Removing an absent name throws inside the collection, which is caught here and
                // yields false.
                this.cmdConexion.Parameters.RemoveAt(strParam);
                bResultado = true;
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error Borra Parametros", ex);
            }
            return bResultado;
        }

        /// <summary>
        /// Turns parameterised text into literal SQL by replacing each parameter name found in
        /// cadena with its value written as a literal.
        /// </summary>
        private string fn_paramV2(string cadena, SqlCommand cmdComando)
        {
            string Tipo;
            Type tpType;


            try
            {

                // Walks from the last parameter to the first; when @p10 was added after @p1, @p10
                // is replaced first, so its text is not cut into @p1 followed by 0.
                for (int i = cmdComando.Parameters.Count - 1; i >= 0; i--)
                {
                    // A null Value makes GetType throw and falls to the catch; DBNull.Value has
                    // type name DBNULL and takes the default branch.
                    tpType = cmdComando.Parameters[i].Value.GetType();
                    Tipo = tpType.Name.ToUpper();
                    switch (Tipo)
                    {
                        // Numbers use current-culture ToString and then swap commas for dots, so a
                        // double 3,5 under a comma-decimal culture becomes 3.5.
                        case "INT32":
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), (cmdComando.Parameters[i].Value.ToString()).Replace(",", "."));
                            break;
                        case "INT64":
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), (cmdComando.Parameters[i].Value.ToString()).Replace(",", "."));
                            break;
                        case "DOUBLE":
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), (cmdComando.Parameters[i].Value.ToString()).Replace(",", "."));
                            break;
                        case "DECIMAL":
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), (cmdComando.Parameters[i].Value.ToString()).Replace(",", "."));
                            break;
                        case "DATETIME":
                            // Dates and strings are wrapped in single quotes with inner quotes
                            // doubled, so it's becomes 'it''s'.
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), "'" + (cmdComando.Parameters[i].Value.ToString()).Replace("'", "''") + "'");
                            break;
                        case "STRING":
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), "'" + (cmdComando.Parameters[i].Value.ToString()).Replace("'", "''") + "'");
                            break;
                        case "BOOLEAN":
                            // Booleans become 1 or 0 without quotes.
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), (bool.Parse(cmdComando.Parameters[i].Value.ToString()) ? "1" : "0"));
                            break;
                        default:
                            // Other types are quoted like strings and also reported to
                            // GestorErrores with the type, name, value and the text built so far.
                            cadena = cadena.Replace(cmdComando.Parameters[i].ToString(), "'" + (cmdComando.Parameters[i].Value.ToString()).Replace("'", "''") + "'");
                            GestorErrores ge1 = new GestorErrores("(1315)", " Asignacion de parametros por defecto (Posiblemente campo valor NULL) Tipo: " + tpType.Name + " - Parametro:" + cmdComando.Parameters[i] + " - Valor: " + cmdComando.Parameters[i].Value.ToString() + " - Cadena: " + cadena);
                            break;
                    }


                }
                return cadena;
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error al ejecutar Sentencia SQL al pasar parametros", ex, "  Consulta SQL: " + this.cmdConexion.CommandText.Trim());
                // On failure the general command's current text is returned, not the partly
                // replaced cadena.
                return this.cmdConexion.CommandText;
            }



        }

        /// <summary>
        /// Rebuilds cadena character by character, copying text outside parameters and, at each
        /// '@', reading the name up to the next space; a name found in cmdComando is replaced by
        /// its value text with no quoting or escaping, and an unknown name is written back
        /// unchanged.
        /// </summary>
        private string fn_param(string cadena, SqlCommand cmdComando)
        {
            try
            {
                int longitud = cadena.Length;
                String strconsulta = cadena;
                string resultado = "";


                for (int i = 0; i < longitud; i++)
                {
                    if (strconsulta[i] != '@')
                    {
                        resultado += strconsulta[i];
                    }
                    else
                    {
                        string parametro = "";
                        int parcentinela = 0;
                        while (strconsulta[i] != ' ')
                        {
                            parametro += strconsulta[i];
                            i++;
                            parcentinela++;
                        }
                        if (cmdComando.Parameters.Contains(parametro))
                        {
                            parametro = cmdComando.Parameters[parametro].Value.ToString();
                        }

                        resultado += parametro;
                    }
                }


                return resultado;
            }
            catch (Exception ex)
            {
                GestorErrores ge = new GestorErrores(FormError + "Error al ejecutar Sentencia SQL al pasar parametros", ex, "  Consulta SQL: " + this.cmdConexion.CommandText.Trim());
                // As in fn_paramV2, a failure returns the general command's current text.
                return this.cmdConexion.CommandText;
            }



        }


        // METODOS PARA EL TRATAMIENTO DE DATOS
        /// <summary>
        /// Metodo para ejecutar una consulta SQL cualquiera
        /// </summary>
        /// <returns>boolean - result</returns>
        public async Task<bool> ejecutar()
        {

            // Same blank-template check as abrirConexion; ejecutar does not open the connection
            // itself, so abrirConexion must succeed first, or the command throws and false is
            // returned.
            if (strConexion == "data source=;initial catalog=;user id=;password=") return false;


            bool resultado = false;
            try
            {

                String strQuery;
                strQuery = this.cmdConexion.CommandText;


                // Only text starting with SELECT after trimming, in any letter case, opens a
                // reader; everything else, including text starting with WITH or EXEC, runs as a
                // non-query and any rows are not read.
                if (this.cmdConexion.CommandText.Trim().ToUpper().StartsWith("SELECT"))
                {
                    // The reader stays in drConexion for siguiente and leer; close it with
                    // cerrarLectura before running another command on this connection, which
                    // SqlClient otherwise rejects unless multiple active result sets are enabled.
                    this.drConexion = await this.cmdConexion.ExecuteReaderAsync();
                }
                else
                {
                    await this.cmdConexion.ExecuteNonQueryAsync();
                }

                this.cmdConexion.CommandText = strQuery;


                resultado = true;
            }

            catch (Exception ex)
            {
                // The error message carries the SQL text, and the method returns false.
                GestorErrores ge = new GestorErrores(FormError + "Error al ejecutar Sentencia SQL", ex, "  Consulta SQL: " + this.cmdConexion.CommandText.Trim());
            }

            return resultado;
        }




        public ConnectionState Estado
        {
            get
            {
                return this.cnConexion.State;
            }
        }


        public bool iniciarTransaccion()
        {
            bool resultado = false;
            // Needs an open connection and no pending transaction, otherwise returns false without
            // starting one; only the general command is enlisted here, and Fill enlists the
            // adapter commands when it runs.
            if (this.cnConexion.State == ConnectionState.Open && bTxAbierta == false)
            {
                txConexion = this.cnConexion.BeginTransaction();
                this.cmdConexion.Transaction = this.txConexion;
                resultado = true;
                bTxAbierta = true;
            }
            return resultado;

        }


        public bool commit()
        {
            bool resultado = false;
            // Returns false when nothing is pending or the connection is not open; errors from
            // Commit itself are not caught here and reach the caller with the flag still set.
            if (this.cnConexion.State == ConnectionState.Open && bTxAbierta == true)
            {
                this.txConexion.Commit();
                resultado = true;
                bTxAbierta = false;
            }
            return resultado;
        }

        public bool rollback()
        {

            bool resultado = false;

            // Mirrors commit: clearing the flag on success lets cerrarConexion close the
            // connection again.
            if (this.cnConexion.State == ConnectionState.Open && bTxAbierta == true)
            {
                this.txConexion.Rollback();
                resultado = true;
                bTxAbierta = false;
            }
            return resultado;

        }

        public bool estadoTran()
        {
            bool resultado = true;
            // A committed or rolled-back SqlTransaction reports a null Connection, so this is true
            // only while pending; it needs iniciarTransaccion to have run at least once, since
            // txConexion starts null.
            if (this.txConexion.Connection == null)
            {
                resultado = false;
            }
            return resultado;
        }








        public async Task<bool> siguiente()
        {
            // Advances the reader from ejecutar and is true while a row is available; no row is
            // current before the first call.
            return await this.drConexion.ReadAsync();
        }


        public async Task<bool> esNulo(int iPosicion)
        {
            // Column positions are zero-based and refer to the current row.
            return await this.drConexion.IsDBNullAsync(iPosicion);
        }



        public object leer(int iPosicion)
        {
            // A SQL NULL comes back as an empty string, so a NULL and an empty text column read
            // the same; leerRegistro instead returns DBNull.Value for nulls.
            if (!this.drConexion.IsDBNull(iPosicion))
            {
                return this.drConexion.GetValue(iPosicion);
            }
            else
            {
                return "";
            }
        }

        public bool asignaTipo(string strParametro, System.Data.SqlDbType tpIn)
        {
            bool bIsOk = false;
            // Works only on a parameter already added and returns false otherwise; a later
            // anadeParametro(double) on the same name replaces the parameter and drops this type.
            if (this.cmdConexion.Parameters.Contains(strParametro))
            {
                this.cmdConexion.Parameters[strParametro].SqlDbType = tpIn;
                bIsOk = true;
            }
            return bIsOk;
        }

        public string tipoDatos(int iPosicion)
        {
            if (!this.drConexion.IsDBNull(iPosicion))
            {
                // Returns the full runtime type name, such as System.Int32, or an empty string for
                // a NULL column.
                return this.drConexion.GetValue(iPosicion).GetType().ToString();
            }
            else
            {
                return "";
            }
        }




        public Object[] leerRegistro()
        {

            // The array is sized to the reader's column count, and GetValues fills it in column
            // order with DBNull.Value where a column is null.
            Object[] registro = new Object[this.drConexion.FieldCount];
            this.drConexion.GetValues(registro);
            return registro;
        }


        public bool cerrarLectura()
        {
            bool resultado = false;
            // Returns false when the reader is already closed; it needs a prior SELECT through
            // ejecutar, since drConexion starts null.
            if (!this.drConexion.IsClosed)
            {
                this.drConexion.Close();
                resultado = true;
            }
            return resultado;
        }





    }
}
