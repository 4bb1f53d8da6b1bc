/*
 * Fetches material rows for one company code, machine and PartClass by forwarding straight to the
 * data layer; results and exceptions come back unchanged.
 */
using System.Data;
using AutoScaleWeb.DAL.MWS;

namespace AutoScaleWeb.BLL.MWS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_MaterialAndTanks
    /// </summary>
    public class B_MaterialAndTanks
    {
        private D_MaterialAndTanks dMaterialAndTanks = new D_MaterialAndTanks();

        #region MaterialAndTanks
        public DataTable GetMaterials(string Corp, int MachineID, string PartClass)
        {
            try
            {
                return dMaterialAndTanks.GetMaterials(Corp, MachineID, PartClass);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
