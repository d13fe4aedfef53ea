/*
 * Builds the row layouts for Xamarin.Forms lists. Each class is a ViewCell whose constructor
 * creates labels, binds each label's Text to a property name on the row item, and stacks the
 * labels horizontally as the cell's View. Font sizes and colours are read from Cfg_Global when a
 * cell is constructed, so every row made from one class shares that styling. The bindings are
 * plain strings, so they resolve only when an item becomes the cell's BindingContext. A name the
 * item lacks leaves that label blank instead of failing at compile time.
 */
using Xamarin.Forms;
using CashMobile.Config;

namespace CashMobile.Celdas
{
    /// <summary>
    /// Note row whose labels all use Nota_ColorArtiOld. CeldasZoom differs: it uses Nota_ColorArti
    /// and leaves the description and amount in the default colour.
    /// </summary>
    public class CeldasNotaTpvOld : ViewCell
    {
        public CeldasNotaTpvOld ()
        {
            // The fixed width of 40 with end-aligned text keeps quantities right-aligned in one
            // column across rows. Without it, each row's description would start at a different x
            // depending on how long the quantity text is.
            Label cantidad = new Label{ FontSize = Cfg_Global.Nota_FuenteSize,  HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.Start, TextColor = Cfg_Global.Nota_ColorArtiOld, VerticalTextAlignment = TextAlignment.Center, WidthRequest = 40};
            cantidad.SetBinding(Label.TextProperty, "ZoomCantidadFmt");

            // FillAndExpand lets the description take all the width the other labels leave over,
            // which pushes the amount and type to the right edge of the row.
            Label descripcion = new Label	{FontSize = Cfg_Global.Nota_FuenteSize,HorizontalTextAlignment=TextAlignment.Start, HorizontalOptions= LayoutOptions.FillAndExpand, TextColor = Cfg_Global.Nota_ColorArtiOld, VerticalTextAlignment = TextAlignment.Center};
            descripcion.SetBinding(Label.TextProperty, "ZoomDescripcionFmt");

            Label importe = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.End,  TextColor = Cfg_Global.Nota_ColorArtiOld,  VerticalTextAlignment = TextAlignment.Center};
            importe.SetBinding(Label.TextProperty, "ZoomImporteFmt");
             
            Label prioridad = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.Start,TextColor = Cfg_Global.Nota_ColorArtiOld,  VerticalTextAlignment = TextAlignment.Center};
            prioridad.SetBinding(Label.TextProperty, "PrioridadFmt");

            Label hora = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.Start,TextColor = Cfg_Global.Nota_ColorArtiOld,  VerticalTextAlignment = TextAlignment.Center};
            hora.SetBinding(Label.TextProperty, "ZoomHoraFmt");

            // Width 25 fixes the last column, so the amount label ends at the same x in every row
            // and the amounts line up.
            Label tipo = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.Start,TextColor = Cfg_Global.Nota_ColorArtiOld,  VerticalTextAlignment = TextAlignment.Center, WidthRequest = 25};
            tipo.SetBinding(Label.TextProperty, "TipoFmt");

            Label zoom = new Label{ FontSize = Cfg_Global.Nota_FuenteSize,  HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, TextColor = Cfg_Global.Nota_ColorArtiOld, VerticalTextAlignment = TextAlignment.Center};
            zoom.SetBinding(Label.TextProperty, "ZoomFmt");

            // Left to right, the row shows quantity, description, amount and type, in the order of
            // this Children list.
            View = new StackLayout
            {
                Children = { cantidad, descripcion, importe, tipo},
                Orientation = StackOrientation.Horizontal
            };
        } 
    }
     
    /// <summary>
    /// Totals row with a bold description on the left and the text bound to EntregadoFmt on the
    /// right.
    /// </summary>
    public class CeldasTotalFCobro : ViewCell
    {
        public CeldasTotalFCobro()
        {
            // Margin 2 pads only this label; the amount label has no margin.
            Label descripcion = new Label { FontSize = Cfg_Global.Total_FCobro_FuenteSize, FontAttributes =  FontAttributes.Bold, TextColor = Cfg_Global.ColorGrisFuerte, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center, Margin = 2 };
            descripcion.SetBinding(Label.TextProperty, "Descripcion");

            // Both labels are FillAndExpand, so they split the spare width between them. It is the
            // end text alignment that puts the amount against the right edge.
            Label entregado = new Label { FontSize = Cfg_Global.Total_FCobro_FuenteSize, FontAttributes =  FontAttributes.Bold,TextColor = Cfg_Global.ColorGrisFuerte, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.FillAndExpand,VerticalTextAlignment = TextAlignment.Center};
            entregado.SetBinding(Label.TextProperty, "EntregadoFmt");

            View = new StackLayout
            {
                Children = {descripcion,entregado},
                Orientation = StackOrientation.Horizontal
            };
        }
    }

    /// <summary>
    /// Same note-row layout as CeldasNotaTpvOld, but it adds a time column between amount and type
    /// and uses Nota_ColorArti on the labels that set a colour.
    /// </summary>
    public class CeldasZoom : ViewCell
    {
        public CeldasZoom()
        {
            Label cantidad = new Label{ FontSize = Cfg_Global.Nota_FuenteSize,  HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.Start, TextColor = Cfg_Global.Nota_ColorArti, VerticalTextAlignment = TextAlignment.Center, WidthRequest = 40};
            cantidad.SetBinding(Label.TextProperty, "ZoomCantidadFmt");

            // Neither this label nor the amount sets a TextColor, so both use the label's default
            // colour while quantity, time and type use Nota_ColorArti.
            Label descripcion = new Label	{FontSize = Cfg_Global.Nota_FuenteSize,HorizontalTextAlignment=TextAlignment.Start, HorizontalOptions= LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center};
            descripcion.SetBinding(Label.TextProperty, "ZoomDescripcionFmt");

            Label importe = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.End,VerticalTextAlignment = TextAlignment.Center};
            importe.SetBinding(Label.TextProperty, "ZoomImporteFmt");
             
            Label prioridad = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.Start, TextColor = Cfg_Global.Nota_ColorArti,  VerticalTextAlignment = TextAlignment.Center};
            prioridad.SetBinding(Label.TextProperty, "PrioridadFmt");

            Label hora = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.Start,TextColor = Cfg_Global.Nota_ColorArti,  VerticalTextAlignment = TextAlignment.Center};
            hora.SetBinding(Label.TextProperty, "ZoomHoraFmt");

            Label tipo = new Label { FontSize = Cfg_Global.Nota_FuenteSize, HorizontalTextAlignment = TextAlignment.End,  HorizontalOptions = LayoutOptions.Start,TextColor = Cfg_Global.Nota_ColorArti,  VerticalTextAlignment = TextAlignment.Center, WidthRequest = 25};
            tipo.SetBinding(Label.TextProperty, "TipoFmt");

            Label zoom = new Label{ FontSize = Cfg_Global.Nota_FuenteSize,  HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, TextColor = Cfg_Global.Nota_ColorArti, VerticalTextAlignment = TextAlignment.Center};
            zoom.SetBinding(Label.TextProperty, "ZoomFmt");

            // The time label has no fixed width, so its width follows its own text. Rows whose
            // time strings differ in length can therefore place the description and amount columns
            // at different positions.
            View = new StackLayout
            {
                Children = { cantidad, descripcion, importe, hora, tipo},
                Orientation = StackOrientation.Horizontal
            };
        } 
    }

    /// <summary>
    /// Cell for a waiter in CamarerosPage: the name (Obj_Camarero.Nombre) on one line, in the same
    /// size as the other pick-one list, the kitchen messages.
    /// </summary>
    public class CeldasCamareros : ViewCell
    {
        /// <summary>
        /// Margin 5 on the single bold label pads each row around the name. The label reuses
        /// MensaCoc_FuenteSize, so changing that setting resizes both lists.
        /// </summary>
        public CeldasCamareros()
        {
            Label nombre = new Label { FontSize = Cfg_Global.MensaCoc_FuenteSize, FontAttributes = FontAttributes.Bold, TextColor = Cfg_Global.ColorGrisFuerte, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center, Margin = 5 };
            nombre.SetBinding(Label.TextProperty, "Nombre");

            View = new StackLayout
            {
                Children = { nombre },
                Orientation = StackOrientation.Horizontal
            };
        }
    }

    /// <summary>
    /// Cell for a kitchen message in MensaCocPage: the text (Obj_MensaCoc.Descripcion) on one
    /// line, in the MensaCoc font size.
    /// </summary>
    public class CeldasMensaCoc : ViewCell
    {
        /// <summary>
        /// Same layout as CeldasCamareros, bound to Descripcion instead of Nombre, with the same
        /// Margin 5 padding and bold grey text.
        /// </summary>
        public CeldasMensaCoc()
        {
            Label descripcion = new Label { FontSize = Cfg_Global.MensaCoc_FuenteSize, FontAttributes = FontAttributes.Bold, TextColor = Cfg_Global.ColorGrisFuerte, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalTextAlignment = TextAlignment.Center, Margin = 5 };
            descripcion.SetBinding(Label.TextProperty, "Descripcion");

            View = new StackLayout
            {
                Children = { descripcion },
                Orientation = StackOrientation.Horizontal
            };
        }
    }
}
