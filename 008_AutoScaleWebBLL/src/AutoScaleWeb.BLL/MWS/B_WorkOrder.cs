/*
 * Business layer for work orders that hands every call to one D_WorkOrder instance and returns its
 * result unchanged, so all queries, checks and writes happen in the data layer. The check methods
 * (CanBeDeleteWorkOrder, CanBeModifyTargetBatchNum, isTargetBatchNumOK, CheckBucketMaterial,
 * CanBeEndWorkOrder) are separate calls: no write method here runs them, so a caller must call the
 * check before the matching write. Work orders are keyed by WorkOrderNo for the BOM, delete, end
 * and process lookups, by a string WorkOrderID for the batch-number methods and isMWorkOrderEid,
 * and by int ids for sorting. Each catch only rethrows, so exceptions reach the caller with their
 * original stack trace.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.DAL.MWS;

namespace AutoScaleWeb.BLL.MWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_WorkOrder
    /// </summary>
    public class B_WorkOrder
    {
        /// <summary>
        /// Created with each B_WorkOrder, so every instance of this class has its own data-access
        /// object; nothing in this class reassigns it afterwards.
        /// </summary>
        private D_WorkOrder dWorkOrder = new D_WorkOrder();

        #region WorkOrder
        /// <summary>
        /// 获取工单列表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="ProductNo"></param>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <param name="ltState"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        public DataTable GetWorkOrder(string Corp, int MachineID, string ProductNo, DateTime? From, DateTime? To, List<string> ltState, bool isDefault)
        {
            try
            {
                // The nullable From and To, ltState and isDefault are forwarded as given; this
                // layer adds no default for a null date or for an empty or null state list, so
                // what they mean is decided in D_WorkOrder.GetWorkOrder.
                return dWorkOrder.GetWorkOrder(Corp, MachineID, ProductNo, From, To, ltState, isDefault);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单BOM
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetWorkOrderFormula(string WorkOrderNo)
        {
            try
            {
                return dWorkOrder.GetWorkOrderFormula(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 能否删除工单
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public bool CanBeDeleteWorkOrder(string WorkOrderNo)
        {
            try
            {
                return dWorkOrder.CanBeDeleteWorkOrder(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除工单
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public bool DeleteWorkOrder(string WorkOrderNo)
        {
            try
            {
                // DeleteWorkOrder does not call CanBeDeleteWorkOrder, so a caller that needs that
                // guard must call the check first with the same WorkOrderNo.
                return dWorkOrder.DeleteWorkOrder(WorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单是否可以修改组批数
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <returns></returns>
        public int CanBeModifyTargetBatchNum(string WorkOrderID)
        {
            try
            {
                // The int from the data layer is passed on as is; this class does not turn it into
                // a yes or no answer, so callers must read its values as D_WorkOrder defines them.
                return dWorkOrder.CanBeModifyTargetBatchNum(WorkOrderID);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 完成组批数量是否小于新组批数
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        public bool isTargetBatchNumOK(string WorkOrderID, int TargetBatchNum)
        {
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
        /// 修改工单组批数
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        public bool UpdateWorkOrder(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                // UpdateWorkOrder calls neither CanBeModifyTargetBatchNum nor isTargetBatchNumOK,
                // so a caller that skips them sends the new TargetBatchNum to the data layer
                // unchecked.
                return dWorkOrder.UpdateWorkOrder(WorkOrderID, TargetBatchNum);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查当前配方所引用的物料在称上是否缺失
        /// </summary>
        /// <param name="wom"></param>
        /// <returns></returns>
        public bool CheckBucketMaterial(WorkOrderModel wom)
        {
            try
            {
                // The model is handed over whole; AddWorkOrder does not run this check itself, so
                // call it before AddWorkOrder with the same model.
                return dWorkOrder.CheckBucketMaterial(wom);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新增工单
        /// </summary>
        /// <param name="wom"></param>
        /// <returns></returns>
        public bool AddWorkOrder(WorkOrderModel wom)
        {
            try
            {
                return dWorkOrder.AddWorkOrder(wom);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单排序
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <param name="SortID1"></param>
        /// <param name="SortID2"></param>
        /// <returns></returns>
        public bool UpdateWorkOrderSort(int id1, int id2, int SortID1, int SortID2)
        {
            try
            {
                // The four ints reach D_WorkOrder.UpdateWorkOrderSort in the same order, id1, id2,
                // SortID1, SortID2; how ids pair with sort values is decided in the data layer.
                return dWorkOrder.UpdateWorkOrderSort(id1, id2, SortID1, SortID2);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单能否结单
        /// </summary>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool CanBeEndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                return dWorkOrder.CanBeEndWorkOrder(strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 结单
        /// </summary>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool EndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                // EndWorkOrder does not consult CanBeEndWorkOrder; callers that need the guard
                // must call it first with the same number.
                return dWorkOrder.EndWorkOrder(strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单工艺
        /// </summary>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetProcessEntryByFormula(string strWorkOrderNo)
        {
            try
            {
                return dWorkOrder.GetProcessEntryByFormula(strWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检测工单是否为执行中且排序最后的工单
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <returns></returns>
        public bool isMWorkOrderEid(string WorkOrderID)
        {
            try
            {
                // Takes a WorkOrderID string, unlike the WorkOrderNo lookups above; passing a
                // WorkOrderNo here would hand the data layer the wrong key.
                return dWorkOrder.isMWorkOrderEid(WorkOrderID);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
