/*
 * Passes report queries about one machine's data collection to D_Rpt_DataCollection. Each method
 * hands its arguments over unchanged and returns the DataTable it gets back.
 */
using System.Data;
using AutoScaleWeb.DAL.MWS;

namespace AutoScaleWeb.BLL.MWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Rpt_DataCollection
    /// </summary>
    public class B_Rpt_DataCollection
    {
        private D_Rpt_DataCollection dRpt_DataCollection = new D_Rpt_DataCollection();

        #region Rpt_DataCollection
        public DataTable GetCurveValues(string sAttributeID, string Corp, int MachineID, string WorkOrderNo, string Batch)
        {
            try
            {
                return dRpt_DataCollection.GetCurveValues(sAttributeID, Corp, MachineID, WorkOrderNo, Batch);
            }
            catch
            {
                // The bare rethrow keeps the data layer's exception and its stack trace unchanged
                // for the caller.
                throw;
            }
        }

        public DataTable GetConstantTemperatureSettingTime(string Corp, int MachineID, string WorkOrderNo, string Batch)
        {
            try
            {
                return dRpt_DataCollection.GetConstantTemperatureSettingTime(Corp, MachineID, WorkOrderNo, Batch);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
