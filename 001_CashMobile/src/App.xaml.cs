/*
 * Starts the app: on launch it writes start markers through GestorErrores, sends process-wide
 * unhandled and unobserved task exceptions to OnError for logging, then shows PlanoMesasPage
 * inside a NavigationPage.
 */
using CashMobile.Clases;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Both overloads log through GestorErrores with the same GENERAL tag; overload resolution
        /// picks the AggregateException one for unobserved task exceptions.
        /// </summary>
        void OnError(object sender, Exception exception)
        {
            new GestorErrores("GENERAL ", exception, "ERROR GENERAL APP ");
        }

        void OnError(object sender, AggregateException exception)
        {
            new GestorErrores("GENERAL ", exception, "ERROR GENERAL APP ");
        }

        protected override void OnStart()
        {
            try
            {
                
                 // A blank entry, a separator and a start marker set each launch apart in the
                 // GestorErrores log.
                 new GestorErrores(" "," ");
                 new GestorErrores("----------------------------------------------------------------------------- ", " ");
                 new GestorErrores("INICIO ", "Iniciar Aplicacion ");

                // General Exception Handling
                AppDomain.CurrentDomain.UnhandledException += (sender, args) => {
                    // The as cast gives null when the thrown object is not an Exception.
                    OnError(sender, args.ExceptionObject as Exception);
                };
                // Task Exception Handling
                TaskScheduler.UnobservedTaskException += (sender, args) => {
                    OnError(sender, args.Exception);
                };
                MainPage = new NavigationPage(new PlanoMesasPage());
            }
            catch (Exception e)
            {
                // Startup failures, including building PlanoMesasPage, are logged here instead of
                // propagating.
                new GestorErrores("(APP) Error General ", e, "");
            }
  
           
        }
        
        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
