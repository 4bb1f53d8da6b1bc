-- AMMWS: the MWS (manual/mixing weighing) machine database; OBVOVEX (end of file) names the same tables through synonyms
CREATE DATABASE AMMWS
GO
USE AMMWS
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
    ProcCode            varchar(20)   NULL,
    FormulaGroupNo      varchar(50)   NULL,
    MaterialTotalWeight decimal(18,4) NULL DEFAULT 0,
    CreateTime          datetime      NULL DEFAULT GETDATE(),
    UpdateTime          datetime      NULL,
    ReviewState         bit           NULL DEFAULT 0,
    ReviewTime          datetime      NULL,
    ValidFlag           bit           NOT NULL DEFAULT 1,
    Corp                varchar(20)   NULL
)
GO

CREATE TABLE t_MFG_FormulaEntry (
    id                 int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MFormulaGUID       varchar(32)   NOT NULL,
    FormulaType        varchar(20)   NULL,
    ScaleNo            int           NULL,
    StepNo             int           NULL,
    MaterialNo         varchar(50)   NOT NULL,
    MaterialWeight     decimal(18,4) NULL,
    Speed1             decimal(18,4) NULL,
    Speed2             decimal(18,4) NULL,
    DropDiff           decimal(18,4) NULL,
    Tolerance          decimal(18,4) NULL,
    Inch               decimal(18,4) NULL,
    WeighingSequenceNo varchar(10)   NULL,
    ProcessID          int           NULL,
    ValidFlag          bit           NOT NULL DEFAULT 1,
    CreateTime         datetime      NULL DEFAULT GETDATE(),
    UpdateTime         datetime      NULL
)
GO

CREATE TABLE t_MFG_FormulaProcess (
    id                 int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MFormulaGUID       varchar(32)   NOT NULL,
    SN                 int           NOT NULL,
    StepNo             int           NULL,
    ConfigCode         varchar(20)   NULL,
    ActionID           int           NULL DEFAULT 0,
    MixingTime         decimal(18,2) NULL,
    MixingTemp         decimal(18,2) NULL,
    RotateSpeed        decimal(18,2) NULL,
    Pressure           decimal(18,2) NULL,
    PlatformID         int           NULL DEFAULT 0,
    ClosingConditionID int           NULL DEFAULT 0,
    TurningTimes       int           NULL,
    RisingTime         decimal(18,2) NULL,
    FallingTime        decimal(18,2) NULL,
    IsLowMixer         bit           NULL DEFAULT 0
)
GO

CREATE TABLE t_MFG_FormulaBlowdownRouting (
    MFormulaGUID varchar(32) NOT NULL,
    StepNo       int         NULL,
    ScaleNo      int         NULL,
    Interval     int         NULL DEFAULT 0
)
GO

CREATE TABLE t_MFG_ProcessConfig (
    id               int         NOT NULL PRIMARY KEY,
    ConfigGroup      varchar(10) NOT NULL,
    ConfigSN         int         NOT NULL,
    ConfigCode       varchar(20) NOT NULL,
    LanguageWordCode varchar(50) NOT NULL
)
GO

CREATE TABLE t_MFG_WorkOrder (
    id             int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorkOrderNo    varchar(50)   NULL,
    WOGUID         varchar(32)   NULL,
    BU_Code        varchar(30)   NULL,
    FormDate       datetime      NULL,
    LineID         varchar(20)   NULL,
    ProductNo      varchar(50)   NULL,
    FormulaGUID    varchar(32)   NULL,
    OrderBatchNum  int           NULL,
    OrderWeight    decimal(18,4) NULL,
    MachineID      int           NULL,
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
    WorkOrderNo        varchar(50)   NOT NULL,
    ScaleNo            int           NULL,
    StepNo             int           NULL,
    MaterialNo         varchar(50)   NULL,
    MaterialWeight     decimal(18,4) NULL,
    Speed1             decimal(18,4) NULL,
    Speed2             decimal(18,4) NULL,
    DropDiff           decimal(18,4) NULL,
    Tolerance          decimal(18,4) NULL,
    Inch               decimal(18,4) NULL,
    WeighingSequenceNo varchar(10)   NULL,
    AreaNo             int           NULL,
    BucketNo           varchar(20)   NULL
)
GO

CREATE TABLE t_MFG_WorkOrderProcess (
    WorkOrderNo        varchar(50)   NOT NULL,
    SN                 int           NOT NULL,
    StepNo             int           NULL,
    ConfigCode         varchar(20)   NULL,
    ActionID           int           NULL,
    MixingTime         decimal(18,2) NULL,
    MixingTemp         decimal(18,2) NULL,
    RotateSpeed        decimal(18,2) NULL,
    Pressure           decimal(18,2) NULL,
    PlatformID         int           NULL DEFAULT 0,
    ClosingConditionID int           NULL,
    TurningTimes       int           NULL,
    RisingTime         decimal(18,2) NULL,
    FallingTime        decimal(18,2) NULL
)
GO

CREATE TABLE t_MFG_WorkOrderBlowdownRouting (
    WorkOrderNo varchar(50) NOT NULL,
    StepNo      int         NULL,
    ScaleNo     int         NULL,
    Interval    int         NULL
)
GO

CREATE TABLE t_BAS_MultiTankChoice (
    AreaNo   int         NOT NULL,
    BucketNo varchar(20) NOT NULL
)
GO

CREATE TABLE t_MFG_WeighingRecord (
    WorkOrderNo   varchar(50)   NOT NULL,
    Batch         int           NULL,
    StepNo        int           NULL,
    ScaleNo       int           NULL,
    MaterialNo    varchar(50)   NULL,
    WeighingValue decimal(18,4) NULL,
    WeighTime     datetime      NULL DEFAULT GETDATE(),
    StartTime     datetime      NULL,
    HighSpeedTime decimal(18,2) NULL,
    LowSpeedTime  decimal(18,2) NULL,
    IsValid       bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_MFG_WeighingRecordBarcode (
    WorkOrderNo varchar(50)  NOT NULL,
    Batch       int          NULL,
    Barcode     varchar(100) NULL,
    IsValid     bit          NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_MFG_WorkOrderCompletionBarcode (
    WorkOrderNo varchar(50)  NOT NULL,
    Batch       int          NULL,
    Barcode     varchar(100) NULL,
    CreateTime  datetime     NULL DEFAULT GETDATE(),
    IsValid     bit          NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_MFG_ProcessTypeRecord (
    WorkOrderNo    varchar(50) NOT NULL,
    Batch          int         NULL,
    ProcessType    int         NULL,
    ProcessSN      int         NULL,
    AttributeGroup varchar(50) NULL,
    AttributeID    varchar(20) NULL,
    AttributeValue varchar(50) NULL,
    AttributeTime  datetime    NULL
)
GO

CREATE TABLE t_MFG_ProcessDataCollection (
    [ID]           int         IDENTITY(1,1) NOT NULL PRIMARY KEY,
    WorkOrderNo    varchar(50) NOT NULL,
    Batch          int         NULL,
    AttributeID    varchar(20) NULL,
    AttributeValue varchar(50) NULL,
    ProcessType    int         NULL,
    CreateTime     datetime    NULL DEFAULT GETDATE()
)
GO

CREATE TABLE t_MFG_WeighingRecheckRecord (
    WorkOrderNo     varchar(50)   NOT NULL,
    Batch           int           NULL,
    ScaleNo         int           NULL,
    StepNo          int           NULL,
    SettingValue    decimal(18,4) NULL,
    WeighingValue   decimal(18,4) NULL,
    RecheckingValue decimal(18,4) NULL,
    RecheckingTime  datetime      NULL DEFAULT GETDATE(),
    IsValid         bit           NOT NULL DEFAULT 1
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

CREATE TABLE t_BAS_Buckets (
    id         int         IDENTITY(1,1) NOT NULL PRIMARY KEY,
    MaterialNo varchar(50) NULL
)
GO

CREATE TABLE t_BAS_MachineChannels (
    BucketID    int         NOT NULL,
    ChannelNo   varchar(20) NULL,
    ChannelType int         NULL,
    IsEnabled   bit         NOT NULL DEFAULT 1,
    MachineID   int         NULL,
    Corp        varchar(20) NULL
)
GO

CREATE TABLE t_BAS_MachineParameter (
    ScaleNo   varchar(30)   NOT NULL,
    Speed1    decimal(18,4) NULL,
    Speed2    decimal(18,4) NULL,
    DropDiff  decimal(18,4) NULL,
    Tolerance decimal(18,4) NULL,
    Corp      varchar(20)   NULL,
    MachineID int           NULL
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

CREATE PROCEDURE p_CreateFormulaBlowdownRouting
    @MFormulaGUID varchar(32)
AS
-- keeps the feed steps (IN0 rubber scale, IN1/IN2 bucket scales) and the discharge points in line with the formula entries
DECLARE @ActionIN0 int
DECLARE @ActionIN1 int
DECLARE @Platform1 int
DECLARE @Platform2 int
DECLARE @Platform3 int
DECLARE @Platform4 int
DECLARE @SN int
SELECT @ActionIN0 = id FROM AMMWS.dbo.t_MFG_ProcessConfig WHERE ConfigGroup = 'A' AND ConfigCode = 'IN0'
SELECT @ActionIN1 = id FROM AMMWS.dbo.t_MFG_ProcessConfig WHERE ConfigGroup = 'A' AND ConfigCode = 'IN1'
SELECT @Platform1 = id FROM AMMWS.dbo.t_MFG_ProcessConfig WHERE ConfigGroup = 'P' AND ConfigSN = 1
SELECT @Platform2 = id FROM AMMWS.dbo.t_MFG_ProcessConfig WHERE ConfigGroup = 'P' AND ConfigSN = 2
SELECT @Platform3 = id FROM AMMWS.dbo.t_MFG_ProcessConfig WHERE ConfigGroup = 'P' AND ConfigSN = 3
SELECT @Platform4 = id FROM AMMWS.dbo.t_MFG_ProcessConfig WHERE ConfigGroup = 'P' AND ConfigSN = 4
DELETE FROM AMMWS.dbo.t_MFG_FormulaProcess
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode = 'IN0'
   AND StepNo NOT IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo = 0 AND StepNo IS NOT NULL)
DELETE FROM AMMWS.dbo.t_MFG_FormulaProcess
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2')
   AND StepNo NOT IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo > 0 AND StepNo IS NOT NULL)
DELETE FROM AMMWS.dbo.t_MFG_FormulaProcess
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode = 'IN0'
   AND id NOT IN (SELECT MAX(id) FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode = 'IN0' GROUP BY StepNo)
DELETE FROM AMMWS.dbo.t_MFG_FormulaProcess
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2')
   AND id NOT IN (SELECT MAX(id) FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2') GROUP BY StepNo)
SELECT @SN = ISNULL(MAX(SN), 0) FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID
INSERT INTO AMMWS.dbo.t_MFG_FormulaProcess (MFormulaGUID, SN, StepNo, ConfigCode, ActionID, ClosingConditionID, PlatformID)
SELECT @MFormulaGUID, @SN + ROW_NUMBER() OVER (ORDER BY s.StepNo), s.StepNo, 'IN0', @ActionIN0, 0, 0
  FROM (SELECT DISTINCT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo = 0 AND StepNo IS NOT NULL) s
 WHERE s.StepNo NOT IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode = 'IN0' AND StepNo IS NOT NULL)
SELECT @SN = ISNULL(MAX(SN), 0) FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID
INSERT INTO AMMWS.dbo.t_MFG_FormulaProcess (MFormulaGUID, SN, StepNo, ConfigCode, ActionID, ClosingConditionID, PlatformID)
SELECT @MFormulaGUID, @SN + ROW_NUMBER() OVER (ORDER BY s.StepNo), s.StepNo, 'IN1', @ActionIN1, 0, 0
  FROM (SELECT DISTINCT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo > 0 AND StepNo IS NOT NULL) s
 WHERE s.StepNo NOT IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2') AND StepNo IS NOT NULL)
UPDATE AMMWS.dbo.t_MFG_FormulaProcess SET PlatformID = @Platform4
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2')
UPDATE AMMWS.dbo.t_MFG_FormulaProcess SET PlatformID = @Platform1
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2')
   AND StepNo IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo = 1)
UPDATE AMMWS.dbo.t_MFG_FormulaProcess SET PlatformID = @Platform2
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2')
   AND StepNo IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo = 2)
UPDATE AMMWS.dbo.t_MFG_FormulaProcess SET PlatformID = @Platform3
 WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2')
   AND StepNo IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo = 1)
   AND StepNo IN (SELECT StepNo FROM AMMWS.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo = 2)
UPDATE AMMWS.dbo.t_MFG_FormulaEntry SET ProcessID = t1.id
  FROM (SELECT id, StepNo FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode = 'IN0') t1
 WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo = 0 AND AMMWS.dbo.t_MFG_FormulaEntry.StepNo = t1.StepNo
UPDATE AMMWS.dbo.t_MFG_FormulaEntry SET ProcessID = t1.id
  FROM (SELECT id, StepNo FROM AMMWS.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID = @MFormulaGUID AND ConfigCode IN ('IN1', 'IN2')) t1
 WHERE MFormulaGUID = @MFormulaGUID AND ScaleNo > 0 AND AMMWS.dbo.t_MFG_FormulaEntry.StepNo = t1.StepNo
DELETE FROM AMMWS.dbo.t_MFG_FormulaBlowdownRouting
 WHERE MFormulaGUID = @MFormulaGUID
   AND StepNo * 100 + ScaleNo NOT IN (SELECT StepNo * 100 + ScaleNo FROM AMMWS.dbo.t_MFG_FormulaEntry
                                       WHERE MFormulaGUID = @MFormulaGUID AND StepNo IS NOT NULL AND ScaleNo IS NOT NULL)
INSERT INTO AMMWS.dbo.t_MFG_FormulaBlowdownRouting (MFormulaGUID, StepNo, ScaleNo, Interval)
SELECT DISTINCT @MFormulaGUID, StepNo, ScaleNo, 0
  FROM AMMWS.dbo.t_MFG_FormulaEntry
 WHERE MFormulaGUID = @MFormulaGUID AND StepNo IS NOT NULL AND ScaleNo IS NOT NULL
   AND StepNo * 100 + ScaleNo NOT IN (SELECT StepNo * 100 + ScaleNo FROM AMMWS.dbo.t_MFG_FormulaBlowdownRouting
                                       WHERE MFormulaGUID = @MFormulaGUID AND StepNo IS NOT NULL AND ScaleNo IS NOT NULL)
GO

CREATE PROCEDURE p_CreateWorkOrderNo
    @WOGUID varchar(32)
AS
-- completes the work order inserted with this WOGUID: number, sort position, date-only FormDate, copy of the formula
DECLARE @id int
DECLARE @FormulaGUID varchar(32)
DECLARE @Prefix varchar(20)
DECLARE @Seq int
DECLARE @SortID int
DECLARE @WorkOrderNo varchar(50)
SELECT @id = id, @FormulaGUID = FormulaGUID FROM AMMWS.dbo.t_MFG_WorkOrder WHERE WOGUID = @WOGUID
SET @Prefix = 'MW' + REPLACE(CONVERT(varchar(10), GETDATE(), 120), '-', '')
SELECT @Seq = ISNULL(MAX(CAST(RIGHT(WorkOrderNo, 4) AS int)), 0) + 1 FROM AMMWS.dbo.t_MFG_WorkOrder WHERE WorkOrderNo LIKE @Prefix + '%'
SET @WorkOrderNo = @Prefix + RIGHT('000' + CAST(@Seq AS varchar(10)), 4)
SELECT @SortID = ISNULL(MAX(SortID), 0) + 1 FROM AMMWS.dbo.t_MFG_WorkOrder
UPDATE AMMWS.dbo.t_MFG_WorkOrder
   SET WorkOrderNo = @WorkOrderNo,
       SortID = @SortID,
       OrderState = ISNULL(OrderState, 1),
       FinishBatchNum = ISNULL(FinishBatchNum, 0),
       FormDate = DATEADD(DAY, 0, DATEDIFF(DAY, 0, ISNULL(FormDate, GETDATE()))),
       UpdateTime = GETDATE()
 WHERE id = @id
INSERT INTO AMMWS.dbo.t_MFG_WorkOrderFormula (WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight, Speed1, Speed2, DropDiff, Tolerance, Inch, WeighingSequenceNo)
SELECT @WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight, Speed1, Speed2, DropDiff, Tolerance, Inch, WeighingSequenceNo
  FROM AMMWS.dbo.t_MFG_FormulaEntry
 WHERE MFormulaGUID = @FormulaGUID AND ValidFlag = 1
INSERT INTO AMMWS.dbo.t_MFG_WorkOrderProcess (WorkOrderNo, SN, StepNo, ConfigCode, ActionID, MixingTime, MixingTemp, RotateSpeed, Pressure, PlatformID, ClosingConditionID, TurningTimes, RisingTime, FallingTime)
SELECT @WorkOrderNo, SN, StepNo, ConfigCode, ActionID, MixingTime, MixingTemp, RotateSpeed, Pressure, PlatformID, ClosingConditionID, TurningTimes, RisingTime, FallingTime
  FROM AMMWS.dbo.t_MFG_FormulaProcess
 WHERE MFormulaGUID = @FormulaGUID
INSERT INTO AMMWS.dbo.t_MFG_WorkOrderBlowdownRouting (WorkOrderNo, StepNo, ScaleNo, Interval)
SELECT @WorkOrderNo, StepNo, ScaleNo, Interval
  FROM AMMWS.dbo.t_MFG_FormulaBlowdownRouting
 WHERE MFormulaGUID = @FormulaGUID
GO

CREATE PROCEDURE p_ICreateWorkOrderNo
    @WOGUID varchar(32)
AS
-- integrated-mode twin of p_CreateWorkOrderNo: the work-order tables are the same, so it does the same work
EXEC AMMWS.dbo.p_CreateWorkOrderNo @WOGUID
GO

-- master data
INSERT INTO t_SYS_FormulaGroup (GroupNo, Corp, MachineID) VALUES
('G01', '1', 2),
('G02', '1', 2)
GO

-- ScaleNo/ChannelType: 0 rubber scale (no bucket), 1 main scale, 2 assistant scale, 3 liquid scale
INSERT INTO t_BAS_Parts (PartNo, PartName, PartClass, Units, ValidFlag) VALUES
('NR',   N'Natural rubber',             5, 'kg', 1),
('SBR',  N'Styrene-butadiene rubber',   5, 'kg', 1),
('ZNO',  N'Zinc oxide (small bag)',     5, 'kg', 1),
('N330', N'Carbon black N330',          5, 'kg', 1),
('N660', N'Carbon black N660',          5, 'kg', 1),
('SIO2', N'Silica',                     5, 'kg', 1),
('OIL',  N'Process oil',                5, 'kg', 1),
('MB01', N'Masterbatch MB01',           2, 'kg', 1)
GO

SET IDENTITY_INSERT t_BAS_Buckets ON
INSERT INTO t_BAS_Buckets (id, MaterialNo) VALUES
(1, 'N330'),
(2, 'N660'),
(3, 'SIO2'),
(4, 'OIL')
SET IDENTITY_INSERT t_BAS_Buckets OFF
GO

INSERT INTO t_BAS_MachineChannels (BucketID, ChannelNo, ChannelType, IsEnabled, MachineID, Corp) VALUES
(1, 'CH01', 1, 1, 2, '1'),
(2, 'CH02', 1, 1, 2, '1'),
(3, 'CH03', 2, 1, 2, '1'),
(4, 'CH04', 3, 1, 2, '1')
GO

-- ScaleNo is '<scale>' or '<scale>-<ChannelNo>'
INSERT INTO t_BAS_MachineParameter (ScaleNo, Speed1, Speed2, DropDiff, Tolerance, Corp, MachineID) VALUES
('0',      0.0000, 0.0000, 0.0000, 1.0000, '1', 2),
('1',      5.0000, 1.0000, 0.2000, 0.5000, '1', 2),
('2',      2.0000, 0.5000, 0.1000, 0.2000, '1', 2),
('3',      2.0000, 0.5000, 0.1000, 0.2000, '1', 2),
('1-CH01', 5.0000, 1.0000, 0.2000, 0.5000, '1', 2),
('1-CH02', 5.0000, 1.0000, 0.2000, 0.5000, '1', 2),
('2-CH03', 2.0000, 0.5000, 0.1000, 0.2000, '1', 2),
('3-CH04', 2.0000, 0.5000, 0.1000, 0.2000, '1', 2)
GO

-- process config: A = actions (ConfigSN = process type), B = closing conditions, P = feed platforms;
-- LanguageWordCode is the key in WordBank_MWS_New.xml
INSERT INTO t_MFG_ProcessConfig (id, ConfigGroup, ConfigSN, ConfigCode, LanguageWordCode) VALUES
(1,  'A', 1,  'IN0',   'W2201'),
(2,  'A', 2,  'IN1',   'W2202'),
(3,  'A', 3,  'IN2',   'W2203'),
(4,  'A', 4,  'MIX',   'W2204'),
(5,  'A', 5,  'RDOWN', 'W2206'),
(6,  'A', 6,  'TURN',  'W2207'),
(7,  'A', 7,  'RUP',   'W2205'),
(8,  'A', 8,  'WAIT',  'W2209'),
(9,  'A', 9,  'CLEAN', 'W2210'),
(10, 'A', 10, 'DIS',   'W2208'),
(11, 'A', 11, 'MFEED', 'W2211'),
(12, 'A', 12, 'CTM',   'W2212'),
(13, 'A', 13, 'CTMH',  'W2213'),
(14, 'B', 1,  'TIME',  'W2221'),
(15, 'B', 2,  'TEMP',  'W2222'),
(16, 'B', 3,  'TORT',  'W2223'),
(17, 'B', 4,  'TANDT', 'W2224'),
(18, 'P', 1,  'PMAIN', 'W2231'),
(19, 'P', 2,  'PSUB',  'W2232'),
(20, 'P', 3,  'PBOTH', 'W2233'),
(21, 'P', 4,  'PANY',  'W2234')
GO

-- word bank: WordCode of DateRange is the number of days; LanguageWordCode is the key in WordBank_MWS_New.xml
INSERT INTO t_SYS_WordBank (WordCode, WordGroup, WordName, LanguageWordCode, SortID) VALUES
('1',  'DateRange',    N'Today',         'W2001', '1'),
('3',  'DateRange',    N'Last 3 days',   'W2002', '2'),
('7',  'DateRange',    N'Last 7 days',   'W2003', '3'),
('30', 'DateRange',    N'Last 30 days',  'W2004', '4'),
('1',  'AlarmGroup',   N'System',        'W2011', '1'),
('2',  'AlarmGroup',   N'Weighing',      'W2012', '2'),
('3',  'AlarmGroup',   N'Feeding',       'W2013', '3'),
('4',  'AlarmGroup',   N'Communication', 'W2014', '4'),
('1',  'BlowdownStep', N'Step 1',        'BlowdownStep', '1'),
('2',  'BlowdownStep', N'Step 2',        'BlowdownStep', '2'),
('3',  'BlowdownStep', N'Step 3',        'BlowdownStep', '3'),
('4',  'BlowdownStep', N'Step 4',        'BlowdownStep', '4'),
('5',  'BlowdownStep', N'Step 5',        'BlowdownStep', '5'),
('6',  'BlowdownStep', N'Step 6',        'BlowdownStep', '6'),
('7',  'BlowdownStep', N'Step 7',        'BlowdownStep', '7'),
('8',  'BlowdownStep', N'Step 8',        'BlowdownStep', '8'),
('9',  'BlowdownStep', N'Step 9',        'BlowdownStep', '9')
GO

INSERT INTO t_BAS_Shifts (ShiftNo, [Guid], IsEffect, Corp, MachineID) VALUES
('S1', 'MWS-SHIFT-1', 1, '1', 2)
GO

INSERT INTO t_BAS_ShiftsEntry (ShiftGuid, ShiftName, StartTime, EndTime, StartTimeMinutes, EndTimeMinutes) VALUES
('MWS-SHIFT-1', N'Day',   '08:00', '20:00', 480,  1200),
('MWS-SHIFT-1', N'Night', '20:00', '08:00', 1200, 1920)
GO

-- OBVOVEX: the same MWS database under a second name
CREATE DATABASE OBVOVEX
GO
USE OBVOVEX
GO

CREATE SYNONYM t_SYS_FormulaGroup FOR AMMWS.dbo.t_SYS_FormulaGroup
CREATE SYNONYM t_MFG_Formula FOR AMMWS.dbo.t_MFG_Formula
CREATE SYNONYM t_MFG_FormulaEntry FOR AMMWS.dbo.t_MFG_FormulaEntry
CREATE SYNONYM t_MFG_FormulaProcess FOR AMMWS.dbo.t_MFG_FormulaProcess
CREATE SYNONYM t_MFG_FormulaBlowdownRouting FOR AMMWS.dbo.t_MFG_FormulaBlowdownRouting
CREATE SYNONYM t_MFG_ProcessConfig FOR AMMWS.dbo.t_MFG_ProcessConfig
CREATE SYNONYM t_MFG_WorkOrder FOR AMMWS.dbo.t_MFG_WorkOrder
CREATE SYNONYM t_MFG_WorkOrderFormula FOR AMMWS.dbo.t_MFG_WorkOrderFormula
CREATE SYNONYM t_MFG_WorkOrderProcess FOR AMMWS.dbo.t_MFG_WorkOrderProcess
CREATE SYNONYM t_MFG_WorkOrderBlowdownRouting FOR AMMWS.dbo.t_MFG_WorkOrderBlowdownRouting
CREATE SYNONYM t_BAS_MultiTankChoice FOR AMMWS.dbo.t_BAS_MultiTankChoice
CREATE SYNONYM t_MFG_WeighingRecord FOR AMMWS.dbo.t_MFG_WeighingRecord
CREATE SYNONYM t_MFG_WeighingRecordBarcode FOR AMMWS.dbo.t_MFG_WeighingRecordBarcode
CREATE SYNONYM t_MFG_WorkOrderCompletionBarcode FOR AMMWS.dbo.t_MFG_WorkOrderCompletionBarcode
CREATE SYNONYM t_MFG_ProcessTypeRecord FOR AMMWS.dbo.t_MFG_ProcessTypeRecord
CREATE SYNONYM t_MFG_ProcessDataCollection FOR AMMWS.dbo.t_MFG_ProcessDataCollection
CREATE SYNONYM t_MFG_WeighingRecheckRecord FOR AMMWS.dbo.t_MFG_WeighingRecheckRecord
CREATE SYNONYM t_SYS_WordBank FOR AMMWS.dbo.t_SYS_WordBank
CREATE SYNONYM t_SYS_AlarmLog FOR AMMWS.dbo.t_SYS_AlarmLog
CREATE SYNONYM t_BAS_Parts FOR AMMWS.dbo.t_BAS_Parts
CREATE SYNONYM t_BAS_Buckets FOR AMMWS.dbo.t_BAS_Buckets
CREATE SYNONYM t_BAS_MachineChannels FOR AMMWS.dbo.t_BAS_MachineChannels
CREATE SYNONYM t_BAS_MachineParameter FOR AMMWS.dbo.t_BAS_MachineParameter
CREATE SYNONYM t_BAS_Shifts FOR AMMWS.dbo.t_BAS_Shifts
CREATE SYNONYM t_BAS_ShiftsEntry FOR AMMWS.dbo.t_BAS_ShiftsEntry
CREATE SYNONYM p_CreateFormulaBlowdownRouting FOR AMMWS.dbo.p_CreateFormulaBlowdownRouting
CREATE SYNONYM p_CreateWorkOrderNo FOR AMMWS.dbo.p_CreateWorkOrderNo
CREATE SYNONYM p_ICreateWorkOrderNo FOR AMMWS.dbo.p_ICreateWorkOrderNo
GO
