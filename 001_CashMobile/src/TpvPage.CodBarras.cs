/*
 * Turns a panel into an on-screen numeric keypad for typing a barcode, then looks that barcode up
 * and shows the matching article. CalculatorGridCode builds the keypad inside slCodBarras and
 * wires its buttons, so it must run before any of the handlers can fire. The digit, delete, cancel
 * and accept handlers all share lbNumero.Text as the input buffer, and msgCodBarrasError is
 * written into that same label to report a failed lookup. Cancel and accept share the Block flag,
 * so only one of them runs at a time. Accept passes the buffer and the table's tariff to
 * BuscaCodBarras, which scans the barcode list and calls Mostrar_Articulo on a match.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CashMobile.BD;
using CashMobile.Clases;
using CashMobile.Config;
using CashMobile.Objetos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CashMobile
{
    public partial class TpvPage : ContentPage
    {
        /// <summary>
        /// Builds a 5-row by 4-column grid. Row 0 holds cancel in column 0 and the label across
        /// columns 1-3. Rows 1-3 hold digits 7-9, 4-6 and 1-3 in columns 0-2. Row 4 holds zero, and
        /// column 3 holds delete and accept. Each call adds one more grid to slCodBarras.
        /// </summary>
        public void CalculatorGridCode()
        {
            // Any failure while building is passed to GestorErrores, prefixed with FormError, and
            // is not rethrown. Controls added before the failure stay on screen.
            try
            {
                //Añadimos los estilos de los objetos
                Cfg_Global CGlo = new Cfg_Global();
                this.slCodBarras.Orientation = StackOrientation.Vertical;
                this.slCodBarras.Padding = 2;
                this.slCodBarras.BackgroundColor = Cfg_Global.ColorGrisFlojo;

                var ImageBtnStyleBuscar = new Style(typeof(ImageButton))
                {
                    Setters = {
                        new Setter {Property = VisualElement.BackgroundColorProperty, Value = Cfg_Global.ColorGrisFlojo},
                        new Setter {Property = ImageButton.CornerRadiusProperty, Value = 10},
                        new Setter {Property = ImageButton.AspectProperty, Value = Aspect.Fill},
                        new Setter {Property = ImageButton.MarginProperty, Value = 3 }
                    }
                };
                //Separador entre objetos
                Grid grid = new Grid
                {
                    RowSpacing = 1,
                    ColumnSpacing = 1,
                };

                // Five equal star rows, so each row gets one fifth of the available height.
                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });

                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
                grid.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });

                // Four equal star columns, so each column gets one quarter of the width.
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });

                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });

                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });

                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });

                //Añadimos el grip al segundo objeto StackLayout
                this.slCodBarras.Children.Add(grid);

                //Label Buscar
                Style LabelStyleNumero = new Style(typeof(Label))
                {
                    Setters = {
                        new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End},
                        new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center},
                        new Setter {Property = Label.TextColorProperty, Value = Cfg_Global.ColorGrisFuerte},
                        new Setter {Property = Label.FontSizeProperty, Value = 16 },
                        new Setter {Property = Label.FontAttributesProperty, Value = FontAttributes.Bold }
                    }
                };
                // lbNumero already exists on the page and is only styled and placed here. Spanning
                // three columns from column 1 lets it fill the top row to the right of cancel.
                lbNumero.Style = LabelStyleNumero;
                grid.Children.Add(lbNumero, 1, 0);
                Grid.SetColumnSpan(lbNumero, 3);

                Style BTNPlato = new Style(typeof(Button))
                {
                    Setters = {
                        new Setter {Property = VisualElement.BackgroundColorProperty, Value = Cfg_Global.ColorNaranja},
                        new Setter {Property = Button.TextColorProperty, Value = Cfg_Global.ColorBlanco},
                        new Setter {Property = Button.CornerRadiusProperty, Value = 10},
                        new Setter {Property = Button.FontSizeProperty, Value = 16 },
                        new Setter {Property = Button.MarginProperty, Value = 3},
                        new Setter {Property = Button.FontAttributesProperty, Value = FontAttributes.Bold }
                    }
                };

                //botjones del 1 al 10
                Button btn1 = new Button { Text = "1", Style = BTNPlato };
                Button btn2 = new Button { Text = "2", Style = BTNPlato };
                Button btn3 = new Button { Text = "3", Style = BTNPlato };
                Button btn4 = new Button { Text = "4", Style = BTNPlato };
                Button btn5 = new Button { Text = "5", Style = BTNPlato };
                Button btn6 = new Button { Text = "6", Style = BTNPlato };
                Button btn7 = new Button { Text = "7", Style = BTNPlato };
                Button btn8 = new Button { Text = "8", Style = BTNPlato };
                Button btn9 = new Button { Text = "9", Style = BTNPlato };
                Button btn0 = new Button { Text = "0", Style = BTNPlato };

                // Children.Add takes the column first and the row second. So 1 sits at column 0,
                // row 3, and 7 sits at column 0, row 1, as on a calculator.
                grid.Children.Add(btn1, 0, 3);
                grid.Children.Add(btn2, 1, 3);
                grid.Children.Add(btn3, 2, 3);
                grid.Children.Add(btn4, 0, 2);
                grid.Children.Add(btn5, 1, 2);
                grid.Children.Add(btn6, 2, 2);
                grid.Children.Add(btn7, 0, 1);
                grid.Children.Add(btn8, 1, 1);
                grid.Children.Add(btn9, 2, 1);
                grid.Children.Add(btn0, 0, 4);
                // Zero spans columns 0-1 of the last row, which leaves column 2 of that row empty.
                Grid.SetColumnSpan(btn0, 2);

                ImageButton btnCMDBorrar = new ImageButton
                {
                    Source = "calculadora_borrar.png",
                    Style = ImageBtnStyleBuscar,
                };
                // Delete sits in column 3, row 1, beside 9.
                grid.Children.Add(btnCMDBorrar, 3, 1);

                ImageButton btnCMDAnn = new ImageButton
                {
                    Source = "calculadora_cancelar.png",
                    Style = ImageBtnStyleBuscar,
                };
                grid.Children.Add(btnCMDAnn, 0, 0);

                ImageButton btnCMDSend = new ImageButton
                {
                    Source = "calculadora_aceptar.png",
                    Style = ImageBtnStyleBuscar,
                };
                grid.Children.Add(btnCMDSend, 3, 3);
                // Accept spans rows 3 and 4 in column 3, next to 1-3 and zero.
                Grid.SetRowSpan(btnCMDSend, 2);

                //Eventos
                btn1.Pressed += BtnNumero_Pressed;
                btn2.Pressed += BtnNumero_Pressed;
                btn3.Pressed += BtnNumero_Pressed;
                btn4.Pressed += BtnNumero_Pressed;
                btn5.Pressed += BtnNumero_Pressed;
                btn6.Pressed += BtnNumero_Pressed;
                btn7.Pressed += BtnNumero_Pressed;
                btn8.Pressed += BtnNumero_Pressed;
                btn9.Pressed += BtnNumero_Pressed;
                btn0.Pressed += BtnNumero_Pressed;
                btnCMDBorrar.Pressed += BtnBorrar_Pressed;
                btnCMDAnn.Pressed += BtnCancelar_Pressed;
                btnCMDSend.Pressed += BtnAceptar_Pressed;
            }
            catch (Exception ex)
            {
                GestorErrores Ge = new GestorErrores(this.FormError + "Error Calculadora GridCode", ex, "");
            }
        }

        //Lleva el codigo de la plataforma para borrar la letra del textbox
        private void BtnBorrar_Pressed(object sender, EventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(this.lbNumero.Text))
                {
                    // Remove(Length - 1) drops the last character, so "123" becomes "12". The
                    // empty check keeps Remove from being called with -1.
                    this.lbNumero.Text = this.lbNumero.Text.Remove(this.lbNumero.Text.Length - 1);
                }
            }
            catch
            {

            }
        }

        //Muestra el numero en el label
        private void BtnNumero_Pressed(object sender, EventArgs e)
        {
            try
            {
                //Si el texto es mensaje codbarras no encontrado anulamos el msg y dejamos escribir de nuevo
                if (this.lbNumero.Text == this.msgCodBarrasError)
                {
                    // After a failed lookup the label shows the error text. The first digit
                    // pressed afterwards wipes that text so typing starts fresh.
                    lbNumero.Text = "";
                }
                // The cast holds because only Buttons from CalculatorGridCode are wired to this
                // handler.
                var PlatoSender = (Button)sender;
                string TextoSender = PlatoSender.Text;

                // The buffer is capped at 50 characters, so a press at 50 characters is ignored.
                if (lbNumero.Text.Length < 50)
                {
                    lbNumero.Text = lbNumero.Text + TextoSender;
                }
            }
            catch
            {
            }
        }

        //Lleva el codigo de la plataforma para borrar o cancelar el texto del textbox
        private void BtnCancelar_Pressed(object sender, EventArgs e)
        {
            // Block is shared with BtnAceptar_Pressed. If a lookup is still awaiting, this press
            // is ignored.
            if (this.Block)
            {
                return;
            }
            Block = true;
            try
            {
                // Cancel works in two stages. A press with text only clears it, and a press on an
                // empty buffer hides the keypad and shows slGrupCu instead.
                if (String.IsNullOrEmpty(this.lbNumero.Text))
                {
                    this.lbNumero.Text = "";
                    this.slCodBarras.IsVisible = false;
                    this.slGrupCu.IsVisible = true;
                }
                else
                {
                    this.lbNumero.Text = "";
                }
            }
            catch
            {

            }
            // Block is cleared after the try/catch, so a caught exception does not leave it set.
            Block = false;
        }

        /// <summary>
        /// This is an async void handler. Block is set before the await and cleared only after the
        /// lookup finishes, so presses made meanwhile are dropped.
        /// </summary>
        private async void BtnAceptar_Pressed(object sender, EventArgs e)
        {
            if (this.Block)
            {
                return;
            }
            Block = true;
            try
            {
                if (!String.IsNullOrEmpty(this.lbNumero.Text))
                {
                    // The lookup uses the current table's tariff. On success the buffer is cleared
                    // for the next code. On failure the buffer is replaced by msgCodBarrasError,
                    // which the next digit press clears.
                    if (await BuscaCodBarras(this.lbNumero.Text, this.Mesa.Tarifa))
                    {
                        lbNumero.Text = "";
                    }
                    else
                    {
                        lbNumero.Text = this.msgCodBarrasError;
                    }
                }
            }
            catch
            {

            }
            Block = false;
        }

        //metodo que busca el articulo por el codigo de barras
        //y dice si el codigo es o no correcto
        private async Task<bool> BuscaCodBarras(string _CodBarras, int _Tarifa)
        {

            try
            {
                // A linear scan over every entry. The input is trimmed, so " 123 " compares as
                // "123". An entry with a matching code but a different tariff is skipped, and the
                // scan goes on to later entries.
                foreach (Obj_CodBarras CB in CodBarras.Lis_CodBarras)
                {
                    if (_CodBarras.Trim() == CB.CodigoBarras)
                    {
                        if (_Tarifa == CB.GrupCu.Tarifa)
                        {
                            // Returns at the first entry matching both code and tariff, passing on
                            // Mostrar_Articulo's result. Later duplicates are never examined.
                            return await Mostrar_Articulo(CB.GrupCu);
                        }

                    }
                }
            }
            catch
            {
            }
            // Reached when nothing matched or an exception was swallowed, and the caller then
            // shows the error text.
            return false;
        }

        /// <summary>
        /// Awaits the alert until the user dismisses it, then always returns true.
        /// </summary>
        private async Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
        {
            await DisplayAlert(_Titulo, _Mensaje, _Boton);
            return true;
        }

    }
}
