/*
 * A page that builds a numeric keypad in code, lets the user type a table number, and looks that
 * table up through BD_Mesa, showing an alert when the table isn't configured. The constructor sets
 * the keypad options and then builds the keypad, whose layout replaces the page content. Every
 * keypad handler edits the text of the single label lbNumero, and that label is the only state
 * they share. On appearing, the page looks up table 17 before any input. Two more routines swap in
 * an absolute-layout demo and load a table's bill and catalogues to push a TpvPage.
 */
using CashMobile.BD;
using CashMobile.Clases;
using CashMobile.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PropertyChanged;
using CashMobile.Objetos;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]


    public partial class PruebasPage : ContentPage
    {
        /// <summary>
        /// Prefix added to every message sent to GestorErrores, so its reports show which page
        /// raised them.
        /// </summary>
        private string FormError = "(Pruebas) ";
        /// <summary>
        /// The keypad options must be set before CalculatorGridCode runs, because that method reads
        /// Negativo and Decimales only once, to decide whether the minus and point buttons are
        /// visible.
        /// </summary>
        public PruebasPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // These options allow negative values, show the decimal point (two decimals), and stop
            // adding digits once the value reaches 999999999.
            _Cf_Calculadora.Negativo = true;
            _Cf_Calculadora.Decimales = 2;
            _Cf_Calculadora.MaxNumero = 999999999;

            // The keypad is assigned to Content after InitializeComponent, so it replaces whatever
            // the XAML declared.
            CalculatorGridCode();
        }

        /// <summary>
        /// Because this is async void, the try/catch is the only thing that reports errors here.
        /// Any exception goes to GestorErrores and is not rethrown.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // Table 17 is looked up on every appearance. AsignarMesa reports its own failures
                // and returns false instead of throwing.
                await AsignarMesa(17);

                // Int32.Parse throws on empty text or text containing a decimal comma, such as
                // "12,5", and the catch below reports it.
                int Mesa = Int32.Parse(lbNumero.Text);
                lbNumero.Text = (Mesa++).ToString();


            }
            catch (Exception x)
            {
                new GestorErrores(FormError + "Error pruebas 1", x, "");
            }
        }

        /// <summary>
        /// Replaces the whole page content with a demo AbsoluteLayout, discarding the keypad until
        /// CalculatorGridCode is run again.
        /// </summary>
        private void BtnCalculadora_Clicked(object sender, EventArgs e)
        {
            AbsoluteLayout.SetLayoutBounds(new Button(), new Rectangle(100, 100, 20, 20));

            Label sampleLabel = new Label
            {
                Text = "I'm bottom center on every device."
            };
            // With AbsoluteLayoutFlags.All every value is proportional: x 0.5 and y 1 place the
            // label at the bottom centre, and it is half the width and a tenth of the height of
            // the layout.
            AbsoluteLayout.SetLayoutBounds(sampleLabel, new Rectangle(0.5, 1, 0.5, 0.1));
            AbsoluteLayout.SetLayoutFlags(sampleLabel, AbsoluteLayoutFlags.All);

            this.Title = "Absolute Layout Exploration - Code";

            AbsoluteLayout layout = new AbsoluteLayout();

            Label label1 = new Label
            {
                Text = "I'm centered on iPhone 4 but no other device.",
                LineBreakMode = LineBreakMode.WordWrap
            };

            // With no flags these are device units: the label sits at 115,159 and is 100 by 100,
            // whatever the screen size.
            AbsoluteLayout.SetLayoutBounds(label1,
                new Rectangle(115, 159, 100, 100));

            Label label2 = new Label
            {
                Text = "I'm bottom center on every device.",
                LineBreakMode = LineBreakMode.WordWrap
            };

            AbsoluteLayout.SetLayoutBounds(label2,
                new Rectangle(0.5, 1, 0.5, 0.1));
            AbsoluteLayout.SetLayoutFlags(label2, AbsoluteLayoutFlags.All);

            BoxView rightView = new BoxView
            {
                Color = Color.Olive
            };

            // PositionProportional makes only x and y proportional. x 1 and y .5 put the box on
            // the right edge, vertically centred, while it stays 25 wide and 100 tall. The left
            // and top boxes use the same idea with x 0 and y 0.
            AbsoluteLayout.SetLayoutBounds(rightView,
                new Rectangle(1, .5, 25, 100));

            AbsoluteLayout.SetLayoutFlags(rightView,
                AbsoluteLayoutFlags.PositionProportional);

            BoxView leftView = new BoxView
            {
                Color = Color.Red
            };

            AbsoluteLayout.SetLayoutBounds(leftView,
                new Rectangle(0, .5, 25, 100));

            AbsoluteLayout.SetLayoutFlags(leftView,
                AbsoluteLayoutFlags.PositionProportional);

            BoxView topView = new BoxView
            {
                Color = Color.Blue
            };

            AbsoluteLayout.SetLayoutBounds(topView,
                new Rectangle(.5, 0, 100, 25));

            AbsoluteLayout.SetLayoutFlags(topView,
                AbsoluteLayoutFlags.PositionProportional);

            layout.Children.Add(label2);
            layout.Children.Add(label1);
            layout.Children.Add(rightView);
            layout.Children.Add(leftView);
            layout.Children.Add(topView);

            // Setting Content replaces the existing layout. Only the five views added to layout
            // are shown.
            Content = layout;



        }

        /// <summary>
        /// Builds the keypad entirely in code: three title labels stacked above a 5-row by 4-column
        /// grid that holds the display label and the buttons, and wires each button to its handler.
        /// </summary>
        public void CalculatorGridCode()
        {


            this.BackgroundColor = Cfg_Global.ColorGrisFlojo;



            // style01 is used for the titles and style02 for the display. The buttons use style03
            // for digits and signs, and style05 for the image buttons. style04 is built here but
            // never assigned.
            var style01 = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.TextColorProperty, Value = Cfg_Global.ColorGrisFuerte},
                    new Setter {Property = Label.FontSizeProperty, Value = 20},
                }
            };

            var style02 = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End},
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                    new Setter {Property = Label.TextColorProperty, Value = Cfg_Global.ColorGrisFuerte},
                    new Setter {Property = Label.FontSizeProperty, Value = 40},
                }
            };

            var style03 = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter {Property = Button.BackgroundColorProperty, Value = Cfg_Global.ColorGrisFuerte},
                    new Setter {Property = Button.TextColorProperty, Value = Cfg_Global.ColorBlanco},
                    new Setter {Property = Button.CornerRadiusProperty, Value=10},
                    new Setter {Property = Button.FontSizeProperty, Value=40},
                    new Setter {Property = Button.MarginProperty, Value=3}
                }
            };

            var style04 = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter {Property = Button.BackgroundColorProperty, Value = Cfg_Global.ColorNaranja},
                    new Setter {Property = Button.TextColorProperty, Value = Cfg_Global.ColorBlanco},
                    new Setter {Property = Button.CornerRadiusProperty, Value=10},
                    new Setter {Property = Button.FontSizeProperty, Value=40}
                }
            };

            var style05 = new Style(typeof(ImageButton))
            {
                Setters =
                {
                    new Setter {Property = Button.BackgroundColorProperty, Value = Cfg_Global.ColorGrisFlojo},
                    new Setter {Property = ImageButton.CornerRadiusProperty, Value=10},
                    new Setter {Property = ImageButton.AspectProperty, Value=Aspect.Fill},
                    new Setter {Property = ImageButton.MarginProperty, Value=3}
                }
            };

            // The vertical stack holds the three titles first and then the grid, and it becomes
            // the page content at the end.
            StackLayout MainGrid = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = 30,
                BackgroundColor = Color.Transparent,
                IsVisible = true
            };

            Label Label1 = new Label { Style = style01 };
            Label1.Text = _Cf_Calculadora.Titulo1;
            MainGrid.Children.Add(Label1);

            Label Label2 = new Label { Style = style01 };
            Label2.Text = _Cf_Calculadora.Titulo2;
            MainGrid.Children.Add(Label2);

            Label Label3 = new Label { Style = style01 };
            Label3.Text = _Cf_Calculadora.Titulo3;
            MainGrid.Children.Add(Label3);

            Grid Grid_MainGrid = new Grid
            {
                RowSpacing = 1,
                ColumnSpacing = 1
            };
            // With equal star sizes, every row and column takes the same share of the space left
            // after the titles.
            Grid_MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            Grid_MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            Grid_MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            Grid_MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            Grid_MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            Grid_MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid_MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid_MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            Grid_MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            MainGrid.Children.Add(Grid_MainGrid);


            // The display starts with PorDefecto as text, so pressing a digit appends to that
            // default unless it is cleared first.
            lbNumero.Style = style02;
            lbNumero.Text = _Cf_Calculadora.PorDefecto.ToString();

            // Grid.Children.Add takes the column before the row: the display goes in row 0,
            // columns 1 to 3, next to the cancel button at column 0.
            Grid_MainGrid.Children.Add(lbNumero, 1, 0);
            Grid.SetColumnSpan(lbNumero, 3);


            Button Btn_1 = new Button { Text = "1", Style = style03 };
            Button Btn_2 = new Button { Text = "2", Style = style03 };
            Button Btn_3 = new Button { Text = "3", Style = style03 };
            Button Btn_4 = new Button { Text = "4", Style = style03 };
            Button Btn_5 = new Button { Text = "5", Style = style03 };
            Button Btn_6 = new Button { Text = "6", Style = style03 };
            Button Btn_7 = new Button { Text = "7", Style = style03 };
            Button Btn_8 = new Button { Text = "8", Style = style03 };
            Button Btn_9 = new Button { Text = "9", Style = style03 };
            Button Btn_0 = new Button { Text = "0", Style = style03 };

            // The digits follow a phone-keypad layout: 7-8-9 in row 1, 4-5-6 in row 2 and 1-2-3 in
            // row 3. 0 is in row 4 across columns 0 and 1.
            Grid_MainGrid.Children.Add(Btn_1, 0, 3);
            Grid_MainGrid.Children.Add(Btn_2, 1, 3);
            Grid_MainGrid.Children.Add(Btn_3, 2, 3);
            Grid_MainGrid.Children.Add(Btn_4, 0, 2);
            Grid_MainGrid.Children.Add(Btn_5, 1, 2);
            Grid_MainGrid.Children.Add(Btn_6, 2, 2);
            Grid_MainGrid.Children.Add(Btn_7, 0, 1);
            Grid_MainGrid.Children.Add(Btn_8, 1, 1);
            Grid_MainGrid.Children.Add(Btn_9, 2, 1);
            Grid_MainGrid.Children.Add(Btn_0, 0, 4);
            Grid.SetColumnSpan(Btn_0, 2);

            Button Btn_Menos = new Button { Text = "-", Style = style03 };
            Button Btn_Punto = new Button { Text = ".", Style = style03 };

            Grid_MainGrid.Children.Add(Btn_Menos, 3, 2);
            Grid_MainGrid.Children.Add(Btn_Punto, 2, 4);

            ImageButton btnBorrar = new ImageButton
            {
                Source = "calculadora_borrar.png",
                Style = style05
            };

            ImageButton btnCerrar = new ImageButton
            {
                Source = "calculadora_cancelar.png",
                Style = style05
            };

            Grid_MainGrid.Children.Add(btnBorrar, 3, 1);
            Grid_MainGrid.Children.Add(btnCerrar, 0, 0);

            // Hidden buttons stay in the grid and keep their cells, so the layout doesn't shift
            // when Negativo is false or Decimales is 0.
            Btn_Menos.IsVisible = _Cf_Calculadora.Negativo;
            Btn_Punto.IsVisible = (_Cf_Calculadora.Decimales > 0);


            ImageButton btnAceptar = new ImageButton
            {
                Source = "calculadora_aceptar.png",
                Style = style05
            };
            Grid_MainGrid.Children.Add(btnAceptar, 3, 3);
            // Accept takes column 3 of rows 3 and 4. Together with delete in row 1 and minus in
            // row 2, the right column is full.
            Grid.SetRowSpan(btnAceptar, 2);


            //Asignamos Eventos de Grid
            Btn_1.Pressed += BtnNumero_Pressed;
            Btn_2.Pressed += BtnNumero_Pressed;
            Btn_3.Pressed += BtnNumero_Pressed;
            Btn_4.Pressed += BtnNumero_Pressed;
            Btn_5.Pressed += BtnNumero_Pressed;
            Btn_6.Pressed += BtnNumero_Pressed;
            Btn_7.Pressed += BtnNumero_Pressed;
            Btn_8.Pressed += BtnNumero_Pressed;
            Btn_9.Pressed += BtnNumero_Pressed;
            Btn_0.Pressed += BtnNumero_Pressed;

            // Pressed fires when the finger goes down, not on release as Clicked does, so each key
            // reacts immediately.
            btnBorrar.Pressed += BtnBorrar_Pressed;
            btnCerrar.Pressed += BtnCancelar_Pressed;
            Btn_Punto.Pressed += BtnDecimal_Pressed;
            Btn_Menos.Pressed += BtnNegativo_Pressed;
            btnAceptar.Pressed += BtnAceptar_Pressed;


            // MainGrid replaces the current content, including any demo layout set by
            // BtnCalculadora_Clicked.
            this.Content = MainGrid;

        }

        /// <summary>
        /// Deletes the last character, so "125" becomes "12". Empty text is left alone, and any
        /// exception is swallowed.
        /// </summary>
        private void BtnBorrar_Pressed(object sender, EventArgs e)
        {
            try
            {
                if (!(string.IsNullOrEmpty(lbNumero.Text)))
                {
                    lbNumero.Text = lbNumero.Text.Remove(lbNumero.Text.Length - 1);
                }
            }
            catch
            {
            }


        }

        /// <summary>
        /// Flips the sign by parsing and reformatting, so "25" becomes "-25". Empty or unparsable
        /// text becomes "0", and a trailing comma is lost in the reformat.
        /// </summary>
        private void BtnNegativo_Pressed(object sender, EventArgs e)
        {
            try
            {
                double d;
                // TryParse uses the current culture and leaves d at 0 when it fails.
                double.TryParse(lbNumero.Text, out d);

                // Zero is left unchanged, so pressing minus on an empty display only shows "0".
                if (d != 0)
                {
                    d *= -1;
                }
                lbNumero.Text = d.ToString();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Adds the comma separator at most once. Decimales only controls this button's visibility,
        /// and the number of digits typed after the comma isn't limited here.
        /// </summary>
        private void BtnDecimal_Pressed(object sender, EventArgs e)
        {


            if (string.IsNullOrEmpty(lbNumero.Text))
            {
                // Empty text becomes "0,", which already contains a comma, so the next check adds
                // nothing more.
                lbNumero.Text = "0,";
            }

            if (!(lbNumero.Text.Contains(",")))
            {
                lbNumero.Text += ",";
            }




        }

        /// <summary>
        /// Appends the pressed button's digit, then normalizes the text when it has no comma.
        /// </summary>
        private void BtnNumero_Pressed(object sender, EventArgs e)
        {
            try
            {
                double dNumeroActual = 0;
                // The value is checked before the digit is added: with MaxNumero 999999999,
                // "99999999" still takes a digit and becomes "999999999", and then further digits
                // are refused.
                double.TryParse(lbNumero.Text, out dNumeroActual);

                // MaxNumero
                if ((string.IsNullOrEmpty(lbNumero.Text)) || (dNumeroActual < _Cf_Calculadora.MaxNumero))
                {
                    // The sender's Text is the digit itself, because every handler subscription is
                    // on a digit button.
                    lbNumero.Text += ((Button)sender).Text;
                }
                double d;
                double.TryParse(lbNumero.Text, out d);

                // Without a comma the text is rewritten from the parsed value, so "0" followed by
                // 5 gives "05" and then "5". Text with a comma is kept as typed, so "3," or "3,0"
                // isn't collapsed to "3".
                if (!(lbNumero.Text.Contains(",")))
                {
                    lbNumero.Text = d.ToString();
                }
            }
            catch
            {
            }


        }

        /// <summary>
        /// Clears the display to empty, which BtnNumero then treats as room for any digit.
        /// </summary>
        private void BtnCancelar_Pressed(object sender, EventArgs e)
        {

            lbNumero.Text = "";


        }

        /// <summary>
        /// Accepts the typed table number and looks it up. As this is async void, errors end in the
        /// catch's alert.
        /// </summary>
        private async void BtnAceptar_Pressed(object sender, EventArgs e)
        {
            try
            {

                // An empty display does nothing. A null Text reaches Int32.Parse and ends in the
                // catch.
                if (lbNumero.Text == "")
                {
                    return;
                }


                // Any text that isn't a whole number throws here, such as "4,5" or a value above
                // Int32.MaxValue.
                int NumeroMesa = Int32.Parse(lbNumero.Text);

                // The display is cleared only after a successful parse, so on a parse error the
                // alert still shows what was typed.
                lbNumero.Text = "";

                await AsignarMesa(NumeroMesa);



            }
            catch
            {
                await Mensaje("Error", "Error mesa " + lbNumero.Text, "aceptar");
            }
        }


        /// <summary>
        /// Returns true when the table is found. It returns false for table 0, for a table that
        /// doesn't load, or when an exception occurs, which is then reported to GestorErrores.
        /// </summary>
        public async Task<bool> AsignarMesa(int _NumeroMesa)
        {
            bool _Result = true;
            try
            {

                // Table 0 is rejected before any database call.
                if (_NumeroMesa == 0)
                {
                    return false;
                }

                BD_Mesa BD_Mesa = new BD_Mesa();
                await BD_Mesa.Cargar(100, _NumeroMesa);
                Obj_Mesa _Mesa = new Obj_Mesa();

                // When Cargada is false the user is alerted and false is returned. Otherwise the
                // result stays true.
                if (!(BD_Mesa.Mesa.Cargada))
                {
                    await Mensaje("Atencion", "La mesa seleccionada no existe en la configuración de mesas", "Aceptar");
                    return false;
                }


            }
            catch (Exception x)
            {
                new GestorErrores(FormError + "Error al Asignar Mesa ", x, "");
                _Result = false;
            }


            return _Result;
        }




        /// <summary>
        /// Loads the terminal configuration and then, in order, the group, extra and combo
        /// catalogues, the operator's permissions and the table's bill. It fills in the bill and
        /// pushes a TpvPage. Each load depends on CodigoLocal from the configuration, which is why
        /// that is loaded first.
        /// </summary>
        private async Task<bool> MostrarTPV(Obj_Mesa _Mesa, int _NumeroMesa)
        {
            bool _Result = true;
            try
            {
                Cfg_Tpv Cfg_Tpv = new Cfg_Tpv();
                // The configuration is looked up by the device code stored in Helpers.Settings. It
                // replaces the instance created on the line before.
                Cfg_Tpv = await Cfg_Tpv.CargarConfiguracionBD(Helpers.Settings.CodigoMobile);


                BD_GrupCa GrupCa = new BD_GrupCa();
                await GrupCa.Cargar(Cfg_Tpv.CodigoLocal, Cfg_Tpv);

                BD_GrupCu GrupCu = new BD_GrupCu();
                await GrupCu.Cargar(Cfg_Tpv.CodigoLocal, Cfg_Tpv);

                BD_ExtraCa ExtraCa = new BD_ExtraCa();
                await ExtraCa.Cargar(Cfg_Tpv.CodigoLocal, Cfg_Tpv);

                BD_ExtraCu ExtraCu = new BD_ExtraCu();
                await ExtraCu.Cargar(Cfg_Tpv.CodigoLocal, Cfg_Tpv);

                BD_ComboCu ComboCu = new BD_ComboCu();
                await ComboCu.Cargar(Cfg_Tpv.CodigoLocal);

                BD_Camarero _BD_Camarero = new BD_Camarero();
                await _BD_Camarero.CargaPermisos(Cfg_Tpv.CodigoLocal, Cfg_Tpv.NumOperador);

                Obj_Camarero Camarero = _BD_Camarero.Camarero;

                BD_Nota_Ca _BD_Nota_Ca = new BD_Nota_Ca();
                // Loads the bill for this table number in the configured location.
                await _BD_Nota_Ca.Cargar(Cfg_Tpv.CodigoLocal, 0, _NumeroMesa, 0);

                Obj_Nota_Ca _Nota_Ca = new Obj_Nota_Ca();
                _Nota_Ca = _BD_Nota_Ca.Nota_Ca;

                _Nota_Ca.Fecha = DateTime.Today;
                _Nota_Ca.SerieFacturas = Cfg_Tpv.SerieFacturas;

                // An open bill keeps its existing number of diners. Only a bill that isn't open
                // takes the table's Personas.
                if (!(_Nota_Ca.Abierta))
                {
                    _Nota_Ca.Personas = _Mesa.Personas;
                }

                _Nota_Ca.NumOperador = Cfg_Tpv.NumOperador;
                _Nota_Ca.NombreOperador = Cfg_Tpv.NombreOperador;
                _Nota_Ca.NumTerminal = 4;
                _Nota_Ca.ConfigImpre = Cfg_Tpv.ConfigImpre;


                // One TpvPage is created once and then reused. Later calls only replace its data
                // properties before it is pushed again.
                if (_TpvPage == null)
                {
                    _TpvPage = new TpvPage(Cfg_Tpv, GrupCa, GrupCu, ExtraCa, ExtraCu, _Nota_Ca, _Mesa, Camarero, ComboCu, null);
                }
                else
                {
                    _TpvPage._Cfg_Tpv = Cfg_Tpv;
                    _TpvPage.GrupCa = GrupCa;
                    _TpvPage.GrupCu = GrupCu;
                    _TpvPage.ExtraCa = ExtraCa;
                    _TpvPage.ExtraCu = ExtraCu;
                    _TpvPage.Nota_Ca = _Nota_Ca;
                    _TpvPage.Mesa = _Mesa;
                    _TpvPage.Camarero = Camarero;
                    _TpvPage.ComboCu = ComboCu;
                }

                // The push has no animation and must finish before PedirComensales, so the diners
                // prompt appears over the TPV page.
                await Navigation.PushAsync(_TpvPage, false);



                // The diners count is asked for only when the table requests it and the bill isn't
                // already open.
                if ((_Mesa.PedirPersonas) && (!(_Nota_Ca.Abierta)))
                {
                    await _TpvPage.PedirComensales();
                }


            }
            catch (Exception x)
            {
                new GestorErrores(FormError + "Error al Mostrar TPV ", x, "");
                _Result = false;
            }

            return _Result;
        }

        /// <summary>
        /// Cached TpvPage, created on the first call to MostrarTPV and reused afterwards.
        /// </summary>
        private TpvPage _TpvPage;
        /// <summary>
        /// Created by the field initializer, so it already exists when the constructor sets its
        /// options.
        /// </summary>
        private Objetos.Obj_Cf_Calculadora _Cf_Calculadora = new Objetos.Obj_Cf_Calculadora();

        /// <summary>
        /// The display label is created in code, not in XAML, and its text is the only value shared
        /// by the keypad handlers, OnAppearing and the accept handler.
        /// </summary>
        Label lbNumero = new Label();


        /// <summary>
        /// Waits until the alert is dismissed and always returns true.
        /// </summary>
        private async Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
        {
            await DisplayAlert(_Titulo, _Mensaje, _Boton);
            return true;
        }
    }
}
