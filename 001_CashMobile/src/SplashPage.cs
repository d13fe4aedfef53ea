/*
 * Shows a full-screen splash with a centred logo, a top label carrying the version and terminal
 * code, and a bottom status label with a spinning indicator, all placed proportionally in an
 * AbsoluteLayout. On first appearance it plays three logo scale animations one after another, then
 * replaces the application's main page with a NavigationPage rooted at PlanoMesasPage. The
 * PrimeraVez flag limits the animation and navigation to a single run, and any exception goes to
 * GestorErrores.
 */
using System;
using Xamarin.Forms;
using CashMobile.Helpers;

namespace CashMobile
{
    public class SplashPage : ContentPage
    {
        // Atributos
        Image splashImage;
        Config.Cfg_Global _Cfg_Global = new Config.Cfg_Global();
        /// <summary>
        /// Set to false before the first await, so any later OnAppearing, including one fired while
        /// the animation is still running, returns at once.
        /// </summary>
        Boolean PrimeraVez = true;

        public SplashPage()
        {

            NavigationPage.SetHasNavigationBar(this, false);

            var sub_layout_splash = new AbsoluteLayout();

            splashImage = new Image
            {
                Source = "logo_splash.png",
                WidthRequest = 100,
                HeightRequest = 100
            };

            // With PositionProportional, 0.5 and 0.5 are fractions of the free space, so the image
            // sits centred, and AutoSize keeps its requested 100 by 100 size.
            AbsoluteLayout.SetLayoutFlags(splashImage, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(
                splashImage, new Rectangle(
                    0.5,
                    0.5,
                    AbsoluteLayout.AutoSize,
                    AbsoluteLayout.AutoSize)
               );

            var signLabel = new Label
            {
                Text = "Cash Mobile - Vr. " + _Cfg_Global.Version + "\nTerminal " + CashMobile.Helpers.Settings.CodigoMobile,
                VerticalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center
            };
            AbsoluteLayout.SetLayoutFlags(signLabel, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(
                signLabel, new Rectangle(
                    0.5,
                    0.05,
                    AbsoluteLayout.AutoSize,
                    AbsoluteLayout.AutoSize)
               );

            var signLabel2 = new Label
            {
                Text = "INICIANDO...",
                VerticalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
            };
            AbsoluteLayout.SetLayoutFlags(signLabel2, AbsoluteLayoutFlags.PositionProportional);
            // A Y value of 0.95 puts this label near the bottom edge, with the indicator at 0.9
            // just above it and the version label at 0.05 near the top.
            AbsoluteLayout.SetLayoutBounds(
                signLabel2, new Rectangle(
                    0.5,
                    0.95,
                    AbsoluteLayout.AutoSize,
                    AbsoluteLayout.AutoSize)
               );

            var signActive = new ActivityIndicator
            {
                IsVisible = true,
                IsRunning = true,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Color = Color.White,
            };
            AbsoluteLayout.SetLayoutFlags(signActive, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(
                signActive, new Rectangle(
                    0.5,
                    0.9,
                    AbsoluteLayout.AutoSize,
                    AbsoluteLayout.AutoSize)
               );

            sub_layout_splash.Children.Add(splashImage);
            sub_layout_splash.Children.Add(signLabel);
            sub_layout_splash.Children.Add(signLabel2);
            sub_layout_splash.Children.Add(signActive);

            this.BackgroundColor = Color.FromRgb(237, 119, 60);

            Content = sub_layout_splash;

        }
        /// <summary>
        /// The try block also catches exceptions thrown after each await, because they resume
        /// inside this method.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (!PrimeraVez)
                    return;

                PrimeraVez = false;

                // Scale factors are relative to the image's own size, so the logo jumps to 25
                // times over 100 ms, shrinks to 0.9 over 1500 ms, then grows to 5 over 1200 ms.
                // That is about 2.8 seconds before navigation.
                await splashImage.ScaleTo(25, 100);
                await splashImage.ScaleTo(0.9, 1500, Easing.Linear);
                await splashImage.ScaleTo(5, 1200, Easing.Linear);
                var _PlanoMesasPage = new PlanoMesasPage();
                // Replacing MainPage, rather than pushing a page, drops the splash, so back
                // navigation cannot return to it.
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(_PlanoMesasPage);
            }
            catch (Exception ex)
            {
                new GestorErrores("(Splash) Error Splash ", ex, "");
            }
        }
    }
}
