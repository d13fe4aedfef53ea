using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;

using Xamarin.Forms;
using CashMobile.BD;
using CashMobile.Config;
using CashMobile.Constantes;
using CashMobile.Objetos;

namespace CashMobile
{
    /// <summary>
    /// Estado de la pantalla TPV: los datos que recibe al abrir la mesa, la nota que se va
    /// tecleando y los indicadores que comparten el resto de partes de la clase.
    /// </summary>
    public partial class TpvPage : ContentPage
    {
        #region "Variables"

        private string FormError = "(TPV) ";
        private string msgCodBarrasError = "CODIGO NO ENCONTRADO";

        public Cfg_Tpv _Cfg_Tpv;
        public BD_GrupCa GrupCa;
        public BD_GrupCu GrupCu;
        public BD_ExtraCa ExtraCa;
        public BD_ExtraCu ExtraCu;
        public BD_ComboCu ComboCu;
        public BD_CodBarras CodBarras;
        public Obj_Nota_Ca Nota_Ca;
        public Obj_Mesa Mesa;
        public Obj_Camarero Camarero;
        public PlanoMesasPage PlanoPadre { get; set; }

        public ObservableCollection<Obj_Nota> LisNota = new ObservableCollection<Obj_Nota>();   // Lineas pendientes de enviar
        public List<Obj_Nota> LisNotaOld = new List<Obj_Nota>();                                // Lineas ya enviadas (historico)

        private BD_OpcionesTpv OpcionesTpv;
        private BD_FuncionesTpv FuncionesTpv;
        private BD_StockOut StockOut = new BD_StockOut();

        public Timer timerReconexion;
        private int _Reconexiones = 0;

        /// <summary>
        /// "GRUPO", "EXTRA" o "COMBO": panel que se ve a la izquierda y abajo.
        /// </summary>
        private string MostraGrupo = "GRUPO";
        /// <summary>
        /// Extras que aun se piden para la ultima linea (0 = ninguno obligado).
        /// </summary>
        private int CanExtras = 0;

        /// <summary>
        /// Un solo bloqueo para todas las acciones del usuario: cada evento sale en cuanto esta puesto.
        /// </summary>
        private bool Block = false;
        private bool Block_TestearWifi = false;
        /// <summary>
        /// Falso hasta acabar la primera aparicion; la seleccion del grupo hecha al construir la
        /// pantalla no se guarda como ultimo grupo.
        /// </summary>
        private bool Block_PrimerAppear = false;
        private bool IniciarGrupo = false;

        #endregion

        #region "Constructor"

        public TpvPage(Cfg_Tpv _Cfg_Tpv_Tmp,
                       BD_GrupCa _GrupCa,
                       BD_GrupCu _GrupCu,
                       BD_ExtraCa _ExtraCa,
                       BD_ExtraCu _ExtraCu,
                       Obj_Nota_Ca _Nota_Ca,
                       Obj_Mesa _Mesa,
                       Obj_Camarero _Camarero,
                       BD_ComboCu _ComboCu,
                       BD_CodBarras _CodBarras)
        {
            try
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this, false);

                _Cfg_Tpv = _Cfg_Tpv_Tmp;
                GrupCa = _GrupCa;
                GrupCu = _GrupCu;
                ExtraCa = _ExtraCa;
                ExtraCu = _ExtraCu;
                Nota_Ca = _Nota_Ca;
                Mesa = _Mesa;
                Camarero = _Camarero;
                ComboCu = _ComboCu;
                CodBarras = _CodBarras;
                // La mesa se cobra en TotalPage; al volver, OnAppearing mira este indicador.
                Const_General.Total_Salir = false;

                ConfiguracionInicial();
                CalculatorGridCode();

                // El timer se crea parado; solo lo arranca un test de conexion fallido que pida reconectar.
                timerReconexion = new Timer();
                timerReconexion.Interval = 500;
                timerReconexion.Elapsed += TimerReconexion_Elapsed;
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error al crear TPV", ex, "");
            }
        }

        #endregion

        #region "Appearing / Disappearing"

        /// <summary>
        /// La primera vez carga los agotados (StockOut); cada vez muestra las lineas ya enviadas de
        /// la mesa mientras no haya nada pendiente. Tras cobrar la mesa en TotalPage sale de ella.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // Mesa cobrada: se sale como tras enviar (SalirMesa respeta NoSalirTPV)
                if (Const_General.Total_Salir)
                {
                    Const_General.Total_Salir = false;
                    await SalirMesa();
                    if (!Mesa.NoSalirTPV) return;
                }

                if (!Block_PrimerAppear)
                {
                    await StockOut.Cargar(_Cfg_Tpv.CodigoLocal);
                    Block_PrimerAppear = true;
                }

                await VerNotaOld(true);
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error OnAppearing TPV ", ex, "");
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // Sin reintentos de conexion mientras otra pagina tapa esta, ni aviso antiguo al volver.
                if (timerReconexion.Enabled)
                {
                    timerReconexion.Stop();
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    frConexion.IsVisible = false;
                    lbConexion.IsVisible = false;
                });
            }
            catch (Exception ex)
            {
                new GestorErrores(FormError + "Error Disappearing TPV ", ex, "");
            }
        }

        /// <summary>
        /// Se ignora la tecla atras: solo Enviar, Anular, Proforma o Factura dejan la mesa, y asi
        /// se desbloquea.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        #endregion
    }
}
