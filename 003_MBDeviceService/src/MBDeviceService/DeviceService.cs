/*
 * Runs as a Mono service or a foreground console process that periodically reads configured PLC
 * point blocks through YHModbusProtocol and logs each value it gets back. DeviceService reads the
 * connection settings from appSettings in its constructor and builds one DevicePoller. OnStart and
 * OnStop, or the console branch of Main, call the poller's Start and Stop. The poller's one-shot
 * timer calls Poll, which issues one ReadSeriesData per block. The handler subscribed to
 * ReadSeriesDataComplete writes the reported point values to the log and the console.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace MBDeviceService
{
    /// <summary>
    /// MBDeviceService服务: 按App.config定时读取称量机台PLC(Fatek)的点位, 读到的值写入日志
    /// 启动: mono-service MBDeviceService.exe; 控制台前台运行: mono MBDeviceService.exe [--console]
    /// </summary>
    public class DeviceService : ServiceBase
    {
        /// <summary>
        /// Created once in the constructor; the service callbacks and the console branch of Main
        /// both drive this same instance.
        /// </summary>
        private DevicePoller poller;

        public DeviceService()
        {
            // int.Parse and double.Parse throw when DevicePort or PollInterval is missing or not
            // numeric, so a bad setting makes construction of the service fail.
            this.ServiceName = "MBDeviceService";
            //读取App.config的appSettings
            poller = new DevicePoller(ConfigurationManager.AppSettings["DeviceIP"], int.Parse(ConfigurationManager.AppSettings["DevicePort"]),
                ConfigurationManager.AppSettings["StationNo"], ConfigurationManager.AppSettings["PointBlocks"], double.Parse(ConfigurationManager.AppSettings["PollInterval"]));
        }

        protected override void OnStart(string[] args)
        {
            poller.Start();
        }

        protected override void OnStop()
        {
            poller.Stop();
        }

        static void Main(string[] args)
        {
            DeviceService service = new DeviceService();
            //mono-service在另建的AppDomain中调用Main; 直接用mono交互启动或带--console时前台运行, Ctrl+C停止
            if (args.Contains("--console") || (AppDomain.CurrentDomain.IsDefaultAppDomain() && !Console.IsInputRedirected))
            {
                // In console mode Ctrl+C sets e.Cancel, so the process is not ended; it only
                // signals this event, and the main thread then wakes from WaitOne and stops the
                // poller.
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                service.poller.Start();
                Console.WriteLine("MBDeviceService polling, Ctrl+C to stop");
                stop.WaitOne();
                service.poller.Stop();
            }
            else
            {
                // Hands control to the service host, which calls OnStart and OnStop.
                ServiceBase.Run(service);
            }
        }
    }

    /// <summary>
    /// 定时读取PLC点位区块(YHModbusProtocol.ReadSeriesData), 每个点位值写入日志
    /// </summary>
    public class DevicePoller
    {
        #region 字段
        private string DeviceIP;
        private int DevicePort;
        private string StationNo;
        /// <summary>
        /// 点位区块: 起始点位, 点数
        /// </summary>
        private List<KeyValuePair<string, int>> PointBlocks = new List<KeyValuePair<string, int>>();
        private YHModbusProtocol modbus;
        private System.Timers.Timer timer;
        private bool running;
        #endregion

        /// <param name="pointBlocks">如 "Y0001,16;M0001,32;D00000,10"</param>
        /// <param name="interval">轮询间隔(毫秒)</param>
        public DevicePoller(string ip, int port, string stationNo, string pointBlocks, double interval)
        {
            DeviceIP = ip;
            DevicePort = port;
            StationNo = stationNo;
            // Example: "Y0001,16;;D00000,10" yields ("Y0001",16) and ("D00000",10); the empty
            // entry is dropped, while a block without a comma throws at parts[1].
            foreach (string block in pointBlocks.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = block.Split(',');
                PointBlocks.Add(new KeyValuePair<string, int>(parts[0].Trim(), int.Parse(parts[1])));
            }
            timer = new System.Timers.Timer(interval);
            // With AutoReset false the timer fires once, and Poll re-arms it when it finishes, so
            // one poll does not overlap the next and the interval runs from the end of one poll to
            // the next start.
            timer.AutoReset = false;
            timer.Elapsed += (s, e) => Poll();
        }

        public void Start()
        {
            // A new protocol object is created and subscribed on each Start; Poll uses it, so
            // Start must run before the first poll.
            modbus = new YHModbusProtocol();
            modbus.ReadSeriesDataComplete += OnReadSeriesDataComplete;
            running = true;
            Log.GetIns().WriteReadmeLog(new List<string> { string.Format("MBDeviceService started: {0}:{1} station {2}", DeviceIP, DevicePort, StationNo) }, Log.LogType.System);
            timer.Start();
        }

        public void Stop()
        {
            // running is cleared before the timer stops, so a Poll still in progress does not
            // re-arm the timer in its finally block.
            running = false;
            timer.Stop();
            Log.GetIns().WriteReadmeLog(new List<string> { "MBDeviceService stopped" }, Log.LogType.System);
        }

        /// <summary>
        /// 读取每个点位区块: D为数据寄存器(功能码03), Y/X/M为位点(功能码01)
        /// </summary>
        private void Poll()
        {
            try
            {
                foreach (KeyValuePair<string, int> block in PointBlocks)
                {
                    // Keys starting with "D" (e.g. "D00000") use ReadHoldingRegisters; any other
                    // prefix, such as Y, X or M, uses ReadCoils.
                    CommandCode code = block.Key.StartsWith("D") ? CommandCode.ReadHoldingRegisters : CommandCode.ReadCoils;
                    modbus.ReadSeriesData(DeviceIP, DevicePort, StationNo, code, block.Key, block.Value);
                }
            }
            finally
            {
                // The timer is re-armed even if a read throws, as long as Stop has not cleared
                // running.
                if (running) timer.Start();
            }
        }

        /// <summary>
        /// 读取完成: 每个点位值写一行日志
        /// </summary>
        private void OnReadSeriesDataComplete(object sender, Dictionary<string, string> pointValue)
        {
            List<string> lines = pointValue.Select(p => p.Key + "=" + p.Value).ToList();
            // An empty result writes nothing; otherwise each pair is logged as "key=value", e.g.
            // "D00000=12".
            if (lines.Count == 0) return;
            Log.GetIns().WriteReadmeLog(lines, Log.LogType.System);
            Console.WriteLine(string.Join(" ", lines));
        }
    }
}
