/*
 * Shows a modal page that asks for one line of text, with its title, keyboard, placeholder, length
 * limit and password masking taken from the Obj_Cf_Calculadora passed in. Pressing Aceptar, or
 * finishing input on the keyboard, hands the text to the parent TPV page according to FuncionPadre
 * and then closes the modal. Cancelar closes it without passing anything back. TpvPadre and
 * FuncionPadre are set by the caller, not by the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CashMobile.Config;
using CashMobile.Objetos;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextoPage : ContentPage
    {

        // Var Publicas
        public string Titulo { get; set; }
        public bool Password { get; set; }
        public int Longitud { get; set; }
        public Keyboard Teclado { get; set; }
        public TpvPage TpvPadre { get; set; }
        public int FuncionPadre { get; set; }
        /// <summary>
        /// Replaced in the constructor by the caller's configuration, which all editor and title
        /// settings read from.
        /// </summary>
        Obj_Cf_Calculadora _Cf_Calculadora = new Obj_Cf_Calculadora();

        public TextoPage(Obj_Cf_Calculadora _Cf_Cal)
        {
            InitializeComponent();

            //Desaparece el Bar
            NavigationPage.SetHasNavigationBar(this, false);

            _Cf_Calculadora = _Cf_Cal;
            
            btnCancelar.Pressed += BtnCancelar_Pressed;
            btnAceptar.Pressed += BtnAceptar_Pressed;
            btnAceptar.BackgroundColor = Cfg_Global.ColorGrisFlojo;
            btnCancelar.BackgroundColor = Cfg_Global.ColorGrisFlojo;

            // Finishing input on the keyboard takes the same path as pressing Aceptar.
            edTexto.Completed += EdTexto_Completed;
            
            /// PonerValoresIniciales
            lbTitulo.Text = _Cf_Calculadora.Texto_Titulo1;

            edTexto.FontSize = 18;
            edTexto.FontAttributes = FontAttributes.Bold;
            edTexto.TextColor = Cfg_Global.ColorGrisFuerte;
            edTexto.Keyboard = _Cf_Calculadora.Texto_Teclado;
            edTexto.Placeholder = _Cf_Calculadora.Texto_PorDefecto;
            edTexto.MaxLength = _Cf_Calculadora.Texto_Longitud;
            edTexto.IsPassword = _Cf_Calculadora.Texto_Password;
            edTexto.HorizontalTextAlignment = TextAlignment.Center;

            lbTitulo.TextColor = Cfg_Global.ColorNaranja;
            lbTitulo.HorizontalTextAlignment = TextAlignment.Center;
            lbTitulo.VerticalTextAlignment = TextAlignment.Center;
            lbTitulo.FontSize = 20;
            lbTitulo.FontAttributes = FontAttributes.Bold;
            
        }

        private void EdTexto_Completed(object sender, EventArgs e)
        {
            // Passes btnAceptar as sender, so both paths behave the same.
            BtnAceptar_Pressed(btnAceptar, e);
        }

        protected override void OnAppearing()
        {

            // Lo hago solo cuando aparezca el formulario después de cargar todo. Si no no abre el teclado.
            edTexto.Focus();
        }



        private async void BtnAceptar_Pressed(object sender, EventArgs e)
        {

            try
            {
                /// Hay que mirar Tecla función
                int Bit_Funcion = FuncionPadre;
                // Only TPV_Descripcion is handled; for any other FuncionPadre value the page just
                // closes.
                switch (Bit_Funcion)
                {
                    case (int)Obj_FuncionPadre.Fun.TPV_Descripcion:
                        // Null or empty text leaves the parent's description unchanged, but the
                        // page still closes.
                        if (!String.IsNullOrEmpty(edTexto.Text))
                        {
                            TpvPadre.AsignarDescripcion(edTexto.Text);
                        }
                        break;
                }
            }
            catch { }



            // Runs after the try block, so the modal closes even if the parent call throws.
            await Navigation.PopModalAsync(true);

        }

        private async void BtnCancelar_Pressed(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync(true);
        }

    }

}
