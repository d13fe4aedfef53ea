using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CashMobile.BBDD;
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
        /// Each field is looked up by its own name via nameof, so renaming a field also requires
        /// renaming the matching x:Name in the XAML. A name missing from the XAML leaves that field
        /// null.
        /// </summary>
        void InitializeComponent()
        {
            this.LoadFromXaml(typeof(TpvPage));

            slMain = this.FindByName<StackLayout>(nameof(slMain));
            slOpciones = this.FindByName<StackLayout>(nameof(slOpciones));
            btnFunciones = this.FindByName<ImageButton>(nameof(btnFunciones));
            frEnviar = this.FindByName<Frame>(nameof(frEnviar));
            btnEnviar = this.FindByName<Label>(nameof(btnEnviar));
            frFactura = this.FindByName<Frame>(nameof(frFactura));
            btnFactura = this.FindByName<Label>(nameof(btnFactura));
            frProforma = this.FindByName<Frame>(nameof(frProforma));
            btnProforma = this.FindByName<Label>(nameof(btnProforma));
            frAnular = this.FindByName<Frame>(nameof(frAnular));
            btnAnular = this.FindByName<Label>(nameof(btnAnular));
            frDividir = this.FindByName<Frame>(nameof(frDividir));
            btnDividir = this.FindByName<Label>(nameof(btnDividir));
            frPromocion = this.FindByName<Frame>(nameof(frPromocion));
            btnPromocion = this.FindByName<Label>(nameof(btnPromocion));
            slInfo = this.FindByName<StackLayout>(nameof(slInfo));
            frConexion = this.FindByName<Frame>(nameof(frConexion));
            lbConexion = this.FindByName<Label>(nameof(lbConexion));
            aiCargando = this.FindByName<ActivityIndicator>(nameof(aiCargando));
            ProgressBarEnvio = this.FindByName<ProgressBar>(nameof(ProgressBarEnvio));
            lbProgresBarEnvio = this.FindByName<Label>(nameof(lbProgresBarEnvio));
            lbMesa = this.FindByName<Label>(nameof(lbMesa));
            lbComensales = this.FindByName<Label>(nameof(lbComensales));
            GridGrupos = this.FindByName<Grid>(nameof(GridGrupos));
            GridGruposExtras = this.FindByName<Grid>(nameof(GridGruposExtras));
            btnCodBarras = this.FindByName<ImageButton>(nameof(btnCodBarras));
            btnGrupoExtra = this.FindByName<Button>(nameof(btnGrupoExtra));
            slGrupCa = this.FindByName<StackLayout>(nameof(slGrupCa));
            cvGrupCa = this.FindByName<CollectionView>(nameof(cvGrupCa));
            slExtraCa = this.FindByName<StackLayout>(nameof(slExtraCa));
            cvExtraCa = this.FindByName<CollectionView>(nameof(cvExtraCa));
            btnReducirGrupCa = this.FindByName<ImageButton>(nameof(btnReducirGrupCa));
            btnAmpliarGrupCa = this.FindByName<ImageButton>(nameof(btnAmpliarGrupCa));
            slFunciones = this.FindByName<StackLayout>(nameof(slFunciones));
            btnBorrar = this.FindByName<Image>(nameof(btnBorrar));
            frCantidad = this.FindByName<Frame>(nameof(frCantidad));
            btnCantidad = this.FindByName<Label>(nameof(btnCantidad));
            frPrioridad = this.FindByName<Frame>(nameof(frPrioridad));
            btnPrioridad = this.FindByName<Label>(nameof(btnPrioridad));
            frTexto = this.FindByName<Frame>(nameof(frTexto));
            btnTexto = this.FindByName<Label>(nameof(btnTexto));
            frMenu = this.FindByName<Frame>(nameof(frMenu));
            btnMenu = this.FindByName<Label>(nameof(btnMenu));
            frInvitar = this.FindByName<Frame>(nameof(frInvitar));
            btnInvitar = this.FindByName<Label>(nameof(btnInvitar));
            frPrecio = this.FindByName<Frame>(nameof(frPrecio));
            btnPrecio = this.FindByName<Label>(nameof(btnPrecio));
            frTarifa = this.FindByName<Frame>(nameof(frTarifa));
            btnTarifa = this.FindByName<Label>(nameof(btnTarifa));
            btnLupa = this.FindByName<Image>(nameof(btnLupa));
            lvNota = this.FindByName<ListView>(nameof(lvNota));
            lvNotaOld = this.FindByName<ListView>(nameof(lvNotaOld));
            slGrupCu = this.FindByName<StackLayout>(nameof(slGrupCu));
            cvGrupCu_Cajas = this.FindByName<CollectionView>(nameof(cvGrupCu_Cajas));
            cvGrupCuCajasLayout = this.FindByName<GridItemsLayout>(nameof(cvGrupCuCajasLayout));
            slExtraCu = this.FindByName<StackLayout>(nameof(slExtraCu));
            cvExtraCu_Cajas = this.FindByName<CollectionView>(nameof(cvExtraCu_Cajas));
            cvExtraCuCajasLayout = this.FindByName<GridItemsLayout>(nameof(cvExtraCuCajasLayout));
            slComboCu = this.FindByName<StackLayout>(nameof(slComboCu));
            cvComboCu_Cajas = this.FindByName<CollectionView>(nameof(cvComboCu_Cajas));
            cvComboCuCajasLayout = this.FindByName<GridItemsLayout>(nameof(cvComboCuCajasLayout));
            slCodBarras = this.FindByName<StackLayout>(nameof(slCodBarras));
            lbNumero = this.FindByName<Label>(nameof(lbNumero));
        }

        /// <summary>
        /// Being expression-bodied, this getter builds a new DataTemplate on every read rather than
        /// returning one shared instance.
        /// </summary>
        static DataTemplate PlantillaCuadro => new DataTemplate(CrearCuadro);

        static DataTemplate PlantillaTexto => new DataTemplate(CrearCeldaTexto);

        /// <summary>
        /// DataTemplate calls this once per item view it creates, so each box gets its own label
        /// and frame.
        /// </summary>
        static View CrearCuadro()
        {
            var etiqueta = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(5, 0, 5, 0)
            };
            // These bindings are string paths on each item's BindingContext, so items must expose
            // Descripcion, AtoCuadro and the Fmt properties. A misspelt or absent property binds
            // nothing and leaves the default value.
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
            // The frame's fill is bound to the same color as the label, so the one-unit padding
            // shows only the border, not a second background.
            cuadro.SetBinding(VisualElement.BackgroundColorProperty, "ColorFondoFmt");
            return cuadro;
        }

        static Cell CrearCeldaTexto()
        {
            var celda = new TextCell();
            // Only Descripcion is shown in the list cell.
            celda.SetBinding(TextCell.TextProperty, "Descripcion");
            return celda;
        }
    }
}
