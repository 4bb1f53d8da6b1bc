/*
 * Sends a work-order refresh command to the session's machine in the background, returning before
 * the send completes.
 */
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
        /// 端口与站号取appSettings的MachinePort/MachineStationNo
        /// </summary>
        public void SendRefreshWorkOrder()
        {
            // These values are read on the request thread because HttpContext.Current is
            // unavailable on thread-pool threads; a missing MachineIP session value or a missing
            // or non-numeric MachinePort throws here, before anything is queued.
            string machineIP = HttpContext.Current.Session["MachineIP"].ToString();
            int port = int.Parse(ConfigurationManager.AppSettings["MachinePort"]);
            string stationNo = ConfigurationManager.AppSettings["MachineStationNo"];

            //连接无超时, 在线程池中发送, 不阻塞页面; 失败由YHModbusProtocol写入日志
            ThreadPool.QueueUserWorkItem(state => new YHModbusProtocol().TxCustomFunCode(machineIP, port, stationNo, CommandCode.Custom65_RefreshWO));
        }
        #endregion
    }
}
