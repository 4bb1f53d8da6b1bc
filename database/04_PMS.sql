-- PMS: central production records of all machines (IntegratedDbMode=Y); Z tables = MWS, plain tables = AWS
CREATE DATABASE PMS
GO
USE PMS
GO

CREATE TABLE t_MFG_ZWeighingRecord (
    Corp          varchar(20)   NULL,
    MachineID     int           NULL,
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

CREATE TABLE t_MFG_ZWeighingRecordBarcode (
    Corp        varchar(20)  NULL,
    MachineID   int          NULL,
    WorkOrderNo varchar(50)  NOT NULL,
    Batch       int          NULL,
    Barcode     varchar(100) NULL,
    IsValid     bit          NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_MFG_ZWorkOrderCompletionBarcode (
    Corp        varchar(20)  NULL,
    MachineID   int          NULL,
    WorkOrderNo varchar(50)  NOT NULL,
    Batch       int          NULL,
    Barcode     varchar(100) NULL,
    CreateTime  datetime     NULL DEFAULT GETDATE(),
    IsValid     bit          NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_SYS_ZAlarmLog (
    Corp        varchar(20)   NULL,
    MachineID   int           NULL,
    AlarmTime   datetime      NULL DEFAULT GETDATE(),
    AlarmCode   varchar(50)   NULL,
    AlarmMsg    varchar(50)   NULL,
    AlarmGroup  varchar(20)   NULL,
    Notes       nvarchar(500) NULL,
    WorkOrderNo varchar(50)   NULL,
    Batch       int           NULL
)
GO

CREATE TABLE t_MFG_ProcessTypeRecord (
    Corp           varchar(20) NULL,
    MachineID      int         NULL,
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

CREATE TABLE t_MFG_WeighingRecheckRecord (
    Corp            varchar(20)   NULL,
    MachineID       int           NULL,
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

CREATE TABLE t_MFG_WeighingRecord (
    Corp          varchar(20)   NULL,
    MachineID     int           NULL,
    WorkOrderNo   varchar(50)   NOT NULL,
    Batch         int           NULL,
    ChannelNo     varchar(20)   NULL,
    MaterialNo    varchar(50)   NULL,
    WeighingValue decimal(18,4) NULL,
    WeighTime     datetime      NULL DEFAULT GETDATE(),
    IsError       int           NULL DEFAULT 0,
    IsValid       bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_MFG_WeighingRecordBarcode (
    Corp          varchar(20)   NULL,
    MachineID     int           NULL,
    WorkOrderNo   varchar(50)   NOT NULL,
    Batch         int           NULL,
    ChannelNo     varchar(20)   NULL,
    Barcode       varchar(100)  NULL,
    WeighingValue decimal(18,4) NULL,
    IsValid       bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_MFG_WorkOrderCompletionBarcode (
    id          int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Corp        varchar(20)   NULL,
    MachineID   int           NULL,
    WorkOrderNo varchar(50)   NOT NULL,
    Batch       int           NULL,
    BatchWeight decimal(18,4) NULL,
    Barcode     varchar(100)  NULL,
    CreateTime  datetime      NULL DEFAULT GETDATE(),
    op1         varchar(50)   NULL
)
GO

CREATE TABLE t_SYS_AlarmLog (
    Corp        varchar(20)   NULL,
    MachineID   int           NULL,
    AlarmTime   datetime      NULL DEFAULT GETDATE(),
    AlarmCode   varchar(50)   NULL,
    AlarmMsg    varchar(50)   NULL,
    AlarmGroup  varchar(20)   NULL,
    Notes       nvarchar(500) NULL,
    WorkOrderNo varchar(50)   NULL,
    Batch       int           NULL
)
GO
