/*
 * Fetches the shift rows for one company code and machine by passing both straight to the data
 * layer; the table and any exception come back unchanged.
 */
using System.Data;
using AutoScaleWeb.DAL.AWS;

namespace AutoScaleWeb.BLL.AWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Shifts
    /// </summary>
    public class B_Shifts
    {
        private D_Shifts dShifts = new D_Shifts();

        #region Shifts
        /// <summary>
        /// 获取班次信息
        /// </summary>
        public DataTable GetShiftEntryByDate(string Corp, int MachineID)
        {
            try
            {
                return dShifts.GetShiftEntryByDate(Corp, MachineID);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
