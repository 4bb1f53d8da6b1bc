/*
 * Forwards report queries to one D_Reports instance: work orders, batches, weighing, barcodes,
 * adjustments, stock-in, material use, manual weighing and scale checks. Every method passes its
 * arguments unchanged and returns the result. The try/catch around each call rethrows with a bare
 * throw, so failures reach the caller unaltered.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AutoScaleWeb.Model;
using AutoScaleWeb.DAL.AWS;

namespace AutoScaleWeb.BLL.AWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Reports
    /// </summary>
    public class B_Reports
    {
        /// <summary>
        /// One D_Reports per B_Reports, shared by every query.
        /// </summary>
        private D_Reports dReports = new D_Reports();

        #region Reports
        /// <summary>
        /// From and To are nullable here and are forwarded as null when not set; only this method
        /// and GetBatchWorkOrder2 take nullable dates.
        /// </summary>
        public DataTable GetBatchWorkOrder(string Corp, int MachineID, int MachineType, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To)
        {
            try
            {
                return dReports.GetBatchWorkOrder(Corp, MachineID, MachineType, WorkOrderNo, FormulaCode, From, To);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same filters as GetBatchWorkOrder plus RowNum, which is forwarded to
        /// D_Reports.GetBatchWorkOrder2.
        /// </summary>
        public DataTable GetBatchWorkOrder2(string Corp, int MachineID, int MachineType, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To, int RowNum)
        {
            try
            {
                return dReports.GetBatchWorkOrder2(Corp, MachineID, MachineType, WorkOrderNo, FormulaCode, From, To, RowNum);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Takes only a work order number, with no batch number, unlike the batch-detail queries
        /// below.
        /// </summary>
        public DataTable GetCompletedBatch(string Corp, int MachineID, int MachineType, string pWorkOrderNo)
        {
            try
            {
                return dReports.GetCompletedBatch(Corp, MachineID, MachineType, pWorkOrderNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The batch-detail queries take a work order number and an int batch number.
        /// </summary>
        public DataTable GetBatchWeighingRecord(string Corp, int MachineID, int MachineType, string pWorkOrderNo, int pBatch)
        {
            try
            {
                return dReports.GetBatchWeighingRecord(Corp, MachineID, MachineType, pWorkOrderNo, pBatch);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other batch queries, this one passes no MachineType.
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

        public DataTable GetBatchBarcode(string Corp, int MachineID, int MachineType, string pWorkOrderNo, int pBatch)
        {
            try
            {
                return dReports.GetBatchBarcode(Corp, MachineID, MachineType, pWorkOrderNo, pBatch);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The argument order differs from GetBatchWorkOrder: the time range comes before
        /// FormulaCode, so callers must follow this order.
        /// </summary>
        public DataTable GetWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode)
        {
            try
            {
                return dReports.GetWeighingRecord(Corp, MachineID, WorkOrderNo, FromTime, ToTime, FormulaCode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up by a single batch barcode string.
        /// </summary>
        public DataTable GetWeighingBarcode(string Corp, int MachineID, string batchBarcode)
        {
            try
            {
                return dReports.GetWeighingBarcode(Corp, MachineID, batchBarcode);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetAdjustmentRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                return dReports.GetAdjustmentRecord(Corp, MachineID, FromTime, ToTime);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetStockInRecord(string Corp, int MachineID, string MaterialNo, DateTime From, DateTime To)
        {
            try
            {
                return dReports.GetStockInRecord(Corp, MachineID, MaterialNo, From, To);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// GetStockInRecord with an extra RowNum argument passed through.
        /// </summary>
        public DataTable GetStockInRecord2(string Corp, int MachineID, string MaterialNo, DateTime From, DateTime To, int RowNum)
        {
            try
            {
                return dReports.GetStockInRecord2(Corp, MachineID, MaterialNo, From, To, RowNum);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// iType and MaterialNo are forwarded as given; AGetMaterial takes the same arguments.
        /// </summary>
        public DataTable GetMicroMaterialRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                return dReports.GetMicroMaterialRecord(Corp, MachineID, FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns a list of MaterialConsumptionListModel instead of a DataTable, built from the
        /// same arguments as GetMicroMaterialRecord.
        /// </summary>
        public IList<MaterialConsumptionListModel> AGetMaterial(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                return dReports.AGetMaterial(Corp, MachineID, FromTime, ToTime, iType, MaterialNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Filtered only by Corp, MachineID and the time range; GetScaleCheckRecord below takes the
        /// same arguments.
        /// </summary>
        public DataTable GetManualWeighingRecord(string Corp, int MachineID, DateTime From, DateTime To)
        {
            try
            {
                return dReports.GetManualWeighingRecord(Corp, MachineID, From, To);
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetScaleCheckRecord(string Corp, int MachineID, DateTime From, DateTime To)
        {
            try
            {
                return dReports.GetScaleCheckRecord(Corp, MachineID, From, To);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
