-- CashMobile: tables of the Impre database (the print queue the desktop TPV prints from) that the
-- app's SQL uses (001_CashMobile/src/BD). Plain types that SQL Server and SQLite both accept.

CREATE TABLE Buffer_Ultim (
    CodigoImpre INT,
    NumeroPedido INT
);

CREATE TABLE Buffer_Ges (
    CodigoImpre INT NOT NULL,
    Terminal INT,
    Fisica INT,
    Proceso NVARCHAR(10),
    Factura FLOAT,
    Serie INT,
    Sala INT,
    Mesa INT,
    Cuenta INT,
    TituloPedido NVARCHAR(100),
    Operador INT,
    AbrirCajon INT,
    LongiFac INT,
    Varios NVARCHAR(4000)
);

CREATE TABLE Buffer_Ped (
    CodigoImpre INT NOT NULL,
    Posi INT NOT NULL,
    NumeroPedido INT,
    Operador INT,
    NombreOpe NVARCHAR(100),
    Personas INT,
    Fecha DATETIME,
    Hora DATETIME,
    Cantidad FLOAT,
    Descripcion NVARCHAR(255),
    Tipo NVARCHAR(5),
    Menu INT,
    Prioridad INT,
    ImpCopiaComanda INT
);
