/*
 * Gives the pages one entry point for work-order queries and changes. Each public method hands its
 * arguments unchanged to the same-named method on a D_WorkOrder object created with each
 * B_WorkOrder instance and returns that result; every catch block only rethrows, so the original
 * stack is kept. Several operations come as a check plus an action, such as CanBeDeleteWorkOrder
 * and DeleteWorkOrder, CanBeEndWorkOrder and EndWorkOrder, and the target-batch checks and
 * UpdateWorkOrder. Nothing here ties a check to its action, so a caller that wants the check has
 * to call it first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.DAL.AWS;

namespace AutoScaleWeb.BLL.AWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_WorkOrder
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// Created per B_WorkOrder instance rather than held in a static field, so two BLL objects
        /// use separate data-layer objects.
        /// </summary>
        private D_WorkOrder dWorkOrder = new D_WorkOrder();

        #region WorkOrder
        /// <summary>
        /// 获取工单
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="MachineType">机台类型</param>
        /// <param name="ProductNo">产品编码</param>
        /// <param name="From">开始日期</param>
        /// <param name="To">结束日期</param>
        /// <param name="ltState">状态</param>
        /// <returns></returns>
        public DataTable GetWorkOrder(string Corp, int MachineID, int MachineType, string ProductNo, DateTime? From, DateTime? To, List<string> ltState, bool isDefault)
        {
            // From and To are nullable and are passed as they are; neither they nor ltState nor
            // isDefault are checked here, so the meaning of a null date or an empty state list is
            // set by the data layer.
            try
            {
                return dWorkOrder.GetWorkOrder(Corp, MachineID, MachineType, ProductNo, From, To, ltState, isDefault);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单配方详情
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="MachineType">机台类型</param>
        /// <param name="WorkOrderNo">工单号</param>
        /// <returns></returns>
        public DataTable GetWorkOrderFormula(string Corp, int MachineID, int MachineType, string WorkOrderNo)
        {
            try
            {
                return dWorkOrder.GetWorkOrderFormula(Corp, MachineID, MachineType, WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判断工单是否可以删除
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="WorkOrderNo">工单号</param>
        /// <returns></returns>
        public bool CanBeDeleteWorkOrder(string Corp, int MachineID, string WorkOrderNo)
        {
            // Only answers whether deletion is allowed; DeleteWorkOrder below does not call it.
            try
            {
                return dWorkOrder.CanBeDeleteWorkOrder(Corp, MachineID, WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除工单及其配方
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="WorkOrderNo">工单号</param>
        /// <returns></returns>
        public bool DeleteWorkOrder(string Corp, int MachineID, string WorkOrderNo)
        {
            // Deletes without running CanBeDeleteWorkOrder first; a caller wanting that guard must
            // call it beforehand and stop on false.
            try
            {
                return dWorkOrder.DeleteWorkOrder(Corp, MachineID, WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单状态，用于判断目标批数是否可被修改
        /// </summary>
        /// <param name="WorkOrderID">工单ID</param>
        /// <returns></returns>
        public int CanBeModifyTargetBatchNum(string WorkOrderID)
        {
            // Returns the work order's state as an int rather than a yes/no, keyed only by
            // WorkOrderID with no company or machine, so deciding from that value whether the
            // target batch count may change is left to the caller.
            try
            {
                return dWorkOrder.CanBeModifyTargetBatchNum(WorkOrderID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判断目标批数是否OK
        /// </summary>
        /// <param name="WorkOrderID">工单ID</param>
        /// <param name="TargetBatchNum">目标批数</param>
        /// <returns></returns>
        public bool isTargetBatchNumOK(string WorkOrderID, int TargetBatchNum)
        {
            // TargetBatchNum is not range-checked here; zero or a negative value reaches the data
            // layer as given.
            try
            {
                return dWorkOrder.isTargetBatchNumOK(WorkOrderID, TargetBatchNum);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 更新目标批数
        /// </summary>
        /// <param name="WorkOrderID">工单ID</param>
        /// <param name="TargetBatchNum">目标批数</param>
        /// <returns></returns>
        public bool UpdateWorkOrder(string WorkOrderID, int TargetBatchNum)
        {
            // Writes the new target batch count without calling CanBeModifyTargetBatchNum or
            // isTargetBatchNumOK, so those checks are the caller's to run first.
            try
            {
                return dWorkOrder.UpdateWorkOrder(WorkOrderID, TargetBatchNum);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取配方详情
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="MachineType">机台类型</param>
        /// <param name="FGUID">配方GUID</param>
        /// <returns></returns>
        public DataTable GetFormulaEntry(string Corp, int MachineID, int MachineType, string FGUID)
        {
            try
            {
                return dWorkOrder.GetFormulaEntry(Corp, MachineID, MachineType, FGUID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判断配方是或否存在小料且这些小料存在该机台上
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="sFormulaCode">配方</param>
        /// <returns></returns>
        public bool OneMicroMaterialatLeast(string Corp, int MachineID, string sFormulaCode)
        {
            try
            {
                return dWorkOrder.OneMicroMaterialatLeast(Corp, MachineID, sFormulaCode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加工单
        /// </summary>
        /// <param name="wom"></param>
        /// <returns></returns>
        public bool AddWorkOrder(WorkOrderModel wom)
        {
            // wom is forwarded without a null check or field validation, so a null or incomplete
            // model reaches the data layer as is.
            try
            {
                return dWorkOrder.AddWorkOrder(wom);
            }
            catch
            {
                throw;
            }
        }

        public bool UpdateWorkOrderSort(int id1, int id2, int SortID1, int SortID2)
        {
            // Both rows and both sort values travel in one call, so the two updates are handed to
            // the data layer together rather than as two separate calls.
            try
            {
                return dWorkOrder.UpdateWorkOrderSort(id1, id2, SortID1, SortID2);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only reports whether ending is allowed; EndWorkOrder does not call it.
        /// </summary>
        public bool CanBeEndWorkOrder(string Corp, int MachineID, string strWorkOrderNo)
        {
            try
            {
                return dWorkOrder.CanBeEndWorkOrder(Corp, MachineID, strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Ends the work order without calling CanBeEndWorkOrder, so that guard must come from the
        /// caller.
        /// </summary>
        public bool EndWorkOrder(string Corp, int MachineID, string strWorkOrderNo)
        {
            try
            {
                return dWorkOrder.EndWorkOrder(Corp, MachineID, strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Keyed by WorkOrderID alone, like the target-batch methods, unlike the Corp, MachineID
        /// and WorkOrderNo lookups above.
        /// </summary>
        public bool isWorkOrderEid(string WorkOrderID)
        {
            try
            {
                return dWorkOrder.isWorkOrderEid(WorkOrderID);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
