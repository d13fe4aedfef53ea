/*
 * Builds in code a numeric keypad page that is shown modally, collects a number as text in a
 * single label, and hands the parsed value back to whichever calling page opened it. The
 * constructor stores a configuration object whose titles, sign permission, decimal count and upper
 * limit shape both the layout and the input rules. Digit, zero, sign, decimal-separator and delete
 * handlers each edit lbNumero.Text directly, so that label is the only input state. On accept,
 * FuncionPadre selects a branch that parses the text, optionally rounds it to the configured
 * decimals, and calls a method on the matching parent-page property.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CashMobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalculadoraPage : ContentPage
    {
        /*PADRE*/
        public PlanoMesasPage PlanoPadre { get; set; }
        /// <summary>
        /// The caller sets the parent property that matches FuncionPadre before showing the page,
        /// because BtnAceptar_Pressed dereferences only that one. If it is null, the call throws
        /// inside the try block and the empty catch swallows it, so nothing is reported.
        /// </summary>
        public TpvPage TpvPadre { get; set; }
        public TotalPage TotalPadre { get; set; }
        public CamarerosPage CamarerosPadre { get; set; }
        public ModificarNotaPage ModificarNotaPadre { get; set; }


        /// <summary>
        /// Holds an Objetos.Obj_FuncionPadre.Fun value cast to int; BtnAceptar_Pressed switches on
        /// it to decide how the typed text is parsed and which parent method receives it.
        /// </summary>
        public int FuncionPadre { get; set; }

        /// <summary>
        /// Replaced by the constructor argument before the layout is built; Titulo1 to Titulo3,
        /// Negativo, Decimales and MaxNumero are read from it.
        /// </summary>
        Objetos.Obj_Cf_Calculadora _Cf_Calculadora = new Objetos.Obj_Cf_Calculadora();

        /// <summary>
        /// Display of the number being typed. Every handler reads and rewrites its Text, and an
        /// empty or null Text means nothing has been entered yet.
        /// </summary>
        Label lbNumero = new Label();

        public CalculadoraPage(Objetos.Obj_Cf_Calculadora _Cf_Cal)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // Must be assigned before CalculatorGridCode runs, since building the layout reads the
            // titles and the Negativo and Decimales flags from this object.
            _Cf_Calculadora = _Cf_Cal;

            // Replaces any XAML content: CalculatorGridCode ends by setting Content to the stack
            // built here.
            CalculatorGridCode();
        }

        protected override void OnAppearing()
        {
        }

        /// <summary>
        /// Creates styles, three title labels and a 5×4 star-sized grid, places the display and
        /// buttons in it, hides optional keys and wires every Pressed event. It runs once from the
        /// constructor, so calling it again would build and wire a second, independent set of
        /// controls around the same lbNumero.
        /// </summary>
        public void CalculatorGridCode()
        {
            BackgroundColor = Config.Cfg_Global.ColorGrisFlojo;

            /*ESTILOS*/
            Style NumeroStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Config.Cfg_Global.ColorGrisFuerte },
                    new Setter { Property = Label.FontSizeProperty, Value = 20 },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                }
            };

            Style NumeroLbStyle = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.TextColorProperty, Value = Config.Cfg_Global.ColorGrisFuerte },
                    new Setter { Property = Label.FontSizeProperty, Value = 40 },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                }
            };

            Style NumeroBtnStyle = new Style(typeof(Button))
            {
                Setters =
                {
                new Setter { Property = Button.BackgroundColorProperty, Value = Config.Cfg_Global.ColorGrisFuerte },
                new Setter { Property = Button.TextColorProperty, Value = Config.Cfg_Global.ColorBlanco },
                new Setter { Property = Button.CornerRadiusProperty, Value = 10 },
                new Setter { Property = Button.FontSizeProperty, Value = 40 },
                new Setter { Property = Button.MarginProperty, Value = 3 },
                new Setter { Property = Button.FontAttributesProperty, Value = FontAttributes.Bold }
                }
            };

            Style NumeroOperadorBtnStyle = new Style(typeof(Button));
            NumeroOperadorBtnStyle.Setters.Add(new Setter { Property = Button.BackgroundColorProperty, Value = Config.Cfg_Global.ColorNaranja });
            NumeroOperadorBtnStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Config.Cfg_Global.ColorBlanco });
            NumeroOperadorBtnStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 10 });
            NumeroOperadorBtnStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 40 });

            Style NumeroIconsBtnStyle = new Style(typeof(ImageButton))
            {
                Setters =
                {
                    new Setter { Property = ImageButton.BackgroundColorProperty, Value = Config.Cfg_Global.ColorGrisFlojo },
                    new Setter { Property = ImageButton.CornerRadiusProperty, Value = 10 },
                    new Setter { Property = ImageButton.AspectProperty, Value = Aspect.Fill },
                    new Setter { Property = ImageButton.MarginProperty, Value = 3 },
                }
            };

            /*CONTENIDO*/
            StackLayout _Calculadora = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                IsVisible = true,
                Padding = 30,
                BackgroundColor = Color.Transparent,
            };

            /*TITULOS*/
            Label lbTitulo1 = new Label() { Style = NumeroStyle };
            lbTitulo1.Text = _Cf_Calculadora.Titulo1;
            _Calculadora.Children.Add(lbTitulo1);

            Label lbTitulo2 = new Label() { Style = NumeroStyle };
            lbTitulo2.Text = _Cf_Calculadora.Titulo2;
            _Calculadora.Children.Add(lbTitulo2);

            Label lbTitulo3 = new Label() { Style = NumeroStyle };
            lbTitulo3.Text = _Cf_Calculadora.Titulo3;
            _Calculadora.Children.Add(lbTitulo3);

            // Grid.Children.Add(view, left, top) takes the column first and then the row. The
            // resulting layout is: row 0 holds cancel in column 0 and the display across columns
            // 1–3; row 1 holds 7, 8, 9 and delete; row 2 holds 4, 5, 6 and minus; row 3 holds 1,
            // 2, 3 and accept, which spans rows 3–4; row 4 holds 0 across columns 0–1 and the
            // decimal key in column 2.
            lbNumero.Style = NumeroLbStyle;
            Grid CalculatorGrid = new Grid
            {
                RowSpacing = 1,
                ColumnSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                },
            };

            /*GRID*/
            _Calculadora.Children.Add(CalculatorGrid);

            /*NUMPAD*/

            /*fILA1*/
            CalculatorGrid.Children.Add(lbNumero, 1, 0);
            // Spanning three columns lets the display fill the top row to the right of the cancel
            // icon in column 0.
            Grid.SetColumnSpan(lbNumero, 3);

            /*fILA2*/
            Button Btn_1 = new Button()
            {
                Text = "1",
                Style = NumeroBtnStyle,
            };
            Button Btn_2 = new Button()
            {
                Text = "2",
                Style = NumeroBtnStyle,
            };
            Button Btn_3 = new Button()
            {
                Text = "3",
                Style = NumeroBtnStyle,
            };

            CalculatorGrid.Children.Add(Btn_1, 0, 3);
            CalculatorGrid.Children.Add(Btn_2, 1, 3);
            CalculatorGrid.Children.Add(Btn_3, 2, 3);

            /*fILA3*/
            Button Btn_4 = new Button()
            {
                Text = "4",
                Style = NumeroBtnStyle,
            };
            Button Btn_5 = new Button()
            {
                Text = "5",
                Style = NumeroBtnStyle,
            };
            Button Btn_6 = new Button()
            {
                Text = "6",
                Style = NumeroBtnStyle,
            };

            CalculatorGrid.Children.Add(Btn_4, 0, 2);
            CalculatorGrid.Children.Add(Btn_5, 1, 2);
            CalculatorGrid.Children.Add(Btn_6, 2, 2);

            /*fILA4*/
            Button Btn_7 = new Button()
            {
                Text = "7",
                Style = NumeroBtnStyle,
            };
            Button Btn_8 = new Button()
            {
                Text = "8",
                Style = NumeroBtnStyle,
            };
            Button Btn_9 = new Button()
            {
                Text = "9",
                Style = NumeroBtnStyle,
            };

            CalculatorGrid.Children.Add(Btn_7, 0, 1);
            CalculatorGrid.Children.Add(Btn_8, 1, 1);
            CalculatorGrid.Children.Add(Btn_9, 2, 1);

            /*fILA5*/
            Button Btn_0 = new Button()
            {
                Text = "0",
                Style = NumeroBtnStyle,
            };
            Button Btn_Negativo = new Button()
            {
                Text = "-",
                Style = NumeroBtnStyle,
            };

            // Zero is twice as wide as a digit key; column 2 of this row is left for the decimal
            // key.
            CalculatorGrid.Children.Add(Btn_0, 0, 4);
            Grid.SetColumnSpan(Btn_0, 2);

            CalculatorGrid.Children.Add(Btn_Negativo, 3, 2);

            /*ICONOS*/
            ImageButton Btn_Borrar = new ImageButton()
            {
                Source = "calculadora_borrar.png",
                Style = NumeroIconsBtnStyle,
            };
            ImageButton Btn_Cancelar = new ImageButton()
            {
                Source = "calculadora_cancelar.png",
                Style = NumeroIconsBtnStyle,
            };
            Button Btn_Decimal = new Button()
            {
                Text = ".",
                Style = NumeroBtnStyle,
            };

            CalculatorGrid.Children.Add(Btn_Borrar, 3, 1);
            CalculatorGrid.Children.Add(Btn_Cancelar, 0, 0);
            CalculatorGrid.Children.Add(Btn_Decimal, 2, 4);

            // The minus and decimal keys are still placed and wired but stay invisible, so they
            // cannot be pressed, when the configuration disallows negatives or asks for zero or
            // fewer decimals.
            if (!_Cf_Calculadora.Negativo)
            {
                Btn_Negativo.IsVisible = false;
            }
            if (_Cf_Calculadora.Decimales <= 0)
            {
                Btn_Decimal.IsVisible = false;
            }

            ImageButton Btn_Aceptar = new ImageButton()
            {
                Source = "calculadora_aceptar.png",
                Style = NumeroIconsBtnStyle,
            };
            CalculatorGrid.Children.Add(Btn_Aceptar, 3, 3);
            // Spanning rows 3 and 4 makes accept a tall key in the rightmost column.
            Grid.SetRowSpan(Btn_Aceptar, 2);

            /*ASIGNAR CLICK*/
            Btn_1.Pressed += BtnNumero_Pressed;
            Btn_2.Pressed += BtnNumero_Pressed;
            Btn_3.Pressed += BtnNumero_Pressed;
            Btn_4.Pressed += BtnNumero_Pressed;
            Btn_5.Pressed += BtnNumero_Pressed;
            Btn_6.Pressed += BtnNumero_Pressed;
            Btn_7.Pressed += BtnNumero_Pressed;
            Btn_8.Pressed += BtnNumero_Pressed;
            Btn_9.Pressed += BtnNumero_Pressed;
            /*FILA5*/
            Btn_0.Pressed += BtnNumero_0_Pressed;

            Btn_Borrar.Pressed += BtnBorrar_Pressed;
            Btn_Cancelar.Pressed += BtnCancelar_Pressed;
            Btn_Decimal.Pressed += BtnDecimal_Pressed;
            Btn_Negativo.Pressed += BtnNegativo_Pressed;
            Btn_Aceptar.Pressed += BtnAceptar_Pressed;

            /*ASIGNAR A LA PAGINA*/
            Content = _Calculadora;
        }






        /*FUNCIONES*/
        private void BtnBorrar_Pressed(object sender, EventArgs e)
        {
            try
            {
                // Removes one character from the end; an empty display is left unchanged instead
                // of calling Remove with index -1.
                if (!string.IsNullOrEmpty(lbNumero.Text))
                {
                    lbNumero.Text = lbNumero.Text.Remove(lbNumero.Text.Length - 1);
                }
            }
            catch
            {
            }
        }

        private void BtnNegativo_Pressed(object sender, EventArgs e)
        {
            try
            {
                // On an empty display, only the sign is shown, so digits typed next form a
                // negative number.
                if (string.IsNullOrEmpty(lbNumero.Text))
                {
                    lbNumero.Text = "-";
                }
                else
                {
                    // Otherwise the text is parsed and its sign flipped; zero stays zero. If
                    // parsing fails, as with a lone "-", the value is 0 and the display becomes
                    // "0".
                    double lbNum = 0;
                    double.TryParse(lbNumero.Text, out lbNum);

                    if (lbNum != 0)
                    {
                        lbNum = lbNum * -1;
                    }

                    lbNumero.Text = lbNum.ToString();
                }
            }
            catch
            {
            }
        }
        private void BtnDecimal_Pressed(object sender, EventArgs e)
        {
            // The display stores the comma as the separator. An empty display becomes "0,", and
            // the Contains check then prevents a second comma from being added, whether on this
            // press or any later one.
            if (string.IsNullOrEmpty(lbNumero.Text))
            {
                lbNumero.Text = "0,";
            }
            if (!lbNumero.Text.Contains(","))
            {
                lbNumero.Text = lbNumero.Text + ',';
            }
        }

        private void BtnNumero_Pressed(object sender, EventArgs e)
        {
            try
            {
                double lbNum_Actual = 0;
                // Parses the text that would result if the pressed key's digit were appended, so
                // the limit is checked before the display changes.
                double.TryParse(lbNumero.Text + ((Button)sender).Text, out lbNum_Actual);

                // The first digit is always accepted. After that, a digit is appended only while
                // the candidate stays below MaxNumero; for example, with MaxNumero 1000, "99"
                // followed by 9 gives 999 and is accepted, while "999" followed by 1 gives 9991
                // and is rejected. An unparsable candidate counts as 0 and passes the check.
                if (string.IsNullOrEmpty(lbNumero.Text) || lbNum_Actual < _Cf_Calculadora.MaxNumero)
                {
                    lbNumero.Text = lbNumero.Text + ((Button)sender).Text;
                }

                // The display is rewritten from its parsed value, which normalises the text. For
                // example, "05" becomes "5".
                double lbNum = 0;
                double.TryParse(lbNumero.Text, out lbNum);
                lbNumero.Text = lbNum.ToString();
            }
            catch
            {
            }
        }
        private void BtnNumero_0_Pressed(object sender, EventArgs e)
        {
            try
            {
                double lbNum_Actual = 0;
                // Applies the same MaxNumero rule as the other digits, but the text is not
                // re-parsed and rewritten afterwards, so the zero stays exactly as typed,
                // including after a decimal separator.
                double.TryParse(lbNumero.Text + "0", out lbNum_Actual);

                if (string.IsNullOrEmpty(lbNumero.Text) || lbNum_Actual < _Cf_Calculadora.MaxNumero)
                {
                    lbNumero.Text = lbNumero.Text + "0";
                }
            }
            catch
            {
            }
        }

        private async void BtnAceptar_Pressed(object sender, EventArgs e)
        {
            try
            {


                // Every function except waiter change closes this modal page before the value is
                // dispatched. For waiter change, the page closes only once a non-zero password has
                // been typed, so the keypad stays open after an empty or zero entry.
                if (FuncionPadre != (int)Objetos.Obj_FuncionPadre.Fun.Plano_CambioCamarero)
                {
                    await Navigation.PopModalAsync(true);
                }




                switch (FuncionPadre)
                {
                    // Quantity and price, here and in ModificarNota_Precio, skip a zero or
                    // unparsable entry. They round through ToString("N"+Decimales) and
                    // Double.Parse; for example, with Decimales 2, 3.456 is formatted with two
                    // decimals as 3.46 and parsed back as 3.46.
                    case (int)Objetos.Obj_FuncionPadre.Fun.TPV_Cantidad: /*Cantidad*/
                        double Cantidad = 0;
                        double.TryParse(lbNumero.Text, out Cantidad);

                        if (Cantidad != 0)
                        {
                            Cantidad = Double.Parse(Cantidad.ToString("N" + _Cf_Calculadora.Decimales.ToString()));
                            await TpvPadre.AsignarCantidad(Cantidad);
                        }
                        break;

                    case (int)Objetos.Obj_FuncionPadre.Fun.TPV_Precio: /*Precio*/
                        double Precio = 0;
                        double.TryParse(lbNumero.Text, out Precio);

                        if (Precio != 0)
                        {
                            Precio = Double.Parse(Precio.ToString("N" + _Cf_Calculadora.Decimales.ToString()));
                            TpvPadre.AsignarPrecio(Precio);
                        }
                        break;

                    case (int)Objetos.Obj_FuncionPadre.Fun.TPV_Descripcion: /*Corrección*/


                        break;

                    // Unlike quantity and price, the payment amount has no zero check, so an empty
                    // or unparsable entry is passed on as 0 after rounding.
                    case (int)Objetos.Obj_FuncionPadre.Fun.Total_ForCobro: /*Formas de cobro*/
                        double FormaCobro = 0;
                        double.TryParse(lbNumero.Text, out FormaCobro);

                        FormaCobro = Double.Parse(FormaCobro.ToString("N" + _Cf_Calculadora.Decimales.ToString()));
                        TotalPadre.AsignarFormaCobro(FormaCobro);
                        break;

                    case (int)Objetos.Obj_FuncionPadre.Fun.Total_Comensales: /*Comensales*/
                        // The initial 1 does not survive a failed parse, because int.TryParse sets
                        // the output to 0 on failure; such input is then skipped by the zero
                        // check. The value is delivered through TpvPadre.
                        int Comensales = 1;
                        int.TryParse(lbNumero.Text, out Comensales);


                        if (Comensales != 0)
                        {
                            await TpvPadre.AsignarComensales(Comensales);
                        }
                        break;

                    // Table numbers are parsed as integers, so an entry containing a comma fails
                    // to parse, becomes 0 and is ignored.
                    case (int)Objetos.Obj_FuncionPadre.Fun.TPV_CambiarAMesa: /*Cambiar a mesa*/
                        int _Mesa = 0;
                        int.TryParse(lbNumero.Text, out _Mesa);

                        if (_Mesa != 0)
                        {
                            await TpvPadre.AsignarCambiarAMesa(_Mesa);
                        }
                        break;

                    case (int)Objetos.Obj_FuncionPadre.Fun.Plano_ConfigBP:/*Abrir config*/
                        // The expected code is built from today's date formatted as dd/MM/yy,
                        // taking the year, month and day digit characters in reverse order and
                        // parsing them as one integer. The typed value must equal it for the
                        // parent's configuration action to run.
                        string FechaHora = DateTime.Now.ToString("dd/MM/yy");
                        int Clave_PIN = -1;
                        int.TryParse(FechaHora[7].ToString() + // Años
                                     FechaHora[6].ToString()+ // Años

                                     FechaHora[4].ToString()+ // Meses
                                     FechaHora[3].ToString()+ // Meses

                                     FechaHora[1].ToString()+ // Días
                                     FechaHora[0].ToString(), out Clave_PIN);// Días

                        int Clave_Introducida = 0;
                        int.TryParse(lbNumero.Text, out Clave_Introducida);

                        if (Clave_Introducida == Clave_PIN)
                        {
                            PlanoPadre.AsignarConfigBP();
                        }
                        break;

                    // The page was not closed earlier for this function. It closes here, before
                    // the password is handed to the waiters page, and only when the entry parses
                    // to a non-zero integer.
                    case (int)Objetos.Obj_FuncionPadre.Fun.Plano_CambioCamarero:/*PW Camarero*/
                        int _PWCamarero = 0;
                        int.TryParse(lbNumero.Text, out _PWCamarero);

                        if (_PWCamarero != 0)
                        {
                            await Navigation.PopModalAsync(true);
                            await CamarerosPadre.AsignarCambioCamarero(_PWCamarero);
                        }
                        break;

                    case (int)Objetos.Obj_FuncionPadre.Fun.ModificarNota_Precio: /*Modificar Nota Precio*/
                        double NuevoPrecio = 0;
                        double.TryParse(lbNumero.Text, out NuevoPrecio);

                        if (NuevoPrecio != 0)
                        {
                            NuevoPrecio = Double.Parse(NuevoPrecio.ToString("N" + _Cf_Calculadora.Decimales.ToString()));
                            ModificarNotaPadre.AsignarPrecio(NuevoPrecio);
                        }
                        break;

                    // Delete and recover pass the value on even when it is 0, after the same
                    // N-format rounding used for prices; the recover identifier is therefore
                    // passed as a rounded double.
                    case (int)Objetos.Obj_FuncionPadre.Fun.ModificarNota_Eliminar: /*Modificar Nota Eliminar*/
                        double Eliminar = 0;
                        double.TryParse(lbNumero.Text, out Eliminar);

                        Eliminar = Double.Parse(Eliminar.ToString("N" + _Cf_Calculadora.Decimales.ToString()));
                        ModificarNotaPadre.AsignarEliminar(Eliminar);
                        break;

                    case (int)Objetos.Obj_FuncionPadre.Fun.ModificarNota_Recuperar:/*Recuperar Ticket*/
                        double IDRecuperar = 0;
                        double.TryParse(lbNumero.Text, out IDRecuperar);

                        IDRecuperar = Double.Parse(IDRecuperar.ToString("N" + _Cf_Calculadora.Decimales.ToString()));
                        ModificarNotaPadre.AsignarRecuperar(IDRecuperar);
                        break;
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Works in two steps: a first press on a non-empty display clears it, and a press on an
        /// empty display closes the modal page without notifying any parent.
        /// </summary>
        private async void BtnCancelar_Pressed(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(lbNumero.Text))
                {
                    await Navigation.PopModalAsync(true);
                }
                else
                {
                    lbNumero.Text = "";
                }
            }
            catch
            {
            }

        }
    }
}
