-- LineInventory: parts, material barcodes and bucket stock (MWS reaches it as Tanks.LineInventory in standalone mode)
CREATE DATABASE LineInventory
GO
USE LineInventory
GO

CREATE TABLE t_BAS_Parts (
    id                int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PartNo            varchar(50)   NOT NULL,
    PartName          nvarchar(100) NULL,
    PartClass         int           NULL,
    Units             varchar(10)   NULL,
    UnitBagWeight     decimal(18,4) NULL,
    UnitBarcodeWeight decimal(18,4) NULL,
    BarcodeFormat     varchar(50)   NULL,
    UsefulLife        int           NULL,
    Notes             nvarchar(200) NULL,
    ValidFlag         bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_BAS_MaterialBarcode (
    Barcode           varchar(100)  NOT NULL,
    MaterialNo        varchar(50)   NULL,
    UnitBarcodeWeight decimal(18,4) NULL,
    ExpirationDate    datetime      NULL,
    BeUsed            bit           NOT NULL DEFAULT 0
)
GO

CREATE TABLE t_BAS_BucketStock (
    Barcode    varchar(100)  NULL,
    MaterialNo varchar(50)   NULL,
    BucketNo   varchar(20)   NULL,
    Qty        decimal(18,4) NULL,
    SignedQty  decimal(18,4) NULL,
    op1        varchar(50)   NULL,
    CreateTime datetime      NULL DEFAULT GETDATE(),
    ValidFlag  bit           NOT NULL DEFAULT 1,
    Corp       varchar(20)   NULL,
    MachineID  int           NULL
)
GO

CREATE TABLE t_BAS_BucketStockAdjustment (
    MaterialNo varchar(50)   NULL,
    BucketNo   varchar(20)   NULL,
    Qty        decimal(18,4) NULL,
    AdjustFlag int           NULL,
    AdjustTime datetime      NULL DEFAULT GETDATE(),
    AreaNo     int           NULL,
    Corp       varchar(20)   NULL,
    MachineID  int           NULL
)
GO
