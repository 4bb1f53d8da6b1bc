/*
 * Writes timestamped text blocks to daily files under a folder chosen by LogType, appending
 * through FilesOperation.SaveFile. The public Write methods format messages or an exception into a
 * block framed by dash lines, with each line prefixed by one timestamp taken at the start. They
 * pass the block to a private WriteLog, which builds the path from LogPath, the type folder, a
 * yyyyMM folder and the day's file name. Every method catches its own exceptions, so logging
 * failures never reach the caller. GetIns() returns one shared instance rooted at the application
 * base directory, while GetIns(path) builds a new instance on every call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

namespace Common
{
    /// <summary>
    /// 日志文件
    /// </summary>
    public class Log
    {
        #region --内部参数

        /// <summary>
        /// 锁定同步访问路径
        /// </summary>
        private object lockHelper = new object();

        /// <summary>
        /// 日志路径
        /// </summary>
        private string LogPath = AppDomain.CurrentDomain.BaseDirectory;
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public Log() : this(AppDomain.CurrentDomain.BaseDirectory) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="strLogPath">日志路径</param>
        public Log(string strLogPath)
        {
            // The path is joined to folder names by plain concatenation, so it must end with a
            // directory separator.
            LogPath = strLogPath;
        }
        
        #endregion

        #region --单件对象
        private static Log _instance = new Log();
        /// <summary>
        /// 获取日志单件对象
        /// </summary>
        /// <returns>日志对象</returns>
        public static Log GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// 获取日志单件对象
        /// </summary>
        /// <param name="strLogPath">日志路径</param>
        /// <returns>日志对象</returns>
        public static Log GetIns(string strLogPath)
        {
            // This instance is not cached, so each call makes a fresh Log for the given path.
            return new Log(strLogPath);
        }
        #endregion

        #region --日志类型

        /// <summary>
        /// 日志类型枚举
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// 程序运行状态
            /// </summary>
            System = 0,
            /// <summary>
            /// 程序错误
            /// </summary>
            Error = 10,
            /// <summary>
            /// 数据库错误
            /// </summary>
            SqlError = 20,
            /// <summary>
            /// Plc日志
            /// </summary>
            PlcLog = 30,
            /// <summary>
            /// PLC报警
            /// </summary>
            PlcAlarm = 40,
            /// <summary>
            /// 握手日志
            /// </summary>
            Handshake = 50,
            /// <summary>
            /// 过程日志
            /// </summary>
            ProcessLog = 60,
            /// <summary>
            /// 包装日志
            /// </summary>
            PackingLog = 70,
            /// <summary>
            /// MES日志
            /// </summary>
            MESLog = 80,
            /// <summary>
            /// WebService日志
            /// </summary>
            WebServiceLog = 90,
            /// <summary>
            /// 批次工单查询日志(D_Reports)
            /// </summary>
            D_Reports_GetBatchWorkOrder = 100,
            /// <summary>
            /// 称量记录查询日志(D_Reports)
            /// </summary>
            D_Reports_GetWeighingRecord = 110,
            /// <summary>
            /// 调试日志
            /// </summary>
            DEBUG = 120
        }
        #endregion

        #region --写日志文件

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="LogStr">要写入的文件内容</param>
        /// <param name="logType">日志类型</param>
        private void WriteLog(string LogStr, LogType logType)
        {
            try
            {
                string strLogPath = LogPath;
                // System, Error and SqlError go under "Log\", and the PLC, handshake, process,
                // packing, MES and WebService types go under "Readme\".
                // D_Reports_GetBatchWorkOrder, D_Reports_GetWeighingRecord and DEBUG hit the
                // default and add no folder, so their files land straight in the month folder
                // under LogPath.
                switch (logType)
                {
                    case LogType.System:
                        strLogPath += "Log\\System\\";
                        break;
                    case LogType.Error:
                        strLogPath += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        strLogPath += "Log\\SqlError\\";
                        break;
                    case LogType.PlcLog:
                        strLogPath += "Readme\\PLCLog\\";
                        break;
                    case LogType.PlcAlarm:
                        strLogPath += "Readme\\PlcAlarm\\";
                        break;
                    case LogType.Handshake:
                        strLogPath += "Readme\\Handshake\\";
                        break;
                    case LogType.ProcessLog:
                        strLogPath += "Readme\\ProcessLog\\";
                        break;
                    case LogType.PackingLog:
                        strLogPath += "Readme\\PackingLog\\";
                        break;
                    case LogType.MESLog:
                        strLogPath += "Readme\\MESLog\\";
                        break;
                    case LogType.WebServiceLog:
                        strLogPath += "Readme\\WebServiceLog\\";
                        break;
                    default:
                        break;
                }
                // Each month gets one folder and each day one file, e.g. LogPath "D:\App\" with
                // LogType.Error gives "D:\App\Log\Error\<yyyyMM>\<yyyy-MM-dd>.log". SaveFile
                // appends, so every block written on that day goes into the same file.
                strLogPath = strLogPath + DateTime.Now.ToString("yyyyMM") + "\\";
                string strLogName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                new FilesOperation().SaveFile(strLogPath, strLogName, LogStr);
            }
            catch { }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="LogStr">要写入的文件内容</param>
        /// <param name="logType">日志类型</param>
        /// <param name="LogFileName">日志文件名</param>
        private void WriteLog(string LogStr, LogType logType, string LogFileName)
        {
            try
            {
                string strLogPath = LogPath;
                switch (logType)
                {
                    case LogType.System:
                        strLogPath += "Log\\System\\";
                        break;
                    case LogType.Error:
                        strLogPath += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        strLogPath += "Log\\SqlError\\";
                        break;
                    case LogType.PlcLog:
                        strLogPath += "Readme\\PLCLog\\";
                        break;
                    case LogType.PlcAlarm:
                        strLogPath += "Readme\\PlcAlarm\\";
                        break;
                    case LogType.Handshake:
                        strLogPath += "Readme\\Handshake\\";
                        break;
                    case LogType.ProcessLog:
                        strLogPath += "Readme\\ProcessLog\\";
                        break;
                    case LogType.PackingLog:
                        strLogPath += "Readme\\PackingLog\\";
                        break;
                    case LogType.MESLog:
                        strLogPath += "Readme\\MESLog\\";
                        break;
                    case LogType.WebServiceLog:
                        strLogPath += "Readme\\WebServiceLog\\";
                        break;
                    default:
                        break;
                }
                strLogPath = strLogPath + DateTime.Now.ToString("yyyyMM") + "\\";
                // Uses the same folder rules as the overload above, but puts the caller's name
                // before the date, e.g. "Scale" gives "Scale_<yyyy-MM-dd>.log".
                string strLogName = LogFileName + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                new FilesOperation().SaveFile(strLogPath, strLogName, LogStr);
            }
            catch { }
        }

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="ex">错误异常</param>
        /// <param name="logType">日志类型</param>
        public void WriteErrorLog(Exception ex, LogType logType)
        {
            try
            {
                DateTime dt = DateTime.Now;
                // Milliseconds are appended without zero padding, so 7 ms shows as ":7" and 70 ms
                // as ":70".
                string strDateTime = "[" + dt.ToString("yyyy-MM-dd HH:mm:ss:") + dt.Millisecond.ToString() + "] ";

                StringBuilder sbLogStr = new StringBuilder();
                sbLogStr.AppendLine("----------------------------------");
                // The innermost exception's message and stack come first, and the outer
                // exception's own message, source and stack follow, so a wrapped error shows both
                // ends.
                sbLogStr.AppendFormat("{0} Error Msg：{1}", strDateTime, ex.GetBaseException().Message);
                sbLogStr.AppendLine();
                sbLogStr.AppendFormat("{0} Stack：{1}", strDateTime, ex.GetBaseException().StackTrace);
                sbLogStr.AppendLine();
                // logType prints as its enum name, e.g. "System".
                sbLogStr.AppendFormat("{0} Ect：{1}", strDateTime, logType);
                sbLogStr.AppendLine();

                sbLogStr.AppendFormat("{0} {1}", strDateTime, ex.Message.ToString());
                sbLogStr.AppendLine();
                sbLogStr.AppendFormat("{0} {1}", strDateTime, ex.Source);
                sbLogStr.AppendLine();
                sbLogStr.AppendFormat("{0} {1}", strDateTime, ex.StackTrace);
                sbLogStr.AppendLine();

                sbLogStr.AppendLine("----------------------------------");
                // A null ex throws inside the try, so nothing is written.
                WriteLog(sbLogStr.ToString(), logType);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 写入日志(输出ArrayList)
        /// </summary>
        /// <param name="arrMsg">要输出的消息列表</param>
        /// <param name="logType">日志类型</param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType)
        {
            try
            {
                DateTime dt = DateTime.Now;
                string strDateTime = "[" + dt.ToString("yyyy-MM-dd HH:mm:ss:") + dt.Millisecond.ToString() + "] ";

                StringBuilder sbLogStr = new StringBuilder();
                sbLogStr.AppendLine("----------------------------------");
                // Each item is written through its ToString after the shared timestamp, and a null
                // item gives just the timestamp.
                foreach (var item in arrMsg)
                {
                    sbLogStr.AppendFormat("{0} {1}", strDateTime, item);
                    sbLogStr.AppendLine();
                }
                sbLogStr.AppendLine("----------------------------------");
                WriteLog(sbLogStr.ToString(), logType);
            }
            catch (Exception) { }
        }
        
        /// <summary>
        /// 写入日志(输出List<string>)
        /// </summary>
        /// <param name="ltMsg">要输出的消息列表</param>
        /// <param name="logType">日志类型</param>
        public void WriteReadmeLog(List<string> ltMsg, LogType logType)
        {
            try
            {
                DateTime dt = DateTime.Now;
                string strDateTime = "[" + dt.ToString("yyyy-MM-dd HH:mm:ss:") + dt.Millisecond.ToString() + "] ";

                StringBuilder sbLogStr = new StringBuilder();
                sbLogStr.AppendLine("----------------------------------");
                // Uses the same layout as the ArrayList overload, one line per string.
                foreach (var item in ltMsg)
                {
                    sbLogStr.AppendFormat("{0} {1}", strDateTime, item);
                    sbLogStr.AppendLine();
                }
                sbLogStr.AppendLine("----------------------------------");
                WriteLog(sbLogStr.ToString(), logType);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 写入日志(输出ArrayList)
        /// </summary>
        /// <param name="arrMsg">要输出的消息列表</param>
        /// <param name="logType">日志类型</param>
        /// <param name="LogFileName">日志文件名</param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType, string LogFileName)
        {
            try
            {
                DateTime dt = DateTime.Now;
                string strDateTime = "[" + dt.ToString("yyyy-MM-dd HH:mm:ss:") + dt.Millisecond.ToString() + "] ";

                StringBuilder sbLogStr = new StringBuilder();
                sbLogStr.AppendLine("----------------------------------");
                foreach (var item in arrMsg)
                {
                    sbLogStr.AppendFormat("{0} {1}", strDateTime, item);
                    sbLogStr.AppendLine();
                }
                sbLogStr.AppendLine("----------------------------------");
                // Passes LogFileName on to the WriteLog overload that puts it in front of the date
                // in the file name.
                WriteLog(sbLogStr.ToString(), logType, LogFileName);
            }
            catch (Exception) { }
        }
        #endregion
    }
}
