/*
 * Gathers formula header, entry and process operations for the pages and forwards each one to a
 * data-layer object, returning its result as is; the catch blocks only rethrow, so exceptions keep
 * their original stack. All calls go to dFormula except GetProcessConfig, which uses dWordBank.
 * Several steps come as a check plus an action, such as CanBeDeleteFormula before DeleteFormula,
 * isFormulaExisting before AddFormula, and IsExistFormulaEntry and IsSerialStepNo before
 * AddFormulaEntry. None of the actions calls its check, so a caller that wants the guard must call
 * it first and act on the answer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.DAL.MWS;

namespace AutoScaleWeb.BLL.MWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Formula
    /// </summary>
    public class B_Formula
    {
        /// <summary>
        /// Both data-layer objects are created per B_Formula instance; dFormula serves every method
        /// but one.
        /// </summary>
        private D_Formula dFormula = new D_Formula();
        /// <summary>
        /// Resolved through the AutoScaleWeb.DAL.MWS import, unlike B_WordBank, which imports
        /// AutoScaleWeb.DAL.AWS; here it only backs GetProcessConfig.
        /// </summary>
        private D_WordBank dWordBank = new D_WordBank();

        #region Formula
        /// <summary>
        /// 獲取所有配方清單
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula(string Corp, int MachineID, string formulaGroupNo = "")
        {
            // formulaGroupNo defaults to an empty string and is forwarded as is; what an empty
            // group code selects is left to the data layer.
            try
            {
                return dFormula.GetFormula(Corp, MachineID, formulaGroupNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取所有配方清單
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula2(string Corp, int MachineID, string formulaGroupNo = "")
        {
            // Same parameters and default as GetFormula, but calls GetFormula2 in the data layer.
            try
            {
                return dFormula.GetFormula2(Corp, MachineID, formulaGroupNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根據主鍵獲取配方單頭
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula3(string GUID)
        {
            // Keyed only by the header GUID; unlike GetFormula, no company or machine code is
            // passed.
            try
            {
                return dFormula.GetFormula3(GUID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根據配方單GUID獲取其配方明細記錄
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormulaEntryParam(FormulaEntryModel fepm)
        {
            // The whole FormulaEntryModel is passed on; which of its fields the query uses is
            // decided by the data layer.
            try
            {
                return dFormula.GetFormulaEntryParam(fepm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根據主鍵獲取對應配方工序流程記錄
        /// </summary>
        /// <returns></returns>
        public DataTable GetProcessEntry(string strGUID)
        {
            try
            {
                return dFormula.GetProcessEntry(strGUID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存配方信息
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool SaveFormula(FormulaModel fm)
        {
            try
            {
                // Entries and process steps have their own save methods here, SaveFormulaEntry and
                // SaveFormulaProcess, each a separate call with no transaction opened at this
                // layer.
                return dFormula.SaveFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 是否存在生產工單，若存在則不可刪除
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool CanBeDeleteFormula(FormulaModel fm)
        {
            try
            {
                // Only reports whether deletion is allowed; DeleteFormula does not call it.
                return dFormula.CanBeDeleteFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刪除配方
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool DeleteFormula(FormulaModel fm)
        {
            try
            {
                // Deletes without first calling CanBeDeleteFormula; run that check beforehand and
                // stop on false if the guard is needed.
                return dFormula.DeleteFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 複製配方
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool CopyFormula(FormulaModel fm)
        {
            try
            {
                // fm goes to the data layer without a null check, as in the other FormulaModel
                // methods here.
                return dFormula.CopyFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 檢查配方工序是否符合設備掛勾配置、稱量方式
        /// </summary>
        /// <returns>0：符合配置，1：與掛勾製程不符，2：與稱量方式不符</returns>
        public int CheckFormulaProcess(FormulaModel fm)
        {
            try
            {
                // Mismatches come back as return codes, not exceptions, so a caller must branch on
                // them. For example, a result of 2 means the steps do not match the weighing
                // method even though the call succeeded; only 0 means the formula fits the machine
                // setup.
                return dFormula.CheckFormulaProcess(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 審核或取消審核配方
        /// </summary>
        /// <param name="fm"></param>
        public void VerifyFormula(FormulaModel fm)
        {
            try
            {
                // Returns nothing, so a caller learns of failure only from an exception, never
                // from a return value.
                dFormula.VerifyFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存配方明細
        /// </summary>
        /// <param name="femList"></param>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool SaveFormulaEntry(List<FormulaEntryModel> femList,FormulaModel fm)
        {
            try
            {
                // femList and fm go together in one call, so the entries and their header reach
                // the data layer as a set; the list is not checked for null or emptiness here.
                return dFormula.SaveFormulaEntry(femList, fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刪除配方材料
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool DelFormulaEntry(FormulaEntryModel fem)
        {
            try
            {
                return dFormula.DelFormulaEntry(fem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根據id獲取工序標準流程的配置序列
        /// </summary>
        /// <param name="ConfigID"></param>
        /// <returns></returns>
        public int GetProcessConfigSnByID(string ConfigID)
        {
            try
            {
                // ConfigID is passed as a string without parsing or validation here.
                return dFormula.GetProcessConfigSnByID(ConfigID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存工序參數
        /// </summary>
        /// <param name="fpm"></param>
        /// <returns></returns>
        public bool SaveFormulaProcess(FormulaProcessModel fpm)
        {
            try
            {
                return dFormula.SaveFormulaProcess(fpm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刪除配方工序
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="sn"></param>
        /// <param name="sGuid"></param>
        /// <returns></returns>
        public bool DeleteFormulaProcess(String sid, String sn, String sGuid)
        {
            try
            {
                // sid, sn and sGuid arrive as strings and are forwarded without parsing or
                // validation.
                return dFormula.DeleteFormulaProcess(sid, sn, sGuid);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 檢查配方單是否已存在,修改不允許重複,新增要檢查
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool isFormulaExisting(FormulaModel fm)
        {
            try
            {
                // Check only; AddFormula does not call it, so a caller adding a header should call
                // this first to avoid a duplicate.
                return dFormula.isFormulaExisting(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 插入新的配方單
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool AddFormula(FormulaModel fm)
        {
            try
            {
                return dFormula.AddFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取原材料設備通道可用稱量方式
        /// </summary>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetScaleType(string Corp, int MachineID ,string pn)
        {
            try
            {
                return dFormula.GetScaleType(Corp, MachineID, pn);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判斷配方中是否已存在該原材料
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool IsExistFormulaEntry(FormulaEntryModel fem)
        {
            try
            {
                // One of two checks that AddFormulaEntry does not call itself; a caller wanting
                // them runs this and IsSerialStepNo first.
                return dFormula.IsExistFormulaEntry(fem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判斷插入配方明細的流程號與前工序流程號是否一致（同進料方式）
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool IsSerialStepNo(FormulaEntryModel fem)
        {
            try
            {
                return dFormula.IsSerialStepNo(fem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 插入新的配方明細
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool AddFormulaEntry(string Corp, int MachineID, FormulaEntryModel fem)
        {
            try
            {
                // Corp and MachineID are passed beside fem rather than read from it here.
                return dFormula.AddFormulaEntry(Corp, MachineID, fem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 插入配方工序流程
        /// </summary>
        /// <param name="strGUID"></param>
        public int AddFormulaProcess(string strGUID, string ActionID,string sn)
        {
            try
            {
                // Returns an int, not a bool, straight from the data layer; its meaning is not
                // interpreted here.
                return dFormula.AddFormulaProcess(strGUID, ActionID, sn);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方流程排序
        /// </summary>
        ///  <param name="id1">第一条数据ID</param>
        ///  <param name="sn1">第一条数据SN</param>
        ///  <param name="id2">第二条数据ID</param>
        ///  <param name="sn2">第二条数据SN</param>
        /// <returns></returns>
        public bool SortingFormulaProcess(int id1, int sn1, int id2, int sn2)
        {
            try
            {
                // Both rows and both sequence numbers travel in one call, so the pair is handed to
                // the data layer together.
                return dFormula.SortingFormulaProcess(id1, sn1, id2, sn2);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取平臺配置資訊
        /// </summary>
        /// <param name="PlatformID"></param>
        /// <returns></returns>
        public int GetPlatformConfigSN(int PlatformID)
        {
            try
            {
                // PlatformID is not range-checked here, and the int result is returned without
                // interpretation.
                return dFormula.GetPlatformConfigSN(PlatformID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 將配方工序的進料方式按型別切換（或都切換）
        /// </summary>
        /// <param name="ProcessID"></param>
        /// <param name="ConfigCode"></param>
        /// <returns></returns>
        public int SwitchFeedType(string ProcessID, string ConfigCode)
        {
            try
            {
                // ProcessID and ConfigCode are strings passed on unchanged; the int result is
                // returned without interpretation.
                return dFormula.SwitchFeedType(ProcessID, ConfigCode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取配方產品分類列表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetFormulaGroup(string Corp, int MachineID)
        {
            try
            {
                return dFormula.GetFormulaGroup(Corp, MachineID);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetProcessConfig()
        {
            try
            {
                // The only call in this class that goes to dWordBank instead of dFormula.
                return dWordBank.GetProcessConfig();
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
