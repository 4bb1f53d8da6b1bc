-- AWS_V5: the AWS (automatic weighing) machine database
CREATE DATABASE AWS_V5
GO
USE AWS_V5
GO

CREATE TABLE t_SYS_FormulaGroup (
    id        int         IDENTITY(1,1) NOT NULL PRIMARY KEY,
    GroupNo   varchar(50) NOT NULL,
    Corp      varchar(20) NULL,
    MachineID int         NULL
)
GO

CREATE TABLE t_MFG_Formula (
    id                  int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GUID]              varchar(32)   NOT NULL,
    ProductNo           varchar(50)   NULL,
    FormulaCode         varchar(50)   NOT NULL,
    FormulaName         nvarchar(100) NULL,
    FormulaVersion      varchar(20)   NULL,
    MachineCode         int           NULL,
    FormulaGroupNo      varchar(50)   NULL,
    MaterialTotalWeight decimal(18,4) NULL DEFAULT 0,
    CreateTime          datetime      NULL DEFAULT GETDATE(),
    UpdateTime          datetime      NULL,
    ReviewState         bit           NULL DEFAULT 0,
    ReviewTime          datetime      NULL,
    ValidFlag           bit           NOT NULL DEFAULT 1,
    Corp                varchar(20)   NULL,
    MachineID           int           NULL
)
GO

CREATE TABLE t_MFG_FormulaEntry (
    id             int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MFormulaGUID   varchar(32)   NOT NULL,
    FormulaType    varchar(20)   NULL,
    MaterialNo     varchar(50)   NOT NULL,
    MaterialWeight decimal(18,4) NULL,
    CreateTime     datetime      NULL DEFAULT GETDATE(),
    UpdateTime     datetime      NULL,
    ValidFlag      bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_MFG_FormulaParameter (
    id             int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Corp           varchar(20)   NULL,
    FormulaCode    varchar(50)   NULL,
    FormulaVersion varchar(20)   NULL,
    MachineID      int           NULL,
    MachineCode    int           NULL,
    MaterialNo     varchar(50)   NULL,
    Speed1         decimal(18,4) NULL,
    Speed2         decimal(18,4) NULL,
    Speed3         decimal(18,4) NULL,
    Tolerance      decimal(18,4) NULL,
    DropDiff       decimal(18,4) NULL,
    Inching        decimal(18,4) NULL,
    UpdateTime     datetime      NULL
)
GO

CREATE TABLE t_BAS_Parts (
    id        int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PartNo    varchar(50)   NOT NULL,
    PartName  nvarchar(100) NULL,
    PartClass int           NULL,
    Units     varchar(10)   NULL,
    ValidFlag bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_BAS_Buckets (
    id          int         IDENTITY(1,1) NOT NULL PRIMARY KEY,
    BucketNo    varchar(20) NOT NULL,
    PartNo      varchar(50) NULL,
    MachineID   int         NULL,
    MachineCode int         NULL,
    Corp        varchar(20) NULL
)
GO

CREATE TABLE t_BAS_MachineChannels (
    BucketID  int         NOT NULL,
    ChannelNo varchar(20) NULL,
    Corp      varchar(20) NULL,
    MachineID int         NULL
)
GO

CREATE TABLE t_BAS_MachineParameter (
    ChannelNo varchar(20)   NOT NULL,
    Speed2    decimal(18,4) NULL,
    Speed3    decimal(18,4) NULL,
    Tolerance decimal(18,4) NULL,
    DropDiff  decimal(18,4) NULL,
    Inching   decimal(18,4) NULL,
    Corp      varchar(20)   NULL,
    MachineID int           NULL
)
GO

CREATE TABLE t_MFG_WorkOrder (
    id             int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorkOrderNo    varchar(50)   NULL,
    WOGUID         varchar(32)   NULL,
    BU_Code        varchar(30)   NULL,
    FormDate       datetime      NULL,
    ProductNo      varchar(50)   NULL,
    FormulaGUID    varchar(32)   NULL,
    OrderBatchNum  int           NULL,
    OrderWeight    decimal(18,4) NULL,
    MachineID      int           NULL,
    MachineCode    int           NULL,
    TargetBatchNum int           NULL,
    FinishBatchNum int           NULL DEFAULT 0,
    FinishWeight   decimal(18,4) NULL,
    StartTime      datetime      NULL,
    FinishTime     datetime      NULL,
    OrderState     int           NULL DEFAULT 1,
    RejectsWeight  decimal(18,4) NULL DEFAULT 0,
    CreateTime     datetime      NULL DEFAULT GETDATE(),
    UpdateTime     datetime      NULL,
    SortID         int           NULL
)
GO

CREATE TABLE t_MFG_WorkOrderFormula (
    WorkOrderNo    varchar(50)   NOT NULL,
    ChannelNo      varchar(20)   NULL,
    MaterialNo     varchar(50)   NULL,
    MaterialWeight decimal(18,4) NULL,
    Speed2         decimal(18,4) NULL,
    Speed3         decimal(18,4) NULL,
    Inching        decimal(18,4) NULL,
    DropDiff       decimal(18,4) NULL,
    Tolerance      decimal(18,4) NULL,
    Corp           varchar(20)   NULL,
    MachineID      int           NULL
)
GO

CREATE TABLE t_MFG_WeighingRecord (
    WorkOrderNo   varchar(50)   NOT NULL,
    Batch         int           NULL,
    ChannelNo     varchar(20)   NULL,
    MaterialNo    varchar(50)   NULL,
    WeighingValue decimal(18,4) NULL,
    WeighTime     datetime      NULL DEFAULT GETDATE(),
    IsError       int           NULL DEFAULT 0,
    IsValid       bit           NOT NULL DEFAULT 1,
    Corp          varchar(20)   NULL,
    MachineID     int           NULL
)
GO

CREATE TABLE t_MFG_WeighingRecordBarcode (
    WorkOrderNo   varchar(50)   NOT NULL,
    Batch         int           NULL,
    ChannelNo     varchar(20)   NULL,
    Barcode       varchar(100)  NULL,
    WeighingValue decimal(18,4) NULL,
    IsValid       bit           NOT NULL DEFAULT 1,
    Corp          varchar(20)   NULL,
    MachineID     int           NULL
)
GO

CREATE TABLE t_MFG_WorkOrderCompletionBarcode (
    id          int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorkOrderNo varchar(50)   NOT NULL,
    Batch       int           NULL,
    BatchWeight decimal(18,4) NULL,
    Barcode     varchar(100)  NULL,
    CreateTime  datetime      NULL DEFAULT GETDATE(),
    op1         varchar(50)   NULL,
    Corp        varchar(20)   NULL,
    MachineID   int           NULL
)
GO

CREATE TABLE t_MFG_EmptyBucketCheckScale (
    ScaleNo       int           NULL,
    Tolerance     decimal(18,4) NULL,
    StandardValue decimal(18,4) NULL,
    RealValue     decimal(18,4) NULL,
    StartTime     datetime      NULL,
    EndTime       datetime      NULL,
    Corp          varchar(20)   NULL,
    MachineID     int           NULL
)
GO

CREATE TABLE t_SYS_WordBank (
    WordCode         varchar(20)   NOT NULL,
    WordGroup        varchar(50)   NOT NULL,
    WordName         nvarchar(100) NULL,
    LanguageWordCode varchar(50)   NOT NULL,
    SortID           varchar(10)   NULL
)
GO

CREATE TABLE t_SYS_AlarmLog (
    AlarmTime   datetime      NULL DEFAULT GETDATE(),
    AlarmCode   varchar(50)   NULL,
    AlarmMsg    varchar(50)   NULL,
    AlarmGroup  varchar(20)   NULL,
    Notes       nvarchar(500) NULL,
    WorkOrderNo varchar(50)   NULL,
    Batch       int           NULL
)
GO

CREATE TABLE t_BAS_Shifts (
    id        int         IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ShiftNo   varchar(20) NULL,
    [Guid]    varchar(36) NOT NULL,
    IsEffect  bit         NULL DEFAULT 1,
    Corp      varchar(20) NULL,
    MachineID int         NULL
)
GO

CREATE TABLE t_BAS_ShiftsEntry (
    id               int          IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ShiftGuid        varchar(36)  NOT NULL,
    ShiftName        nvarchar(50) NULL,
    StartTime        varchar(8)   NULL,
    EndTime          varchar(8)   NULL,
    StartTimeMinutes int          NULL,
    EndTimeMinutes   int          NULL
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

CREATE PROCEDURE p_CreateWorkOrderNo
    @WOGUID varchar(32)
AS
-- completes the work order inserted with this WOGUID: number, sort position, date-only FormDate, copy of the formula
DECLARE @id int
DECLARE @FormulaGUID varchar(32)
DECLARE @FormulaCode varchar(50)
DECLARE @Corp varchar(30)
DECLARE @MachineID int
DECLARE @Prefix varchar(20)
DECLARE @Seq int
DECLARE @SortID int
DECLARE @WorkOrderNo varchar(50)
SELECT @id = id, @FormulaGUID = FormulaGUID, @Corp = BU_Code, @MachineID = MachineID FROM AWS_V5.dbo.t_MFG_WorkOrder WHERE WOGUID = @WOGUID
SELECT @FormulaCode = FormulaCode FROM AWS_V5.dbo.t_MFG_Formula WHERE [GUID] = @FormulaGUID
SET @Prefix = 'AW' + REPLACE(CONVERT(varchar(10), GETDATE(), 120), '-', '')
SELECT @Seq = ISNULL(MAX(CAST(RIGHT(WorkOrderNo, 4) AS int)), 0) + 1 FROM AWS_V5.dbo.t_MFG_WorkOrder WHERE WorkOrderNo LIKE @Prefix + '%'
SET @WorkOrderNo = @Prefix + RIGHT('000' + CAST(@Seq AS varchar(10)), 4)
SELECT @SortID = ISNULL(MAX(SortID), 0) + 1 FROM AWS_V5.dbo.t_MFG_WorkOrder
UPDATE AWS_V5.dbo.t_MFG_WorkOrder
   SET WorkOrderNo = @WorkOrderNo,
       SortID = @SortID,
       OrderState = ISNULL(OrderState, 1),
       FinishBatchNum = ISNULL(FinishBatchNum, 0),
       FormDate = DATEADD(DAY, 0, DATEDIFF(DAY, 0, ISNULL(FormDate, GETDATE()))),
       UpdateTime = GETDATE()
 WHERE id = @id
INSERT INTO AWS_V5.dbo.t_MFG_WorkOrderFormula (WorkOrderNo, ChannelNo, MaterialNo, MaterialWeight, Speed2, Speed3, Inching, DropDiff, Tolerance, Corp, MachineID)
SELECT @WorkOrderNo, b.BucketNo, e.MaterialNo, e.MaterialWeight, p.Speed2, p.Speed3, p.Inching, p.DropDiff, p.Tolerance, @Corp, @MachineID
  FROM AWS_V5.dbo.t_MFG_FormulaEntry e
  LEFT JOIN (SELECT PartNo, MIN(BucketNo) BucketNo FROM AWS_V5.dbo.t_BAS_Buckets GROUP BY PartNo) b ON b.PartNo = e.MaterialNo
  LEFT JOIN (SELECT MaterialNo, MAX(Speed2) Speed2, MAX(Speed3) Speed3, MAX(Inching) Inching, MAX(DropDiff) DropDiff, MAX(Tolerance) Tolerance
               FROM AWS_V5.dbo.t_MFG_FormulaParameter WHERE FormulaCode = @FormulaCode GROUP BY MaterialNo) p ON p.MaterialNo = e.MaterialNo
 WHERE e.MFormulaGUID = @FormulaGUID AND e.ValidFlag = 1
GO

CREATE PROCEDURE p_ICreateWorkOrderNo
    @WOGUID varchar(32)
AS
-- integrated-mode twin of p_CreateWorkOrderNo: the work-order tables are the same, so it does the same work
EXEC AWS_V5.dbo.p_CreateWorkOrderNo @WOGUID
GO

-- master data
INSERT INTO t_SYS_FormulaGroup (GroupNo, Corp, MachineID) VALUES
('G01', '1', 1),
('G02', '1', 1)
GO

INSERT INTO t_BAS_Parts (PartNo, PartName, PartClass, Units, ValidFlag) VALUES
('ZNO',  N'Zinc oxide',            5, 'kg', 1),
('SA',   N'Stearic acid',          5, 'kg', 1),
('S',    N'Sulfur',                5, 'kg', 1),
('CZ',   N'Accelerator CZ',        5, 'kg', 1),
('TMTD', N'Accelerator TMTD',      5, 'kg', 1),
('6PPD', N'Antioxidant 6PPD',      5, 'kg', 1),
('WAX',  N'Microcrystalline wax',  5, 'kg', 1),
('RES',  N'Tackifier resin',       5, 'kg', 1)
GO

SET IDENTITY_INSERT t_BAS_Buckets ON
INSERT INTO t_BAS_Buckets (id, BucketNo, PartNo, MachineID, MachineCode, Corp) VALUES
(1, 'CH-01', 'ZNO',  1, 1, '1'),
(2, 'CH-02', 'SA',   1, 1, '1'),
(3, 'CH-03', 'S',    1, 1, '1'),
(4, 'CH-04', 'CZ',   1, 1, '1'),
(5, 'CH-05', 'TMTD', 1, 1, '1'),
(6, 'CH-06', '6PPD', 1, 1, '1')
SET IDENTITY_INSERT t_BAS_Buckets OFF
GO

INSERT INTO t_BAS_MachineChannels (BucketID, ChannelNo, Corp, MachineID) VALUES
(1, 'CH-01', '1', 1),
(2, 'CH-02', '1', 1),
(3, 'CH-03', '1', 1),
(4, 'CH-04', '1', 1),
(5, 'CH-05', '1', 1),
(6, 'CH-06', '1', 1)
GO

INSERT INTO t_BAS_MachineParameter (ChannelNo, Speed2, Speed3, Tolerance, DropDiff, Inching, Corp, MachineID) VALUES
('CH-01', 0.0500, 0.0100, 0.0050, 0.0020, 0.0010, '1', 1),
('CH-02', 0.0500, 0.0100, 0.0050, 0.0020, 0.0010, '1', 1),
('CH-03', 0.0300, 0.0080, 0.0030, 0.0010, 0.0005, '1', 1),
('CH-04', 0.0300, 0.0080, 0.0030, 0.0010, 0.0005, '1', 1),
('CH-05', 0.0300, 0.0080, 0.0030, 0.0010, 0.0005, '1', 1),
('CH-06', 0.0500, 0.0100, 0.0050, 0.0020, 0.0010, '1', 1)
GO

-- word bank: WordCode of DateRange is the number of days; LanguageWordCode is the key in WordBank_AWS.xml
INSERT INTO t_SYS_WordBank (WordCode, WordGroup, WordName, LanguageWordCode, SortID) VALUES
('1',  'DateRange',  N'Today',         'W2001', '1'),
('3',  'DateRange',  N'Last 3 days',   'W2002', '2'),
('7',  'DateRange',  N'Last 7 days',   'W2003', '3'),
('30', 'DateRange',  N'Last 30 days',  'W2004', '4'),
('1',  'AlarmGroup', N'System',        'W2011', '1'),
('2',  'AlarmGroup', N'Weighing',      'W2012', '2'),
('3',  'AlarmGroup', N'Feeding',       'W2013', '3'),
('4',  'AlarmGroup', N'Communication', 'W2014', '4')
GO

INSERT INTO t_BAS_Shifts (ShiftNo, [Guid], IsEffect, Corp, MachineID) VALUES
('S1', 'AWS-SHIFT-1', 1, '1', 1)
GO

INSERT INTO t_BAS_ShiftsEntry (ShiftGuid, ShiftName, StartTime, EndTime, StartTimeMinutes, EndTimeMinutes) VALUES
('AWS-SHIFT-1', N'Day',   '08:00', '20:00', 480,  1200),
('AWS-SHIFT-1', N'Night', '20:00', '08:00', 1200, 1920)
GO
