/*
 * Report queries for batches, weighing records, rechecks, alarms and material use. Each is
 * forwarded unchanged to the same-named method on a D_Reports object created per B_Reports
 * instance, and results and exceptions come back as the data layer gives them. Most methods return
 * a DataTable, but GetMaterial returns a list of models and GetBatchInfo returns nothing and fills
 * its ref arguments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.DAL.MWS;

namespace AutoScaleWeb.BLL.MWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Reports
    /// </summary>
    public class B_Reports
    {
        private D_Reports dReports = new D_Reports();

        #region Reports
        /// <summary>
        /// From and To are nullable and forwarded as is, so an open-ended range is the data layer's
        /// to handle.
        /// </summary>
        public DataTable GetBatchWorkOrder(string Corp, int MachineID, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To)
        {
            try
            {
                return dReports.GetBatchWorkOrder(Corp, MachineID, WorkOrderNo, FormulaCode, From, To);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same filters as GetBatchWorkOrder plus i, which is forwarded unchanged; this layer gives
        /// i no meaning.
        /// </summary>
        public DataTable GetBatchWorkOrder2(string Corp, int MachineID, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To,int i)
        {
            try
            {
                return dReports.GetBatchWorkOrder2(Corp, MachineID, WorkOrderNo, FormulaCode, From, To, i);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The ref arguments let the data layer fill the caller's variables directly, so callers
        /// must initialise them before the call. Because ref writes take effect at once, any value
        /// set before an exception keeps that value after the rethrow.
        /// </summary>
        public void GetBatchInfo(string Corp, int MachineID, string pWorkOrderNo, int pBatch, ref string pStartTime, ref string pFinishTime, ref int pUseTime, ref int pMixTime, ref string pActualTotalWeight)
        {
            try
            {
                dReports.GetBatchInfo(Corp, MachineID, pWorkOrderNo, pBatch, ref pStartTime, ref pFinishTime, ref pUseTime, ref pMixTime, ref pActualTotalWeight);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same key as GetBatchWeighingRecord, one work order and batch number, but calls the 2
        /// variant in the data layer.
        /// </summary>
        public DataTable GetBatchWeighingRecord2(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                return dReports.GetBatchWeighingRecord2(Corp, MachineID, pWorkOrderNo, pBatch);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetBatchWeighingRecord(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                return dReports.GetBatchWeighingRecord(Corp, MachineID, pWorkOrderNo, pBatch);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Alarm and process rows use the same work-order and batch key as the batch
        /// weighing-record queries.
        /// </summary>
        public DataTable GetBatchAlarm(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                return dReports.GetBatchAlarm(Corp, MachineID, pWorkOrderNo, pBatch);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetBatchProcess(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                return dReports.GetBatchProcess(Corp, MachineID, pWorkOrderNo, pBatch);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// NotShowRubber and the nullable range are passed through; the filtering they cause is
        /// done by the data layer.
        /// </summary>
        public DataTable GetWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode, bool NotShowRubber)
        {
            try
            {
                return dReports.GetWeighingRecord(Corp, MachineID, WorkOrderNo, From, To, FormulaCode, NotShowRubber);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetFractionalWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode, bool NotShowRubber)
        {
            try
            {
                return dReports.GetFractionalWeighingRecord(Corp, MachineID, WorkOrderNo, From, To, FormulaCode, NotShowRubber);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds RowNum to the GetFractionalWeighingRecord filters and forwards it without a range
        /// check.
        /// </summary>
        public DataTable GetFractionalWeighingRecord2(string Corp, int MachineID, string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode, bool NotShowRubber,int RowNum)
        {
            try
            {
                return dReports.GetFractionalWeighingRecord2(Corp, MachineID, WorkOrderNo, From, To, FormulaCode, NotShowRubber, RowNum);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the weighing-record queries, the recheck range uses non-nullable DateTime, so
        /// callers must always supply both ends.
        /// </summary>
        public DataTable GetWeighingRecheckRecord2(string Corp, int MachineID, string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode, int RowNum)
        {
            try
            {
                return dReports.GetWeighingRecheckRecord2(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode, RowNum);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetWeighingRecheckRecord(string Corp, int MachineID, string WorkOrderNo, DateTime From, DateTime To, string FormulaCode)
        {
            try
            {
                return dReports.GetWeighingRecheckRecord(Corp, MachineID, WorkOrderNo, From, To, FormulaCode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// iType and MaterialNo are forwarded without validation; the same six arguments feed
        /// GetMaterial below.
        /// </summary>
        public DataTable GetMainMaterialRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                return dReports.GetMainMaterialRecord(Corp, MachineID, FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Takes the same arguments as GetMainMaterialRecord but returns a typed list of
        /// MaterialConsumptionListModel instead of a DataTable.
        /// </summary>
        public IList<MaterialConsumptionListModel> GetMaterial(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                return dReports.GetMaterial(Corp, MachineID, FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The only report here with no company, machine or date filter.
        /// </summary>
        public DataTable GetMaterialStoring()
        {
            try
            {
                return dReports.GetMaterialStoring();
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
