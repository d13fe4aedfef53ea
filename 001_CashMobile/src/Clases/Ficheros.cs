using System;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using CashMobile.Config;

namespace CashMobile.Clases
{
    /// <summary>
    /// Files of the app's documents folder (Environment.SpecialFolder.MyDocuments), where
    /// GestorErrores writes Error_CM.html. Callers pass the bare file name.
    /// </summary>
    public class Ficheros
    {
        private string FormError = "(Ficheros) ";

        #region Funciones

        private string RutaFichero(string _Fichero)
        {
            String strMyDocPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            return Path.Combine(strMyDocPath, _Fichero);
        }

        /// <summary>
        /// The file's text as the source of a WebView. A missing or unreadable file gives an empty
        /// page.
        /// </summary>
        public HtmlWebViewSource LeerFichero(string _Fichero)
        {
            HtmlWebViewSource _Source = new HtmlWebViewSource();
            _Source.Html = "";
            try
            {
                string _Ruta = RutaFichero(_Fichero);
                if (File.Exists(_Ruta))
                {
                    _Source.Html = File.ReadAllText(_Ruta);
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al leer fichero " + _Fichero, ex);
            }
            return _Source;
        }

        /// <summary>
        /// Size in bytes; 0 when the file does not exist.
        /// </summary>
        public long InfoFichero(string _Fichero)
        {
            long _Bytes = 0;
            try
            {
                FileInfo _Info = new FileInfo(RutaFichero(_Fichero));
                if (_Info.Exists)
                {
                    _Bytes = _Info.Length;
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al leer informacion del fichero " + _Fichero, ex);
            }
            return _Bytes;
        }

        /// <summary>
        /// Deletes the file; a missing file is not an error.
        /// </summary>
        public void BorrarFichero(string _Fichero)
        {
            try
            {
                string _Ruta = RutaFichero(_Fichero);
                if (File.Exists(_Ruta))
                {
                    File.Delete(_Ruta);
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al borrar fichero " + _Fichero, ex);
            }
        }

        /// <summary>
        /// Appends one line at the end of the file, creating it when it does not exist.
        /// </summary>
        public void GrabarFichero(string _Fichero, string _Linea)
        {
            try
            {
                using (StreamWriter _Escritor = File.AppendText(RutaFichero(_Fichero)))
                {
                    _Escritor.WriteLine(_Linea);
                }
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al grabar fichero " + _Fichero, ex);
            }
        }

        /// <summary>
        /// Mails the file as an attachment through the SMTP server of Helpers.Settings
        /// (MailServidor, MailPuerto, MailDestino), without authentication; the recipient is also
        /// the sender. Returns false, and sends nothing, when no server or recipient is set or the
        /// file does not exist, and false when the send fails or takes longer than
        /// Cfg_TimeOut.General seconds. The file is read into memory first, so it is not held
        /// open and can be deleted afterwards.
        /// </summary>
        public async Task<bool> EnviarMail(string _Fichero, Cfg_Tpv _Cfg_Tpv)
        {
            bool _Result = false;
            try
            {
                string _Servidor = Helpers.Settings.MailServidor;
                string _Destino = Helpers.Settings.MailDestino;
                int _Puerto = Helpers.Settings.MailPuerto;
                if (_Puerto <= 0) { _Puerto = 25; }

                if (String.IsNullOrWhiteSpace(_Servidor) || String.IsNullOrWhiteSpace(_Destino))
                {
                    return false;
                }

                string _Ruta = RutaFichero(_Fichero);
                if (!File.Exists(_Ruta))
                {
                    return false;
                }
                byte[] _Contenido = File.ReadAllBytes(_Ruta);

                string _Local = _Cfg_Tpv != null ? _Cfg_Tpv.CodigoLocal.ToString() : "";
                string _Asunto = "CashMobile - Errores - Cliente " + Helpers.Settings.CodigoCliente.ToString()
                               + " - Local " + _Local
                               + " - Mobile " + Helpers.Settings.CodigoMobile.ToString() + " " + Helpers.Settings.NombreMobile;
                string _Cuerpo = "Fichero de errores " + _Fichero + " (" + _Contenido.Length.ToString() + " bytes)" + "\r\n"
                               + "Cliente: " + Helpers.Settings.CodigoCliente.ToString() + "\r\n"
                               + "Local: " + _Local + "\r\n"
                               + "Terminal: " + Helpers.Settings.Terminal + "\r\n"
                               + "Mobile: " + Helpers.Settings.CodigoMobile.ToString() + " " + Helpers.Settings.NombreMobile + "\r\n"
                               + "Fecha: " + DateTime.Now.ToString();

                using (MailMessage _Mail = new MailMessage(_Destino, _Destino, _Asunto, _Cuerpo))
                using (MemoryStream _Adjunto = new MemoryStream(_Contenido))
                using (SmtpClient _Smtp = new SmtpClient(_Servidor, _Puerto))
                {
                    _Mail.BodyEncoding = Encoding.UTF8;
                    _Mail.SubjectEncoding = Encoding.UTF8;
                    _Mail.Attachments.Add(new Attachment(_Adjunto, _Fichero, "text/html"));

                    // Send, unlike SendMailAsync, honours Timeout; it runs off the main thread.
                    _Smtp.Timeout = Cfg_TimeOut.General * 1000;
                    await Task.Run(() => _Smtp.Send(_Mail));
                }
                _Result = true;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al enviar mail del fichero " + _Fichero, ex);
                _Result = false;
            }
            return _Result;
        }

        #endregion
    }
}
