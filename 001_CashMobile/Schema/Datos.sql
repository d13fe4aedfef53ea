-- CashMobile: tables of the Datos database that the app's SQL uses (001_CashMobile/src/BD).
-- Plain types that SQL Server and SQLite both accept. No data: the restaurant's desktop TPV fills it.
-- Column names that the app's joins leave unqualified must stay in one table only
-- (e.g. Codigo and Nombre in Empleado, not in Empleado_Permi; Tipo in Notas_Cu, not in Articulo).

CREATE TABLE Mesas (
    CodigoLocal INT NOT NULL,
    Sala INT NOT NULL,
    Mesa INT NOT NULL,
    Descripcion NVARCHAR(100),
    Personas INT,
    PedirPersonas BIT,
    NoSalirTPV BIT,
    MostrarFormaPago BIT,
    IVAIncluido BIT,
    Tarifa INT,
    TipoMesa INT,
    AutoArticulo INT,
    ArticuloID INT,
    MostrarTotal BIT,
    TarifasNuit NVARCHAR(100),
    Bloqueada INT,
    FEdit DATETIME,
    Servicio INT,
    PedirServicio BIT
);

CREATE TABLE Notas_Ca (
    CodigoLocal INT NOT NULL,
    Sala INT NOT NULL,
    Mesa INT NOT NULL,
    Cuenta INT NOT NULL,
    Estado INT,
    Personas INT,
    HoraApertura DATETIME,
    OperadorAbre INT,
    HoraPedido DATETIME,
    NumPedido INT,
    UltimMensaje INT,
    HoraMensaje DATETIME,
    Promocion INT
);

CREATE TABLE Notas_Cu (
    CodigoLocal INT NOT NULL,
    Sala INT NOT NULL,
    Mesa INT NOT NULL,
    Cuenta INT NOT NULL,
    Posi INT NOT NULL,
    ArticuloID INT,
    Descripcion NVARCHAR(100),
    Cantidad FLOAT,
    Precio FLOAT,
    Importe FLOAT,
    PrecioBruto FLOAT,
    ImporteBruto FLOAT,
    Coste FLOAT,
    PrecioIni FLOAT,
    PrecioIniBruto FLOAT,
    Prioridad INT,
    Tipo NVARCHAR(5),
    Iva INT,
    IvaIncluido BIT,
    Hora DATETIME,
    Tarifa INT,
    Impresora INT,
    Impresora2 INT,
    Impresora3 INT,
    Impresora4 INT,
    Menu INT,
    Operador INT
);

CREATE TABLE CfPromocion (
    CodigoLocal INT NOT NULL,
    Codigo INT NOT NULL,
    Descripcion NVARCHAR(100),
    Descuento INT,
    Familias NVARCHAR(255)
);

CREATE TABLE CfServicios (
    CodigoLocal INT NOT NULL,
    Codigo INT NOT NULL,
    Descripcion NVARCHAR(100),
    Imagen NVARCHAR(255),
    ArticuloID INT,
    Activo BIT
);

CREATE TABLE Empleado (
    CodigoLocal INT NOT NULL,
    Codigo INT NOT NULL,
    Nombre NVARCHAR(100),
    ClaveAcceso INT,
    FicharTrabajar BIT,
    Permisos INT,
    CentroVenta INT,
    Cajero BIT,
    Activo BIT,
    MensajeIni NVARCHAR(255),
    MensajeFin NVARCHAR(255)
);

CREATE TABLE Empleado_Permi (
    CodigoLocal INT NOT NULL,
    CodPermi INT NOT NULL,
    TPVTicket BIT,
    TPVPreTicket BIT,
    TPVBalanza BIT,
    TPVCajon BIT,
    TPVTarifa BIT,
    TPVPrecio BIT,
    TPVInvita BIT,
    TPVPrioridad BIT,
    TPVMenu BIT,
    TPVNegativo BIT,
    ZoomModificar BIT,
    TotalPromo BIT,
    TPVDescripcion BIT,
    MenuMesas NVARCHAR(20),
    TotalSinDetalle BIT
);

CREATE TABLE ClavesTPV (
    CodigoLocal INT NOT NULL,
    Password INT,
    PortatilHT BIT
);

CREATE TABLE Color (
    CodigoLocal INT NOT NULL,
    Codigo INT NOT NULL,
    Color INT,
    ColorTexto INT
);

CREATE TABLE Grup_Ca (
    CodigoLocal INT NOT NULL,
    Grupo INT NOT NULL,
    Descripcion NVARCHAR(100),
    Color INT,
    Imagen NVARCHAR(255),
    CentroVenta INT,
    Activo INT,
    DeFecha DATETIME,
    HaFecha DATETIME
);

CREATE TABLE Grup_Cu (
    CodigoLocal INT NOT NULL,
    Grupo INT NOT NULL,
    Posi INT NOT NULL,
    ArticuloID INT,
    Activo INT,
    DeFecha DATETIME,
    HaFecha DATETIME
);

CREATE TABLE Articulo (
    CodigoLocal INT NOT NULL,
    ArticuloID INT NOT NULL,
    Descripcion NVARCHAR(100),
    Extras INT,
    CantExtras INT,
    Coste FLOAT,
    Prioridad INT,
    Menu INT,
    TipoIva INT,
    IvaIncluido BIT,
    Impresora INT,
    Impresora2 INT,
    Impresora3 INT,
    Impresora4 INT,
    Familia INT,
    Color INT,
    MaxArtiMenu FLOAT
);

CREATE TABLE Tarifa_cu (
    CodigoLocal INT NOT NULL,
    ArticuloID INT NOT NULL,
    Tarifa INT NOT NULL,
    Precio FLOAT
);

CREATE TABLE Articulo_Combo (
    CodigoLocal INT NOT NULL,
    ArticuloID INT NOT NULL,
    Grupo INT,
    ComboID INT,
    Posi INT
);

CREATE TABLE Articulo_CBarras (
    CodigoLocal INT NOT NULL,
    ArticuloID INT NOT NULL,
    CodigoBarras NVARCHAR(50)
);

CREATE TABLE Articulo_Despiece (
    CodigoLocal INT NOT NULL,
    ArticuloID INT NOT NULL,
    Posi INT,
    Descripcion NVARCHAR(100)
);

CREATE TABLE Articulo_Menu (
    CodigoLocal INT NOT NULL,
    ArticuloID INT NOT NULL,
    MaxP1 FLOAT,
    MaxP2 FLOAT,
    MaxP3 FLOAT,
    MaxP4 FLOAT
);

CREATE TABLE Extra_Ca (
    CodigoLocal INT NOT NULL,
    Extra INT NOT NULL,
    Descripcion NVARCHAR(100),
    Imagen NVARCHAR(255),
    Color INT,
    CentroVenta INT,
    Activo INT,
    DeFecha DATETIME,
    HaFecha DATETIME
);

CREATE TABLE Extra_Cu (
    CodigoLocal INT NOT NULL,
    Extra INT NOT NULL,
    Posi INT NOT NULL,
    ArticuloID INT,
    Descripcion NVARCHAR(100),
    Activo INT,
    DeFecha DATETIME,
    HaFecha DATETIME,
    Color INT
);

CREATE TABLE StockOut (
    CodigoLocal INT NOT NULL,
    ArticuloID INT NOT NULL,
    Descripcion NVARCHAR(100),
    Familia INT,
    Cantidad FLOAT,
    Estado INT,
    Activo BIT
);

CREATE TABLE Impresora (
    CodigoLocal INT,
    Codigo INT NOT NULL,
    Descripcion NVARCHAR(100),
    CopiaPase NVARCHAR(100)
);

CREATE TABLE MensaCocDesc (
    CodigoLocal INT NOT NULL,
    Codigo INT NOT NULL,
    Descripcion NVARCHAR(100),
    Impresion INT,
    DesdePrioridad INT,
    HastaPrioridad INT,
    Activo BIT
);

CREATE TABLE Formas_Cobro (
    CodigoLocal INT NOT NULL,
    Codigo INT NOT NULL,
    Descripcion NVARCHAR(100),
    Imagen NVARCHAR(255),
    Efectivo BIT,
    Tarjeta BIT,
    Ticket BIT,
    Cuenta BIT,
    Activo BIT
);

CREATE TABLE ClienteenCuenta (
    CodigoLocal INT NOT NULL,
    Codigo INT NOT NULL,
    Nombre NVARCHAR(100),
    Activo BIT
);

CREATE TABLE Ticket_Ca (
    CodigoLocal INT NOT NULL,
    Factura FLOAT NOT NULL,
    Serie INT NOT NULL,
    Fecha DATETIME,
    HoraIni DATETIME,
    HoraFin DATETIME,
    Terminal INT,
    Sala INT,
    Mesa INT,
    Sesion INT,
    ImporteBruto FLOAT,
    Promocion INT,
    Dto INT,
    ImporteDto FLOAT,
    Base0 FLOAT,
    Base1 FLOAT,
    Base2 FLOAT,
    Base3 FLOAT,
    Base4 FLOAT,
    Iva FLOAT,
    Recargo FLOAT,
    TotalFactura FLOAT,
    IvaIncluido BIT,
    OperadorAbre INT,
    OperadorCierra INT,
    EncargadoDto INT,
    ConsumoEmpleado INT,
    Personas INT,
    Liquidacion INT,
    Puntos INT,
    Servicio INT,
    Zeta INT,
    FechaZeta DATETIME,
    ClieDelivery INT,
    HoraEntrega DATETIME,
    Repartidor INT,
    ClienteTicket INT
);

CREATE TABLE Ticket_Cu (
    CodigoLocal INT NOT NULL,
    Factura FLOAT NOT NULL,
    Serie INT NOT NULL,
    Posi INT NOT NULL,
    Sala INT,
    Mesa INT,
    ArticuloID INT,
    Descripcion NVARCHAR(100),
    Cantidad FLOAT,
    Precio FLOAT,
    Importe FLOAT,
    PrecioBruto FLOAT,
    ImporteBruto FLOAT,
    Coste FLOAT,
    PrecioIni FLOAT,
    PrecioIniBruto FLOAT,
    Tipo NVARCHAR(5),
    IVA INT,
    IvaIncluido BIT,
    Fecha DATETIME,
    Hora DATETIME,
    Tarifa INT,
    Operador INT,
    IvaTerminal BIT,
    Menu INT,
    Puntos INT,
    Promocion INT,
    Zeta INT
);

CREATE TABLE Ticket_Co (
    CodigoLocal INT NOT NULL,
    Factura FLOAT NOT NULL,
    Serie INT NOT NULL,
    Posi INT NOT NULL,
    Fecha DATETIME,
    FormaCobro INT,
    Importe FLOAT,
    Entregado FLOAT,
    Cambio FLOAT,
    Propina FLOAT,
    Perdido FLOAT,
    Cliente FLOAT,
    Pendiente FLOAT,
    Zeta INT
);

CREATE TABLE Anulaciones (
    CodigoLocal INT NOT NULL,
    Fecha DATETIME NOT NULL,
    Serie INT NOT NULL,
    Posi INT NOT NULL,
    Sala INT,
    Mesa INT,
    Hora DATETIME,
    Personas INT,
    Operador INT,
    ArticuloID INT,
    Descripcion NVARCHAR(100),
    Cantidad FLOAT,
    Precio FLOAT,
    PrecioBruto FLOAT,
    Importe FLOAT,
    ImporteBruto FLOAT,
    Coste FLOAT,
    PrecioIni FLOAT,
    PrecioIniBruto FLOAT,
    Tipo NVARCHAR(5),
    Iva INT,
    IvaIncluido BIT,
    Tarifa INT,
    IvaTerm BIT,
    Menu INT,
    Terminal INT,
    TipoAnulacion INT,
    HoraAnula DATETIME,
    Proforma INT,
    Zeta INT
);

CREATE TABLE Registros (
    CodigoLocal INT NOT NULL,
    Registro FLOAT NOT NULL,
    Serie INT NOT NULL,
    Funcion INT,
    Fecha DATETIME,
    Hora DATETIME,
    Terminal INT,
    Operador INT,
    ValorInt1 FLOAT,
    ValorInt2 FLOAT,
    ValorInt3 FLOAT,
    ValorInt4 FLOAT,
    ValorChar NVARCHAR(255),
    Zeta INT
);

CREATE TABLE Registros_Proforma (
    CodigoLocal INT NOT NULL,
    Registro FLOAT NOT NULL,
    Serie INT NOT NULL,
    Fecha DATETIME,
    Hora DATETIME,
    Terminal INT,
    Operador INT,
    Sala INT,
    Mesa INT,
    Funcion NVARCHAR(100),
    Detalle NVARCHAR(4000),
    Observaciones NVARCHAR(4000),
    Zeta INT
);
