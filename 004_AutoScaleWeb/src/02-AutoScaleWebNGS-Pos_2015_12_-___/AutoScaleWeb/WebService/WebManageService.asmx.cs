/*
 * Publishes system administration, automatic-weighing (aws) and mobile weighing (mws) operations
 * from one ASMX class. Each method forwards its arguments to a business-layer object held in a
 * private field and returns that object's answer. Read operations serialize the result with
 * JsonConvert.SerializeObject, so clients receive JSON text inside the SOAP string. Many write
 * operations take JSON strings, deserialize them into model classes and return the business
 * layer's bool or int unchanged. Only methods marked [WebMethod] become SOAP operations; the rest
 * are reachable only through a class instance. Every catch rethrows, sometimes after logging,
 * sometimes as a message-only Exception.
 */
using Common;
using AutoScaleWeb.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using AutoScaleWeb.BLL.SYS;
using AutoScaleWeb.BLL.AWS;
using AutoScaleWeb.BLL.MWS;

namespace AutoScaleWeb.WebService
{
    /// <summary>
    /// ConformsTo = WsiProfiles.None means the service claims no WS-I Basic Profile conformance.
    /// Under that profile ASMX rejects overloaded operations such as the two mwsGetFormula2 methods
    /// told apart by MessageName, so changing this setting affects those overloads.
    /// ToolboxItem(false) keeps the class out of the designer toolbox.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    [System.ComponentModel.ToolboxItem(false)]
    public class WebManageService : System.Web.Services.WebService
    {
        #region 系统管理
        /// <summary>
        /// 系统-获取用户
        /// </summary>
        private B_User sysUser = new B_User();
        /// <summary>
        /// [WebMethod] publishes this as a SOAP operation. The user object from sysUser.GetUserInfo
        /// is turned into JSON text, so the client must parse the returned string a second time.
        /// The sysUser field serves every sys* method and the user, role and menu methods at the
        /// end of the class.
        /// </summary>
        [WebMethod(Description = "获取用户信息")]
        public string sysGetUserInfo(string UserID)
        {
            try
            {
                return JsonConvert.SerializeObject(sysUser.GetUserInfo(UserID));
            }
            catch (Exception err)
            {
                // Writes the exception to the error log before rethrowing, so the server keeps the
                // full details even though a SOAP client receives only a fault.
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                // A bare throw keeps the original exception type and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// 系统-获取用户菜单
        /// </summary>
        /// <param name="UserID"></param> 
        /// <param name="MachineType">对应EQUIPS.MACHINE_TYPE，对于Web系统，总是传1</param>
        /// <returns></returns>
        public string sysGetUserMenu(string UserID, string MachineType)
        {
            try
            {
                // Has no [WebMethod] attribute, so ASMX does not publish it and it can only be
                // called on an instance of the class. The user's menu list for the given machine
                // type is returned as JSON.
                return JsonConvert.SerializeObject(sysUser.GetUserMenu(UserID, MachineType));
            }
            catch (Exception err)
            {
                // Same log-then-rethrow pattern as sysGetUserInfo; the exception reaches the
                // caller unchanged.
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 系统-获取菜单
        /// </summary>
        /// <returns></returns>
        public string sysGetMenus()
        {
            try
            {
                // Takes no filter arguments, so any scoping of the menu list is decided inside
                // sysUser.GetMenus. Like its neighbours, this method is not published as a SOAP
                // operation.
                return JsonConvert.SerializeObject(sysUser.GetMenus());
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 系统-通过角色获取菜单
        /// </summary>
        /// <returns></returns>
        public string sysGetMenuIDByRole(string RoleName,string MachineType)
        {
            try
            {
                // RoleName and MachineType pass straight to GetMenuIDByRole. The result is JSON
                // text, not a typed list, so callers must deserialize it to read the menu ids.
                return JsonConvert.SerializeObject(sysUser.GetMenuIDByRole(RoleName, MachineType));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 系统-获取移动端菜单
        /// </summary>
        /// <param name="MachineType"></param>
        /// <returns></returns>
        public string sysGetMenu_Mobile(string MachineType)
        {
            try
            {
                // The mobile menu lookup is keyed only by MachineType; no user or role argument is
                // passed to GetMenu_Mobile.
                return JsonConvert.SerializeObject(sysUser.GetMenu_Mobile(MachineType));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }
        /// <summary>
        /// 系统-获取管理员的权限ID和名称
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "获取用户角色")]
        public string sysGetUserRole()
        {
            try
            {
                // Takes no arguments, so every caller receives the same role list that
                // sysUser.GetRoles returns for the current data, serialized to JSON.
                return JsonConvert.SerializeObject(sysUser.GetRoles());
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        ///系统- 获取用户
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取用户")]
        public string sysGetUser(string UserID,bool isDefault)
        {
            try
            {
                // isDefault is passed through untouched. Which users come back for each value of
                // isDefault is decided entirely by sysUser.GetUsers.
                return JsonConvert.SerializeObject(sysUser.GetUsers(UserID, isDefault));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 系統--用户获取角色
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        [WebMethod(Description = "用户获取角色")]
        public string sysGetRolesByUser(string UserID)
        {
            try
            {
                // Returns the roles of one user as JSON through GetRolesByUser. GetUserRoleInfo
                // near the end of the class calls a different sysUser method with a user id.
                return JsonConvert.SerializeObject(sysUser.GetRolesByUser(UserID));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 系统-获取机台信息
        /// </summary>
        private B_Equips sysEquips = new B_Equips();
        /// <summary>
        /// sysEquips, declared just above, is used only by this method. Corp is the only filter;
        /// the equipment list from GetEquips is returned as JSON.
        /// </summary>
        [WebMethod(Description = "获取系统机台信息")]
        public string sysGetMachineInfo(string Corp)
        {
            try
            {
                return JsonConvert.SerializeObject(sysEquips.GetEquips(Corp));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                // Replaces the caught exception with a new Exception holding only its message. The
                // caller sees a plain Exception without the original type, stack trace or inner
                // exception; those details survive only in the log entry written just before.
                throw new Exception(err.Message);
            }
        }
        #endregion

        #region 自动称量系统
        #region 字库管理
        /// <summary>
        /// Word bank for the automatic-weighing side. Besides dictionary lookups it also serves the
        /// alarm-log reports awsGetAlarmLog and awsGetAlarmLog2 further down.
        /// </summary>
        private AutoScaleWeb.BLL.AWS.B_WordBank awsWordBank = new AutoScaleWeb.BLL.AWS.B_WordBank();
        /// <summary>
        /// 根据类型编码获取字典值
        /// </summary>
        /// <param name="WordClassCode"></param>
        /// <param name="TypeCode"></param>
        /// <returns></returns>
        public string awsGetWords(string WordClassCode, int TypeCode)
        {
            try
            {
                // Not published as a SOAP operation. WordClassCode and TypeCode are forwarded
                // unchanged and the dictionary values come back as JSON.
                return JsonConvert.SerializeObject(awsWordBank.GetWords(WordClassCode, TypeCode));
            }
            catch
            {
                // This catch only rethrows, so nothing is logged at this level. Many aws and mws
                // methods below follow this pattern, unlike the sys methods, which log first.
                throw;
            }
        }

        #endregion

        #region
        /// <summary>
        /// Shift lookups for the automatic-weighing side, used only by awsGetShiftEntryByDate. A
        /// separate B_Shifts from the MWS namespace serves the mobile side.
        /// </summary>
        private AutoScaleWeb.BLL.AWS.B_Shifts awsShifts = new AutoScaleWeb.BLL.AWS.B_Shifts();
        /// <summary>
        /// 根据日期获取上日夜班日期班次
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public string awsGetShiftEntryByDate(string Corp, int MachineID)
        {
            try
            {
                // No date is passed, only Corp and MachineID, so the date used for the shift
                // lookup is chosen inside awsShifts.GetShiftEntryByDate.
                return JsonConvert.SerializeObject(awsShifts.GetShiftEntryByDate(Corp, MachineID));
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 配方管理
        /// <summary>
        /// Shared by every aws formula operation in this region, from group and header queries
        /// through entry editing, copying and deletion.
        /// </summary>
        private AutoScaleWeb.BLL.AWS.B_Formula awsFormula = new AutoScaleWeb.BLL.AWS.B_Formula();
        /// <summary>
        /// Returns the formula groups of one company and machine as JSON. mwsGetFormulaGroup has
        /// the same Description but is backed by the MWS formula class; clients tell the two apart
        /// by operation name.
        /// </summary>
        [WebMethod(Description = "获取配方分组信息")]
        public string awsGetFormulaGroup(string Corp, int MachineID)
        {
            try
            {
                return JsonConvert.SerializeObject(awsFormula.GetFormulaGroup(Corp, MachineID));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                // Logs, then rethrows as a message-only Exception, as sysGetMachineInfo does. The
                // client sees only the message text.
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取配方信息
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        [WebMethod(Description = "获取配方信息")]
        public string awsGetFormula(string Corp, int MachineID, int MachineType,string FormulaGroupNo)
        { 
            try
            {
                // FormulaGroupNo is the fourth argument after MachineType. Unlike awsGetFormula2,
                // it has no default value here, so C# callers must always supply it.
                return JsonConvert.SerializeObject(awsFormula.GetFormula(  Corp,  MachineID,  MachineType, FormulaGroupNo));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 获取配方信息3
        /// </summary>
        /// <param name="GUID"></param>
        /// <param name="MachineType"></param>
        [WebMethod(Description = "获取配方信息")]
        public string awsGetFormula3(string GUID,int MachineType)
        {
            try
            {
                // Looks up by formula GUID plus MachineType instead of by company and machine. Its
                // Description matches awsGetFormula's, so only the operation names separate the
                // two for clients.
                return JsonConvert.SerializeObject(awsFormula.GetFormula3( GUID, MachineType));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }
        /// <summary>
        /// 获取配方信息2
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        [WebMethod(Description = "获取配方信息(验证配方审核字段)")]
        public string awsGetFormula2(string Corp, int MachineID, int MachineType,string formulaGroupNo="")
        {
            try
            {
                // A C# caller that omits formulaGroupNo passes an empty string, and that value
                // reaches GetFormula2 unchanged. Failures here are rethrown without logging.
                return JsonConvert.SerializeObject(awsFormula.GetFormula2(Corp, MachineID, MachineType, formulaGroupNo));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取配方明细
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="FormulaGuid"></param>
        /// <param name="FormulaCode"></param>
        [WebMethod(Description = "获取配方明细")]
        public string awsGetFormulaEntryParam(string Corp, int MachineID, int MachineType, string FormulaGuid, string FormulaCode)
        {
            try
            { 
                // Packs the five scalar arguments into a new FormulaModel because
                // GetFormulaEntryParam takes a model. Properties not set below keep the values a
                // new FormulaModel starts with.
                FormulaModel formulaModel = new FormulaModel();
                formulaModel.Corp = Corp;
                formulaModel.MachineID = MachineID;
                formulaModel.MachineType = MachineType;
                // The FormulaGuid argument is stored in the model's GUID property; FormulaCode
                // keeps its own name.
                formulaModel.GUID = FormulaGuid;
                formulaModel.FormulaCode = FormulaCode;
                // The formula entries and parameters come back as JSON. A failure is logged and
                // then replaced by a message-only Exception.
                return JsonConvert.SerializeObject(awsFormula.GetFormulaEntryParam(formulaModel));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 保存配方明细内容
        /// </summary>
        [WebMethod(Description = "保存配方明细内容")]
        public bool awsSaveFormulaEntryParam(string strFormulaEntryList, string strFormula)
        {
            try
            {
                // strFormulaEntryList must be a JSON array of FormulaEntryParamModel objects. A
                // null argument makes DeserializeObject throw, and that exception is logged and
                // rethrown as a plain Exception below.
                List<FormulaEntryParamModel> lst = JsonConvert.DeserializeObject<List<FormulaEntryParamModel>>(strFormulaEntryList);
                // strFormula holds a single FormulaModel. Both strings are deserialized before
                // anything is saved, so a malformed second argument stops the call before
                // SaveFormulaEntryParam runs.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormula);
                // The bool from SaveFormulaEntryParam is returned as is; this method adds no
                // checks of its own.
                return awsFormula.SaveFormulaEntryParam(lst, formulaModel); 
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 刪除
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "刪除配方項次")]
        public bool awsDelFormulaEntry(string strFormulaEntryParamModel)
        {
            try
            {
                // The entry to delete is identified by the fields the client fills in the JSON
                // FormulaEntryParamModel; this method only deserializes the JSON and forwards the
                // model.
                FormulaEntryParamModel formulaEntryParamModel = JsonConvert.DeserializeObject<FormulaEntryParamModel>(strFormulaEntryParamModel);
                return awsFormula.DelFormulaEntry(formulaEntryParamModel);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取料桶和原料组合列表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <returns></returns>
        public string awsGetTankAndMaterials(string Corp, int MachineID, int MachineType)
        {
            try
            {
                // Not published as a SOAP operation. It lists tank and material combinations for
                // one company, machine and machine type as JSON, and failures are logged and then
                // replaced by a message-only Exception.
                return JsonConvert.SerializeObject(awsFormula.GetTankAndMaterials(Corp, MachineID, MachineType));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }

                
        }


        /// <param name="strFormulaEntryParamModel"></param>
        /// <returns></returns>
        [WebMethod(Description = "判断配方项是否存在")]
        public bool awsIsExistFormulaEntry(string strFormulaEntryParamModel)
        {
            try
            {
                // Checks whether the entry described in the JSON already exists.
                // awsAddFormulaEntry does not call this itself, so a caller that must avoid
                // duplicates runs this first.
                FormulaEntryParamModel formulaEntryParamModel = JsonConvert.DeserializeObject<FormulaEntryParamModel>(strFormulaEntryParamModel);
                return awsFormula.IsExistFormulaEntry(formulaEntryParamModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方项次增加
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="IsOnLineManualScale"></param>
        /// <param name="strFormulaEntryParamModel"></param>
        /// <param name="IsManualMaterial"></param>
        /// <returns></returns>
        [WebMethod(Description = "配方项次增加")]
        public bool awsAddFormulaEntry(string Corp, int MachineID, int MachineType, bool IsOnLineManualScale,
            string strFormulaEntryParamModel, bool IsManualMaterial = false)
        {
            try
            {
                FormulaEntryParamModel formulaEntryParamModel = JsonConvert.DeserializeObject<FormulaEntryParamModel>(strFormulaEntryParamModel);
                // Corp, machine and both flags travel as separate arguments while the entry itself
                // arrives as JSON. All six values reach AddFormulaEntry in the same order, and
                // IsManualMaterial is false when a C# caller omits it.
                return awsFormula.AddFormulaEntry(Corp, MachineID, MachineType, IsOnLineManualScale, formulaEntryParamModel, IsManualMaterial);                

            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// 获取料桶与原料信息
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取料桶与其对应的原料列表")]
        public string awsGetManualMaterials(string Corp, int MachineID)
        {

            try
            {
                // Returns tank and material pairs for one company and machine as JSON. Unlike
                // awsGetTankAndMaterials, it takes no MachineType.
                return JsonConvert.SerializeObject(awsFormula.GetManualMaterials(Corp, MachineID));
            }
            catch 
            {
                throw;
            }
        }
        /// <summary>
        /// Asks awsFormula.isFormulaExisting whether the formula described in the JSON is already
        /// present. awsAddFormula does not run this check, so it is the caller's step before
        /// adding.
        /// </summary>
        [WebMethod(Description = "配方号是否存在")]
        public bool awsIsFormulaExisting(string strFormulaModel)
        {
            try
            {
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return awsFormula.isFormulaExisting(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新增配方信息【复制配方除外】
        /// </summary>
        [WebMethod(Description = "新增配方信息")]
        public bool awsAddFormula(string strFormulaModel)
        {
            try
            {
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                // Adds a formula from its JSON model. Copies go through awsCopyFormula and
                // awsCopyFormula2, which call CopyFormula and CopyFormula2 rather than AddFormula.
                return awsFormula.AddFormula(formulaModel);             
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存配方修改
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "保存配方信息")]
        public bool awsSaveFormula(string strFormulaModel)
        {
            try
            {
                // The whole FormulaModel is sent for a save. Properties the client leaves out of
                // the JSON keep the values a new FormulaModel starts with, and they reach
                // SaveFormula that way.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return awsFormula.SaveFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方是否可以删除
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "配方是否可以删除")]
        public bool awsCanBeDeleteFormula(string strFormulaModel)
        {
            try
            {
                // Only reports whether deletion is allowed. awsDeleteFormula below does not repeat
                // this check, so clients that need it call this first.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return awsFormula.CanBeDeleteFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方删除
        /// </summary>
        [WebMethod(Description = "配方删除")]
        public bool awsDeleteFormula(string strFormulaModel)
        {
            try
            {
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                // Deletes the formula identified by the JSON model and returns DeleteFormula's
                // bool. No delete check is performed here.
                return awsFormula.DeleteFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方复制
        /// </summary>
        /// <param name="strFormulaModel"></param>
        /// <returns></returns>
        public bool awsCopyFormula(string strFormulaModel)
        {
            try
            {
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                // Not published as a SOAP operation. Unlike most aws formula methods, failures
                // here are logged before a bare rethrow, so in-process callers receive the
                // original exception intact.
                return awsFormula.CopyFormula(formulaModel);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }
        /// <summary>
        /// 配方复制
        /// </summary>
        /// <param name="strFormulaModel"></param>
        /// <returns></returns>
        public bool awsCopyFormula2(string strFormulaModel)
        {
            try
            {
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                // Same shape as awsCopyFormula but calls CopyFormula2. Any difference between the
                // two copy operations lies inside awsFormula.
                return awsFormula.CopyFormula2(formulaModel);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }
        #endregion

        #region 获取工单配方明细
        /// <summary>
        /// Serves the aws work-order operations, including awsGetFormulaEntry, which reads formula
        /// entries through this class rather than awsFormula. isWorkOrderEid at the end of the
        /// class also uses it.
        /// </summary>
        private AutoScaleWeb.BLL.AWS.B_WorkOrder awsWorkOrder = new AutoScaleWeb.BLL.AWS.B_WorkOrder();
        /// <summary>
        /// 新增时获取配方明细
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FGUID"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取配方明细")]
        public string awsGetFormulaEntry(string Corp, int MachineID, int MachineType, string FGUID)
        {
            try
            {
                // Formula entries for the formula GUID FGUID are read through awsWorkOrder. This
                // is a different path from awsGetFormulaEntryParam, which goes through awsFormula
                // with a FormulaModel.
                return JsonConvert.SerializeObject(awsWorkOrder.GetFormulaEntry(Corp, MachineID, MachineType, FGUID));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 判断配方中是否至少含有一个微磅原料
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "判断配方中是否至少有一个微磅原料")]
        public bool awsOneMicroMaterialatLeast(string Corp, int MachineID, string sFormulaCode)
        {
            try
            {
                // Takes a formula code rather than a GUID. The bool from OneMicroMaterialatLeast
                // is returned unchanged.
                return awsWorkOrder.OneMicroMaterialatLeast(Corp, MachineID, sFormulaCode);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 工单增加
        /// </summary>
        /// <returns></returns>
        public bool awsAddWorkOrder(string strWorkOrderModel)
        {
            try
            {
                WorkOrderModel workOrderModel = JsonConvert.DeserializeObject<WorkOrderModel>(strWorkOrderModel);
                // Not published, unlike mwsAddWorkOrder. It deserializes the JSON WorkOrderModel
                // and returns AddWorkOrder's bool.
                return awsWorkOrder.AddWorkOrder(workOrderModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单
        /// </summary>
        [WebMethod(Description = "获取工单信息")]
        public string awsGetWorkOrder(string Corp, int MachineID, int MachineType, string ProductNo, DateTime? DateF, DateTime? dateT, string strState, bool isDefault)
        {
            try
            {
                // Starting with an empty list means GetWorkOrder receives an empty list rather
                // than null when no state filter is sent.
                List<string> st = new List<string>();
                // A null, empty or whitespace-only strState skips deserialization and leaves st
                // empty, while a JSON array holding two strings gives st two items.
                if (!string.IsNullOrWhiteSpace(strState))
                {
                    // strState must be a JSON array of strings. A JSON null literal deserializes
                    // to a null list, which replaces the empty one.
                    st = JsonConvert.DeserializeObject<List<string>>(strState);
                }
                // DateF and dateT are nullable and forwarded as given; how a missing bound is
                // treated is up to GetWorkOrder.
                return JsonConvert.SerializeObject(awsWorkOrder.GetWorkOrder(Corp, MachineID, MachineType, ProductNo, DateF, dateT, st, isDefault));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取工单配方
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取工单配方明细")]
        public string awsGetWorkOrderFormula(string Corp, int MachineID, int MachineType, string WorkOrderNo)
        {
            try
            {
                // The key here is the work order number, not a formula GUID; the formula detail
                // stored for that work order comes back as JSON.
                return JsonConvert.SerializeObject(awsWorkOrder.GetWorkOrderFormula(Corp, MachineID, MachineType, WorkOrderNo));
            }
            catch
            {
                throw;
            }
        }

        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        [WebMethod(Description = "工单是否可以删除")]
        public bool awsCanBeDeleteWorkOrder(string Corp, int MachineID, string WorkOrderNo)
        {
            try
            {
                // Only reports whether deletion is allowed. awsDeleteWorkOrder does not call it,
                // so callers that need the check run it first.
                return awsWorkOrder.CanBeDeleteWorkOrder(Corp, MachineID, WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        [WebMethod(Description = "工单删除")]
        public bool awsDeleteWorkOrder(string Corp, int MachineID, string WorkOrderNo)
        {
            try
            {
                // Deletes by Corp, MachineID and work order number; the mws counterpart takes the
                // number alone.
                return awsWorkOrder.DeleteWorkOrder(Corp, MachineID, WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderID"></param>
        /// <returns></returns>
        [WebMethod(Description = "是否可以修改目标批次")]
        public int awsCanBeModifyTargetBatchNum(string WorkOrderID)
        {
            try
            {
                // Returns an int, not a bool, unchanged from the business layer, so the meaning of
                // each value is defined by CanBeModifyTargetBatchNum.
                return awsWorkOrder.CanBeModifyTargetBatchNum(WorkOrderID);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        [WebMethod(Description = "目标批次是否合理")]
        public bool awsIsTargetBatchNumOK(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                // Validates a proposed TargetBatchNum for the work order through
                // isTargetBatchNumOK. awsUpdateWorkOrder does not call it.
                return awsWorkOrder.isTargetBatchNumOK(WorkOrderID, TargetBatchNum);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        [WebMethod(Description = "更新工单目标批次")]
        public bool awsUpdateWorkOrder(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                // Writes the new target batch count. Neither awsCanBeModifyTargetBatchNum nor
                // awsIsTargetBatchNumOK runs here, so those checks must come before this call.
                return awsWorkOrder.UpdateWorkOrder(WorkOrderID, TargetBatchNum);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工單顺序调整
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <param name="SortID1"></param>
        /// <param name="SortID2"></param>
        /// <returns></returns>
        public bool awsUpdateWorkOrderSort(int id1, int id2, int SortID1, int SortID2)
        {
            try
            {
                // The argument order is both ids first, then both sort values.
                // mwsSortingFormulaProcess pairs each id with its number instead, so the two
                // signatures cannot be called the same way.
                return awsWorkOrder.UpdateWorkOrderSort(id1, id2, SortID1, SortID2);
            }
            catch
            {
                throw;
            }
        }
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool awsCanBeEndWorkOrder(string Corp,int MachineID,string strWorkOrderNo)
        {
            try
            {
                // Not published as a SOAP operation. It pairs with awsEndWorkOrder, which does not
                // perform this check itself.
                return awsWorkOrder.CanBeEndWorkOrder(Corp, MachineID, strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool awsEndWorkOrder(string Corp, int MachineID, string strWorkOrderNo)
        {
            try
            {
                // Ends the work order identified by Corp, MachineID and number, and returns
                // EndWorkOrder's bool.
                return awsWorkOrder.EndWorkOrder(Corp, MachineID, strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region 生产报表
        /// <summary>
        /// PC报表-批次工单明细表-报表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FormulaCode"></param>
        /// <param name="DateFrom"></param>
        /// <param name="DateTo"></param>
        public string awsGetBatchWorkOrder(string Corp, int MachineID, int MachineType, string WorkOrderNo, string FormulaCode, DateTime? DateFrom, DateTime? DateTo)
        {
            try
            {
                // Uses awsReports, which is declared after this method. All instance field
                // initializers run before any method can be called, so the declaration order makes
                // no difference.
                return JsonConvert.SerializeObject(awsReports.GetBatchWorkOrder(Corp, MachineID, MachineType, WorkOrderNo, FormulaCode, DateFrom, DateTo));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Report queries for the automatic-weighing side. The alarm-log reports in this region use
        /// awsWordBank instead.
        /// </summary>
        private AutoScaleWeb.BLL.AWS.B_Reports awsReports = new AutoScaleWeb.BLL.AWS.B_Reports();
        /// <summary>
        ///  PC報表-批次工单明细表-透过web service拿取出数据
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FormulaCode"></param>
        /// <param name="DateFrom"></param>
        /// <param name="DateTo"></param>
        /// <param name="RowNum"> 传入的每页显示的行数和页大小一致</param>
        public string awsGetBatchWorkOrder2(string Corp, int MachineID, int MachineType, string WorkOrderNo, string FormulaCode, DateTime? DateFrom, DateTime? DateTo,int RowNum)
        {
            try
            {
                // Takes the same filters as awsGetBatchWorkOrder plus RowNum, which goes last to
                // GetBatchWorkOrder2.
                return JsonConvert.SerializeObject(awsReports.GetBatchWorkOrder2(Corp, MachineID, MachineType, WorkOrderNo, FormulaCode, DateFrom, DateTo,RowNum));              
            }
            catch
            {
                throw;
            }
           
        }

        /// <summary>
        /// PC報表-批次工单明细表-第2张表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <returns></returns>
        public string awsGetCompletedBatch(string Corp, int MachineID, int MachineType, string pWorkOrderNo)
        {
            try
            {
                // Keyed by work order only, while the batch-level reports that follow also take a
                // pBatch number.
                return JsonConvert.SerializeObject(awsReports.GetCompletedBatch(Corp, MachineID, MachineType, pWorkOrderNo));
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// PC報表-批次工单明细表-第3张表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <returns></returns>
        public string awsGetBatchWeighingRecord(string Corp, int MachineID, int MachineType, string pWorkOrderNo, int pBatch)
        {
            try
            {
                // Weighing records for one batch of one work order, serialized to JSON.
                return JsonConvert.SerializeObject( awsReports.GetBatchWeighingRecord(Corp, MachineID, MachineType, pWorkOrderNo, pBatch));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC報表-批次工单明细表-第4张表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <returns></returns>
        public string awsGetBatchAlarm(string Corp, int MachineID,  string pWorkOrderNo, int pBatch)
        {
            try
            {
                // Unlike the two batch reports above, this takes no MachineType; GetBatchAlarm
                // receives only company, machine, work order and batch.
                return JsonConvert.SerializeObject(awsReports.GetBatchAlarm(Corp, MachineID, pWorkOrderNo, pBatch));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC报表-开结袋提示
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MachineType"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <param name="pBatch"> 若输入批次为0,则表示只获取开袋信息，无出最近的关袋提示</param>
        /// <returns></returns>
        public string awsGetBatchBarcode(string Corp, int MachineID, int MachineType, string pWorkOrderNo, int pBatch)
        {
            try
            {
                // pBatch is forwarded unchanged, including 0, so the special meaning of 0 is
                // applied inside GetBatchBarcode.
                return JsonConvert.SerializeObject(awsReports.GetBatchBarcode(Corp, MachineID, MachineType, pWorkOrderNo, pBatch));
            }
            catch (Exception err)
            {
                // Rethrows the same exception object, but throw err restarts the stack trace at
                // this method, unlike the bare throw used elsewhere in the class. Nothing is
                // logged.
                throw err;
            }
        }

        /// <summary>
        /// 称量记录（时间段）称量组数（搅拌次数）/配方时间总和（实际搅拌时间总和）
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="FormulaCode"></param>
        /// <returns></returns>
        public string awsGetWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode)
        {
            try
            {
                // FromTime and ToTime are non-nullable here, so a time range is always sent. The
                // mws counterpart accepts null times and adds a NotShowRubber flag.
                return JsonConvert.SerializeObject(awsReports.GetWeighingRecord(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode));
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// PC报表--开结袋提示
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="batchBarcode"></param>
        /// <returns></returns>
        public string awsGetWeighingBarcode(string Corp, int MachineID,  string batchBarcode)
        {
            try
            {
                // Looks up by a batch barcode string instead of a work order and batch; the result
                // is JSON.
                return JsonConvert.SerializeObject(awsReports.GetWeighingBarcode(Corp, MachineID, batchBarcode));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC报表-异常日志记录汇总表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="AlarmGroup"></param>
        /// <returns></returns>
        public string awsGetAlarmLog(string Corp, int MachineID,DateTime FromTime, DateTime ToTime,  string AlarmGroup)
        {
            try
            {
                // The alarm summary comes from awsWordBank, not awsReports, even though it sits
                // among the reports.
                return JsonConvert.SerializeObject(awsWordBank.GetAlarmLog(Corp, MachineID, FromTime, ToTime, AlarmGroup));
             }
            catch
            {
                throw;
            }
        }

       

        /// <summary>
        /// Takes the same filters as awsGetAlarmLog plus RowNum, which goes last to
        /// awsWordBank.GetAlarmLog2.
        /// </summary>
        public string awsGetAlarmLog2(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, string AlarmGroup,int RowNum)
        {
            try
            {
               return JsonConvert.SerializeObject(awsWordBank.GetAlarmLog2(Corp, MachineID, FromTime, ToTime, AlarmGroup,RowNum));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 调整记录
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public string awsGetAdjustmentRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                // Adjustment records for one company and machine within the given time range, as
                // JSON.
                return JsonConvert.SerializeObject(awsReports.GetAdjustmentRecord(Corp, MachineID, FromTime, ToTime));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 入库配料
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public string awsGetStockInRecord(string Corp, int MachineID,string MaterialNo, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                // MaterialNo sits between MachineID and the time range, both in this signature and
                // in the GetStockInRecord call.
                return JsonConvert.SerializeObject(awsReports.GetStockInRecord(Corp, MachineID,MaterialNo, FromTime, ToTime));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC端-入库配料表(新)
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="MaterialNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="RowNum"></param>
        /// <returns></returns>
        public string awsGetStockInRecord2(string Corp, int MachineID, string MaterialNo, DateTime FromTime, DateTime ToTime, int RowNum)
        {
            try
            {
                // Takes the same filters as awsGetStockInRecord plus RowNum, which goes last to
                // GetStockInRecord2.
                return JsonConvert.SerializeObject(awsReports.GetStockInRecord2(Corp, MachineID, MaterialNo, FromTime, ToTime,RowNum));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC端微磅称量记录
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public string awsGetMicroMaterialRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                // iType and MaterialNo follow the time range, the order GetMicroMaterialRecord
                // expects. iType is forwarded without any range check.
                return JsonConvert.SerializeObject(awsReports.GetMicroMaterialRecord(Corp, MachineID, FromTime, ToTime,iType,MaterialNo));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC端原料消耗
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="iType"></param>
        /// <param name="MaterialNo"></param>
        /// <returns></returns>
        public IList<MaterialConsumptionListModel> AGetMaterial(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                // Returns the typed IList from awsReports rather than JSON. With no [WebMethod],
                // it serves in-process callers only; GetMaterial near the end of the class is the
                // mws counterpart.
                return awsReports.AGetMaterial(Corp, MachineID, FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 计量记录
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public string awsGetManualWeighingRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                // Manual weighing records for the time range, serialized to JSON.
                return JsonConvert.SerializeObject(awsReports.GetManualWeighingRecord(Corp, MachineID, FromTime, ToTime));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 磅秤校验历史
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public string awsGetScaleCheckRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                // Scale check history for the time range, serialized to JSON.
                return JsonConvert.SerializeObject(awsReports.GetScaleCheckRecord(Corp, MachineID, FromTime, ToTime));
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #endregion

        #region 移动端WebService方法
        #region 称量投料

        #region 磅台字库管理
        /// <summary>
        /// Word bank for the mobile side. Like its aws counterpart, it also serves the alarm-log
        /// reports, here mwsGetAlarmLog and mwsGetAlarmLog2.
        /// </summary>
        private AutoScaleWeb.BLL.MWS.B_WordBank mwsWordBank = new AutoScaleWeb.BLL.MWS.B_WordBank();
        /// <summary>
        /// 根据类型编码获取字典值
        /// </summary>
        /// <param name="WordClassCode"></param>
        /// <param name="TypeCode"></param>
        /// <returns></returns>
        public string mwsGetWords(string WordClassCode, int TypeCode)
        {
            try
            {
                // Same call shape as awsGetWords, but backed by the MWS word bank.
                return JsonConvert.SerializeObject(mwsWordBank.GetWords(WordClassCode, TypeCode));
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 原料料位管理
        /// <summary>
        /// Used only by mwsGetMaterials.
        /// </summary>
        private AutoScaleWeb.BLL.MWS.B_MaterialAndTanks mwsMaterialAndTanks = new AutoScaleWeb.BLL.MWS.B_MaterialAndTanks();
        /// <summary>
        /// 获取原料料位
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public string mwsGetMaterials(string Corp, int MachineID, string PartClass)
        {
            try
            {
                // PartClass is the third argument after Corp and MachineID and narrows the
                // materials that GetMaterials returns.
                return JsonConvert.SerializeObject(mwsMaterialAndTanks.GetMaterials(Corp, MachineID, PartClass));
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 班组料位管理
        /// <summary>
        /// Used only by mwsGetShiftEntryByDate.
        /// </summary>
        private AutoScaleWeb.BLL.MWS.B_Shifts mwsShifts = new AutoScaleWeb.BLL.MWS.B_Shifts();
        /// <summary>
        /// 根据日期获取上日夜班日期班次
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public string mwsGetShiftEntryByDate(string Corp, int MachineID)
        {
            try
            {
                // As on the aws side, no date is passed; the date used is chosen inside
                // mwsShifts.GetShiftEntryByDate.
                return JsonConvert.SerializeObject(mwsShifts.GetShiftEntryByDate(Corp, MachineID));
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 配方管理
        /// <summary>
        /// Backs every mws formula and process operation below. Its methods take fewer machine
        /// arguments than awsFormula's; for example, GetFormula here has no MachineType.
        /// </summary>
        private AutoScaleWeb.BLL.MWS.B_Formula mwsFormula = new AutoScaleWeb.BLL.MWS.B_Formula();
        /// <summary>
        /// Shares its Description with awsGetFormulaGroup; clients distinguish the two by operation
        /// name.
        /// </summary>
        [WebMethod(Description = "获取配方分组信息")]
        public string mwsGetFormulaGroup(string Corp, int MachineID)
        {
            try
            {
                return JsonConvert.SerializeObject(mwsFormula.GetFormulaGroup(Corp, MachineID));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取配方信息
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        [WebMethod(Description = "获取配方信息")]
        public string mwsGetFormula(string Corp, int MachineID,  string formulaGroupNo="")
        {
            try
            {
                // formulaGroupNo is an empty string when a C# caller omits it. Corp, MachineID and
                // the group number are forwarded to mwsFormula.GetFormula.
                return JsonConvert.SerializeObject(mwsFormula.GetFormula(Corp, MachineID,  formulaGroupNo));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取配方信息
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        [WebMethod(Description = "获取配方信息")]
        public string mwsGetFormula2(string Corp, int MachineID, string formulaGroupNo = "")
        {
            try
            {
                // Three-argument overload, published under the plain name mwsGetFormula2.
                return JsonConvert.SerializeObject(mwsFormula.GetFormula2(Corp, MachineID,  formulaGroupNo));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取配方信息(验证配方审核字段)
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        [WebMethod(Description = "获取配方信息(验证配方审核字段)", MessageName = "mwsGetFormula2ByMachine")]
        public string mwsGetFormula2(string Corp, int MachineID)
        {
            // Second mwsGetFormula2 overload. ASMX needs a distinct MessageName for overloads, so
            // SOAP clients call this one as mwsGetFormula2ByMachine.
            try
            {
                // Passes an empty group number explicitly, matching the other overload's default.
                // A two-argument C# call resolves to this overload because C# prefers a candidate
                // that needs no default value filled in.
                return JsonConvert.SerializeObject(mwsFormula.GetFormula2(Corp, MachineID, ""));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取配方信息
        /// </summary>
        /// <param name="GUID"></param>
        [WebMethod(Description = "获取配方信息")]
        public string mwsGetFormula3(string GUID)
        {
            try
            {
                // Looks up by GUID alone; the aws version also needs MachineType.
                return JsonConvert.SerializeObject(mwsFormula.GetFormula3(GUID));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取配方明细
        /// </summary>
        /// <param name="FormulaGuid"></param>
        [WebMethod(Description = "获取配方明细")]
        public string mwsGetFormulaEntryParam(string FormulaGuid )
        {
            try
            {
                // Only MFormulaGUID is set on the new FormulaEntryModel, so GetFormulaEntryParam
                // sees every other property at its initial value.
                FormulaEntryModel model = new FormulaEntryModel();
                model.MFormulaGUID = FormulaGuid;
                return JsonConvert.SerializeObject(mwsFormula.GetFormulaEntryParam(model));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取工艺配置
        /// </summary>
        /// <returns></returns>
        public string mwsGetProcessConfig()
        { 
            try
            {
                // Takes no arguments and is not published. The process configuration from
                // GetProcessConfig is returned as JSON.
                return JsonConvert.SerializeObject(mwsFormula.GetProcessConfig());
            }
            catch 
            {
                throw;
            }


        }
        /// <summary>
        /// 获取工艺项
        /// </summary>
        /// <param name="strGUID"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取工艺项")]
        public string mwsGetProcessEntry(string strGUID)
        {
            try
            {
                // Process entries for the formula identified by strGUID, returned as JSON;
                // failures are logged and replaced by a message-only Exception.
                return JsonConvert.SerializeObject(mwsFormula.GetProcessEntry(strGUID));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }


        /// <summary>
        /// 保存配方修改
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "保存配方信息")]
        public bool mwsSaveFormula(string strFormulaModel)
        {
            try
            {
                // Deserializes the JSON FormulaModel and saves it through the MWS formula class;
                // the bool from SaveFormula is returned unchanged.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return mwsFormula.SaveFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 是否可以删除
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "配方是否可以删除")]
        public bool mwsCanBeDeleteFormula(string strFormulaModel)
        {
            try
            {
                // Only reports whether deletion is allowed; mwsDeleteFormula does not call it.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return mwsFormula.CanBeDeleteFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        [WebMethod(Description = "配方删除")]
        public bool mwsDeleteFormula(string strFormulaModel)
        {
            try
            {
                // Deletes the formula identified by the JSON model without any check of its own.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return mwsFormula.DeleteFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方复制
        /// </summary>
        /// <param name="strFormulaModel"></param>
        /// <returns></returns>
        public bool mwsCopyFormula(string strFormulaModel)
        {
            try
            {
                // Logs, then rethrows with a bare throw, so the caller receives the original
                // exception. The method is not published as a SOAP operation.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return mwsFormula.CopyFormula(formulaModel);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 检查配方工艺
        /// </summary>
        /// <param name="strFormulaModel"></param>
        /// <returns></returns>
        [WebMethod(Description = "检查配方工艺")]
        public int mwsCheckFormulaProcess(string strFormulaModel)
        {
            try
            {
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                // The int from CheckFormulaProcess is returned as is; its meaning is defined in
                // mwsFormula.
                return mwsFormula.CheckFormulaProcess(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方审核
        /// </summary>
        /// <param name="strFormulaModel"></param>
        [WebMethod(Description = "配方审核")]
        public void mwsVerifyFormula(string strFormulaModel)
        {
            try
            {
                // This method returns void whatever VerifyFormula does, so a caller can treat a
                // call as successful only when no exception comes back.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                mwsFormula.VerifyFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存配方明细内容
        /// </summary>
        [WebMethod(Description = "保存配方明细内容")]
        public bool mwsSaveFormulaEntry(string strFormulaEntryList, string strFormula)
        {
            try
            {
                // Uses FormulaEntryModel, the mobile entry type, where the aws save uses
                // FormulaEntryParamModel.
                List<FormulaEntryModel> lst = JsonConvert.DeserializeObject<List<FormulaEntryModel>>(strFormulaEntryList);
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormula);
                // Both JSON arguments are deserialized before SaveFormulaEntry runs. A failure in
                // either is logged and rethrown as a message-only Exception.
                return mwsFormula.SaveFormulaEntry(lst, formulaModel);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 刪除
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "刪除配方項次")]
        public bool mwsDelFormulaEntry(string strFormulaEntryModel)
        {
            try
            {
                FormulaEntryModel formulaEntryModel = JsonConvert.DeserializeObject<FormulaEntryModel>(strFormulaEntryModel);
                // Deletes the entry described by the JSON FormulaEntryModel; failures are logged
                // before a message-only rethrow.
                return mwsFormula.DelFormulaEntry(formulaEntryModel);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取工艺步序
        /// </summary>
        /// <param name="ConfigID"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取工艺步序")]
        public int mwsGetProcessConfigSnByID(string ConfigID)
        {
            try
            {
                // ConfigID arrives as a string; the int step number comes straight back from
                // GetProcessConfigSnByID.
                return mwsFormula.GetProcessConfigSnByID(ConfigID);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 保存配方工艺项修改
        /// </summary>
        /// <param name="strFormulaProcessModel"></param>
        /// <returns></returns>
        [WebMethod(Description = "保存配方工艺项修改")]
        public bool mwsSaveFormulaProcess(string  strFormulaProcessModel)
        {
            try
            {
                // strFormulaProcessModel must be JSON for a single FormulaProcessModel; the bool
                // from SaveFormulaProcess is returned unchanged.
                FormulaProcessModel model = JsonConvert.DeserializeObject<FormulaProcessModel>(strFormulaProcessModel);               
                return mwsFormula.SaveFormulaProcess(model);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除配方工艺
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="sn"></param>
        /// <param name="sGuid"></param>
        /// <returns></returns>
        [WebMethod(Description = "删除配方工艺项次")]
        public bool mwsDeleteFormulaProcess(string sid,string sn,string  sGuid)
        {
            try
            {
                // All three identifiers travel as strings, in the order sid, sn, sGuid that
                // DeleteFormulaProcess takes.
                return mwsFormula.DeleteFormulaProcess(sid, sn, sGuid);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方号是否存在
        /// </summary>
        /// <param name="strFormulaModel"></param>
        /// <returns></returns>
        [WebMethod(Description = "配方号是否存在")]
        public bool mwsIsFormulaExisting(string strFormulaModel)
        {
            try
            {
                // Same existence check as awsIsFormulaExisting, backed by the MWS formula class;
                // mwsAddFormula does not call it.
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                return mwsFormula.isFormulaExisting(formulaModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新增配方信息[不包含复制配方]
        /// </summary>
        [WebMethod(Description = "新增配方信息")]
        public bool mwsAddFormula(string strFormulaModel)
        {
            try
            {
                FormulaModel formulaModel = JsonConvert.DeserializeObject<FormulaModel>(strFormulaModel);
                // Adds a formula from its JSON model; the bool from AddFormula is returned
                // unchanged.
                return mwsFormula.AddFormula(formulaModel);
            }
            catch
            {
                throw;
            }
        }
       
        /// <summary>
        /// OMS-获取磅秤类型
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "获取磅秤类型")]
        public string mwsGetScaleType(string Corp, int MachineID, string pn)
        {
            try
            {
                // pn is forwarded as the third argument after company and machine; the scale type
                // result is serialized to JSON.
                return JsonConvert.SerializeObject(mwsFormula.GetScaleType(Corp, MachineID, pn));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判断配方项是否存在
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "判断配方项是否存在")]
        public bool mwsIsExistFormulaEntry(string strFormulaEntryModel)
        {
            try
            {
                // Checks whether the entry described in the JSON already exists;
                // mwsAddFormulaEntry does not call it.
                FormulaEntryModel formulaEntryModel = JsonConvert.DeserializeObject<FormulaEntryModel>(strFormulaEntryModel);
                return mwsFormula.IsExistFormulaEntry(formulaEntryModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Checks the step number carried in the JSON FormulaEntryModel through IsSerialStepNo.
        /// Like the existence check, it stands apart from mwsAddFormulaEntry, which does not call
        /// it.
        /// </summary>
        [WebMethod(Description = "判断是不是连续的段序")]
        public bool mwsIsSerialStepNo(string strFormulaEntryModel)
        {
            try
            {
                FormulaEntryModel formulaEntryModel = JsonConvert.DeserializeObject<FormulaEntryModel>(strFormulaEntryModel);
                return mwsFormula.IsSerialStepNo(formulaEntryModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新增配方项
        /// </summary>
        /// <returns></returns>
        [WebMethod(Description = "新增配方项")]
        public bool mwsAddFormulaEntry(string Corp, int MachineID, string strFormulaEntryModel)
        {
            try
            {
                FormulaEntryModel formulaEntryModel = JsonConvert.DeserializeObject<FormulaEntryModel>(strFormulaEntryModel);
                // Corp and MachineID travel alongside the JSON entry. Unlike the aws add, there
                // are no scale or manual-material flags.
                return mwsFormula.AddFormulaEntry(Corp, MachineID,  formulaEntryModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加配方工艺项次
        /// </summary>
        /// <param name="strGUID"></param>
        /// <param name="ActionID"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        [WebMethod(Description = "添加配方工艺项次")]
        public int mwsAddFormulaProcess(string strGUID, string ActionID, string sn)
        {
            try
            {
                // ActionID and sn are strings, not numbers; the int from AddFormulaProcess is
                // returned unchanged.
                return mwsFormula.AddFormulaProcess(strGUID,ActionID, sn);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方工艺项排序调整
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="sn1"></param>
        /// <param name="id2"></param>
        /// <param name="sn2"></param>
        /// <returns></returns>
        [WebMethod(Description = "配方工艺项排序调整")]
        public bool mwsSortingFormulaProcess(int id1,int  sn1 ,int id2 ,int  sn2)
        {
            try
            {
                // Each id is paired with its sequence number (id1, sn1, id2, sn2) and forwarded in
                // that order.
                return mwsFormula.SortingFormulaProcess(id1, sn1, id2, sn2);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工艺磅台设备配置ID
        /// </summary>
        /// <param name="PlatformID"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取工艺磅台配置SN")]
        public int mwsGetPlatformConfigSN(int PlatformID)
        {
            try
            {
                // Returns the config SN that GetPlatformConfigSN finds for the platform id,
                // unchanged.
                return mwsFormula.GetPlatformConfigSN(PlatformID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 切换入料方式
        /// </summary>
        /// <param name="ProcessID"></param>
        /// <param name="ConfigCode"></param>
        /// <returns></returns>
        [WebMethod(Description = "切换入料方式")]
        public int mwsSwitchFeedType(string ProcessID, string ConfigCode)
        {
            try
            {
                // Both arguments are strings; the int result of SwitchFeedType is passed back as
                // is.
                return mwsFormula.SwitchFeedType(ProcessID, ConfigCode);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 获取工单信息
        /// <summary>
        /// Serves the mws work-order operations and isMWorkOrderEid in the system region at the end
        /// of the class.
        /// </summary>
        private AutoScaleWeb.BLL.MWS.B_WorkOrder mwsWorkOrder = new AutoScaleWeb.BLL.MWS.B_WorkOrder();
        /// <summary>         
        /// 获取工单信息
        /// </summary>
        /// <param name="DateF"></param>
        /// <param name="dateT"></param>
        /// <param name="isDefault"></param>
        /// <param name="strState"></param>
        [WebMethod(Description = "获取工单信息")]
        public string mwsGetWorkOrder(string Corp, int MachineID, string ProductNo, DateTime? DateF, DateTime? dateT, string strState, bool isDefault)
        {
            try
            {
                // Same state-filter handling as awsGetWorkOrder: an empty list for a blank
                // strState, otherwise the JSON array of strings, where a JSON null yields a null
                // list.
                List<string> st = new List<string>();
                if (!string.IsNullOrWhiteSpace(strState))
                {
                    st = JsonConvert.DeserializeObject<List<string>>(strState);
                }
                // Unlike the aws call, GetWorkOrder here takes no MachineType; nullable dates are
                // forwarded as given.
                return JsonConvert.SerializeObject(mwsWorkOrder.GetWorkOrder(Corp, MachineID, ProductNo, DateF, dateT, st, isDefault));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// 获取工单配方
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        [WebMethod(Description = "获取工单配方明细")]
        public string mwsGetWorkOrderFormula(string WorkOrderNo)
        {
            try
            {
                // Keyed by the work order number alone, with no company or machine arguments.
                return JsonConvert.SerializeObject(mwsWorkOrder.GetWorkOrderFormula(WorkOrderNo));
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        [WebMethod(Description = "工单是否可以删除")]
        public bool mwsCanBeDeleteWorkOrder( string WorkOrderNo)
        {
            try
            {
                // Only reports whether deletion is allowed; mwsDeleteWorkOrder does not call it.
                return mwsWorkOrder.CanBeDeleteWorkOrder( WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        [WebMethod(Description = "工单删除")]
        public bool mwsDeleteWorkOrder(string WorkOrderNo)
        {
            try
            {
                // Deletes by work order number alone, whereas the aws version also needs Corp and
                // MachineID.
                return mwsWorkOrder.DeleteWorkOrder(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderID"></param>
        /// <returns></returns>
        [WebMethod(Description = "是否可以修改目标批次")]
        public int mwsCanBeModifyTargetBatchNum(string WorkOrderID)
        {
            try
            {
                // The int from CanBeModifyTargetBatchNum is returned unchanged; its values are
                // defined in mwsWorkOrder.
                return mwsWorkOrder.CanBeModifyTargetBatchNum(WorkOrderID);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        [WebMethod(Description = "目标批次是否合理")]
        public bool mwsIsTargetBatchNumOK(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                // Validates a proposed batch count; mwsUpdateWorkOrder does not call it.
                return mwsWorkOrder.isTargetBatchNumOK(WorkOrderID, TargetBatchNum);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        [WebMethod(Description = "更新工单目标批次")]
        public bool mwsUpdateWorkOrder(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                // Writes the new target batch count without running either of the checks above.
                return mwsWorkOrder.UpdateWorkOrder(WorkOrderID, TargetBatchNum);
            }
            catch
            {
                throw;
            }
        }
       
        /// <summary>
        /// 检查配方原料是否都有对应料桶
        /// </summary>
        /// <param name="strWorkOrderModel"></param>
        /// <returns></returns>
        [WebMethod(Description = "检查配方原料是否都有对应料桶")]
        public bool mwsCheckBucketMaterial(string strWorkOrderModel)
        {
            try
            {
                // Checks that every material in the formula has a bucket. mwsAddWorkOrder does not
                // call it, so the client sends the same JSON WorkOrderModel to both in turn when
                // it needs the check.
                WorkOrderModel workOrderModel = JsonConvert.DeserializeObject<WorkOrderModel>(strWorkOrderModel);
                return mwsWorkOrder.CheckBucketMaterial(workOrderModel);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单新增
        /// </summary>
        /// <param name="strWorkOrderModel"></param>
        /// <returns></returns>
        [WebMethod(Description = "工单新增")]
        public bool mwsAddWorkOrder(string strWorkOrderModel)
        {
            try
            {
                WorkOrderModel workOrderModel = JsonConvert.DeserializeObject<WorkOrderModel>(strWorkOrderModel);
                // Unlike awsAddWorkOrder, this one carries [WebMethod] and is published as a SOAP
                // operation.
                return mwsWorkOrder.AddWorkOrder(workOrderModel);              
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 调整工单顺序
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <param name="SortID1"></param>
        /// <param name="SortID2"></param>
        /// <returns></returns>
        [WebMethod(Description = "派工顺序调整")]
        public bool mwsUpdateWorkOrderSort(int id1,int  id2,int  SortID1,int  SortID2)
        {
            try
            {
                // Same argument order as awsUpdateWorkOrderSort: both ids first, then both sort
                // values.
                return mwsWorkOrder.UpdateWorkOrderSort(id1, id2, SortID1, SortID2);
            }
            catch
            {
                throw;
            }
        }
         
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool mwsCanBeEndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                // Not published as a SOAP operation. It pairs with mwsEndWorkOrder, which does not
                // perform this check itself.
                return mwsWorkOrder.CanBeEndWorkOrder( strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool mwsEndWorkOrder( string strWorkOrderNo)
        {
            try
            {
                // Ends the work order identified by its number alone and returns EndWorkOrder's
                // bool.
                return mwsWorkOrder.EndWorkOrder( strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根据工单号，获取配方工艺
        /// </summary>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public string mwsGetProcessEntryByFormula(string strWorkOrderNo)
        {
            try
            {
                // The lookup key is the work order number passed in; the process entries come back
                // as JSON.
                return JsonConvert.SerializeObject( mwsWorkOrder.GetProcessEntryByFormula(strWorkOrderNo));
            }
            catch 
            {
                throw;
            }
        }

        #endregion

        #region 报表相关
        /// <summary>
        /// PC报表-批次工单明细表-报表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FormulaCode"></param>
        /// <param name="DateFrom"></param>
        /// <param name="DateTo"></param>
        public string mwsGetBatchWorkOrder(string Corp, int MachineID, string WorkOrderNo, string FormulaCode, DateTime? DateFrom, DateTime? DateTo)
        {
            try
            {
                // Uses mwsReports, which is declared after this method; field initializers run
                // before any method, so the order of declaration does not matter.
                return JsonConvert.SerializeObject(mwsReports.GetBatchWorkOrder(Corp, MachineID, WorkOrderNo, FormulaCode, DateFrom, DateTo));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Report queries for the mobile side, apart from the alarm logs (mwsWordBank) and curve
        /// data (mwsDataCollection).
        /// </summary>
        private AutoScaleWeb.BLL.MWS.B_Reports mwsReports = new AutoScaleWeb.BLL.MWS.B_Reports();  

        /// <summary>
        /// Used only by mwsGetCurveValues and mwsGetConstantTemperatureSettingTime.
        /// </summary>
        private AutoScaleWeb.BLL.MWS.B_Rpt_DataCollection mwsDataCollection = new AutoScaleWeb.BLL.MWS.B_Rpt_DataCollection();

        #region 存储过程版PC报表-批次工单明细表-透过web service拿取出数据

        /// <summary>
        ///  PC報表-批次工单明细表-透过web service拿取出数据
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FormulaCode"></param>
        /// <param name="DateFrom"></param>
        /// <param name="DateTo"></param>
        /// <param name="i"> 传入的每页显示的行数和页大小一致</param>
        public string mwsGetBatchWorkOrder2(string Corp, int MachineID, string WorkOrderNo, string FormulaCode, DateTime? DateFrom, DateTime? DateTo,int i)
        {
            try
            {
                // The last argument, named i, goes to GetBatchWorkOrder2 in the position where the
                // aws version passes RowNum.
                return JsonConvert.SerializeObject(mwsReports.GetBatchWorkOrder2(Corp, MachineID, WorkOrderNo, FormulaCode, DateFrom, DateTo,i));             
            }
            catch
            {
                throw;
            }
           
        }
        #endregion

        #region 读取表RPT_BATCH_WORKORDER_DATA
        /// <summary>
        /// 读取表RPT_BATCH_WORKORDER_DATA
        /// </summary>
        public void mwsGetBatchInfo(string Corp, int MachineID,  string pWorkOrderNo, int pBatch,ref string pStartTime, ref string pFinishTime, ref int pUseTime, ref int pMixTime,ref string pActualTotalWeight)
        {
            try
            {
                 // The five ref arguments are passed through, so whatever GetBatchInfo writes to
                 // them is visible to the caller on return. C# requires the caller to assign them
                 // first, and if GetBatchInfo throws partway, any values it already wrote stay in
                 // the caller's variables.
                 mwsReports.GetBatchInfo(Corp, MachineID, pWorkOrderNo, pBatch,ref pStartTime ,ref pFinishTime,ref pUseTime,ref pMixTime,ref pActualTotalWeight);
            }
            catch
            {
                throw;
            }
        }
        #endregion
        /// <summary>
        /// PC报表-批次工单明细表-第3张表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <returns></returns>
        public string mwsGetBatchWeighingRecord(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                // Weighing records for one batch of one work order, without the MachineType the
                // aws version takes.
                return JsonConvert.SerializeObject(mwsReports.GetBatchWeighingRecord(Corp, MachineID, pWorkOrderNo, pBatch));
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// 第3张表 --存储过程版
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <returns></returns>
        public string mwsGetBatchWeighingRecord2(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                // Same arguments as mwsGetBatchWeighingRecord, but calls GetBatchWeighingRecord2
                // on mwsReports.
                return JsonConvert.SerializeObject(mwsReports.GetBatchWeighingRecord2(Corp, MachineID, pWorkOrderNo, pBatch));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC报表-批次工单明细表-第4张表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <returns></returns>
        public string mwsGetBatchAlarm(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                // Alarms for one batch of one work order, serialized to JSON.
                return JsonConvert.SerializeObject(mwsReports.GetBatchAlarm(Corp, MachineID, pWorkOrderNo, pBatch));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取批号工艺
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="pWorkOrderNo"></param>
        /// <param name="pBatch"></param>
        /// <returns></returns>
        public string mwsGetBatchProcess(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                // The process steps recorded for one batch, returned as JSON.
                return JsonConvert.SerializeObject(mwsReports.GetBatchProcess(Corp, MachineID, pWorkOrderNo, pBatch));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取曲线值
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="Batch"></param>
        /// <returns></returns>
        public string mwsGetCurveValues(string sAttributeID,string Corp, int MachineID, string WorkOrderNo, string Batch)
        {
            try
            {
                // sAttributeID comes first, both here and in GetCurveValues. Batch is a string,
                // unlike the int pBatch of the other batch reports.
                return JsonConvert.SerializeObject(mwsDataCollection.GetCurveValues(sAttributeID, Corp, MachineID, WorkOrderNo, Batch));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// MES工艺参数验证报表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="Batch"></param>
        /// <returns></returns>
        public string mwsGetConstantTemperatureSettingTime(string Corp, int MachineID, string WorkOrderNo, string Batch)
        {
            try
            {
                // Batch is a string here as well; the result from
                // GetConstantTemperatureSettingTime is serialized to JSON.
                return JsonConvert.SerializeObject(mwsDataCollection.GetConstantTemperatureSettingTime(Corp, MachineID, WorkOrderNo, Batch));
            }
            catch 
            {
                throw;
            }
        }
          
        /// <summary>
        /// 称量记录（时间段）称量组数（搅拌次数）/配方时间总和（实际搅拌时间总和）
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="FormulaCode"></param>
        /// <returns></returns>
        public string mwsGetWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime? FromTime, DateTime? ToTime, string FormulaCode, bool NotShowRubber)
        {
            try
            {
                // The time range is nullable here, and NotShowRubber is forwarded as given along
                // with the other filters.
                return JsonConvert.SerializeObject(mwsReports.GetWeighingRecord(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode, NotShowRubber));
            }
            catch
            {
                throw;
            }
            
        }

        /// <summary>
        /// PC端分段称量记录
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="FormulaCode"></param>
        /// <param name="NotShowRubber"></param>
        /// <returns></returns>
        public string mwsGetFractionalWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime? FromTime, DateTime? ToTime, string FormulaCode, bool NotShowRubber)
        {
            try
            {
                // Same seven filters as mwsGetWeighingRecord, but calls
                // GetFractionalWeighingRecord.
                return JsonConvert.SerializeObject(mwsReports.GetFractionalWeighingRecord(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode, NotShowRubber));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///PC端分段称量记录（新）
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="FormulaCode"></param>
        /// <param name="NotShowRubber"></param>
        /// <param name="RowNum">传入的每页显示的行数和页大小一致</param>
        /// <returns></returns>
        public string mwsGetFractionalWeighingRecord2(string Corp, int MachineID, string WorkOrderNo, DateTime? FromTime, DateTime? ToTime, string FormulaCode, bool NotShowRubber,int RowNum)
        {
            try
            {
                // Adds RowNum as the last argument to GetFractionalWeighingRecord2.
                return JsonConvert.SerializeObject(mwsReports.GetFractionalWeighingRecord2(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode, NotShowRubber,RowNum));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC端异常日志汇总表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="AlarmGroup"></param>
        /// <param name="RowNum"></param>
        /// <returns></returns>
        public string mwsGetAlarmLog2(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, string AlarmGroup, int RowNum)
        {
            try
            {
                // The alarm summary comes from mwsWordBank, not mwsReports; RowNum is passed last.
                return JsonConvert.SerializeObject(mwsWordBank.GetAlarmLog2(Corp, MachineID, FromTime, ToTime, AlarmGroup,RowNum));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC报表-异常日志记录汇总表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="AlarmGroup"></param>
        /// <returns></returns>
        public string mwsGetAlarmLog(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, string AlarmGroup)
        {
            try
            {
                // Same as mwsGetAlarmLog2 without RowNum, calling GetAlarmLog.
                return JsonConvert.SerializeObject(mwsWordBank.GetAlarmLog(Corp, MachineID, FromTime, ToTime, AlarmGroup));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 复称记录
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="FormulaCode"></param>
        /// <returns></returns>
        public string mwsGetWeighingRecheckRecord(string Corp, int MachineID, string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode)
        {
            try
            {
                // Recheck records over a non-nullable time range, filtered by work order and
                // formula code.
                return JsonConvert.SerializeObject(mwsReports.GetWeighingRecheckRecord(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode));
            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// PC端复称记录(新)
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="FormulaCode"></param>
        /// <param name="RowNum"></param>
        /// <returns></returns>
        public string mwsGetWeighingRecheckRecord2(string Corp, int MachineID, string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode, int RowNum)
        {
            try
            {
                // Adds RowNum as the last argument to GetWeighingRecheckRecord2.
                return JsonConvert.SerializeObject(mwsReports.GetWeighingRecheckRecord2(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode,RowNum));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// PC端原料消耗
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <param name="iType"></param>
        /// <param name="MaterialNo"></param>
        /// <returns></returns>
        public string mwsGetMainMaterialRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                // Takes the same six filters as GetMaterial below, but returns JSON from
                // GetMainMaterialRecord.
                return JsonConvert.SerializeObject(mwsReports.GetMainMaterialRecord(Corp, MachineID, FromTime, ToTime, iType, MaterialNo));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns mwsReports.GetMaterial's IList directly instead of JSON. It has no [WebMethod],
        /// so it serves in-process callers only; AGetMaterial is the aws counterpart.
        /// </summary>
        public IList<MaterialConsumptionListModel> GetMaterial(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                return mwsReports.GetMaterial(Corp, MachineID, FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取料仓物料存储情况
        /// </summary>
        /// <returns></returns>
        public string mwsGetMaterialStoring()
        {
            try
            {
                // Takes no filters; the storage state from GetMaterialStoring is returned as JSON.
                return JsonConvert.SerializeObject(mwsReports.GetMaterialStoring());
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #endregion
        #endregion

        #region 系统管理
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public bool sysModifyPassword(string UserID, string Password)
        {
            try
            {
                // This method does nothing to Password before the call; it passes the value to
                // ModifyPassword exactly as received.
                return sysUser.ModifyPassword(UserID, Password);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
            

        }

        /// <summary>
        /// 判断工单是否已经被执行过
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <returns></returns>
        public bool isWorkOrderEid(string WorkOrderID)
        {
            try
            {
                // Asks the aws work-order object; isMWorkOrderEid below asks the mws one the same
                // question by id.
                return awsWorkOrder.isWorkOrderEid(WorkOrderID);
            }
            catch (Exception)
            {
                throw ;
            }


        }

        /// <summary>
        /// Mobile counterpart of isWorkOrderEid, backed by mwsWorkOrder.isMWorkOrderEid.
        /// </summary>
        public bool isMWorkOrderEid(string WorkOrderID)
        {
            try
            {
                return mwsWorkOrder.isMWorkOrderEid(WorkOrderID);
            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// 判断用户是否存在
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool CheckUserExist(string UserID)
        {
            try
            {
                // Existence check by user id. sysAddUsers does not call it, so callers that must
                // refuse duplicates check first.
                return sysUser.CheckUserExist(UserID);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        ///系统- 添加用户
        /// </summary>
        /// <param name="ua"></param>
        /// <returns></returns>
        public bool sysAddUsers(UserModel ua)
        {
            try
            {
                // Takes a UserModel object directly rather than a JSON string, so only C# callers
                // in the same process can use it; without [WebMethod], ASMX does not publish it.
                return sysUser.AddUsers(ua);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        ///系统- 给用户分配角色
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="RoleNo"></param>
        /// <returns></returns>
        public bool sysUpdateUserRoles(string UserID, string RoleNo)
        {
            try
            {
                // RoleNo is a single string; how it is applied to the user is decided by
                // UpdateUserRoles.
                return sysUser.UpdateUserRoles(UserID,RoleNo); 
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        ///系统- 用户编辑
        /// </summary>
        /// <param name="ua"></param>
        /// <returns></returns>
        public bool sysEditUser(UserModel ua)
        {
            try
            {
                // Edits the user described by the UserModel; the bool from EditUser is returned
                // unchanged.
                return sysUser.EditUser(ua);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        /// 系统- 用户删除
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public bool sysDeleteUserRoles(string UserID)
        {
            try
            {
                // Calls CancelUser for the given id; no role argument is involved.
                return sysUser.CancelUser(UserID);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
          
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="UserID"></param>
        public void sysResetUserPassword(string UserID)
        {
            try
            {
                 // Returns void, so success shows only as the absence of an exception; the error
                 // is logged first.
                 sysUser.ResetUserPassword(UserID);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        /// 更新角色菜单
        /// </summary>
        /// <param name="RoleName"></param>
        /// <returns></returns>
        public bool sysUpdateUserMenu(string RoleName, List<RoleMenuModel> lt)
        { 
            try
            {
                // The whole list lt goes to UpdateRoleMenu together with the role name. An empty
                // list is forwarded as is.
                return sysUser.UpdateRoleMenu(RoleName, lt);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        /// 给角色
        /// </summary>
        /// <returns></returns>
        public string sysGetRoleInfo(bool isDefault,string RolesNo)
        {
            try
            {
                // isDefault comes first, then RolesNo, the same order GetRoleInfo takes; the
                // result is JSON.
                return JsonConvert.SerializeObject(sysUser.GetRoleInfo(isDefault,RolesNo));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }


        /// <summary>
        /// 判断角色是否已经存在
        /// </summary>
        /// <param name="RoleNo"></param>
        /// <returns></returns>
        public bool CheckRoleExist(string  RoleNo)
        {
            try
            {
                // Existence check for a role number. sysAddRoles does not call it.
                return sysUser.CheckRoleExist(RoleNo);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }


        /// <summary>
        /// 系统- 添加角色
        /// </summary>
        /// <param name="re"></param>
        /// <returns></returns>
        public bool sysAddRoles(RoleModel re)
        {
            try
            {
                // Adds the role described by the RoleModel; no JSON step is involved.
                return sysUser.AddRoles(re);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        ///系统- 编辑角色
        /// </summary>
        /// <param name="re"></param>
        /// <returns></returns>
        public bool sysEditRoles(RoleModel re)
        {
            try
            {
                // Edits the role described by the RoleModel and returns EditRoles' bool.
                return sysUser.EditRoles(re);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        /// 系统-角色注销
        /// </summary>
        /// <param name="RoleNo"></param>
        /// <returns></returns>
        public bool CancelRole(string RoleNo)
        {
            try
            {
                // Cancels a role by its number through sysUser.CancelRole.
                return sysUser.CancelRole(RoleNo);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 根据用户Id获取角色
        /// </summary>
        /// <returns></returns>
        public string GetUserRoleInfo(string UserId)
        {
            try
            {
                // Serializes the role information that GetUserRoleInfo returns for the user id.
                return JsonConvert.SerializeObject(sysUser.GetUserRoleInfo(UserId));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }



        /// <summary>
        /// 根据用户Id和角色Id 删除codeid表
        /// </summary>
        /// <returns></returns>
        public bool deleUserRoles(string UserId,string Roles)
        {
            try
            {
                // Forwards the user and role values to sysUser.deleUserRoles. This is distinct
                // from sysDeleteUserRoles, which calls CancelUser.
                return sysUser.deleUserRoles(UserId,Roles);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 判断用户角色是否已经存在
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="RolesNO"></param>
        /// <returns></returns>
        public bool CheckUserRolesExist(string UserID,string  RolesNO)
        {
            try
            {
                // Checks a single user and role pair; the bool from CheckUserRolesExist is
                // returned unchanged.
                return sysUser.CheckUserRolesExist(UserID,RolesNO);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }


        /// <summary>
        /// Returns menu ids for a machine type with no role argument, unlike sysGetMenuIDByRole
        /// near the top of the class.
        /// </summary>
        public string GetMenuIDByRoles(string MachineType)
        {
            try
            {
                return JsonConvert.SerializeObject(sysUser.GetMenuIDByRoles(MachineType));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 赋予角色菜单
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public bool AddRolesMenu(string RoleCode,int MenuID)
        {
            try
            {
                // Grants one MenuID to RoleCode. DelRolesMenu removes one pair at a time, while
                // sysUpdateUserMenu passes a whole list.
                return sysUser.AddRolesMenu(RoleCode,MenuID);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 给角色删除菜单权限
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <param name="MenuID"></param>
        /// <returns></returns>
        public bool DelRolesMenu(string RoleCode, int MenuID)
        {
            try
            {
                // Reverse of AddRolesMenu for one role and menu pair.
                return sysUser.DelRolesMenu(RoleCode, MenuID);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }


        public string sysMenuAuth(int MenuID)
        {
            try
            {
               // Takes only a menu id; the authorization data from MenuAuth comes back as JSON.
               return JsonConvert.SerializeObject(sysUser.MenuAuth(MenuID));
              
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
             
        }
        #region 菜单授权操作

        /// <summary>
        /// Role-specific form of sysMenuAuth: RoleNo comes before MenuID in both this signature and
        /// the GetMenuAuth call.
        /// </summary>
        public string sysGetMenuAuth(string RoleNo, int MenuID)
        {
            try
            {
                return JsonConvert.SerializeObject(sysUser.GetMenuAuth(RoleNo, MenuID));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }

        }

        /// <summary>
        /// 给角色添加菜单权限
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool AddRolesMenuAuth(RoleModel r)
        {
            try
            {
                // The RoleModel carries the role and the menu permission data together; it is
                // passed on without any JSON step.
                return sysUser.AddRolesMenuAuth(r);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// 给角色删除菜单权限
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public bool DelRolesMenuAuth(RoleModel r)
        {
            try
            {
                // Counterpart of AddRolesMenuAuth; it takes the same RoleModel shape.
                return sysUser.DelRolesMenuAuth(r);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        /// <summary>
        /// Keyed by a user id and a numeric ID; the result from sysUser.RoleMenuAuth is serialized
        /// to JSON.
        /// </summary>
        public string RoleMenuAuth(string UserID, int ID)
        {
            try
            {
                return JsonConvert.SerializeObject(sysUser.RoleMenuAuth(UserID, ID));
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }

        #endregion


        /// <summary>
        /// Menucode is the only input. If getlanguage returns a plain string, the JSON form arrives
        /// wrapped in quotes.
        /// </summary>
        public string getlanguage(string Menucode)
        {
            try
            {
                return JsonConvert.SerializeObject(sysUser.getlanguage(Menucode));
            }
            catch (Exception)
            {

                // Unlike the methods around it, this catch rethrows without logging.
                throw;
            }
        }

        /// <summary>
        /// 判断字典值是否关联EQUIPS表
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        public bool ISAssociated(string RoleCode)
        {
            try
            {
                // RoleCode is forwarded to ISAssociated, and its bool comes back unchanged;
                // failures are logged and rethrown.
                return sysUser.ISAssociated(RoleCode);
            }
            catch (Exception err)
            {
                Log.GetIns().WriteErrorLog(err, Log.LogType.Error);
                throw;
            }
        }
        #endregion
    }
}
