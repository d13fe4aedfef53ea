/*
 * Builds this page's whole control tree in code, registering named controls for lookup by name.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CashMobile
{
	public partial class TpvPage : ContentPage
	{
		/// <summary>
		/// Fields are created before registration, so each registered name refers to the instance
		/// later placed in the layout.
		/// </summary>
		private void InitializeComponent()
		{
			slMain = new StackLayout();
			slOpciones = new StackLayout();
			btnFunciones = new ImageButton();
			frEnviar = new Frame();
			btnEnviar = new Label();
			frFactura = new Frame();
			btnFactura = new Label();
			frProforma = new Frame();
			btnProforma = new Label();
			frAnular = new Frame();
			btnAnular = new Label();
			frDividir = new Frame();
			btnDividir = new Label();
			frPromocion = new Frame();
			btnPromocion = new Label();
			slInfo = new StackLayout();
			frConexion = new Frame();
			lbConexion = new Label();
			aiCargando = new ActivityIndicator();
			ProgressBarEnvio = new ProgressBar();
			lbProgresBarEnvio = new Label();
			lbMesa = new Label();
			lbComensales = new Label();
			GridGrupos = new Grid();
			GridGruposExtras = new Grid();
			btnCodBarras = new ImageButton();
			btnGrupoExtra = new Button();
			slGrupCa = new StackLayout();
			cvGrupCa = new CollectionView();
			slExtraCa = new StackLayout();
			cvExtraCa = new CollectionView();
			btnReducirGrupCa = new ImageButton();
			btnAmpliarGrupCa = new ImageButton();
			slFunciones = new StackLayout();
			btnBorrar = new Image();
			frCantidad = new Frame();
			btnCantidad = new Label();
			frPrioridad = new Frame();
			btnPrioridad = new Label();
			frTexto = new Frame();
			btnTexto = new Label();
			frMenu = new Frame();
			btnMenu = new Label();
			frInvitar = new Frame();
			btnInvitar = new Label();
			frPrecio = new Frame();
			btnPrecio = new Label();
			frTarifa = new Frame();
			btnTarifa = new Label();
			btnLupa = new Image();
			lvNota = new ListView();
			lvNotaOld = new ListView();
			slGrupCu = new StackLayout();
			cvGrupCu_Cajas = new CollectionView();
			cvGrupCuCajasLayout = new GridItemsLayout (ItemsLayoutOrientation.Vertical);
			slExtraCu = new StackLayout();
			cvExtraCu_Cajas = new CollectionView();
			cvExtraCuCajasLayout = new GridItemsLayout (ItemsLayoutOrientation.Vertical);
			slComboCu = new StackLayout();
			cvComboCu_Cajas = new CollectionView();
			cvComboCuCajasLayout = new GridItemsLayout (ItemsLayoutOrientation.Vertical);
			slCodBarras = new StackLayout();
			lbNumero = new Label();
			INameScope nameScope = new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName ("slMain", slMain);
			if (slMain.StyleId == null) {
				slMain.StyleId = "slMain";
			}
			nameScope.RegisterName ("slOpciones", slOpciones);
			if (slOpciones.StyleId == null) {
				slOpciones.StyleId = "slOpciones";
			}
			nameScope.RegisterName ("btnFunciones", btnFunciones);
			if (btnFunciones.StyleId == null) {
				btnFunciones.StyleId = "btnFunciones";
			}
			nameScope.RegisterName ("frEnviar", frEnviar);
			if (frEnviar.StyleId == null) {
				frEnviar.StyleId = "frEnviar";
			}
			nameScope.RegisterName ("btnEnviar", btnEnviar);
			if (btnEnviar.StyleId == null) {
				btnEnviar.StyleId = "btnEnviar";
			}
			nameScope.RegisterName ("frFactura", frFactura);
			if (frFactura.StyleId == null) {
				frFactura.StyleId = "frFactura";
			}
			nameScope.RegisterName ("btnFactura", btnFactura);
			if (btnFactura.StyleId == null) {
				btnFactura.StyleId = "btnFactura";
			}
			nameScope.RegisterName ("frProforma", frProforma);
			if (frProforma.StyleId == null) {
				frProforma.StyleId = "frProforma";
			}
			nameScope.RegisterName ("btnProforma", btnProforma);
			if (btnProforma.StyleId == null) {
				btnProforma.StyleId = "btnProforma";
			}
			nameScope.RegisterName ("frAnular", frAnular);
			if (frAnular.StyleId == null) {
				frAnular.StyleId = "frAnular";
			}
			nameScope.RegisterName ("btnAnular", btnAnular);
			if (btnAnular.StyleId == null) {
				btnAnular.StyleId = "btnAnular";
			}
			nameScope.RegisterName ("frDividir", frDividir);
			if (frDividir.StyleId == null) {
				frDividir.StyleId = "frDividir";
			}
			nameScope.RegisterName ("btnDividir", btnDividir);
			if (btnDividir.StyleId == null) {
				btnDividir.StyleId = "btnDividir";
			}
			nameScope.RegisterName ("frPromocion", frPromocion);
			if (frPromocion.StyleId == null) {
				frPromocion.StyleId = "frPromocion";
			}
			nameScope.RegisterName ("btnPromocion", btnPromocion);
			if (btnPromocion.StyleId == null) {
				btnPromocion.StyleId = "btnPromocion";
			}
			nameScope.RegisterName ("slInfo", slInfo);
			if (slInfo.StyleId == null) {
				slInfo.StyleId = "slInfo";
			}
			nameScope.RegisterName ("frConexion", frConexion);
			if (frConexion.StyleId == null) {
				frConexion.StyleId = "frConexion";
			}
			nameScope.RegisterName ("lbConexion", lbConexion);
			if (lbConexion.StyleId == null) {
				lbConexion.StyleId = "lbConexion";
			}
			nameScope.RegisterName ("aiCargando", aiCargando);
			if (aiCargando.StyleId == null) {
				aiCargando.StyleId = "aiCargando";
			}
			nameScope.RegisterName ("ProgressBarEnvio", ProgressBarEnvio);
			if (ProgressBarEnvio.StyleId == null) {
				ProgressBarEnvio.StyleId = "ProgressBarEnvio";
			}
			nameScope.RegisterName ("lbProgresBarEnvio", lbProgresBarEnvio);
			if (lbProgresBarEnvio.StyleId == null) {
				lbProgresBarEnvio.StyleId = "lbProgresBarEnvio";
			}
			nameScope.RegisterName ("lbMesa", lbMesa);
			if (lbMesa.StyleId == null) {
				lbMesa.StyleId = "lbMesa";
			}
			nameScope.RegisterName ("lbComensales", lbComensales);
			if (lbComensales.StyleId == null) {
				lbComensales.StyleId = "lbComensales";
			}
			nameScope.RegisterName ("GridGrupos", GridGrupos);
			if (GridGrupos.StyleId == null) {
				GridGrupos.StyleId = "GridGrupos";
			}
			nameScope.RegisterName ("GridGruposExtras", GridGruposExtras);
			if (GridGruposExtras.StyleId == null) {
				GridGruposExtras.StyleId = "GridGruposExtras";
			}
			nameScope.RegisterName ("btnCodBarras", btnCodBarras);
			if (btnCodBarras.StyleId == null) {
				btnCodBarras.StyleId = "btnCodBarras";
			}
			nameScope.RegisterName ("btnGrupoExtra", btnGrupoExtra);
			if (btnGrupoExtra.StyleId == null) {
				btnGrupoExtra.StyleId = "btnGrupoExtra";
			}
			nameScope.RegisterName ("slGrupCa", slGrupCa);
			if (slGrupCa.StyleId == null) {
				slGrupCa.StyleId = "slGrupCa";
			}
			nameScope.RegisterName ("cvGrupCa", cvGrupCa);
			if (cvGrupCa.StyleId == null) {
				cvGrupCa.StyleId = "cvGrupCa";
			}
			nameScope.RegisterName ("slExtraCa", slExtraCa);
			if (slExtraCa.StyleId == null) {
				slExtraCa.StyleId = "slExtraCa";
			}
			nameScope.RegisterName ("cvExtraCa", cvExtraCa);
			if (cvExtraCa.StyleId == null) {
				cvExtraCa.StyleId = "cvExtraCa";
			}
			nameScope.RegisterName ("btnReducirGrupCa", btnReducirGrupCa);
			if (btnReducirGrupCa.StyleId == null) {
				btnReducirGrupCa.StyleId = "btnReducirGrupCa";
			}
			nameScope.RegisterName ("btnAmpliarGrupCa", btnAmpliarGrupCa);
			if (btnAmpliarGrupCa.StyleId == null) {
				btnAmpliarGrupCa.StyleId = "btnAmpliarGrupCa";
			}
			nameScope.RegisterName ("slFunciones", slFunciones);
			if (slFunciones.StyleId == null) {
				slFunciones.StyleId = "slFunciones";
			}
			nameScope.RegisterName ("btnBorrar", btnBorrar);
			if (btnBorrar.StyleId == null) {
				btnBorrar.StyleId = "btnBorrar";
			}
			nameScope.RegisterName ("frCantidad", frCantidad);
			if (frCantidad.StyleId == null) {
				frCantidad.StyleId = "frCantidad";
			}
			nameScope.RegisterName ("btnCantidad", btnCantidad);
			if (btnCantidad.StyleId == null) {
				btnCantidad.StyleId = "btnCantidad";
			}
			nameScope.RegisterName ("frPrioridad", frPrioridad);
			if (frPrioridad.StyleId == null) {
				frPrioridad.StyleId = "frPrioridad";
			}
			nameScope.RegisterName ("btnPrioridad", btnPrioridad);
			if (btnPrioridad.StyleId == null) {
				btnPrioridad.StyleId = "btnPrioridad";
			}
			nameScope.RegisterName ("frTexto", frTexto);
			if (frTexto.StyleId == null) {
				frTexto.StyleId = "frTexto";
			}
			nameScope.RegisterName ("btnTexto", btnTexto);
			if (btnTexto.StyleId == null) {
				btnTexto.StyleId = "btnTexto";
			}
			nameScope.RegisterName ("frMenu", frMenu);
			if (frMenu.StyleId == null) {
				frMenu.StyleId = "frMenu";
			}
			nameScope.RegisterName ("btnMenu", btnMenu);
			if (btnMenu.StyleId == null) {
				btnMenu.StyleId = "btnMenu";
			}
			nameScope.RegisterName ("frInvitar", frInvitar);
			if (frInvitar.StyleId == null) {
				frInvitar.StyleId = "frInvitar";
			}
			nameScope.RegisterName ("btnInvitar", btnInvitar);
			if (btnInvitar.StyleId == null) {
				btnInvitar.StyleId = "btnInvitar";
			}
			nameScope.RegisterName ("frPrecio", frPrecio);
			if (frPrecio.StyleId == null) {
				frPrecio.StyleId = "frPrecio";
			}
			nameScope.RegisterName ("btnPrecio", btnPrecio);
			if (btnPrecio.StyleId == null) {
				btnPrecio.StyleId = "btnPrecio";
			}
			nameScope.RegisterName ("frTarifa", frTarifa);
			if (frTarifa.StyleId == null) {
				frTarifa.StyleId = "frTarifa";
			}
			nameScope.RegisterName ("btnTarifa", btnTarifa);
			if (btnTarifa.StyleId == null) {
				btnTarifa.StyleId = "btnTarifa";
			}
			nameScope.RegisterName ("btnLupa", btnLupa);
			if (btnLupa.StyleId == null) {
				btnLupa.StyleId = "btnLupa";
			}
			nameScope.RegisterName ("lvNota", lvNota);
			if (lvNota.StyleId == null) {
				lvNota.StyleId = "lvNota";
			}
			nameScope.RegisterName ("lvNotaOld", lvNotaOld);
			if (lvNotaOld.StyleId == null) {
				lvNotaOld.StyleId = "lvNotaOld";
			}
			nameScope.RegisterName ("slGrupCu", slGrupCu);
			if (slGrupCu.StyleId == null) {
				slGrupCu.StyleId = "slGrupCu";
			}
			nameScope.RegisterName ("cvGrupCu_Cajas", cvGrupCu_Cajas);
			if (cvGrupCu_Cajas.StyleId == null) {
				cvGrupCu_Cajas.StyleId = "cvGrupCu_Cajas";
			}
			nameScope.RegisterName ("cvGrupCuCajasLayout", cvGrupCuCajasLayout);
			nameScope.RegisterName ("slExtraCu", slExtraCu);
			if (slExtraCu.StyleId == null) {
				slExtraCu.StyleId = "slExtraCu";
			}
			nameScope.RegisterName ("cvExtraCu_Cajas", cvExtraCu_Cajas);
			if (cvExtraCu_Cajas.StyleId == null) {
				cvExtraCu_Cajas.StyleId = "cvExtraCu_Cajas";
			}
			nameScope.RegisterName ("cvExtraCuCajasLayout", cvExtraCuCajasLayout);
			nameScope.RegisterName ("slComboCu", slComboCu);
			if (slComboCu.StyleId == null) {
				slComboCu.StyleId = "slComboCu";
			}
			nameScope.RegisterName ("cvComboCu_Cajas", cvComboCu_Cajas);
			if (cvComboCu_Cajas.StyleId == null) {
				cvComboCu_Cajas.StyleId = "cvComboCu_Cajas";
			}
			nameScope.RegisterName ("cvComboCuCajasLayout", cvComboCuCajasLayout);
			nameScope.RegisterName ("slCodBarras", slCodBarras);
			if (slCodBarras.StyleId == null) {
				slCodBarras.StyleId = "slCodBarras";
			}
			nameScope.RegisterName ("lbNumero", lbNumero);
			if (lbNumero.StyleId == null) {
				lbNumero.StyleId = "lbNumero";
			}

			var grid = new Grid {
				RowDefinitions = {
					new RowDefinition {
						Height = new GridLength (70, GridUnitType.Absolute)
					},
					new RowDefinition {
						Height = new GridLength (30, GridUnitType.Absolute)
					},
					new RowDefinition {
						Height = new GridLength (1, GridUnitType.Star)
					}
				}
			};

			var scrollOpciones = new ScrollView {
				Orientation = ScrollOrientation.Horizontal
			};
			Grid.SetRow (scrollOpciones, 0);
			Grid.SetRow (slOpciones, 0);
			slOpciones.Orientation = StackOrientation.Horizontal;
			slOpciones.Padding = new Thickness (5);
			btnFunciones.Source = "mas.png";
			btnFunciones.Margin = new Thickness (0, 0, 5, 0);
			slOpciones.Children.Add (btnFunciones);
			foreach (var (marco, etiqueta, texto) in new[] {
				(frEnviar, btnEnviar, "Enviar"),
				(frFactura, btnFactura, "Factura"),
				(frProforma, btnProforma, "Proforma"),
				(frAnular, btnAnular, "Anular"),
				(frDividir, btnDividir, "Dividir"),
				(frPromocion, btnPromocion, "Promocion")
			}) {
				marco.CornerRadius = 10f;
				marco.Padding = new Thickness (10);
				etiqueta.Text = texto;
				etiqueta.FontAttributes = FontAttributes.Bold;
				etiqueta.VerticalTextAlignment = TextAlignment.Center;
				marco.Content = etiqueta;
				slOpciones.Children.Add (marco);
			}
			scrollOpciones.Content = slOpciones;
			grid.Children.Add (scrollOpciones);

			Grid.SetRow (slInfo, 1);
			slInfo.Orientation = StackOrientation.Horizontal;
			slInfo.HorizontalOptions = LayoutOptions.CenterAndExpand;
			slInfo.Padding = new Thickness (2);
			frConexion.CornerRadius = 10f;
			frConexion.Padding = new Thickness (1);
			frConexion.BackgroundColor = Color.Red;
			frConexion.IsVisible = false;
			lbConexion.IsVisible = false;
			lbConexion.Text = "";
			lbConexion.TextColor = Color.White;
			lbConexion.HorizontalTextAlignment = TextAlignment.Center;
			lbConexion.VerticalTextAlignment = TextAlignment.Center;
			lbConexion.HorizontalOptions = LayoutOptions.Start;
			lbConexion.VerticalOptions = LayoutOptions.Center;
			lbConexion.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Label));
			lbConexion.HeightRequest = 20;
			lbConexion.FontAttributes = FontAttributes.Bold;
			frConexion.Content = lbConexion;
			slInfo.Children.Add (frConexion);
			aiCargando.IsVisible = true;
			aiCargando.IsRunning = false;
			aiCargando.Color = new Color (0.9176470637321472, 0.49803921580314636, 0.21176470816135406, 1);
			aiCargando.HorizontalOptions = LayoutOptions.Start;
			aiCargando.VerticalOptions = LayoutOptions.CenterAndExpand;
			slInfo.Children.Add (aiCargando);
			ProgressBarEnvio.ProgressColor = new Color (0.9176470637321472, 0.49803921580314636, 0.21176470816135406, 1);
			ProgressBarEnvio.IsVisible = false;
			slInfo.Children.Add (ProgressBarEnvio);
			lbProgresBarEnvio.TextColor = new Color (0.9176470637321472, 0.49803921580314636, 0.21176470816135406, 1);
			lbProgresBarEnvio.IsVisible = false;
			lbProgresBarEnvio.Text = "";
			slInfo.Children.Add (lbProgresBarEnvio);
			foreach (var (etiqueta, texto) in new[] {
				(new Label (), "Mesa"),
				(lbMesa, "1"),
				(new Label (), "Comensales"),
				(lbComensales, "2")
			}) {
				etiqueta.Text = texto;
				etiqueta.VerticalOptions = LayoutOptions.CenterAndExpand;
				etiqueta.VerticalTextAlignment = TextAlignment.Center;
				etiqueta.FontAttributes = FontAttributes.Bold;
				slInfo.Children.Add (etiqueta);
			}
			grid.Children.Add (slInfo);

			GridGrupos.ColumnSpacing = 2;
			Grid.SetRow (GridGrupos, 2);
			GridGrupos.ColumnDefinitions.Add (new ColumnDefinition {
				Width = new GridLength (100, GridUnitType.Absolute)
			});
			GridGrupos.ColumnDefinitions.Add (new ColumnDefinition {
				Width = new GridLength (1, GridUnitType.Star)
			});

			Grid.SetColumn (GridGruposExtras, 0);
			GridGruposExtras.RowSpacing = 0;
			GridGruposExtras.RowDefinitions.Add (new RowDefinition {
				Height = new GridLength (50, GridUnitType.Absolute)
			});
			GridGruposExtras.RowDefinitions.Add (new RowDefinition {
				Height = new GridLength (65, GridUnitType.Absolute)
			});
			GridGruposExtras.RowDefinitions.Add (new RowDefinition {
				Height = new GridLength (1, GridUnitType.Star)
			});
			GridGruposExtras.RowDefinitions.Add (new RowDefinition {
				Height = new GridLength (50, GridUnitType.Absolute)
			});
			Grid.SetRow (btnCodBarras, 0);
			btnCodBarras.Source = "calculadora.png";
			btnCodBarras.Margin = new Thickness (0, 0, 0, 0);
			GridGruposExtras.Children.Add (btnCodBarras);
			Grid.SetRow (btnGrupoExtra, 1);
			btnGrupoExtra.Text = "GRUPOS/EXTRAS";
			btnGrupoExtra.Margin = new Thickness (3);
			btnGrupoExtra.Padding = new Thickness (5);
			GridGruposExtras.Children.Add (btnGrupoExtra);

			slGrupCa.Padding = new Thickness (3);
			Grid.SetRow (slGrupCa, 2);
			slGrupCa.IsVisible = true;
			cvGrupCa.ItemsLayout = new GridItemsLayout (ItemsLayoutOrientation.Vertical) { Span = 1 };
			cvGrupCa.ItemTemplate = PlantillaCuadro;
			slGrupCa.Children.Add (cvGrupCa);
			GridGruposExtras.Children.Add (slGrupCa);

			slExtraCa.Padding = new Thickness (3);
			Grid.SetRow (slExtraCa, 2);
			slExtraCa.IsVisible = true;
			cvExtraCa.ItemsLayout = new GridItemsLayout (ItemsLayoutOrientation.Vertical) { Span = 1 };
			cvExtraCa.ItemTemplate = PlantillaCuadro;
			slExtraCa.Children.Add (cvExtraCa);
			GridGruposExtras.Children.Add (slExtraCa);

			var slFlechas = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 25,
				Padding = new Thickness (3)
			};
			Grid.SetRow (slFlechas, 3);
			btnReducirGrupCa.Source = "izquierda2.png";
			btnReducirGrupCa.HorizontalOptions = LayoutOptions.CenterAndExpand;
			slFlechas.Children.Add (btnReducirGrupCa);
			btnAmpliarGrupCa.Source = "derecha.png";
			btnAmpliarGrupCa.HorizontalOptions = LayoutOptions.CenterAndExpand;
			slFlechas.Children.Add (btnAmpliarGrupCa);
			GridGruposExtras.Children.Add (slFlechas);
			GridGrupos.Children.Add (GridGruposExtras);

			var gridNota = new Grid {
				RowSpacing = 0,
				RowDefinitions = {
					new RowDefinition {
						Height = new GridLength (50, GridUnitType.Absolute)
					},
					new RowDefinition {
						Height = new GridLength (1, GridUnitType.Star)
					},
					new RowDefinition {
						Height = new GridLength (2, GridUnitType.Star)
					}
				}
			};
			Grid.SetColumn (gridNota, 1);

			var scrollFunciones = new ScrollView {
				Orientation = ScrollOrientation.Horizontal
			};
			Grid.SetRow (scrollFunciones, 0);
			Grid.SetRow (slFunciones, 0);
			slFunciones.Orientation = StackOrientation.Horizontal;
			slFunciones.Padding = new Thickness (5);
			slFunciones.Children.Add (btnBorrar);
			foreach (var (marco, etiqueta, texto, radio) in new[] {
				(frCantidad, btnCantidad, "Unidad", 5f),
				(frPrioridad, btnPrioridad, "Orden", 3f),
				(frTexto, btnTexto, "Texto", 3f),
				(frMenu, btnMenu, "Menu", 3f),
				(frInvitar, btnInvitar, "Invitar", 3f),
				(frPrecio, btnPrecio, "Precio", 3f),
				(frTarifa, btnTarifa, "Tarifa", 3f)
			}) {
				marco.CornerRadius = radio;
				marco.Padding = new Thickness (4);
				etiqueta.Text = texto;
				etiqueta.FontAttributes = FontAttributes.Bold;
				etiqueta.VerticalTextAlignment = TextAlignment.Center;
				marco.Content = etiqueta;
				slFunciones.Children.Add (marco);
			}
			slFunciones.Children.Add (btnLupa);
			scrollFunciones.Content = slFunciones;
			gridNota.Children.Add (scrollFunciones);

			var slNota = new StackLayout {
				Padding = new Thickness (5)
			};
			Grid.SetRow (slNota, 1);
			Grid.SetRow (lvNota, 1);
			lvNota.IsVisible = true;
			lvNota.ItemTemplate = PlantillaTexto;
			slNota.Children.Add (lvNota);
			Grid.SetRow (lvNotaOld, 1);
			lvNotaOld.IsVisible = false;
			lvNotaOld.ItemTemplate = new DataTemplate (typeof (Celdas.CeldasNotaTpvOld));
			slNota.Children.Add (lvNotaOld);
			gridNota.Children.Add (slNota);

			slGrupCu.Padding = new Thickness (3);
			Grid.SetRow (slGrupCu, 2);
			slGrupCu.IsVisible = false;
			cvGrupCu_Cajas.ItemsLayout = cvGrupCuCajasLayout;
			cvGrupCu_Cajas.ItemTemplate = PlantillaCuadro;
			slGrupCu.Children.Add (cvGrupCu_Cajas);
			gridNota.Children.Add (slGrupCu);

			slExtraCu.Padding = new Thickness (3);
			Grid.SetRow (slExtraCu, 2);
			slExtraCu.IsVisible = false;
			cvExtraCu_Cajas.ItemsLayout = cvExtraCuCajasLayout;
			cvExtraCu_Cajas.ItemTemplate = PlantillaCuadro;
			slExtraCu.Children.Add (cvExtraCu_Cajas);
			gridNota.Children.Add (slExtraCu);

			slComboCu.Padding = new Thickness (3);
			Grid.SetRow (slComboCu, 2);
			slComboCu.IsVisible = false;
			cvComboCu_Cajas.ItemsLayout = cvComboCuCajasLayout;
			cvComboCu_Cajas.ItemTemplate = PlantillaCuadro;
			slComboCu.Children.Add (cvComboCu_Cajas);
			gridNota.Children.Add (slComboCu);

			slCodBarras.Padding = new Thickness (3);
			Grid.SetRow (slCodBarras, 2);
			slCodBarras.IsVisible = false;
			lbNumero.Text = "";
			slCodBarras.Children.Add (lbNumero);
			gridNota.Children.Add (slCodBarras);

			GridGrupos.Children.Add (gridNota);
			grid.Children.Add (GridGrupos);
			slMain.Children.Add (grid);
			this.SetValue (ContentPage.ContentProperty, slMain);
		}
	}
}
