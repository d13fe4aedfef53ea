/*
 * Declares the contract a client uses to reach a remote data service. It has one synchronous Init
 * call that takes a host, port and timeout, two events for connection-state changes and command
 * timeouts, and many Task-returning methods that load, check, save and process records. Most
 * methods take plain integer codes and return a shared result object, a list, a bool or a string,
 * so callers await each one.
 */
using MobileCash.Shared.Config;
using MobileCash.Shared.Objects;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace MobileCash.Shared.Interfaces
{
    public interface IDataService
    {
        event EventHandler<ConnectionStateChangedEventArgs> OnConnectionStateChanged;
        event EventHandler<CommandTimeoutEventArgs> OnTimeOut;

        /// <summary>
        /// Host, port and timeout arrive as separate values, and this signature does not fix the
        /// timeout's unit, so callers and implementations must agree on it.
        /// </summary>
        void Init(string host, int port, int timeout);

        Task<Obj_ConfigInicial> CargaConfiguracionInicial(IConfigTpv cfg_Tpv, int sala);
        Task<Obj_Camarero_Svr> CargaPermisos(int _CodLocal, int _Operador);
        Task<List<Obj_Camarero_Svr>> CargaCamareros(int _CodigoLocal, int _CentroVenta);
        Task<bool> PasswordHT(int _CodigoLocal, int _PW);

        Task<ConfigTpv_Svr> CargarConfiguracion(int _CodMobile);
        /// <summary>
        /// Overloaded by the GuardarConfiguracion below. This one takes an int code and returns
        /// bool, while the other takes an Obj_ConfigHT and returns Obj_Result_IntStr, so argument
        /// types decide which overload runs.
        /// </summary>
        Task<bool> GuardarConfiguracion(int _CodMobile, IConfigTpv _cfg_Tpv);
        Task<ConfigTpv> CopiarConfiguracion(int _Terminal, int _CodMobile);

        Task<Obj_Empleado> CargaEmpleado(int CodigoLocal, int CodEmpleado);
        Task<List<Obj_Impresora>> CargaImpresoras();
        Task<string> CargaNombreCliente();
        Task<List<Obj_ClienteEnCuenta_Svr>> CargaClientesEnCuenta(int _CodigoLocal);

        Task<List<Obj_CodBarras>> CargaCodBarras(int codLocal, IConfigTpv cfg_Tpv);
        Task<List<Obj_GrupCu_Svr>> CargarComboCu(int codigoLocal);

        Task<bool> ComprobarCodigoCliente(int codCli);
        /// <summary>
        /// Four string and two int arguments sit side by side here, so swapping two strings still
        /// compiles and only shows up at run time.
        /// </summary>
        Task<bool> ComprobarLicencia(string _CrossDeviceInfoId, string _CrossDeviceInfoDeviceName, int _CodigoCliente, int _CodigoMobile, string _Terminal, string _NombreMobile);
        Task<Obj_Result_IntStr> ComprobarVersionCM(string versionCM);
        Task<bool> ComprobarRecargarDatos(int CodigoMobile);
        Task<bool> CompruebaCabMenu(int _CodigoLocal, Obj_CompruebaMenu _Obj_CompruebaMenu);
        Task<bool> ComprobarFecha(DateTime _FechaSys);

        /// <summary>
        /// These loaders return a single string each; its layout is left to the implementation and
        /// must be parsed the same way by callers.
        /// </summary>
        Task<string> CargarCodigosMobile(string _CrossDeviceInfoID);
        Task<string> CargarCodigoCliente();
        Task<string> CargarNombreMobile(string _CodMobile);
        Task<string> CargarCentrosVenta(int codLocal);
        Task<string> CargarSeriesFacturas();
        Task<string> CargarCodigosImpresion();
        Task<string> CargarCodigosLocal();

        Task<Obj_Result_IntStr> GuardarConfiguracion(IConfigTpv configTpv, Obj_ConfigHT _ConfigHT);
        Task<string> TestearConexiones(string _DatosSource, string _ImpreSource, string _ConfigSource);

        Task<List<Obj_ExtraCa_Svr>> CargaExtraCa(int _CodigoLocal, int _CentroVenta, IConfigTpv _Cfg_Tpv);
        Task<List<Obj_ExtraCu_Svr>> CargaExtraCu(int _CodigoLocal, IConfigTpv _Cfg_Tpv);

        Task<bool> FacturarMesaAsync(Obj_FacturarMesa _FacturarMesa);
        Task<List<Obj_FormaCobro_Svr>> CargaFormasCobro(int _CodigoLocal);

        Task<List<Obj_GrupCa_Svr>> CargaGrupCa(int _CodigoLocal, int _CentroVenta, IConfigTpv _Cfg_Tpv);
        Task<List<Obj_GrupCu_Svr>> CargaGrupCu(int _CodigoLocal, IConfigTpv _Cfg_Tpv);
        /// <summary>
        /// Returns ObservableCollection rather than List, so the result raises collection-change
        /// notifications when items are added or removed.
        /// </summary>
        Task<ObservableCollection<Obj_Nota_Svr>> CargarHistoNota(int _CodigoLocal, int _Mesa, bool OrdenarPrioridad);

        Task<List<Obj_MensaCoc_Svr>> CargaMensaCoc(int _CodigoLocal);
        Task<Obj_Mesa> CargaMesa(int _CodigoLocal, int _NumMesa, int _CentroVenta);

        /// <summary>
        /// Locking returns an int while unlocking returns a bool, and both take the same three
        /// codes in the same order.
        /// </summary>
        Task<int> BloquearMesa(int _CodigoLocal, int _Mesa, int _Terminal);
        Task<bool> DesBloquearMesa(int _CodigoLocal, int _Mesa, int _Terminal);
        Task<int> MesaBloqueada(int _CodigoLocal, int vMesa);
        /// <summary>
        /// Rows to remove travel as a separate collection next to the note being processed,
        /// together with an explicit date.
        /// </summary>
        Task<Obj_Result_IntStr> ProcesarModificarNotaAsync(Obj_ProcesarNota _ProcesarNota, ObservableCollection<Obj_Nota_Svr> _LisElimina, DateTime _Fecha);
        Task<Obj_Nota_Ca> CargarNotaCa(int _CodigoLocal, int _Sala, int _Mesa, int _Cuenta);

        Task<Obj_EstadoMesa> EstadoMesa(int vCodLocal, int vMesa);
        Task<bool> CambiarComensales(int _CodigoLocal, int _Mesa, int _Comensales);
        Task<bool> CambiarConsumoMinimo(int _CodigoLocal, int _Mesa, decimal _ConsumoMinimo);

        Task<List<Obj_MesaPlano_Svr>> CrearPlano_BD(int _Sala, double _Redimensionar);
        Task<List<Obj_MesaEstado>> ActualizarPlano_BD(string mesasSQL);
        Task<List<Obj_Plano_Svr>> CargaPlanos(int _CentroVenta);

        /// <summary>
        /// The bool decides whether the table is also unlocked as part of this call, and a token
        /// string travels with it.
        /// </summary>
        Task<Obj_Result_IntStr> ProcesarNotaAsync(Obj_ProcesarNota _ProcesarNota, bool _DesbloquearMesa, string _MesaToken);
        Task<List<Obj_Servicio_Svr>> CargaServicios(int _CodigoLocal);
        Task<List<Obj_StockOut>> CargaStockOut(int _CodigoLocal);
        Task<Obj_Total> CargarTotal(Obj_Total _Obj_Total);

        Task<bool> MensajeCocina(int _CodigoLocal, int _Mesa, Obj_MensaCoc_Svr _Obj_MensaCoc, string _MensajePersonalizado, int _NumTerminal, int _SerieFacturas, int _NumOperador, int _ConfigImpre, DateTime _Fecha);
        /// <summary>
        /// Tax and surcharge rates come in as double arrays, while other money values in this
        /// interface, such as the minimum spend, use decimal.
        /// </summary>
        Task<bool> ImprimirProforma(
                int Tot_Bases,
                double[] Tipo_Iva,
                double[] Tipo_Rec,
                Boolean _IvaIncluido,
                Obj_Nota_Ca nota_Ca,
                DateTime vFecha,
                DateTime vHora,
                int vOperador
            );

        Task<Obj_Result_IntStr> CambiaMesa(Obj_Nota_Ca nota_Ca, int vMesaOrigen, int vMesaDestino, int vCentroVenta);
        Task<Obj_NotaTotal> CargaTotalesNota(int _CodigoLocal, int _Mesa);
    }
}
