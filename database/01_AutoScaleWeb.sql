-- AutoScaleWeb: the web database of the connstring setting (users, roles, menus, rights, equipment list)
CREATE DATABASE AutoScaleWeb
GO
USE AutoScaleWeb
GO

CREATE TABLE t_SYS_Users (
    UserID        varchar(50)   NOT NULL PRIMARY KEY,
    UserName      nvarchar(50)  NULL,
    EncryptionKey varchar(50)   NULL,
    Barcode       varchar(50)   NULL,
    DeptCode      varchar(50)   NULL,
    IsValid       bit           NOT NULL DEFAULT 1,
    CreateTime    datetime      NULL DEFAULT GETDATE(),
    EditTime      datetime      NULL
)
GO

CREATE TABLE t_SYS_RoleList (
    id         int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    RoleNo     varchar(50)   NOT NULL,
    RoleName   nvarchar(50)  NULL,
    Notes      nvarchar(200) NULL,
    CreateTime datetime      NULL DEFAULT GETDATE(),
    EditTime   datetime      NULL
)
GO

CREATE TABLE t_SYS_UserRoleMap_Web (
    UserID   varchar(50) NOT NULL,
    RoleCode varchar(50) NOT NULL
)
GO

CREATE TABLE t_SYS_Menu_Web (
    id          int           NOT NULL PRIMARY KEY,
    FatherID    int           NOT NULL DEFAULT 0,
    MenuCode    varchar(20)   NULL,
    MenuText    nvarchar(100) NULL,
    MenuURL     varchar(200)  NULL,
    SortCode    varchar(20)   NULL,
    EventName   varchar(50)   NULL,
    IsValid     bit           NOT NULL DEFAULT 1,
    IsSA        bit           NOT NULL DEFAULT 0,
    MachineType varchar(10)   NULL,
    Target      varchar(20)   NULL,
    Selectable  bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_SYS_Menu_Mobile (
    FatherID    int           NOT NULL,
    MenuCode    varchar(20)   NULL,
    MenuText    nvarchar(100) NULL,
    MenuURL     varchar(200)  NULL,
    IsValid     bit           NOT NULL DEFAULT 1,
    MachineType varchar(10)   NULL,
    SortCode    varchar(20)   NULL
)
GO

CREATE TABLE t_SYS_RoleMenuMap_Web (
    RoleCode    varchar(50) NOT NULL,
    MenuID      int         NULL,
    MenuCode    varchar(20) NULL,
    ToolbarAuth varchar(20) NULL
)
GO

CREATE TABLE t_SYS_Auth_Web (
    AuthNO   varchar(20) NOT NULL PRIMARY KEY,
    AuthCode varchar(50) NULL
)
GO

CREATE TABLE t_SYS_MenuAuth_Web (
    MenuID int         NOT NULL,
    AuthNO varchar(20) NOT NULL
)
GO

CREATE TABLE t_BAS_Equips_Web (
    id            int           IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Corp          varchar(20)   NOT NULL,
    EquipType     varchar(10)   NULL,
    EquipCode     varchar(50)   NOT NULL,
    EquipName     nvarchar(100) NULL,
    MachineType   int           NULL,
    MachineID     int           NULL,
    MachineIP     varchar(50)   NULL,
    MachineDBIP   varchar(50)   NULL,
    MachineDBName varchar(128)  NULL,
    IsValid       bit           NOT NULL DEFAULT 1
)
GO

CREATE TABLE t_BAS_EquipsConfig_Web (
    EquipID               int         NOT NULL,
    IsOnLineManualScale   bit         NULL,
    AllowDeleteFormula    bit         NULL,
    UseConstantTempMixing bit         NULL,
    RubberScaleExist      bit         NULL,
    UseAutomaticControl   bit         NULL,
    ScaleType             varchar(10) NULL
)
GO

-- seed: administrator admin / 123456 (Mtd.MD5: lower-case hex MD5 of the GB2312 bytes)
INSERT INTO t_SYS_Users (UserID, UserName, EncryptionKey, Barcode, DeptCode, IsValid, CreateTime)
VALUES ('admin', N'Administrator', 'e10adc3949ba59abbe56e057f20f883e', '', '', 1, GETDATE())
GO

INSERT INTO t_SYS_RoleList (RoleNo, RoleName, Notes, CreateTime)
VALUES ('ADMIN', N'Administrator', N'All menus and toolbar rights', GETDATE())
GO

INSERT INTO t_SYS_UserRoleMap_Web (UserID, RoleCode) VALUES ('admin', 'ADMIN')
GO

-- desktop menu: roots have FatherID 0; id 37 (MenuText '语言') and its children are the language switch
INSERT INTO t_SYS_Menu_Web (id, FatherID, MenuCode, MenuText, MenuURL, SortCode, EventName, IsValid, IsSA, MachineType, Target, Selectable) VALUES
(1,  0,  'M001', N'Formulas',    '', '10', NULL, 1, 0, 'ALL', '', 0),
(2,  0,  'M002', N'Work orders', '', '20', NULL, 1, 0, 'ALL', '', 0),
(3,  0,  'M003', N'Reports',     '', '30', NULL, 1, 0, 'ALL', '', 0),
(4,  0,  'M004', N'System',      '', '40', NULL, 1, 0, 'ALL', '', 0),
(37, 0,  'M005', N'语言',        '', '90', NULL, 1, 0, 'ALL', '', 0),
(38, 37, 'M006', N'English',     '', '9010', 'en-US', 1, 0, 'ALL', '', 1),
(39, 37, 'M007', N'简体中文',    '', '9020', 'zh-CN', 1, 0, 'ALL', '', 1),
(11, 1,  'M011', N'AWS formulas',    '/WebPage/aws_Formula.aspx?ID=11',   '1010', NULL, 1, 0, 'AWS', '', 1),
(23, 1,  'M023', N'MWS formulas',    '/WebPage/mws_Formula.aspx?ID=23',   '1020', NULL, 1, 0, 'MWS', '', 1),
(12, 2,  'M012', N'AWS work orders', '/WebPage/aws_WorkOrder.aspx?ID=12', '2010', NULL, 1, 0, 'AWS', '', 1),
(24, 2,  'M024', N'MWS work orders', '/WebPage/mws_WorkOrder.aspx?ID=24', '2020', NULL, 1, 0, 'MWS', '', 1),
(13, 3,  'M013', N'Weighing records',            '/WebPage/aws_Rpt_WeighingRecord.aspx?ID=13',              '3010', NULL, 1, 0, 'AWS', '', 1),
(14, 3,  'M014', N'Batch report',                '/WebPage/aws_Rpt_WorkOrderBatch.aspx?ID=14',              '3020', NULL, 1, 0, 'AWS', '', 1),
(15, 3,  'M015', N'Material consumption',        '/WebPage/aws_Rpt_MaterialConsumption.aspx?ID=15',         '3030', NULL, 1, 0, 'AWS', '', 1),
(16, 3,  'M016', N'Alarm log',                   '/WebPage/aws_Rpt_ErrorLog.aspx?ID=16',                    '3040', NULL, 1, 0, 'AWS', '', 1),
(17, 3,  'M017', N'Manual weighing records',     '/WebPage/aws_Rpt_ManualWeighingRecord.aspx?ID=17',        '3050', NULL, 1, 0, 'AWS', '', 1),
(18, 3,  'M018', N'Bucket stock-in records',     '/WebPage/aws_Rpt_BucketStockInRecord.aspx?ID=18',         '3060', NULL, 1, 0, 'AWS', '', 1),
(19, 3,  'M019', N'Bucket stock adjustments',    '/WebPage/aws_Rpt_BucketStockAdjust.aspx?ID=19',           '3070', NULL, 1, 0, 'AWS', '', 1),
(20, 3,  'M020', N'Empty bucket check records',  '/WebPage/aws_Rpt_EmptyBucketCheckScaleRecord.aspx?ID=20', '3080', NULL, 1, 0, 'AWS', '', 1),
(21, 3,  'M021', N'Weighing barcodes',           '/WebPage/aws_Rpt_WeighingBarcode.aspx?ID=21',             '3090', NULL, 1, 0, 'AWS', '', 1),
(25, 3,  'M025', N'Weighing records',            '/WebPage/mws_Rpt_WeighingRecord.aspx?ID=25',              '3110', NULL, 1, 0, 'MWS', '', 1),
(27, 3,  'M027', N'Batch report',                '/WebPage/mws_Rpt_WorkOrderBatch.aspx?ID=27',              '3120', NULL, 1, 0, 'MWS', '', 1),
(28, 3,  'M028', N'Fractional weighing records', '/WebPage/mws_Rpt_FractionalWeighingRecord.aspx?ID=28',    '3130', NULL, 1, 0, 'MWS', '', 1),
(29, 3,  'M029', N'Material storing',            '/WebPage/mws_Rpt_MaterialStoring.aspx?ID=29',             '3140', NULL, 1, 0, 'MWS', '', 1),
(30, 3,  'M030', N'Material consumption',        '/WebPage/mws_Rpt_MaterialConsumption.aspx?ID=30',         '3150', NULL, 1, 0, 'MWS', '', 1),
(31, 3,  'M031', N'Alarm log',                   '/WebPage/mws_Rpt_ErrorLog.aspx?ID=31',                    '3160', NULL, 1, 0, 'MWS', '', 1),
(32, 3,  'M032', N'Weighing recheck records',    '/WebPage/mws_Rpt_WeighingRecheckRecord.aspx?ID=32',       '3170', NULL, 1, 0, 'MWS', '', 1),
(43, 4,  'M043', N'User roles',      '/WebPage/UserRoles.aspx?ID=43',      '4010', NULL, 1, 0, 'ALL', '', 1),
(41, 4,  'M041', N'Role management', '/WebPage/RoleManagement.aspx?ID=41', '4020', NULL, 1, 0, 'ALL', '', 1),
(42, 4,  'M042', N'Role rights',     '/WebPage/Roles.aspx?ID=42',          '4030', NULL, 1, 0, 'ALL', '', 1),
(40, 4,  'M040', N'Change password', '/WebPage/PwdModify.aspx?ID=40',      '4040', NULL, 1, 0, 'ALL', '', 1),
(44, 4,  'M044', N'User management', '/WebPage/UserManagement.aspx?ID=44', '4005', NULL, 1, 0, 'ALL', '', 1)
GO

-- mobile menu: FatherID 1 = functions (rpt1), FatherID 2 = reports (rpt2)
INSERT INTO t_SYS_Menu_Mobile (FatherID, MenuCode, MenuText, MenuURL, IsValid, MachineType, SortCode) VALUES
(1, 'M011', N'AWS formulas',    '/m/WebPage/aws_Formula.aspx',   1, 'AWS', '1010'),
(1, 'M012', N'AWS work orders', '/m/WebPage/aws_WorkOrder.aspx', 1, 'AWS', '1020'),
(1, 'M023', N'MWS formulas',    '/m/WebPage/mws_Formula.aspx',   1, 'MWS', '1030'),
(1, 'M024', N'MWS work orders', '/m/WebPage/mws_WorkOrder.aspx', 1, 'MWS', '1040'),
(2, 'M014', N'Batch report',                '/m/WebPage/aws_Rpt_WorkOrderBatch.aspx',              1, 'AWS', '2010'),
(2, 'M015', N'Material consumption',        '/m/WebPage/aws_Rpt_MaterialConsumption.aspx',         1, 'AWS', '2020'),
(2, 'M016', N'Alarm log',                   '/m/WebPage/aws_Rpt_ErrorLog.aspx',                    1, 'AWS', '2030'),
(2, 'M017', N'Manual weighing records',     '/m/WebPage/aws_Rpt_ManualWeighingRecord.aspx',        1, 'AWS', '2040'),
(2, 'M018', N'Bucket stock-in records',     '/m/WebPage/aws_Rpt_BucketStockInRecord.aspx',         1, 'AWS', '2050'),
(2, 'M019', N'Bucket stock adjustments',    '/m/WebPage/aws_Rpt_BucketStockAdjust.aspx',           1, 'AWS', '2060'),
(2, 'M020', N'Empty bucket check records',  '/m/WebPage/aws_Rpt_EmptyBucketCheckScaleRecord.aspx', 1, 'AWS', '2070'),
(2, 'M022', N'Barcode trace',               '/m/WebPage/aws_Rpt_BarcodeTraceBack.aspx',            1, 'AWS', '2080'),
(2, 'M027', N'Batch report',                '/m/WebPage/mws_Rpt_WorkOrderBatch.aspx',              1, 'MWS', '2110'),
(2, 'M028', N'Fractional weighing records', '/m/WebPage/mws_Rpt_FractionalWeighingRecord.aspx',    1, 'MWS', '2120'),
(2, 'M029', N'Material storing',            '/m/WebPage/mws_Rpt_MaterialStoring.aspx',             1, 'MWS', '2130'),
(2, 'M030', N'Material consumption',        '/m/WebPage/mws_Rpt_MaterialConsumption.aspx',         1, 'MWS', '2140'),
(2, 'M031', N'Alarm log',                   '/m/WebPage/mws_Rpt_ErrorLog.aspx',                    1, 'MWS', '2150'),
(2, 'M032', N'Weighing recheck records',    '/m/WebPage/mws_Rpt_WeighingRecheckRecord.aspx',       1, 'MWS', '2160')
GO

-- toolbar rights (AuthNO): A add, E edit, D delete, C copy, V verify; AuthCode is a word code of MultiLanguageWordBank.xml
INSERT INTO t_SYS_Auth_Web (AuthNO, AuthCode) VALUES
('A', 'W2301'),
('E', 'W2302'),
('D', 'W2303'),
('C', 'W2304'),
('V', 'W2305')
GO

INSERT INTO t_SYS_MenuAuth_Web (MenuID, AuthNO) VALUES
(11, 'A'), (11, 'E'), (11, 'D'), (11, 'C'), (11, 'V'),
(23, 'A'), (23, 'E'), (23, 'D'), (23, 'C'), (23, 'V'),
(12, 'A'), (12, 'E'), (12, 'D'),
(24, 'A'), (24, 'E'), (24, 'D'),
(43, 'A'), (43, 'E'), (43, 'D'),
(41, 'A'), (41, 'E'), (41, 'D'),
(42, 'E'),
(44, 'A'), (44, 'E'), (44, 'D')
GO

-- role ADMIN: every menu (ToolbarAuth NULL) and every toolbar right
INSERT INTO t_SYS_RoleMenuMap_Web (RoleCode, MenuID, ToolbarAuth) VALUES
('ADMIN', 1, NULL), ('ADMIN', 2, NULL), ('ADMIN', 3, NULL), ('ADMIN', 4, NULL),
('ADMIN', 37, NULL), ('ADMIN', 38, NULL), ('ADMIN', 39, NULL),
('ADMIN', 11, NULL), ('ADMIN', 12, NULL), ('ADMIN', 13, NULL), ('ADMIN', 14, NULL), ('ADMIN', 15, NULL),
('ADMIN', 16, NULL), ('ADMIN', 17, NULL), ('ADMIN', 18, NULL), ('ADMIN', 19, NULL), ('ADMIN', 20, NULL),
('ADMIN', 21, NULL), ('ADMIN', 23, NULL), ('ADMIN', 24, NULL), ('ADMIN', 25, NULL), ('ADMIN', 27, NULL),
('ADMIN', 28, NULL), ('ADMIN', 29, NULL), ('ADMIN', 30, NULL), ('ADMIN', 31, NULL), ('ADMIN', 32, NULL),
('ADMIN', 40, NULL), ('ADMIN', 41, NULL), ('ADMIN', 42, NULL), ('ADMIN', 43, NULL), ('ADMIN', 44, NULL),
('ADMIN', 11, 'A'), ('ADMIN', 11, 'E'), ('ADMIN', 11, 'D'), ('ADMIN', 11, 'C'), ('ADMIN', 11, 'V'),
('ADMIN', 23, 'A'), ('ADMIN', 23, 'E'), ('ADMIN', 23, 'D'), ('ADMIN', 23, 'C'), ('ADMIN', 23, 'V'),
('ADMIN', 12, 'A'), ('ADMIN', 12, 'E'), ('ADMIN', 12, 'D'),
('ADMIN', 24, 'A'), ('ADMIN', 24, 'E'), ('ADMIN', 24, 'D'),
('ADMIN', 43, 'A'), ('ADMIN', 43, 'E'), ('ADMIN', 43, 'D'),
('ADMIN', 41, 'A'), ('ADMIN', 41, 'E'), ('ADMIN', 41, 'D'),
('ADMIN', 42, 'E'),
('ADMIN', 44, 'A'), ('ADMIN', 44, 'E'), ('ADMIN', 44, 'D')
GO

-- two machines of business unit 1, both at 127.0.0.1
SET IDENTITY_INSERT t_BAS_Equips_Web ON
INSERT INTO t_BAS_Equips_Web (id, Corp, EquipType, EquipCode, EquipName, MachineType, MachineID, MachineIP, MachineDBIP, MachineDBName, IsValid) VALUES
(1, '1', 'AWS', 'AWS01', N'AWS Weighing Line 1', 6, 1, '127.0.0.1', '127.0.0.1', 'AWS_V5', 1),
(2, '1', 'MWS', 'MWS01', N'MWS Mixing Line 1',   3, 2, '127.0.0.1', '127.0.0.1', 'AMMWS',  1)
SET IDENTITY_INSERT t_BAS_Equips_Web OFF
GO

INSERT INTO t_BAS_EquipsConfig_Web (EquipID, IsOnLineManualScale, AllowDeleteFormula, UseConstantTempMixing, RubberScaleExist, UseAutomaticControl, ScaleType) VALUES
(1, 1, 0, 0, 0, 0, 'P'),
(2, 0, 0, 0, 1, 0, 'LL')
GO
