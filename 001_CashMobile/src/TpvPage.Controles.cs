/*
 * Declares the page's control fields and builds the two item templates its lists use: a bordered,
 * fully data-bound box for item views and a plain text cell for list rows. Each factory binds by
 * property name to whatever item becomes its binding context, so those items need the named
 * properties for the bindings to take effect.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Timers;
using System.Net.Sockets;

namespace CashMobile
{
    public partial class TpvPage : ContentPage
    {
        private StackLayout slMain;
        private StackLayout slOpciones;
        private ImageButton btnFunciones;
        private Frame frEnviar;
        private Label btnEnviar;
        private Frame frFactura;
        private Label btnFactura;
        private Frame frProforma;
        private Label btnProforma;
        private Frame frAnular;
        private Label btnAnular;
        private Frame frDividir;
        private Label btnDividir;
        private Frame frPromocion;
        private Label btnPromocion;
        private StackLayout slInfo;
        private Frame frConexion;
        private Label lbConexion;
        private ActivityIndicator aiCargando;
        private ProgressBar ProgressBarEnvio;
        private Label lbProgresBarEnvio;
        private Label lbMesa;
        private Label lbComensales;
        private Grid GridGrupos;
        private Grid GridGruposExtras;
        private ImageButton btnCodBarras;
        private Button btnGrupoExtra;
        private StackLayout slGrupCa;
        private CollectionView cvGrupCa;
        private StackLayout slExtraCa;
        private CollectionView cvExtraCa;
        private ImageButton btnReducirGrupCa;
        private ImageButton btnAmpliarGrupCa;
        private StackLayout slFunciones;
        private Image btnBorrar;
        private Frame frCantidad;
        private Label btnCantidad;
        private Frame frPrioridad;
        private Label btnPrioridad;
        private Frame frTexto;
        private Label btnTexto;
        private Frame frMenu;
        private Label btnMenu;
        private Frame frInvitar;
        private Label btnInvitar;
        private Frame frPrecio;
        private Label btnPrecio;
        private Frame frTarifa;
        private Label btnTarifa;
        private Image btnLupa;
        private ListView lvNota;
        private ListView lvNotaOld;
        private StackLayout slGrupCu;
        private CollectionView cvGrupCu_Cajas;
        private GridItemsLayout cvGrupCuCajasLayout;
        private StackLayout slExtraCu;
        private CollectionView cvExtraCu_Cajas;
        private GridItemsLayout cvExtraCuCajasLayout;
        private StackLayout slComboCu;
        private CollectionView cvComboCu_Cajas;
        private GridItemsLayout cvComboCuCajasLayout;
        private StackLayout slCodBarras;
        private Label lbNumero;

        /// <summary>
        /// Expression-bodied, so every read builds a new DataTemplate; the template then calls
        /// CrearCuadro once for each item view it creates.
        /// </summary>
        static DataTemplate PlantillaCuadro => new DataTemplate(CrearCuadro);

        /// <summary>
        /// Yields cells rather than views, which is what a ListView template needs; a
        /// CollectionView takes the view-producing PlantillaCuadro instead.
        /// </summary>
        static DataTemplate PlantillaTexto => new DataTemplate(CrearCeldaTexto);

        static View CrearCuadro()
        {
            // The horizontal margin of 5 keeps text off the frame edges; the height comes from
            // each item's AtoCuadro, so boxes can differ in size.
            var etiqueta = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(5, 0, 5, 0)
            };
            // Binding paths are plain strings: a misspelled or absent property does not throw, and
            // the target just keeps its default value.
            etiqueta.SetBinding(Label.TextProperty, "Descripcion");
            etiqueta.SetBinding(VisualElement.HeightRequestProperty, "AtoCuadro");
            etiqueta.SetBinding(Label.TextColorProperty, "ColorTextoFmt");
            etiqueta.SetBinding(VisualElement.BackgroundColorProperty, "ColorFondoFmt");
            etiqueta.SetBinding(Label.FontAttributesProperty, "FuenteNegritaFmt");
            etiqueta.SetBinding(Label.FontSizeProperty, "FuenteSizeFmt");

            var cuadro = new Frame
            {
                BorderColor = Color.FromRgb(236, 237, 239),
                CornerRadius = 5,
                HasShadow = false,
                Padding = new Thickness(1),
                Content = etiqueta
            };
            // Frame and label bind the same ColorFondoFmt, so the 1-unit padding ring inside the
            // border shows the same fill as the label rather than the frame's own background.
            cuadro.SetBinding(VisualElement.BackgroundColorProperty, "ColorFondoFmt");
            return cuadro;
        }

        static Cell CrearCeldaTexto()
        {
            var celda = new TextCell();
            // Only Descripcion is bound, so the row shows a single line with no detail text and
            // none of the item's colours.
            celda.SetBinding(TextCell.TextProperty, "Descripcion");
            return celda;
        }
    }
}
