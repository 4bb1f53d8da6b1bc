/*
 * Passes formula, formula-entry, tank and manual-material requests straight to one D_Formula
 * instance and returns its results unchanged. Each method wraps the call in try/catch with a bare
 * throw, so exceptions reach the caller with their original stack trace and nothing is handled or
 * logged here. The checks IsExistFormulaEntry, isFormulaExisting and CanBeDeleteFormula are
 * separate calls from the matching add and delete methods. This class does not combine them, so
 * the caller decides whether to run them first.
 */
using System.Collections.Generic;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.DAL.AWS;

namespace AutoScaleWeb.BLL.AWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Formula
    /// </summary>
    public class B_Formula
    {
        /// <summary>
        /// Created with each B_Formula and shared by all of its methods; the class holds no other
        /// state.
        /// </summary>
        private D_Formula dFormula = new D_Formula();

        #region Formula
        /// <summary>
        /// 获取配方分组
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetFormulaGroup(string Corp,int MachineID)
        {
            try
            {
                return dFormula.GetFormulaGroup(Corp, MachineID);
            }
            catch
            {
                // A bare throw rethrows the same exception object and keeps its stack trace,
                // unlike throw ex.
                throw;
            }
        }

        /// <summary>
        /// 作业配方集合
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public DataTable GetFormula(string Corp, int MachineID, int MachineType ,string formulaGroupNo ="")
        {
            try
            {
                // The optional formulaGroupNo defaults to an empty string and is forwarded as is,
                // like the other arguments.
                return dFormula.GetFormula(Corp, MachineID, MachineType, formulaGroupNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方集合（pms通用方法）
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public System.Data.DataTable GetFormula3(string GUID ,int MachineType)
        {
            try
            {
                // Looks up by GUID alone, with no Corp or MachineID.
                return dFormula.GetFormula3(GUID, MachineType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方集合（新版称量入库）
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public DataTable GetFormula2(string Corp, int MachineID, int MachineType, string formulaGroupNo = "")
        {
            try
            {
                // Same arguments and default as GetFormula, sent to D_Formula.GetFormula2 instead.
                return dFormula.GetFormula2(Corp, MachineID, MachineType, formulaGroupNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方物料集合
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public DataTable GetFormulaEntryParam(Model.FormulaModel fm)
        {
            try
            {
                // The whole FormulaModel is passed on, not single fields.
                return dFormula.GetFormulaEntryParam(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存作业配方参数的修改（重量、速度、增益等）
        /// </summary>
        /// <returns></returns>
        public bool SaveFormulaEntryParam(List<Model.FormulaEntryParamModel> ltUpd, Model.FormulaModel fm)
        {
            try
            {
                // ltUpd holds the changed entry parameters and fm the formula they belong to; both
                // go to D_Formula in one call, and its bool result is returned.
                return dFormula.SaveFormulaEntryParam(ltUpd, fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除物料（包括相应参数）
        /// </summary>
        /// <param name="fepm">物料模型--对应配方明细表</param>
        /// <returns></returns>
        public bool DelFormulaEntry(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                // Returns D_Formula's bool result without checking it.
                return dFormula.DelFormulaEntry(fepm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取料仓集合
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public DataTable GetTankAndMaterials(string Corp, int MachineID, int MachineType)
        {
            try
            {
                // Takes MachineType as well as Corp and MachineID, unlike GetManualMaterials.
                return dFormula.GetTankAndMaterials(Corp, MachineID, MachineType);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方物料是否已录入
        /// </summary>
        /// <returns></returns>
        public bool IsExistFormulaEntry(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                // Only reports whether the entry exists; AddFormulaEntry does not call it, so a
                // caller that must avoid duplicates checks here first.
                return dFormula.IsExistFormulaEntry(fepm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加物料
        /// </summary>
        /// <param name="fepm">物料模型--对应配方明细表</param>
        /// <param name="IsManualMaterial">是否手工物料</param>
        /// <returns></returns>
        public bool AddFormulaEntry(string Corp,int MachineID,int MachineType,bool IsOnLineManualScale,Model.FormulaEntryParamModel fepm,bool IsManualMaterial=false)
        {
            try
            {
                // IsOnLineManualScale is required while IsManualMaterial defaults to false; all
                // six arguments are forwarded in the same order.
                return dFormula.AddFormulaEntry(Corp, MachineID, MachineType, IsOnLineManualScale, fepm, IsManualMaterial);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取手工物料集合
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetManualMaterials(string Corp, int MachineID)
        {
            try
            {
                return dFormula.GetManualMaterials(Corp, MachineID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方是否已存在
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool isFormulaExisting(Model.FormulaModel fm)
        {
            try
            {
                // Separate from AddFormula, which this class calls without this check.
                return dFormula.isFormulaExisting(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool AddFormula(Model.FormulaModel fm)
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
        /// 保存配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool SaveFormula(Model.FormulaModel fm)
        {
            try
            {
                // Saves through the same model type that AddFormula takes; neither method checks
                // the other.
                return dFormula.SaveFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查是否可删除配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns>true——未被任务使用；false——已被任务使用；</returns>
        public bool CanBeDeleteFormula(Model.FormulaModel fm)
        {
            try
            {
                // DeleteFormula does not call this check, so a caller that must keep formulas in
                // use runs it before deleting.
                return dFormula.CanBeDeleteFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool DeleteFormula(Model.FormulaModel fm)
        {
            try
            {
                return dFormula.DeleteFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 复制配方（生成新的配方）
        /// </summary>
        /// <param name="fm">配方模型--旧的</param>
        /// <returns>是否成功</returns>
        public bool CopyFormula(Model.FormulaModel fm)
        {
            try
            {
                // CopyFormula and CopyFormula2 take the same model and differ only in which
                // D_Formula method they reach.
                return dFormula.CopyFormula(fm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 复制配方2（生成新的配方）
        /// </summary>
        /// <param name="fm">配方模型--旧的</param>
        /// <returns>是否成功</returns>
        public bool CopyFormula2(Model.FormulaModel fm)
        {
            try
            {
                return dFormula.CopyFormula2(fm);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
