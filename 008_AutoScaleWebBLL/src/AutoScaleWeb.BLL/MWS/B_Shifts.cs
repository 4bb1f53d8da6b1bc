/*
 * Hands Corp and MachineID straight to D_Shifts.GetShiftEntryByDate and returns its table; any
 * exception passes up unchanged.
 */
using System.Data;
using AutoScaleWeb.DAL.MWS;

namespace AutoScaleWeb.BLL.MWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Shifts
    /// </summary>
    public class B_Shifts
    {
        private D_Shifts dShifts = new D_Shifts();

        #region Shifts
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
