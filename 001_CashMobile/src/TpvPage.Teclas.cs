/*
 * Runs the command keys of the point-of-sale order page: sending pending lines, invoicing, pro
 * forma, cancelling, the functions menu and edits to single order lines. Each tap handler first
 * checks the shared Block flag and sets it, so only one key action runs at a time while others
 * return at once. Most handlers also disable their own button and call utils.Pulsacion for press
 * feedback. Invoice and pro forma share one chain: connection test, then EnviarNota to check menu
 * counts and process LisNota, then a store check that the table is occupied and its menu items fit
 * the menu headers, and only then TotalPage or the printed pro forma. Line edits find the lvNota
 * selection in LisNota, change that row, call ReplicaExtras to carry the change to its following
 * lines, then rebind the list and reselect the row. Errors go to GestorErrores and are not
 * rethrown, so handlers always reach their cleanup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using CashMobile.Objetos;
using CashMobile.BD;
using CashMobile.Constantes;
using CashMobile.Clases;
using CashMobile.Enums;
using CashMobile.Config;
using Xamarin.Forms.Xaml;

namespace CashMobile
{
    public partial class TpvPage : ContentPage
    {
        /// <summary>
        /// Processes the pending lines in LisNota before invoicing or a pro forma. It returns false
        /// when the menu check or ProcesarNota fails, and also when an exception is logged. With an
        /// empty LisNota nothing is checked or processed and it still returns true.
        /// </summary>
        private async Task<Boolean> EnviarNota()
        {
            Boolean _Result = true;
            try
            {
                if(LisNota.Count > 0)
                {
                    // The menu header check runs only when the character at the Menus position of
                    // the ControlArticulosMenu string is '1'. Any other value skips it.
                    if (_Cfg_Tpv.ControlArticulosMenu[(int)Pos_ControlArticulosMenu.Menus] == '1')
                    {                   
                        // Checks the page's unsent lines (origin "E") against the table's menu
                        // headers. The invoice and pro forma paths later repeat the check with
                        // origin "F" and no line list.
                        Obj_CompruebaMenu _Obj = new Obj_CompruebaMenu();
                        _Obj.Mesa = Nota_Ca.Mesa;
                        _Obj.CargarListaNota(LisNota);                   
                        _Obj.Origen = "E";
                        _Obj.ControlArticulosMenu = _Cfg_Tpv.ControlArticulosMenu;

                        BD_CompruebaMenu _BD_CompruebaMenu = new BD_CompruebaMenu();
                        if (await _BD_CompruebaMenu.CompruebaCabMenu(_Obj) == false)
                        {
                            // The progress bar is hidden here because the warning waits for the
                            // user and the caller's cleanup only runs after this method returns.
                            this.ProgressBarEnvio.IsVisible = false;
                            this.lbProgresBarEnvio.IsVisible = false;
                            await Mensaje("Atención", "Revise la nota porque tiene más ARTICULOS de MENU que los que permiten los MENUS introducidos", "Aceptar");
                            return false;
                        }
                    }

                    if(await ProcesarNota() == false)
                    {
                        // Only logs the failure. The false result stops OnBtnFactura and
                        // OnBtnProforma from going on to invoice or print.
                        new GestorErrores(FormError + "Error al Enviar Nota", "TPVPage");
                        return false;
                    }
                }
                //barra progreso enviar nota
                Device.BeginInvokeOnMainThread(() =>
                {                   
                    // This runs on both the processed path and the empty-note path, so the bar is
                    // filled before the table checks that follow.
                    this.ProgressBarEnvio.Progress = 1;
                    this.lbProgresBarEnvio.Text = "80%";
                });
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Enviar Nota", _Ex, "");
                _Result = false;
            }
            return _Result;
        }
        #region TECLA FACTURAR
        /// <summary>
        /// Tap handler for the invoice key. It locks the whole page (slMain) as well as the button
        /// while the network and store work runs. The result of OnBtnFactura is ignored here.
        /// </summary>
        async void OnTap_btnFactura(object sender, System.EventArgs e)
        {
            // Block is shared by every key handler on the page. A second tap during an awaited
            // action returns here without doing anything.
            if (this.Block == true) return;
            this.btnFactura.IsEnabled = false;
            this.slMain.IsEnabled = false;
            this.Block = true;

            try
            {
                await Clases.utils.Pulsacion(frFactura, btnFactura);

                //barra progreso enviar nota
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The bar starts at 5% and is filled by EnviarNota. The UI changes are posted
                    // to the main thread.
                    this.ProgressBarEnvio.Progress = 0.05;
                    this.lbProgresBarEnvio.Text = "5%";
                    this.ProgressBarEnvio.IsVisible = true;
                    this.lbProgresBarEnvio.IsVisible = true;
                    this.aiCargando.IsRunning = true;
                });

                //facturar nota                
                await OnBtnFactura();
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error Evento Facturar Nota", _Ex, "");
            }

            // The cleanup has its own try because the first catch logs and swallows errors. This
            // way the page is re-enabled and Block cleared even when invoicing failed.
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.aiCargando.IsRunning = false;
                    this.ProgressBarEnvio.IsVisible = false;
                    this.lbProgresBarEnvio.IsVisible = false;
                });

                Block = false;
                this.btnFactura.IsEnabled = true;
                this.slMain.IsEnabled = true;
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error IsEnabled Factura", _Ex, "");
            }
        }

        /// <summary>
        /// Returns false only when the connection test fails. After that it returns true even if
        /// EnviarNota or FacturarMesa fail, because those report their own errors.
        /// </summary>
        private async Task<Boolean> OnBtnFactura()
        {
            try
            {
                //comprobar que hay conexion antes de enviar los pedidos
                if(await TestearConexion_WIFI(true) == false)
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }

                //grabar cocina que falte
                if (await EnviarNota() == true)
                {
                    // Invoicing is reached only when the pending lines were checked and processed,
                    // so a menu count problem or a processing error stops it here.
                    await FacturarMesa();
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Facturar Nota", _Ex, "");
            }
            return true;          
        }
        /// <summary>
        /// Checks on the store that the table has an open note and that its menu items fit the menu
        /// headers, then opens TotalPage as a modal. It returns true as soon as the page has been
        /// pushed. What follows is handled by TotalPage.
        /// </summary>
        private async Task<Boolean> FacturarMesa()
        {
            Boolean _Result = true;
            try
            {               
                /* Comprobar que la mesa tiene nota */
                BD_Nota_Ca _BD_Nota_Ca = new BD_Nota_Ca();
                // MesaOcupada returning 0 is taken as an empty table. Any other value allows
                // invoicing.
                if (await _BD_Nota_Ca.MesaOcupada(Nota_Ca.Mesa, 1, _Cfg_Tpv.CodigoLocal) == 0)
                {
                    await Mensaje("Atención", "La mesa esta vacia, no puede facturarla", "Aceptar");
                    return false;
                }

                /* Comprobar los menus no pasen de la cabeceras indicadas */
                Obj_CompruebaMenu _ObjMenu = new Obj_CompruebaMenu();
                _ObjMenu.Mesa = Nota_Ca.Mesa;
                // No line list is attached here, because the pending lines have already gone
                // through EnviarNota. Origin "F" selects the invoice-time variant of the check.
                _ObjMenu.LisNota = null;
                _ObjMenu.Origen = "F";
                _ObjMenu.ControlArticulosMenu = _Cfg_Tpv.ControlArticulosMenu;

                BD_CompruebaMenu _BD_CompruebaMenu = new BD_CompruebaMenu();
                if (await _BD_CompruebaMenu.CompruebaCabMenu(_ObjMenu) == false)
                {
                    await Mensaje("Atención", "Demasiados artículos de menú para las cabeceras de menú entradas", "Aceptar");
                    return false;
                }

                // TotalPage gets the configuration, the note header, the waiter and the table, so
                // the payment step uses the same context as this page.
                TotalPage _TotalPage = new TotalPage(_Cfg_Tpv, Nota_Ca, Camarero, Mesa);
                await this.Navigation.PushModalAsync(_TotalPage);
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Facturar Nota", _Ex, "");
                _Result = false;
            }

            return _Result;
        }
        #endregion

        #region TECLA PROFORMA

        /// <summary>
        /// Tap handler for the pro forma key. It follows the same lock, progress and cleanup
        /// pattern as the invoice key. The difference is that a successful print makes the page
        /// leave the table through SalirMesa.
        /// </summary>
        async void OnTap_btnProforma(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            this.btnProforma.IsEnabled = false;
            this.slMain.IsEnabled = false;
            this.Block = true;
            Boolean _Salir = false;

            try
            {
                await Clases.utils.Pulsacion(frProforma, btnProforma);

                //barra progreso enviar nota
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.ProgressBarEnvio.Progress = 0.05;
                    this.lbProgresBarEnvio.Text = "5%";
                    this.ProgressBarEnvio.IsVisible = true;
                    this.lbProgresBarEnvio.IsVisible = true;
                    this.aiCargando.IsRunning = true;
                });

                //Pedir proforma
                _Salir = await OnBtnProforma();
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error Evento Proforma ", _Ex, "");
            }

            try
            {
                // Only a true result from OnBtnProforma, which means the pro forma was printed,
                // leads to SalirMesa. On any failure the user stays on the table.
                if (_Salir == true)
                {
                    await SalirMesa();
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The frame colour is set back to ColorGrisFuerte together with the progress
                    // cleanup.
                    this.frProforma.BackgroundColor = Cfg_Global.ColorGrisFuerte;
                    this.aiCargando.IsRunning = false;
                    this.ProgressBarEnvio.IsVisible = false;
                    this.lbProgresBarEnvio.IsVisible = false;
                });

                Block = false;
                this.btnProforma.IsEnabled = true;
                this.slMain.IsEnabled = true;
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error IsEnabled Proforma", _Ex, "");
            }
        }

        /// <summary>
        /// Returns the result of ProformaMesa. It returns false when there is no connection, when
        /// EnviarNota fails, or when an exception is logged.
        /// </summary>
        private async Task<Boolean> OnBtnProforma()
        {
            Boolean _Result = false;
            try
            {
                //comprobar que hay conexion antes de enviar los pedidos
                if (await TestearConexion_WIFI(true) == false)
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    return false;
                }

                //grabar cocina que falte
                if (await EnviarNota() == true)
                {
                    _Result = await ProformaMesa();
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Proforma Nota", _Ex, "");                
            }
            return _Result;
        }
        /// <summary>
        /// Runs the same occupied-table and menu-header checks as FacturarMesa. It then builds a
        /// BD_Nota from the current note header and the stored table record, and prints the pro
        /// forma with them. The print result becomes the method's result.
        /// </summary>
        private async Task<Boolean> ProformaMesa()
        {
            Boolean _Result = true;
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {                    
                    // The bar is shown as complete before the store checks, since the lines have
                    // already been processed by EnviarNota.
                    this.ProgressBarEnvio.Progress = 1;
                    this.lbProgresBarEnvio.Text = "100%";
                });


                /* Comprobar que la mesa tiene nota */
                BD_Nota_Ca _BD_Nota_Ca = new BD_Nota_Ca();
                if (await _BD_Nota_Ca.MesaOcupada(Nota_Ca.Mesa, 1, _Cfg_Tpv.CodigoLocal) == 0)
                {
                    await Mensaje("Atención", "La mesa esta vacia, no puede hacer proforma", "Aceptar");
                    return false;
                }

                /* Comprobar los menus no pasen de la cabeceras indicadas */
                 Obj_CompruebaMenu _ObjMenu = new Obj_CompruebaMenu();
                _ObjMenu.Mesa = Nota_Ca.Mesa;
                _ObjMenu.LisNota = null;
                _ObjMenu.Origen = "F";
                _ObjMenu.ControlArticulosMenu = _Cfg_Tpv.ControlArticulosMenu;

                BD_CompruebaMenu _BD_CompruebaMenu = new BD_CompruebaMenu();
                if (await _BD_CompruebaMenu.CompruebaCabMenu(_ObjMenu) == false)
                {
                    await Mensaje("Atención", "Demasiados artículos de menú para las cabeceras de menú entradas", "Aceptar");
                    return false;
                }

                BD_Nota _Nota = new BD_Nota();
                // The operator, terminal, printer configuration and invoice series are copied from
                // Nota_Ca only after CargaCopiaPase has completed.
                await _Nota.CargaCopiaPase();
                _Nota.CodigoLocal = Nota_Ca.CodigoLocal;
                _Nota.NumOperador = Nota_Ca.NumOperador;
                _Nota.NombreOperador = Nota_Ca.NombreOperador;
                _Nota.NumTerminal = Nota_Ca.NumTerminal;
                _Nota.ConfigImpre = Nota_Ca.ConfigImpre;
                _Nota.SerieFacturas = Nota_Ca.SerieFacturas;                

                BD_Mesa _BD_Mesa = new BD_Mesa();
                // The table is reloaded from the store by local code and table number instead of
                // using the page's Mesa field, and that record is passed to the print.
                await _BD_Mesa.Cargar(Nota_Ca.CodigoLocal, Nota_Ca.Mesa);
                Obj_Mesa _Mesa = _BD_Mesa.Mesa;

                _Result = await _Nota.ImprimirProforma(_Mesa, Nota_Ca);
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Proforma de la Nota", _Ex, "");
                _Result = false;
            }
            return _Result;
        }
        #endregion

        #region TECLA PROMOCION
        
        /// <summary>
        /// Only plays the press feedback and toggles Block and the button. It takes no other
        /// action.
        /// </summary>
        async void OnTap_BtnPromocion(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            this.btnPromocion.IsEnabled = false;
            Block = true;

            await Clases.utils.Pulsacion(frPromocion, btnPromocion);
            
            this.btnPromocion.IsEnabled = true;
            Block = false;
        }
        #endregion

        #region TECLA ANULAR
        
        /// <summary>
        /// Leaves the order screen without invoicing. It first unlocks the table for this terminal
        /// and then closes the page. Pending unsent lines are discarded only after the user
        /// confirms.
        /// </summary>
        async void OnTap_BtnAnular(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;

            this.btnAnular.IsEnabled = false;
            Block = true;

            try
            {
                await Clases.utils.Pulsacion(frAnular, btnAnular);

                //comprobar que hay conexion antes de enviar los pedidos
                if (await TestearConexion_WIFI(true) == false)
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                    // Every early return has to clear Block and re-enable the button itself,
                    // because the common reset at the end is skipped.
                    this.ProgressBarEnvio.IsVisible = false;
                    this.lbProgresBarEnvio.IsVisible = false;
                    Block = false;
                    this.btnAnular.IsEnabled = true;
                    return;
                }

                // Only tables of type 1 are blocked from being left while the store still holds an
                // open note for them. Other table types skip this check.
                if (Mesa.TipoMesa == 1)
                {
                    //como la mesa esta ocupada no dejamos salir
                    BD_Nota_Ca _BD_Nota_Ca = new BD_Nota_Ca();
                    if (await _BD_Nota_Ca.MesaOcupada(Mesa.Mesa, 1, _Cfg_Tpv.CodigoLocal) != 0)
                    {
                        await Mensaje("ATENCION", "No puede salir porque tiene nota pendiente, debe facturarla", "Aceptar");
                        this.ProgressBarEnvio.IsVisible = false;
                        this.lbProgresBarEnvio.IsVisible = false;
                        Block = false;
                        this.btnAnular.IsEnabled = true;
                        return;
                    }
                }

                if (LisNota.Count > 0)
                {
                    String[] _Opciones = { "Anular y Salir", "Continuar" };
                    var action = await this.DisplayActionSheet("Seleccionar", "Cancelar", null, _Opciones);
                    // IndexOf gives -1 when the user picks Cancelar or dismisses the sheet. That
                    // matches no case, so nothing happens and the page stays open.
                    switch (System.Array.IndexOf(_Opciones, action))
                    {
                        case 0:
                            // Clearing LisNota drops lines that were never sent, before the table
                            // is unlocked and the screen closed.
                            if (LisNota.Count > 0) LisNota.Clear();
                            //desbloqueo mesa
                            BD_Mesa _BD_Mesa = new BD_Mesa();
                            // The unlock passes this terminal's number, so the lock taken for this
                            // terminal is released.
                            await _BD_Mesa.DesBloquear(Nota_Ca.CodigoLocal, Nota_Ca.Mesa, Const_General.NumTerminal);
                            await CerrarPantalla();                            
                            break;
                        case 1:
                            break;
                    }
                }
                else
                {
                    //desbloqueo mesa
                    BD_Mesa _BD_Mesa = new BD_Mesa();
                    await _BD_Mesa.DesBloquear(Nota_Ca.CodigoLocal, Nota_Ca.Mesa, Const_General.NumTerminal);
                    await CerrarPantalla();
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Anular Nota", _Ex, "");
            }

            // This reset also runs after CerrarPantalla, and after the Continuar or cancel
            // choices.
            this.btnAnular.IsEnabled = true;
            Block = false;
        }
        #endregion

        #region TECLA FUNCIONES

        /// <summary>
        /// Opens the functions sheet with three choices: kitchen messages, changing table and
        /// changing diners. Only Block guards it; no button is disabled.
        /// </summary>
        private async void BtnFunciones_Pressed(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            Block = true;

            try
            {
                await Clases.utils.Pulsacion(btnFunciones);

                String[] _Opciones = { "Mensajes a Cocina", "Cambiar a Mesa", "Cambiar Comensales" };
                var action = await this.DisplayActionSheet("Funciones", "Cancelar", null, _Opciones);
                switch (System.Array.IndexOf(_Opciones, action))
                {
                    // Kitchen messages need the waiter's MensajesCocina permission, a connection,
                    // and a table that is occupied on the store. This occupied check uses the
                    // note's local code instead of the configuration's.
                    case 0:
                        //mensajes cocina                        
                        if (Camarero.MensajesCocina == false)
                        {
                            await Mensaje("ATENCION", "Este camarero no tiene permisos para enviar Mensajes a Cocina", "Aceptar");
                            Block = false;
                            return;
                        }

                        //comprobar que hay conexion antes de enviar los pedidos
                        if (await TestearConexion_WIFI(true) == false)
                        {
                            await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                            Block = false;
                            return;
                        }

                        BD_Nota_Ca _BD_Nota_Ca = new BD_Nota_Ca();
                        if (await _BD_Nota_Ca.MesaOcupada(Nota_Ca.Mesa, 1, Nota_Ca.CodigoLocal) == 0)
                        {
                            await Mensaje("Atencion", "La mesa debe estar ocupada para enviar mensajes a cocina", "Aceptar");
                            // break, unlike the early returns above, leaves through the common
                            // Block reset after the switch.
                            break;
                        }

                        // ConfigIni is awaited before the push so the message page is set up when
                        // it appears.
                        MensaCocPage _MensaCocPage = new MensaCocPage(Nota_Ca);
                        await _MensaCocPage.ConfigIni();
                        await this.Navigation.PushModalAsync(_MensaCocPage);

                        break;
                    // Changing table needs the CambioMesa permission and a connection. The actual
                    // change is done by PedirCambiarAMesa.
                    case 1:
                        //cambio de mesa                        
                        if (Camarero.CambioMesa == false)
                        {
                            await Mensaje("ATENCION", "Este camarero no tiene permisos para Cambiar de Mesa", "Aceptar");
                            Block = false;
                            return;
                        }

                        //comprobar que hay conexion antes de enviar los pedidos
                        if (await TestearConexion_WIFI(true) == false)
                        {
                            await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");
                            Block = false;
                            return;
                        }

                        await PedirCambiarAMesa();
                        break;
                    // Changing diners has no permission or connection check here.
                    case 2:
                        //cambio de comensales
                        await PedirComensales();
                        break;
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error tecla funciones", _Ex, "");
            }

            Block = false;
        }
        #endregion

        #region TECLAS LINEAS PEDIDO
        /// <summary>
        /// Opens the quantity prompt for the selected line. Lines of type "E" are refused, and so
        /// is a selection that is not found in LisNota.
        /// </summary>
        async void OnTap_BtnCantidad(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            this.btnCantidad.IsEnabled = false;
            Block = true;

            try
            {
                await Clases.utils.Pulsacion(frCantidad, btnCantidad);

                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    // IndexOf returns -1 when the selected item is not in LisNota, including when
                    // the cast gives null. The check below handles that case.
                    int _Posi = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_Posi < 0)
                    {
                        this.btnCantidad.IsEnabled = true;
                        Block = false;
                        return;
                    }
                    // Type "E" lines follow a main line and receive its changes through
                    // ReplicaExtras, so they are not edited directly.
                    if (LisNota[_Posi].Tipo == "E")
                    {
                        this.btnCantidad.IsEnabled = true;
                        Block = false;
                        return;
                    }

                    await PedirCantidad(LisNota[_Posi]);
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al entrar Cantidad", _Ex, "");
            }
            this.btnCantidad.IsEnabled = true;
            Block = false;
        }
        /// <summary>
        /// Sets priority 1 to 4 on the selected non-"E" line. The chosen option index plus one
        /// becomes Prioridad.
        /// </summary>
        async void OnTap_BtnPrioridad(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            Block = true;
            try
            {
                await Clases.utils.Pulsacion(frPrioridad, btnPrioridad);

                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    int _PosiLis = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_PosiLis < 0)
                    {
                        Block = false;
                        return;
                    }
                    if (LisNota[_PosiLis].Tipo == "E")
                    {
                        Block = false;
                        return;
                    }
                    String[] _Opciones = { "Prioridad 1", "Prioridad 2", "Prioridad 3", "Prioridad 4" };
                    var action = await this.DisplayActionSheet("Funciones", "Cancelar", null, _Opciones);
                    int _Posi = System.Array.IndexOf(_Opciones, action);
                    // On cancel the index is -1 and the priority stays unchanged, but replication
                    // and the list refresh below still run.
                    switch (_Posi)
                    {
                        case 0:
                            LisNota[_PosiLis].Prioridad = 1;
                            break;
                        case 1:
                            LisNota[_PosiLis].Prioridad = 2;
                            break;
                        case 2:
                            LisNota[_PosiLis].Prioridad = 3;
                            break;
                        case 3:
                            LisNota[_PosiLis].Prioridad = 4;
                            break;
                    }
                    // The new priority is copied to the line's following extras.
                    ReplicaExtras(_PosiLis, "PRIORIDAD");

                    // Rebinding through null makes the ListView rebuild its rows from LisNota. The
                    // selection is then cleared and set back to the same object after scrolling to
                    // it.
                    this.lvNota.ItemsSource = null;
                    this.lvNota.ItemsSource = LisNota;
                    this.lvNota.SelectedItem = null;
                    Obj_Nota _Obj = LisNota[_PosiLis];
                    this.lvNota.ScrollTo(_Obj, ScrollToPosition.Start, true);
                    this.lvNota.SelectedItem = _Obj;
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Editar Prioridad ", _Ex, "");
            }
            Block = false;
        }
        /// <summary>
        /// Deletes the selected line. It first returns its quantity to the stock check, then tells
        /// the following extras line, and afterwards selects the neighbouring row. When the note
        /// becomes empty, the group view is reset.
        /// </summary>
        async void OnTap_BtnBorrar(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            
            Block = true;
            try
            {
                await Clases.utils.Pulsacion(btnBorrar);

                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    int _Posi = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_Posi < 0)
                    {
                        Block = false;
                        return;
                    }

                    //comprobar strock out si es venta comprobar
                    await ComprobarStockOut(LisNota[_Posi].ArticuloID, LisNota[_Posi].Cantidad * -1, false);

                    //si es una menu avisar a la linia extra que la eliminamos o que cambiamos por anulado
                    if (LisNota[_Posi].Tipo != "E" && (_Posi < LisNota.Count - 1))
                    {
                        if (LisNota[_Posi + 1].Tipo == "E")
                        {
                            ReplicaExtras(_Posi, "BORRAR");
                        }
                    }

                    LisNota.RemoveAt(_Posi);

                    if (LisNota.Count > 0)
                    {
                        // After removal the row that slid into the slot is selected. If the last
                        // row was deleted, the new last row is selected instead: with 3 lines and
                        // index 2 deleted, the count is 2 and _Posi becomes 1.
                        if (_Posi > (LisNota.Count - 1))
                        {
                            _Posi = LisNota.Count - 1;
                        }

                        Obj_Nota _Obj = LisNota[_Posi];
                        this.lvNota.ScrollTo(_Obj, ScrollToPosition.Start, true);
                        this.lvNota.SelectedItem = _Obj;
                    }
                }

                if (LisNota.Count <= 0)
                {
                    // An empty note sends the side panel back to the group view and sets the
                    // extras count to 0.
                    MostraGrupo = "GRUPO";
                    CanExtras = 0;
                    VerGruposExtras(MostraGrupo, CanExtras);
                }
            }   
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Borrar Articulo ", _Ex, "");
            }
            Block = false;
        }
        /// <summary>
        /// Opens the price prompt for the selected line. Unlike quantity, priority and invite, this
        /// key has no type "E" check, so an extras line can be priced.
        /// </summary>
        async void OnTap_BtnPrecio(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            this.btnPrecio.IsEnabled = false;

            Block = true;            
            try
            {
                await Clases.utils.Pulsacion(frPrecio, btnPrecio);

                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    int _Posi = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_Posi < 0)
                    {
                        this.btnPrecio.IsEnabled = true;
                        Block = false;
                        return;
                    }

                    await PedirPrecio(LisNota[_Posi]);
                }
            }   
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Editar Precio de Articulo ", _Ex, "");
            }

            this.btnPrecio.IsEnabled = true;
            Block = false;
        }
        /// <summary>
        /// Switches the selected line between normal ("N") and invited ("G"). Invited lines get
        /// price 0. Returning to normal restores the initial net and gross prices.
        /// </summary>
        async void OnTap_BtnInvitar(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            Block = true;
            try
            {
                await Clases.utils.Pulsacion(frInvitar, btnInvitar);

                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    int _Posi = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_Posi < 0)
                    {
                        Block = false;
                        return;
                    }
                    if (LisNota[_Posi].Tipo == "E")
                    {
                        Block = false;
                        return;
                    }

                    // Types other than "N" and "G", such as "M", keep their type and prices here,
                    // but their amounts are still recomputed below.
                    switch (LisNota[_Posi].Tipo)
                    {
                        case "N":
                            LisNota[_Posi].Tipo = "G";
                            LisNota[_Posi].Precio = 0;
                            LisNota[_Posi].PrecioBruto = 0;
                            break;
                        case "G":
                            LisNota[_Posi].Tipo = "N";
                            LisNota[_Posi].Precio = LisNota[_Posi].PrecioIni;
                            LisNota[_Posi].PrecioBruto = LisNota[_Posi].PrecioIniBruto;
                            break;
                    }
                    // Amount is quantity times price for both the net and the gross figures, e.g.
                    // 3 × 2.5 gives 7.5. An invited line gives 0.
                    LisNota[_Posi].Importe = LisNota[_Posi].Cantidad * LisNota[_Posi].Precio;
                    LisNota[_Posi].ImporteBruto = LisNota[_Posi].Cantidad * LisNota[_Posi].PrecioBruto;

                    ReplicaExtras(_Posi, "INVITAR");

                    this.lvNota.ItemsSource = null;
                    this.lvNota.ItemsSource = LisNota;
                    this.lvNota.SelectedItem = null;
                    Obj_Nota _Obj = LisNota[_Posi];
                    this.lvNota.ScrollTo(_Obj, ScrollToPosition.Start, true);
                    this.lvNota.SelectedItem = _Obj;
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Editar Invitar de Articulo ", _Ex, "");
            }
            Block = false;
        }
        /// <summary>
        /// Switches the selected line between normal and menu item ("M") only when its Menu field
        /// is 0. A menu item gets price 0, and any non-"N" type returns to "N" with its initial
        /// prices.
        /// </summary>
        async void OnTap_BtnMenu(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            Block = true;
            try
            {
                await Clases.utils.Pulsacion(frMenu, btnMenu);

                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    int _Posi = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_Posi < 0)
                    {
                        Block = false;
                        return;
                    }
                    if (LisNota[_Posi].Tipo == "E")
                    {
                        Block = false;
                        return;
                    }

                    int _Menu = LisNota[_Posi].Menu;
                    if (_Menu == 0)
                    {
                        // Any type other than "N" takes the else branch, so an invited "G" line
                        // also becomes "N" at full price.
                        if (LisNota[_Posi].Tipo == "N")
                        {
                            LisNota[_Posi].Tipo = "M";
                            LisNota[_Posi].Menu = 0;                               
                            LisNota[_Posi].Precio = 0;
                            LisNota[_Posi].PrecioBruto = 0;
                        }
                        else
                        {
                            LisNota[_Posi].Tipo = "N";
                            LisNota[_Posi].Precio = LisNota[_Posi].PrecioIni;
                            LisNota[_Posi].PrecioBruto = LisNota[_Posi].PrecioIniBruto;
                        }
                        
                    }
                    // When Menu is not 0 nothing above changes, but the amounts are still
                    // recomputed and replicated.
                    LisNota[_Posi].Importe = LisNota[_Posi].Cantidad * LisNota[_Posi].Precio;
                    LisNota[_Posi].ImporteBruto = LisNota[_Posi].Cantidad * LisNota[_Posi].PrecioBruto;

                    ReplicaExtras(_Posi, "MENU");

                    this.lvNota.ItemsSource = null;
                    this.lvNota.ItemsSource = LisNota;
                    this.lvNota.SelectedItem = null;
                    Obj_Nota _Obj = LisNota[_Posi];
                    this.lvNota.ScrollTo(_Obj, ScrollToPosition.Start, true);
                    this.lvNota.SelectedItem = _Obj;
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al pasar Articulo a Menu", _Ex, "");
            }
            Block = false;
        }
        /// <summary>
        /// Opens the description editor for the selected line, passing true to CambioTexto. There
        /// is no type "E" check.
        /// </summary>
        async void OnTap_BtnTexto(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;

            this.btnTexto.IsEnabled = false;
            Block = true;
            try
            {
                await Clases.utils.Pulsacion(frTexto, btnTexto);

                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    int _Posi = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_Posi < 0)
                    {
                        this.btnTexto.IsEnabled = true;
                        Block = false;
                        return;
                    }
                    
                    await CambioTexto(LisNota[_Posi], true);
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Editar Descripcion de Articulo ", _Ex, "");
            }
            this.btnTexto.IsEnabled = true;
            Block = false;
        }        
        /// <summary>
        /// Opens ZoomPage, which is given the note header, the live LisNota, the configuration, the
        /// table and the waiter. A connection is required first.
        /// </summary>
        async void OnTap_BtnLupa(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;

            this.btnLupa.IsEnabled = false;
            Block = true;
            try
            {
                await Clases.utils.Pulsacion(btnLupa);

                Device.BeginInvokeOnMainThread(() =>
                {
                    this.aiCargando.IsRunning = true;
                });

                //comprobar que hay conexion antes de enviar los pedidos
                if (await TestearConexion_WIFI(true) == false)
                {
                    await Mensaje("ATENCION", "No tiene conexion con el servidor, compruebe la conexion WIFI y vuelva a intentarlo", "Aceptar");                    
                    Block = false;
                    this.btnLupa.IsEnabled = true;
                    return;
                }

                ZoomPage _ZoomPage = new ZoomPage(Nota_Ca, LisNota, _Cfg_Tpv, Mesa, Camarero);
                // CargarIni is awaited before the push so the zoom page has its data when shown.
                await _ZoomPage.CargarIni();
                await this.Navigation.PushModalAsync(_ZoomPage);
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Pulsar Lupa", _Ex, "");
            }
             this.btnLupa.IsEnabled = true;
             Block = false;

            // The spinner started above is stopped after the modal push returns or an error is
            // logged.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.aiCargando.IsRunning = false;
            });
        }
        /// <summary>
        /// Only plays the press feedback while holding Block.
        /// </summary>
        async void OnTap_BtnTarifa(object sender, System.EventArgs e)
        {
            if (this.Block == true) return;
            
            Block = true;
            try
            {
                await Clases.utils.Pulsacion(frTarifa, btnTarifa);
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Editar Tarifa de Articulo ", _Ex, "");
            }
            Block = false;
        }        
        #endregion

        #region funciones

        /// <summary>
        /// Sets the selected line's quantity to _Cantidad, only if the stock check accepts the
        /// change. The list is refreshed and the row reselected either way. Every path, including a
        /// logged error, returns true.
        /// </summary>
        public async Task<Boolean> AsignarCantidad(Double _Cantidad)
        {
            try
            {
                if (LisNota.Count > 0 && lvNota.SelectedItem != null)
                {
                    int _Posi = LisNota.IndexOf(lvNota.SelectedItem as Obj_Nota);
                    if (_Posi < 0) return true;

                    // The stock check receives the difference, e.g. going from 2 to 5 checks +3
                    // and from 5 to 2 checks -3, with the flag true.
                    if (await ComprobarStockOut(LisNota[_Posi].ArticuloID, _Cantidad - LisNota[_Posi].Cantidad, true) == true)
                    {
                        LisNota[_Posi].Cantidad = _Cantidad;
                        LisNota[_Posi].Importe = LisNota[_Posi].Cantidad * LisNota[_Posi].Precio;
                        LisNota[_Posi].ImporteBruto = LisNota[_Posi].Cantidad * LisNota[_Posi].PrecioBruto;

                        // The new quantity is copied to the line's following extras.
                        ReplicaExtras(_Posi, "CANTIDAD");
                    }

                    this.lvNota.ItemsSource = null;
                    this.lvNota.ItemsSource = LisNota;
                    this.lvNota.SelectedItem = null;
                    Obj_Nota _Obj = LisNota[_Posi];
                    this.lvNota.ScrollTo(_Obj, ScrollToPosition.Start, true);
                    this.lvNota.SelectedItem = _Obj;
                }
            }
            catch (Exception _Ex)
            {
                new GestorErrores(FormError + "Error al Editar Cantidad de Articulo ", _Ex, "");
            }
            return true;
        }
        #endregion
    }
}
