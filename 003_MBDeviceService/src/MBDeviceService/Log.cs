/*
 * Writes timestamped text blocks to dated log files under a base folder, with the subfolder chosen
 * by LogType. WriteErrorLog and WriteReadmeLog format the content and hand it to a private
 * WriteLog. WriteLog builds the folder and file name and appends through a new FilesOperation on
 * each call. The writing methods catch all exceptions, so a failed write never reaches the caller
 * and is not reported. GetIns() returns a shared instance rooted at the application base
 * directory; GetIns(string) returns a new one rooted at the given path.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace MBDeviceService
{
    /// <summary>
    /// 日志记录逻辑类(文件操作)
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Built through the parameterless constructor, so it logs under
        /// AppDomain.CurrentDomain.BaseDirectory.
        /// </summary>
        private static Log _instance = new Log();
        public static Log GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// 获取一个新的实例
        /// </summary>
        /// <returns></returns>
        public static Log GetIns(string strLogPath)
        {
            // Not cached: each call creates a separate instance.
            return new Log(strLogPath);
        }

        /// <summary>
        /// Chains to the path constructor, whose assignment replaces the field initializer's value.
        /// </summary>
        public Log() : this(AppDomain.CurrentDomain.BaseDirectory)
        {

        }

        private object lockHelper = new object();
        /// <summary>
        /// 日志文件夹
        /// </summary>
        private string LogPath = AppDomain.CurrentDomain.BaseDirectory;

        public Log(string strLogPath)
        {
            // Trailing slashes of either kind are removed and exactly one platform separator is
            // appended, so "logs/" and "logs" end up as the same folder path.
            LogPath = strLogPath.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar; //mono-service下BaseDirectory不以分隔符结尾
        }

        /// <summary>
        /// 写日志到txt
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        /// <param name="logType">日志类型</param>
        private void WriteLog(string LogStr, LogType logType)
        {
            try
            {
                var savepath = LogPath;
                // Category folders are appended with literal backslashes. An unlisted LogType adds
                // no folder, so its files sit directly in LogPath's month folder.
                switch (logType)
                {
                    case LogType.System:
                        savepath += "Log\\System\\";
                        break;
                    case LogType.Error:
                        savepath += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        savepath += "Log\\SqlError\\";
                        break;
                    case LogType.DtuLog:
                        savepath += "Readme\\DtuLog\\";
                        break;
                    case LogType.AsyncLog:
                        savepath += "Readme\\AsyncLog\\";
                        break;
                    case LogType.ModbusProtocolError:
                        savepath += "Readme\\ModbusProtocolError\\";
                        break;
                    default:
                        break;
                }
                // Files go into a month folder (yyyyMM) with one file per day (yyyy-MM-dd.log),
                // opened in append mode, so every write on the same day adds to one file.
                savepath = savepath + DateTime.Now.ToString("yyyyMM") + "\\";
                var fileName = DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                FilesOperation files = new FilesOperation();
                // The bool result of SaveFile is ignored.
                files.SaveFile(savepath, fileName, LogStr, "UTF-8");
            }
            catch
            {

            }
        }
        /// <summary>
        /// 写日志到txt
        /// </summary>
        /// <param name="LogStr">日志内容</param>
        /// <param name="logType">日志类型</param>
        private void WriteLog(string LogStr, LogType logType, string LogFileName)
        {
            try
            {
                var savepath = LogPath;
                switch (logType)
                {
                    case LogType.System:
                        savepath += "Log\\System\\";
                        break;
                    case LogType.Error:
                        savepath += "Log\\Error\\";
                        break;
                    case LogType.SqlError:
                        savepath += "Log\\SqlError\\";
                        break;
                    case LogType.DtuLog:
                        // DtuLog goes to Readme\PLCLog here, but to Readme\DtuLog in the
                        // two-argument overload.
                        savepath += "Readme\\PLCLog\\";
                        break;
                    case LogType.AsyncLog:
                        savepath += "Readme\\AsyncLog\\";
                        break;
                    case LogType.ModbusProtocolError:
                        savepath += "Readme\\ModbusProtocolError\\";
                        break;
                    default:
                        break;
                }
                savepath = savepath + DateTime.Now.ToString("yyyyMM") + "\\";
                // The caller's name and an underscore prefix the daily file name.
                var fileName = LogFileName + "_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                FilesOperation files = new FilesOperation();
                files.SaveFile(savepath, fileName, LogStr, "UTF-8");
            }
            catch
            {

            }
        }

        /// <summary>
        ///  写错误日志到txt
        /// </summary>
        /// <param name="ex">异常对象</param>
        /// <param name="logType">日志类型</param>
        public void WriteErrorLog(Exception ex, LogType logType)
        {
            try
            {
                DateTime curDateTime = DateTime.Now;
                // Milliseconds are not zero-padded, so 7 ms prints as ":7". One stamp prefixes
                // every line of the block.
                var strTime = "[" + curDateTime.ToString("yyyy-MM-dd HH:mm:ss:") + curDateTime.Millisecond.ToString() + "] ";
                StringBuilder sbContent = new StringBuilder();
                sbContent.AppendLine("----------------------------------");
                // The base exception's message and stack come first, then the log type, then the
                // outer exception's message, source and stack, so wrapped exceptions show both
                // levels.
                sbContent.AppendFormat("{0} Error Msg：{1}", strTime, ex.GetBaseException().Message);
                sbContent.AppendLine();
                sbContent.AppendFormat("{0} Stack：{1}", strTime, ex.GetBaseException().StackTrace);
                sbContent.AppendLine();
                sbContent.AppendFormat("{0} Ect：{1}", strTime, logType);
                sbContent.AppendLine();
                sbContent.AppendFormat("{0} {1}", strTime, ex.Message.ToString());
                sbContent.AppendLine();
                sbContent.AppendFormat("{0} {1}", strTime, ex.Source);
                sbContent.AppendLine();
                sbContent.AppendFormat("{0} {1}", strTime, ex.StackTrace);
                sbContent.AppendLine();
                sbContent.AppendLine("----------------------------------");
                WriteLog(sbContent.ToString(), logType);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写入一般日志
        /// </summary>
        /// <param name="arrMsg"></param>
        /// <param name="logType"></param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType)
        {
            try
            {
                DateTime curDateTime = DateTime.Now;
                var strTime = "[" + curDateTime.ToString("yyyy-MM-dd HH:mm:ss:") + curDateTime.Millisecond.ToString() + "] ";
                StringBuilder sbContent = new StringBuilder();
                sbContent.AppendLine("----------------------------------");
                foreach (Object strMsg in arrMsg)
                {
                    // Each item is formatted through AppendFormat, which uses its ToString; a null
                    // item prints as an empty message.
                    sbContent.AppendFormat("{0} {1}", strTime, strMsg);
                    sbContent.AppendLine();
                }
                sbContent.AppendLine("----------------------------------");
                WriteLog(sbContent.ToString(), logType);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写入一般日志
        /// </summary>
        public void WriteReadmeLog(List<string> ltMsg, LogType logType)
        {
            try
            {
                DateTime curDateTime = DateTime.Now;
                var strTime = "[" + curDateTime.ToString("yyyy-MM-dd HH:mm:ss:") + curDateTime.Millisecond.ToString() + "] ";
                StringBuilder sbContent = new StringBuilder();
                sbContent.AppendLine("----------------------------------");
                // A null entry prints as an empty message, using the same block layout as the
                // ArrayList overload.
                foreach (string strMsg in ltMsg)
                {
                    sbContent.AppendFormat("{0} {1}", strTime, strMsg);
                    sbContent.AppendLine();
                }
                sbContent.AppendLine("----------------------------------");
                WriteLog(sbContent.ToString(), logType);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 写入一般日志
        /// </summary>
        /// <param name="arrMsg"></param>
        /// <param name="logType"></param>
        public void WriteReadmeLog(ArrayList arrMsg, LogType logType, string LogFileName)
        {
            try
            {
                DateTime curDateTime = DateTime.Now;
                var strTime = "[" + curDateTime.ToString("yyyy-MM-dd HH:mm:ss:") + curDateTime.Millisecond.ToString() + "] ";
                StringBuilder sbContent = new StringBuilder();
                sbContent.AppendLine("----------------------------------");
                foreach (Object strMsg in arrMsg)
                {
                    sbContent.AppendFormat("{0} {1}", strTime, strMsg);
                    sbContent.AppendLine();
                }
                sbContent.AppendLine("----------------------------------");
                // Routes to the WriteLog overload that puts LogFileName in front of the daily file
                // name.
                WriteLog(sbContent.ToString(), logType, LogFileName);
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// 日志类型
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// 系统日志
            /// </summary>
            System = 0,
            /// <summary>
            /// 错误日志
            /// </summary>
            Error = 10,
            /// <summary>
            /// Sql错误日志
            /// </summary>
            SqlError = 20,
            /// <summary>
            /// PLC日志
            /// </summary>
            DtuLog = 30,
            /// <summary>
            /// 异步推送日志
            /// </summary>
            AsyncLog = 40,
            /// <summary>
            /// MODBUS协议日志
            /// </summary>
            ModbusProtocolError = 50,
        }
    }
}
