/*
 * Builds an about screen entirely in code: an orange page with no navigation bar, whose absolute
 * layout places a version label, an exit button, a block of client, device and date details, and
 * the logo, each centred horizontally at a proportional height. The texts are composed once in the
 * constructor from Settings, the Cfg_Global instance and device info. The exit button closes the
 * page by popping the modal stack, so the page is meant to be pushed modally. Each time the page
 * appears, the logo plays a short scale animation.
 */
using System;
using Xamarin.Forms;
using CashMobile.Helpers;
using CashMobile.Config;
using Plugin.DeviceInfo;

namespace CashMobile
{
    public class AcercaDe : ContentPage
    {
        #region "Controles"
        Image splashImage;

        #endregion

        #region "Variables"
        /// <summary>
        /// This instance supplies Version and Fecha, while the button colours are read from static
        /// members of the same type.
        /// </summary>
        Cfg_Global _Cfg_Global = new Cfg_Global();
        #endregion

        public AcercaDe()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            var content = new AbsoluteLayout();

            splashImage = new Image { Source = "logo_splash.png", WidthRequest = 90, HeightRequest = 90 };

            AbsoluteLayout.SetLayoutFlags(splashImage, AbsoluteLayoutFlags.PositionProportional);
            // With PositionProportional, x .5 centres the logo and y .9 puts it near the bottom,
            // while AutoSize keeps its 90x90 size request.
            AbsoluteLayout.SetLayoutBounds(splashImage, new Rectangle(.5, .9, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            Label VersionLabel = new Label
            {
                Text = "Cash Mobile - Vr. "+ _Cfg_Global.Version,
                VerticalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White
            };

            AbsoluteLayout.SetLayoutFlags(VersionLabel, AbsoluteLayoutFlags.PositionProportional);
            // Same scheme as the logo: y .05 puts the version near the top, the button sits at .15
            // and the details at .4.
            AbsoluteLayout.SetLayoutBounds(VersionLabel, new Rectangle(.5, .05, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));


            Button BtnSalir = new Button
            {
                Text = "Salir",
                VerticalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                TextColor = Cfg_Global.ColorGrisFlojo,
                BackgroundColor = Cfg_Global.ColorGrisFuerte,
                Padding = 20,
                CornerRadius = 7,
            };
            AbsoluteLayout.SetLayoutFlags(BtnSalir, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(BtnSalir, new Rectangle(.5, .15, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            BtnSalir.Pressed += BtnSalir_Pressed;

            // This text is built only once, so the system time stays as it was when the page was
            // created, shown for example as 05/03/24 14:30.
            Label DatosAplicacion = new Label
            {
                Text = "Codigo Cliente: " + Settings.CodigoCliente.ToString()
                 + Environment.NewLine + "Codigo Mobile: " + Settings.CodigoMobile.ToString()
                 + Environment.NewLine + "Nombre Mobile: " + Settings.NombreMobile.ToString()
                 + Environment.NewLine + "Fecha Sistema: " + DateTime.Now.ToString("dd/MM/yy HH:mm")
                 + Environment.NewLine + "Fecha Trabajo: " + _Cfg_Global.Fecha.ToString("dd/MM/yy")
                 + Environment.NewLine + "ID: " + CrossDeviceInfo.Current.Id
                 + Environment.NewLine + "Modelo: " + CrossDeviceInfo.Current.DeviceName
                 + Environment.NewLine + "Terminal: " + Settings.Terminal,
                VerticalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White
            };

            AbsoluteLayout.SetLayoutFlags(DatosAplicacion, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(DatosAplicacion, new Rectangle(.5, .4, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            content.Children.Add(VersionLabel);
            content.Children.Add(BtnSalir);
            content.Children.Add(DatosAplicacion);
            // Children added later are drawn on top, so the logo covers any control it overlaps.
            content.Children.Add(splashImage);

            BackgroundColor = Color.FromRgb(237, 119, 60);
            Content = content;
        }
        #region "Eventos"
        async void BtnSalir_Pressed(System.Object sender, System.EventArgs e)
        {
            // Removes the top modal page with animation, which only works if this page was pushed
            // with a modal push.
            await Navigation.PopModalAsync(true);
        }
        #endregion

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Each step is awaited, so the logo shrinks to nothing, returns to full size and then
            // grows to triple size over about 300 ms, ending at three times scale.
            await splashImage.ScaleTo(0, 100);
            await splashImage.ScaleTo(1, 100, Easing.Linear);
            await splashImage.ScaleTo(3, 100, Easing.Linear);
        }
    }
}
