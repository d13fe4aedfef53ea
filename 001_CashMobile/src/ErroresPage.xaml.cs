/*
 * Shows the contents of the file "Error_CM.html" in a web view, with its size in a label, and
 * offers buttons to close the page, reload the file, append a test line or delete the file. The
 * constructor hides the navigation bar and calls ConfigIni. ConfigIni styles the controls,
 * attaches a tap recognizer to each button and does the first load. The Leer, Grabar and Borrar
 * handlers each create their own Ficheros instance and act on the file name held in
 * _FicheroErrores. They then reload both the web view and the size label, so the display follows
 * each change.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CashMobile.Config;
using CashMobile.Clases;

namespace CashMobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ErroresPage : ContentPage
	{
        // ---------------------------------------------------- variables globales ---------------------
        private string _FicheroErrores = "Error_CM.html";
        // ---------------------------------------------------- variables globales ---------------------

        public ErroresPage()
		{
			InitializeComponent ();
            // With the bar hidden, the Salir button is the page's own way back.
            NavigationPage.SetHasNavigationBar(this, false);
            // ConfigIni must run after InitializeComponent, because the named XAML controls it
            // styles are only assigned there.
            ConfigIni();
        }

        // ------------------------------------------------- Procedimiento -----------------------------------

        private void ConfigIni()
        {


            GridGeneral.BackgroundColor = Cfg_Global.ColorGrisFuerte;
            slOpciones.BackgroundColor = Cfg_Global.ColorGrisFlojo;

            lbInfo.TextColor = Color.White;
            lbInfo.HorizontalTextAlignment = TextAlignment.Center;

            frSalir.BackgroundColor = Cfg_Global.ColorNaranja;
            frSalir.IsVisible = true;
            btnSalir.BackgroundColor = Cfg_Global.ColorNaranja;
            btnSalir.TextColor = Cfg_Global.ColorGrisFlojo;
            btnSalir.Text = "Salir";
            btnSalir.FontSize = 16;
            btnSalir.Margin = 10;
            // Taps are handled through a TapGestureRecognizer added to the button, not through its
            // Clicked event.
            var tapGestureRecognizer_Salir = new TapGestureRecognizer();
            tapGestureRecognizer_Salir.Tapped += OnTap_BtnSalir;
            btnSalir.GestureRecognizers.Add(tapGestureRecognizer_Salir);

            frLeer.BackgroundColor = Cfg_Global.ColorNaranja;
            frLeer.IsVisible = true;
            btnLeer.BackgroundColor = Cfg_Global.ColorNaranja;
            btnLeer.TextColor = Cfg_Global.ColorGrisFlojo;
            btnLeer.Text = "Leer";
            btnLeer.FontSize = 16;
            btnLeer.Margin = 10;
            var tapGestureRecognizer_Leer = new TapGestureRecognizer();
            tapGestureRecognizer_Leer.Tapped += OnTap_BtnLeer;
            btnLeer.GestureRecognizers.Add(tapGestureRecognizer_Leer);

            frGrabar.BackgroundColor = Cfg_Global.ColorNaranja;
            frGrabar.IsVisible = true;
            btnGrabar.BackgroundColor = Cfg_Global.ColorNaranja;
            btnGrabar.TextColor = Cfg_Global.ColorGrisFlojo;
            btnGrabar.Text = "Grabar";
            btnGrabar.FontSize = 16;
            btnGrabar.Margin = 10;
            var tapGestureRecognizer_Grabar = new TapGestureRecognizer();
            tapGestureRecognizer_Grabar.Tapped += OnTap_BtnGrabar;
            btnGrabar.GestureRecognizers.Add(tapGestureRecognizer_Grabar);
            // The Grabar frame is set up like the others and then hidden last, so its handler
            // stays wired but the button is not shown.
            frGrabar.IsVisible = false; // Siempre no visible

            frBorrar.BackgroundColor = Cfg_Global.ColorNaranja;
            frBorrar.IsVisible = true;
            btnBorrar.BackgroundColor = Cfg_Global.ColorNaranja;
            btnBorrar.TextColor = Cfg_Global.ColorGrisFlojo;
            btnBorrar.Text = "Borrar";
            btnBorrar.FontSize = 16;
            btnBorrar.Margin = 10;
            var tapGestureRecognizer_Borrar = new TapGestureRecognizer();
            tapGestureRecognizer_Borrar.Tapped += OnTap_BtnBorrar;
            btnBorrar.GestureRecognizers.Add(tapGestureRecognizer_Borrar);


            Ficheros F_Ficheros = new Ficheros();
            // The web view source comes from LeerFichero, and the label appends " bytes" to the
            // InfoFichero result; for example, 512 gives "512 bytes".
            wvErrores.Source = F_Ficheros.LeerFichero(_FicheroErrores);
            lbInfo.Text = (F_Ficheros.InfoFichero(_FicheroErrores)).ToString() + " bytes";
        }

        // ------------------------------------------------- Eventos -----------------------------------
        private async void OnTap_BtnSalir(object sender, EventArgs e)
        {
            // Pops this page with animation, which relies on the page having been pushed onto a
            // navigation stack.
            await Navigation.PopAsync(true);
        }

        private void OnTap_BtnBorrar(object sender, EventArgs e)
        {
            Ficheros F_Ficheros = new Ficheros();
            F_Ficheros.BorrarFichero(_FicheroErrores);
            // The file is reloaded after deleting it so the view and the byte count show its state
            // after the deletion.
            wvErrores.Source = F_Ficheros.LeerFichero(_FicheroErrores);
            lbInfo.Text = (F_Ficheros.InfoFichero(_FicheroErrores)).ToString() + " bytes";
        }

        private void OnTap_BtnGrabar(object sender, EventArgs e)
        {
            Ficheros F_Ficheros = new Ficheros();
            // The current date and time make each appended test line distinct, and the line ends
            // with a carriage return only.
            String _Linea = "Linea a insertar para pruebas de insercion para ver que crea bien el archivo" + DateTime.Now.ToString() + "\r";

            F_Ficheros.GrabarFichero(_FicheroErrores, _Linea);
            wvErrores.Source = F_Ficheros.LeerFichero(_FicheroErrores);
            lbInfo.Text = (F_Ficheros.InfoFichero(_FicheroErrores)).ToString() + " bytes";
        }

        private void OnTap_BtnLeer(object sender, EventArgs e)
        {
            Ficheros F_Ficheros = new Ficheros();
            // The file is read again on each tap, so the view shows its contents as they are now.
            wvErrores.Source = F_Ficheros.LeerFichero(_FicheroErrores);
            lbInfo.Text = (F_Ficheros.InfoFichero(_FicheroErrores)).ToString() + " bytes";
        }

    }
}
