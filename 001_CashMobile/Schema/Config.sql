-- CashMobile: tables of the Config database that the app's SQL uses (001_CashMobile/src/BD).
-- Plain types that SQL Server and SQLite both accept. No data: the restaurant's desktop TPV fills it.

CREATE TABLE CfCashMobile (
    NumeroCM INT NOT NULL,
    Descripcion NVARCHAR(100),
    IDTerminal NVARCHAR(100),
    Terminal NVARCHAR(50),
    Activo BIT,
    Licencia NVARCHAR(500),
    ConfigTPV NVARCHAR(4000),
    NumTerminal INT,
    Actualizar BIT,
    FEdit DATETIME,
    TipoConexion INT,
    IP NVARCHAR(50),
    Puerto INT
);

CREATE TABLE CfConfig (
    CodigoCliente INT,
    NombreCliente NVARCHAR(100),
    Terminal INT,
    CodigoLocal INT,
    SerieFacturas INT,
    CentroVenta INT,
    ConfiguracionImpre INT,
    DecimalesCantidad INT,
    DecimalesMoneda INT,
    CambiarTexto INT,
    TextoAutomatico NVARCHAR(100),
    PrecioVarios FLOAT,
    ArticulosMenu NVARCHAR(10),
    JuntaArtiPedido INT,
    MinPrioCorta INT,
    MaxPrioCorta INT,
    ComprobaAnula BIT,
    ComprobaInvita BIT,
    IVA0 FLOAT,
    IVA1 FLOAT,
    IVA2 FLOAT,
    IVA3 FLOAT,
    IVA4 FLOAT,
    HoraCambioDia DATETIME,
    HeredaPrioridad INT,
    CodBarras BIT
);

CREATE TABLE CfPlano_Ca (
    Sala INT NOT NULL,
    Descripcion NVARCHAR(100),
    Foto NVARCHAR(255),
    Color INT,
    Tarifa INT,
    CentroVenta INT
);

CREATE TABLE CfPlano_Cu (
    Sala INT NOT NULL,
    Posicion INT,
    Mesa INT NOT NULL,
    ImagenLibre NVARCHAR(255),
    ImagenOcupada NVARCHAR(255),
    Fila INT,
    Columna INT,
    Alto INT,
    Ancho INT,
    AlineaTexto INT,
    Color INT,
    Fuente INT,
    TextoIni NVARCHAR(100),
    Texto NVARCHAR(100)
);

CREATE TABLE CfImpreFacturas (
    Terminal INT NOT NULL,
    DesdeSala INT,
    HastaSala INT,
    DesdeMesa INT,
    HastaMesa INT,
    CodigoImpresion INT,
    FisicaFactura INT,
    CantCopiasFactura INT,
    AbrirCajon BIT,
    LongitudFactura INT
);

CREATE TABLE CfImprePedidos (
    CodigoImpresion INT NOT NULL,
    Logica INT,
    Fisica INT,
    Titulo NVARCHAR(100),
    CantCopias INT,
    FisicaCopia INT,
    TituloCopia NVARCHAR(100),
    CantCopiasCopia INT
);

CREATE TABLE CfImpreFisicas (
    Fisica INT NOT NULL,
    MensajeCocina BIT
);
