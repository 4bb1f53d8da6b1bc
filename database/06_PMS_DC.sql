-- PMS_DC: process data collection of the mixers (IntegratedDbMode=Y and MESExist=Y)
CREATE DATABASE PMS_DC
GO
USE PMS_DC
GO

CREATE TABLE t_MFG_ProcessDataCollection (
    [ID]           int         IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Corp           varchar(20) NULL,
    LineID         int         NULL,
    WorkOrderNo    varchar(50) NOT NULL,
    Batch          int         NULL,
    AttributeID    varchar(20) NULL,
    AttributeValue varchar(50) NULL,
    ProcessType    int         NULL,
    CreateTime     datetime    NULL DEFAULT GETDATE()
)
GO
