/*
 * Appends error and warning entries to one HTML file in the user's Documents folder; all the work
 * happens in the constructors, so creating an instance is the act of logging. Each constructor
 * resolves the path, then opens, writes and closes in that order, since registrar writes through
 * the writer that abrirEscritura stored in twLog. A newly created file first gets styles, scripts
 * and expand/collapse buttons. Errors become collapsible blocks and warnings become single lines.
 */
using System;
using System.IO;

namespace MobileCash.Shared.ErrorHandling
{
    public class GestorErrores
    {
        private string strRutaLog;
        TextWriter twLog;
        /// <summary>
        /// Fixed name joined to the Documents folder, so every instance appends to the same file.
        /// </summary>
        private string cFiError = "Error_CM.html";

        /// <summary>
        /// The open, write and close helpers swallow their own failures, so the catch below runs
        /// only for exceptions raised directly in this block, such as a null e when its Message is
        /// read; that catch then throws an ArgumentException through Mensaje.
        /// </summary>
        public GestorErrores(string StrCodigo, Exception e, string Texto)
        {
            try
            {
                String strMyDocPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                this.strRutaLog = Path.Combine(strMyDocPath, cFiError);
                Random NumAle = new Random();

                // Ticks plus a random number below 1000 form the id that ties the clickable line
                // to its hidden detail; for example, ticks 123456789 and random 42 give
                // "123456789.42".
                string strAle = DateTime.Now.Ticks.ToString() + "." + NumAle.Next(1000).ToString();
                this.abrirEscritura();

                this.registrar("<a id=\"displayText\" href=\"javascript:toggle('" + strAle + "');\">");
                this.registrar("+ " + DateTime.Now.ToString() + "    - ERROR -    " + StrCodigo + "</a>");
                // The detail starts hidden; the toggle script written into a new file switches its
                // display between none and block.
                this.registrar("<pre class=\"detalle\" id='" + strAle + "' style=\"display: none\">");
                this.registrar("  " + e.Message);
                this.registrar("  " + e.ToString());
                this.registrar("  " + Texto);
                this.registrar("  " + e.StackTrace);
                this.registrar("</pre></br>");

                this.cerrarEscritura();
            }
            catch
            {
                String strMyDocPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                this.strRutaLog = Path.Combine(strMyDocPath, cFiError);
                this.Mensaje("ERROR", "Directorio para registrar errores inaccesible " + this.strRutaLog, "Aceptar");
            }
        }

        /// <summary>
        /// Error entry with no extra text.
        /// </summary>
        public GestorErrores(string StrCodigo, Exception e) : this(StrCodigo, e, "")
        {
        }

        /// <summary>
        /// Warning entry with no extra text.
        /// </summary>
        public GestorErrores(string StrCodigo) : this(StrCodigo, "")
        {
        }

        /// <summary>
        /// Warning form: one line in the aviso style with code and text and no collapsible detail,
        /// so no random id is needed.
        /// </summary>
        public GestorErrores(string StrCodigo, string Texto)
        {
            try
            {
                String strMyDocPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                this.strRutaLog = Path.Combine(strMyDocPath, cFiError);

                this.abrirEscritura();

                this.registrar("<span class=\"aviso\">");
                this.registrar(". " + DateTime.Now.ToString() + "    - AVISO -   " + StrCodigo + " : " + Texto);
                this.registrar("</span></br>");

                this.cerrarEscritura();
            }
            catch
            {
                String strMyDocPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                this.strRutaLog = Path.Combine(strMyDocPath, cFiError);
                this.Mensaje("ERROR", "Directorio para registrar errores inaccesible " + this.strRutaLog, "Aceptar");
            }
        }

        /// <summary>
        /// Existence is checked before AppendText because AppendText creates a missing file, and
        /// the header must go in only when the file is new. If opening fails, twLog keeps its
        /// previous value, which is null on a fresh instance.
        /// </summary>
        public void abrirEscritura()
        {
            try
            {
                ComprobarDimesiones();
                bool ExisteFichero = File.Exists(this.strRutaLog);
                this.twLog = File.AppendText(this.strRutaLog);

                //si lo estamos creado lo cabecera del html
                if (ExisteFichero == false)
                {
                    this.inicioFichero();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any write failure, including a null twLog after a failed open, is dropped silently and
        /// the line is lost.
        /// </summary>
        public void registrar(String strMensaje)
        {
            try
            {
                this.twLog.WriteLine(strMensaje);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closing flushes the buffered writer, so lines written earlier may not reach the file
        /// without this call.
        /// </summary>
        public void cerrarEscritura()
        {
            try
            {
                this.twLog.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// mostrar and ocultar change every pre element on the page, where each error's detail
        /// lives, so the two buttons open or close all entries at once.
        /// </summary>
        public void inicioFichero()
        {
            try
            {
                this.registrar("<style type=\"text/css\">");
                this.registrar("a:link{ color: #EA7F36; text-decoration: none; font-family:courier; font-size:14px;}");
                this.registrar("a:active{ color: #000000; text-decoration: none;font-family:courier; font-size:14px;}");
                this.registrar("a:visited{ color: #000000; text-decoration: none;font-family:courier; font-size:14px;}");
                this.registrar("a:hover{ color: #000000; text-decoration: none;font-family:courier; font-size:14px;}");
                this.registrar(".detalle { color: #0055DD; text-decoration: none;font-family:courier; font-size:14px;}");
                this.registrar(".aviso { color: #018316; text-decoration: none;font-family:courier; font-size:14px;}");
                this.registrar("</style>");
                this.registrar("<script language=\"javascript\"> ");
                this.registrar("function toggle(data) {\tvar ele = document.getElementById(data); var text = document.getElementById(\"displayText\");\tif(ele.style.display == \"block\") ele.style.display = \"none\"; else ele.style.display = \"block\"; } ");
                this.registrar("function mostrar(){capas = document.getElementsByTagName('pre');for (i=0;i<capas.length;i++) capas[i].style.display = \"block\";}");
                this.registrar("function ocultar(){capas = document.getElementsByTagName('pre');for (i=0;i<capas.length;i++) capas[i].style.display = \"none\";}");
                this.registrar("</script>");
                this.registrar("<input type=\"button\" name=\"boton1\" value=\"Expandir Todo\" onClick=\"javascript:mostrar();\" /> ");
                this.registrar("<input type=\"button\" name=\"boton2\" value=\"Contraer Todo\" onClick=\"javascript:ocultar();\" /> ");
                this.registrar("</br></br>");
            }
            catch
            {
            }
        }

        private void ComprobarDimesiones()
        {
        }

        /// <summary>
        /// Throws instead of showing anything, with _Mensaje as the exception message and _Titulo
        /// as its parameter name, so a constructor's catch block ends by passing this exception to
        /// the caller.
        /// </summary>
        private void Mensaje(String _Titulo, String _Mensaje, String _Boton)
        {
            throw new ArgumentException(_Mensaje, _Titulo);
        }
    }
}
