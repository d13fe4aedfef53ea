/*
 * Two static factories build the same tile: a Frame with a light-gray border that holds a centered
 * Label, whose text, colors, bold style and font size all come from bindings on the current
 * binding context. They differ only in the label's height. Each call returns a new view tree typed
 * as object.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CashMobile.Clases;
using Plugin.Settings;

namespace CashMobile
{
	public partial class TpvPage : ContentPage
	{
		// Tile whose height is taken from the bound item.
		internal static object CrearCuadroAltoVariable()
		{
			Frame marco = new Frame
			{
				BorderColor = Color.FromRgb(236, 237, 239),
				CornerRadius = 5,
				HasShadow = false,
				Padding = new Thickness(1)
			};
			// The 1-unit padding leaves a strip of frame around the label, so the frame takes the
			// item's background color to match it.
			marco.SetBinding(VisualElement.BackgroundColorProperty, "ColorFondoFmt");

			Label texto = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(5, 0, 5, 0)
			};
			texto.SetBinding(Label.TextProperty, "Descripcion");
			// Height follows the item's AtoCuadro value, so tiles in one layout can differ in
			// height.
			texto.SetBinding(VisualElement.HeightRequestProperty, "AtoCuadro");
			texto.SetBinding(Label.TextColorProperty, "ColorTextoFmt");
			texto.SetBinding(VisualElement.BackgroundColorProperty, "ColorFondoFmt");
			texto.SetBinding(Label.FontAttributesProperty, "FuenteNegritaFmt");
			texto.SetBinding(Label.FontSizeProperty, "FuenteSizeFmt");

			marco.Content = texto;
			return marco;
		}

		// Tile with a fixed height of 70.
		internal static object CrearCuadroAltoFijo()
		{
			Frame marco = new Frame
			{
				BorderColor = Color.FromRgb(236, 237, 239),
				CornerRadius = 5,
				HasShadow = false,
				Padding = new Thickness(1)
			};
			marco.SetBinding(VisualElement.BackgroundColorProperty, "ColorFondoFmt");

			Label texto = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HeightRequest = 70,
				Margin = new Thickness(5, 0, 5, 0)
			};
			// Same bindings as the variable-height tile except height; keep both lists in step
			// when adding a bound property.
			texto.SetBinding(Label.TextProperty, "Descripcion");
			texto.SetBinding(Label.TextColorProperty, "ColorTextoFmt");
			texto.SetBinding(VisualElement.BackgroundColorProperty, "ColorFondoFmt");
			texto.SetBinding(Label.FontAttributesProperty, "FuenteNegritaFmt");
			texto.SetBinding(Label.FontSizeProperty, "FuenteSizeFmt");

			marco.Content = texto;
			return marco;
		}
	}
}
