/*
 * Appends text to per-category log files in the working directory through one shared Log instance.
 * The typed overloads pick a file name from a LogType and store it in _currentLogFile, then pass
 * the work to the untyped overloads. Those write to whatever path was stored last. Each write
 * creates the file if it is missing, attaches an appending writer to the process-wide Trace
 * listeners for a single line, then detaches and closes it. The writing methods catch all
 * exceptions, so a logging failure does not reach the caller.
 */
using System;
using System.Diagnostics;

namespace CommonTLB
{
    /// <summary>
    /// 记录错误记录类，采用了设计中的单体模式
    /// </summary>
    public class Log
    {
        /// <summary>
        /// This is a relative path, so log files land in the process's current directory.
        /// </summary>
        private const string filePath = "./";
        /// <summary>
        /// Log类型枚举
        /// </summary>
        public enum LogType
        {
            /// <summary>
            /// TCP连接错误
            /// </summary>
            TCPConnectionError,
            /// <summary>
            /// FileStreamError
            /// </summary>
            FileStreamError,
            /// <summary>
            /// In WriteErrorLog each member selects its own file. WriteSocketDataReceice maps only
            /// SocketDataHandleError and RasMT5618Error and sends all others to log.txt.
            /// </summary>
            SystemServiceError,
            CPathHandleError,
            RasMT5618Error,
            SocketDataHandleError,
            SqlError,
            ModbusProtocolError,
            SawMacError
        }

        /// <summary>
        /// 存储当前的日志
        /// </summary>
        private static Log _ins = null;
        /// <summary>
        /// 获取Log实例
        /// </summary>
        public static Log GetIns()
        {
            // The instance is created on the first call and reused afterwards, so every caller
            // shares the same _currentLogFile.
            if (_ins == null)
                _ins = new Log();
            return _ins;
        }


        /// <summary>
        /// 日志路径
        /// </summary>
        private string _currentLogFile = "";

        /// <summary>
        /// 写错误日志，记录写文件发生的错误
        /// </summary>
        /// <param name="exp">错误</param>
        public void WriteErrorLog(Exception exp)
        {
            try
            {
                // If the header line cannot be written, the remaining lines are skipped instead of
                // being tried one by one.
                if (AddLog("***************************错误报告***************************") == false)
                    return;
                // Each AddLog call opens, appends to and closes the file again, so one report
                // takes five such cycles.
                AddLog("时间:" + DateTime.Now.ToString("hh:mm:ss dd.MM.yyyy"));
                AddLog("异常:" + exp.Source);
                AddLog("内容:" + exp.Message);
                AddLog("堆栈:\n" + exp.StackTrace.Trim());
            }
            catch
            {

            }

        }

        /// <summary>
        /// 写入错误日志
        /// </summary>
        /// <param name="exp">错误信息</param>
        /// <param name="logType">错误类型</param>
        public void WriteErrorLog(Exception exp, LogType logType)
        {
            try
            {
                // This only selects the target file; the single-argument overload writes the
                // report by reading _currentLogFile.
                switch (logType)
                {
                    case LogType.SocketDataHandleError:
                        _currentLogFile = filePath + "log_SocketDataHandleError.txt";
                        break;
                    case LogType.RasMT5618Error:
                        _currentLogFile = filePath + "log_RasMT5618Error.txt";
                        break;
                    case LogType.TCPConnectionError:      // TCP连接错误，生成一个新的日志
                        _currentLogFile = filePath + "log_TCPConnectionError.txt";
                        break;
                    case LogType.FileStreamError:         // FileStremError记录到同一个文件中
                        _currentLogFile = filePath + "log_FileStreamError.txt";
                        break;
                    case LogType.SystemServiceError:
                         _currentLogFile = filePath + "log_SystemServiceError.txt";
                        break;
                    case LogType.CPathHandleError:
                            _currentLogFile = filePath + "log_CPathHandleError.txt";
                        break; 
                    case LogType.SqlError:
                        // Here the file name differs from the enum member, so SqlError output is
                        // found in log_SQLServerError.txt.
                        _currentLogFile = filePath + "log_SQLServerError.txt";
                        break;
                    case LogType.ModbusProtocolError:
                        _currentLogFile = filePath + "log_ModbusProtocolError.txt";
                        break;
                    case LogType.SawMacError:
                        // SawMacError output goes to log_MacError.txt, not a file named after the
                        // member.
                        _currentLogFile = filePath + "log_MacError.txt";
                        break;
                    default:
                        _currentLogFile = filePath + "log.txt";   // 其他错误记录到一个文件中
                        break;
                }
                WriteErrorLog(exp);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 按日志类型向log文件中输出信息
        /// </summary>
        /// <param name="info">log信息</param>
        /// <param name="logType">日志类型</param>
        public void WriteSocketDataReceice(string info, LogType logType)
        {
            try
            {
                // Unlike WriteErrorLog, ModbusProtocolError and every other type not listed here
                // go to log.txt.
                switch (logType)
                {
                    case LogType.SocketDataHandleError:
                        _currentLogFile = filePath + "log_SocketDataHandleError.txt";
                        break;
                    case LogType.RasMT5618Error:
                        _currentLogFile = filePath + "log_RasMT5618Error.txt";
                        break;
                    default:
                        _currentLogFile = filePath + "log.txt";   // 其他错误记录到一个文件中
                        break;
                }
                WriteSocketDataReceice(info);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 直接向log文件中输出log信息
        /// </summary>
        /// <param name="info">log信息</param>
        public void WriteSocketDataReceice(string info)
        {
            try
            {
                TextWriterTraceListener textWriterTraceListener;
                // Makes sure the file exists before it is opened for appending.
                if (!System.IO.File.Exists(_currentLogFile))
                {
                    System.IO.FileStream fs = System.IO.File.Create(_currentLogFile);
                    fs.Close();
                }
                System.IO.FileInfo file = new System.IO.FileInfo(_currentLogFile);
                System.IO.StreamWriter w = file.AppendText();
                textWriterTraceListener = new TextWriterTraceListener(w);
                // Trace.Listeners is shared by the whole process. While this listener is attached,
                // any other registered listener also receives the line.
                Trace.Listeners.Add(textWriterTraceListener);
                // Worked example of the indent steps: starting at 0, the decrement stays at 0,
                // Indent raises it to 1 so the line is written one level in, and the last
                // decrement returns it to 0.
                Trace.IndentLevel--;
                Trace.Indent();
                Trace.WriteLine(info);
                Trace.IndentLevel--;
                Trace.Flush();
                // The listener is removed before it is closed, so later Trace output is not sent
                // to a closed writer.
                Trace.Listeners.Remove(textWriterTraceListener);
                textWriterTraceListener.Close();
            }
            catch
            {

            }
        }

        #region 私有函数
        /// <summary>
        /// 添加日志
        /// </summary>
        /// <param name="info">输出的信息</param>
        /// <returns></returns>
        private Boolean AddLog(String info)
        {
            try
            {
                TextWriterTraceListener textWriterTraceListener;
                // Uses the same write sequence as WriteSocketDataReceice but reports success or
                // failure, so WriteErrorLog can stop after a failed header.
                if (!System.IO.File.Exists(_currentLogFile))
                {
                    System.IO.FileStream fs = System.IO.File.Create(_currentLogFile);
                    fs.Close();
                }
                System.IO.FileInfo file = new System.IO.FileInfo(_currentLogFile);
                System.IO.StreamWriter w = file.AppendText();
                textWriterTraceListener = new TextWriterTraceListener(w);
                Trace.Listeners.Add(textWriterTraceListener);
                Trace.IndentLevel--;
                Trace.Indent();
                Trace.WriteLine(info);
                Trace.IndentLevel--;
                Trace.Flush();
                Trace.Listeners.Remove(textWriterTraceListener);
                textWriterTraceListener.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
