/*
 * A Xamarin.Forms modal page where the operator picks a kitchen message for the note's table and
 * sends it, optionally with a custom text. The constructor only styles controls and wires tap
 * handlers. ConfigIni must be awaited afterwards to set the title and fill the list view with the
 * messages of the note's local. Accepting runs EnviarMensaje, which checks the data, the
 * connection, the selection and the table's occupancy before calling MensajeCocina. On success it
 * sets a global exit flag and pops the modal; both buttons share the Block flag so overlapping
 * taps are ignored.
 */
#region Usings

using System;
using System.Collections.Generic;
using CashMobile.Objetos;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace CashMobile
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class MensaCocPage : ContentPage
  {
    /// <summary>
    /// Prefix put in front of every error text this page hands to GestorErrores, so logged errors
    /// show which page raised them.
    /// </summary>
    string FormError = "(Mensaje Cocina) ";

    /// <summary>
    /// Set at the start of each tap handler and cleared at its end, so a second tap on either
    /// button during an await returns at once instead of running a second send or pop.
    /// </summary>
    bool Block = false;

    /// <summary>
    /// Replaced by ConfigIni with the loaded messages; EnviarMensaje returns false while this list
    /// is null or empty, so nothing can be sent before ConfigIni has loaded at least one message.
    /// </summary>
    public List<CashMobile.Objetos.Obj_MensaCoc>  LisMensaCoc = new List<CashMobile.Objetos.Obj_MensaCoc>();

    /// <summary>
    /// Replaced by the constructor argument; it supplies the table number, local code and session
    /// data used for the title, the message load and the send.
    /// </summary>
    public CashMobile.Objetos.Obj_Nota_Ca   Nota_Ca  = new CashMobile.Objetos.Obj_Nota_Ca();

    public MensaCocPage(CashMobile.Objetos.Obj_Nota_Ca _Nota_Ca)
    {
      InitializeComponent();

      // With the navigation bar hidden and OnBackButtonPressed consuming the back key, the page
      // can only be left through its own Salir and Aceptar buttons.
      NavigationPage.SetHasNavigationBar(this, false);

      Nota_Ca = _Nota_Ca;

      //---------------------------------------------------------------------------------------

      lbTitulo.BackgroundColor            = CashMobile.Config.Cfg_Global.ColorGrisFuerte;
      lbTitulo.TextColor                  = CashMobile.Config.Cfg_Global.ColorGrisFlojo;
      lbTitulo.HorizontalTextAlignment    = TextAlignment.Center;
      lbTitulo.VerticalTextAlignment      = TextAlignment.Center;

      GridGeneral.BackgroundColor         = CashMobile.Config.Cfg_Global.ColorGrisFuerte;
      slOpciones.BackgroundColor          = CashMobile.Config.Cfg_Global.ColorGrisFlojo;

      frSalir.BackgroundColor             = CashMobile.Config.Cfg_Global.ColorNaranja;
      frSalir.IsVisible                   = true;

      btnSalir.BackgroundColor            = CashMobile.Config.Cfg_Global.ColorNaranja;
      btnSalir.TextColor                  = CashMobile.Config.Cfg_Global.ColorGrisFlojo;
      btnSalir.Text                       = "Salir";
      btnSalir.FontSize                   = 16;
      btnSalir.Margin                     = 10;

      var _TapSalir = new TapGestureRecognizer();
      // Taps on the button are routed through a gesture recognizer to OnTap_BtnSalir, which
      // applies the Block guard.
      _TapSalir.Tapped += this.OnTap_BtnSalir;
      btnSalir.GestureRecognizers.Add(_TapSalir);

      frAceptar.BackgroundColor           = CashMobile.Config.Cfg_Global.ColorNaranja;
      frAceptar.IsVisible                 = true;

      btnAceptar.BackgroundColor          = CashMobile.Config.Cfg_Global.ColorNaranja;
      btnAceptar.TextColor                = CashMobile.Config.Cfg_Global.ColorGrisFlojo;
      btnAceptar.Text                     = "Aceptar";
      btnAceptar.FontSize                 = 16;
      btnAceptar.Margin                   = 10;

      var _TapAceptar = new TapGestureRecognizer();
      _TapAceptar.Tapped += this.OnTap_BtnAceptar;
      btnAceptar.GestureRecognizers.Add(_TapAceptar);

      //---------------------------------------------------------------------------------------

      slPersonalizado.BackgroundColor       = CashMobile.Config.Cfg_Global.ColorBlanco;

      edMensajePersonalizado.FontSize       = 18;
      edMensajePersonalizado.FontAttributes = FontAttributes.Bold;

      edMensajePersonalizado.TextColor      = CashMobile.Config.Cfg_Global.ColorGrisFuerte;
      edMensajePersonalizado.BackgroundColor= CashMobile.Config.Cfg_Global.ColorBlanco;
      edMensajePersonalizado.Keyboard       = Keyboard.Default;
      // Limits the custom text that EnviarMensaje passes to MensajeCocina along with the selected
      // message.
      edMensajePersonalizado.MaxLength      = 40;
      edMensajePersonalizado.Placeholder    = "...";
      edMensajePersonalizado.HorizontalTextAlignment  = TextAlignment.Center;

      lbMensajePersonalizado.TextColor              = CashMobile.Config.Cfg_Global.ColorNaranja;
      lbMensajePersonalizado.BackgroundColor        = CashMobile.Config.Cfg_Global.ColorBlanco;
      lbMensajePersonalizado.HorizontalTextAlignment= TextAlignment.Center;
      lbMensajePersonalizado.VerticalTextAlignment  = TextAlignment.Center;
      lbMensajePersonalizado.FontSize               = 20;
      lbMensajePersonalizado.FontAttributes         = FontAttributes.Bold;

      //---------------------------------------------------------------------------------------

      var BD_MensaCoc = new CashMobile.BD.BD_MensaCoc();

      lvMensaCoc.HasUnevenRows     = true;
      // Rows use the shared note row height while uneven rows stay allowed, so cells can set their
      // own height.
      lvMensaCoc.RowHeight         = CashMobile.Config.Cfg_Global.Nota_AltoFila;
      lvMensaCoc.SeparatorVisibility = SeparatorVisibility.None;

      lvMensaCoc.BackgroundColor     = CashMobile.Config.Cfg_Global.Nota_ColorFondo;
      //---------------------------------------------------------------------------------------
    }

//##############################################################################################
//  Configurar ini
//##############################################################################################
public async System.Threading.Tasks.Task<bool> ConfigIni()
{
try
{
  // The title spans two lines, for example table 12 gives "Mesa 12" over "Seleccionar Mensaje".
  lbTitulo.Text  = "Mesa "+Nota_Ca.Mesa.ToString()+"\nSeleccionar Mensaje";

  var _BD_MensaCoc = new CashMobile.BD.BD_MensaCoc();

  /* Cargar Mensajes de cocina */
  await _BD_MensaCoc.Cargar(Nota_Ca.CodigoLocal);

  // The loaded list becomes the ItemsSource below, so the selected item in the view is one of
  // these objects and can be cast back to Obj_MensaCoc when sending.
  LisMensaCoc = _BD_MensaCoc.Lis_MensaCoc;

  lvMensaCoc.ItemTemplate = new DataTemplate(typeof(CashMobile.Celdas.CeldasMensaCoc));
  lvMensaCoc.ItemsSource  = LisMensaCoc;

}
catch(Exception ex)
{
  // Errors are logged and reported as false; the page stays open with whatever list it had before.
  var Gestor_Error = new GestorErrores(FormError + "Error On appearing Mensaje Cocina", ex, "");

  return false;
}

return true;
}

//##############################################################################################
//  Desactivar el boton hacia atras
//##############################################################################################
  protected override bool OnBackButtonPressed()
  {
    // Returning true tells Xamarin.Forms the back press was handled, so the modal is not
    // dismissed.
    return true;
  }

//##############################################################################################
// Boton Salir
//##############################################################################################
  async void OnTap_BtnSalir(object sender, EventArgs e)
  {
    if (Block) return;
    Block = true;

    btnSalir.IsEnabled = false;

    try
    {
      await CashMobile.Clases.utils.Pulsacion(frSalir, btnSalir);

      // The page closes only when the server answers; with no connection the operator is warned
      // and stays here.
      if (!await TestearConexion_WIFI(true) )
      {
        await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
      } else
        await Navigation.PopModalAsync();
    }
    catch(Exception ex)
    {
      var Gestor_Error = new GestorErrores(FormError + "Error al salir de MensaCoc", ex, "");
    }

    // Reached on success, failure and caught exceptions alike, so the button and guard are always
    // released after the try block.
    btnSalir.IsEnabled = true;
    Block = false;
  }

//##############################################################################################
// Enviar mensaje a cocina
//##############################################################################################
async void OnTap_BtnAceptar(object sender, EventArgs e)
{
  if (Block) return;
  btnAceptar.IsEnabled = false;
  // Disabling the whole grid also blocks list selection and editing of the custom text while the
  // send is in progress.
  GridGeneral.IsEnabled= false;
  Block = true;

  await CashMobile.Clases.utils.Pulsacion(frAceptar, btnAceptar);

  try
  {
    // The spinner is started on the main thread and stopped after the send, whatever its result.
    Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = true; });

    if (await EnviarMensaje())
    {
      // The global flag is set only after a successful send, so other code reading it can tell the
      // page closed after sending rather than through Salir.
      CashMobile.Constantes.Const_General.MensaCoc_Salir = true;
      await Navigation.PopModalAsync();
    }
    else
      await Mensaje("ERROR", "Error al enviar Mensaje a cocina", "Aceptar");

    Device.BeginInvokeOnMainThread(() => { aiCargando.IsRunning = false; });

  }
  catch(Exception ex)
  {
    var Gestor_Error = new GestorErrores(FormError + "Error evento Enviar mensaje a cocina", ex, "");
  }

  GridGeneral.IsEnabled = true;
  btnAceptar.IsEnabled  = true;
  Block = false;
}

//##############################################################################################
// Procedimiento Enviar mesaje a cocina
//##############################################################################################
async System.Threading.Tasks.Task<bool> EnviarMensaje()
{
// Starts true and is overwritten by MensajeCocina's result, or set to false if any step throws.
bool Result = true;

try
{
//------------------------------------------
  if (LisMensaCoc == null || LisMensaCoc.Count <= 0) return false;

// Compruebo la conexion
  if (!await TestearConexion_WIFI(true))
  {
    // Connection is checked before any note data is loaded, so no database work is attempted while
    // offline.
    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
    return false;
  }

  var _Nota = new CashMobile.BD.BD_Nota();

  // The pass copy is loaded before the session fields are copied in, so those fields end up
  // holding the values of the current note.
  await _Nota.CargaCopiaPase();

//Cargo datos de la sesion
  _Nota.CodigoLocal   = Nota_Ca.CodigoLocal;
  _Nota.NumOperador   = Nota_Ca.NumOperador;
  _Nota.NombreOperador= Nota_Ca.NombreOperador;
  _Nota.NumTerminal   = Nota_Ca.NumTerminal;
  _Nota.ConfigImpre   = Nota_Ca.ConfigImpre;
  _Nota.SerieFacturas = Nota_Ca.SerieFacturas;

//Comprobar si hay mensaje seleccionado
  if (lvMensaCoc.SelectedItem == null)
  {
    // Nothing is sent until a list row is selected; the custom text alone is not enough.
    await Mensaje("Atencion", "Debe seleccionar un Mensaje para enviar a cocina", "Aceptar");
    return false;
  }

// Compruebo que la mesa este ocupada
  var Mesa_Ocupada = await _Nota.MesaOcupada(Nota_Ca.Mesa, 1);

  // MesaOcupada returning 0 means the table is free; a message can only be sent for a table that
  // has an open note.
  if (Mesa_Ocupada == 0)
  {
    await Mensaje("Atencion", "La mesa debe estar ocupada", "Aceptar");
    return false;
  }

//Mensaje de cocina
  Result = await _Nota.MensajeCocina(Nota_Ca.Mesa, (CashMobile.Objetos.Obj_MensaCoc) lvMensaCoc.SelectedItem, edMensajePersonalizado.Text);

}
catch(Exception ex)
{
  var Gestor_Error = new GestorErrores(FormError + "Error enviar mensaje a cocina", ex, "");
  Result = false;
}

// False on every early exit, so OnTap_BtnAceptar shows its generic error alert after any specific
// warning shown here.
return Result;
}

  async System.Threading.Tasks.Task<bool> Mensaje(string _Titulo, string _Mensaje, string _Boton)
  {
    // The result is always true once the dialog is closed; it exists so callers can await the
    // alert before going on.
    await DisplayAlert(_Titulo, _Mensaje, _Boton);
    return true;
  }

//**********************************************************************************************
// Testear Conexion WIFI
//**********************************************************************************************
async System.Threading.Tasks.Task<bool> TestearConexion_WIFI(bool _Reconectar)
{
// Stays false if the test throws, so an exception counts as no connection after it is logged.
bool _Result  = false;

try
{
  var ConectadoBD = new CashMobile.Clases.ConectadoBD();

  _Result = await ConectadoBD.TestearConexion();
}
catch(Exception ex)
{
  var Gestor_Error = new GestorErrores(FormError + "Error Testear Conexion WIFI ", ex, "");
}

return _Result;

}

  }
}
