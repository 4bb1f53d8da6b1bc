using System.Data;
using AutoScaleWeb.DAL.MWS;

namespace AutoScaleWeb.BLL.MWS
{
    /// <summary>
    /// Business logic: passes each call to D_Shifts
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
