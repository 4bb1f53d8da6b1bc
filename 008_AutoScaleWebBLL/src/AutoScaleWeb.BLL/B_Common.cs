using System.Configuration;
using System.Threading;
using System.Web;
using MBDeviceService;

namespace AutoScaleWeb.BLL
{
    /// <summary>
    /// 通用业务: 与称量机台PLC的通讯
    /// </summary>
    public class B_Common
    {
        #region 刷新工单
        /// <summary>
        /// 通知当前机台(Session["MachineIP"])刷新工单: 经Modbus TCP发送自定义功能码0x41 RefreshWO
        /// 端口与站号取appSettings的MachinePort/MachineStationNo, 缺省502与1
        /// </summary>
        public void SendRefreshWorkOrder()
        {
            object machineIP = HttpContext.Current == null || HttpContext.Current.Session == null ? null : HttpContext.Current.Session["MachineIP"];
            if (machineIP == null || machineIP.ToString().Trim() == string.Empty) return;

            int port;
            if (!int.TryParse(ConfigurationManager.AppSettings["MachinePort"], out port)) port = 502;
            string stationNo = ConfigurationManager.AppSettings["MachineStationNo"] ?? "1";

            //连接无超时, 在线程池中发送, 不阻塞页面; 失败由YHModbusProtocol写入日志
            ThreadPool.QueueUserWorkItem(state => new YHModbusProtocol().TxCustomFunCode(machineIP.ToString().Trim(), port, stationNo, CommandCode.Custom65_RefreshWO));
        }
        #endregion
    }
}
