/*
 * Returns the device list for one corporation by forwarding Corp to D_Equips.GetEquips; exceptions
 * pass up unchanged, and nothing is filtered or cached here.
 */
using System.Data;
using AutoScaleWeb.DAL.SYS;

namespace AutoScaleWeb.BLL.SYS
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_Equips
    /// </summary>
    public class B_Equips
    {
        private D_Equips dEquips = new D_Equips();

        #region Equips
        /// <summary>
        /// 获取设备列表
        /// </summary>
        /// <param name="Corp"></param>
        /// <returns></returns>
        public DataTable GetEquips(string Corp)
        {
            try
            {
                return dEquips.GetEquips(Corp);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
