/*
 * Sends Modbus TCP read requests and a custom function-code request to a device, and reports
 * parsed results through events. Each request method works under its own lock: it connects a new
 * TcpClient inside a TCPClient holder that records the start point, command and length, builds the
 * frame with Common, then starts an asynchronous write and an asynchronous read on the same
 * stream. The read callback copies the received bytes, turns them into a point-to-value dictionary
 * with Common.GetSeriesPointValue, raises the matching event asynchronously and disposes the
 * holder, which closes the connection. The write callbacks take the same lock and allow for the
 * stream having been closed already.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using CommonTLB;
using System.Net;
using System.Timers;

namespace MBDeviceService
{
    /// <summary>
    /// Modbus功能代码枚举
    /// </summary>
    /// 
    public enum CommandCode
    {
        // BIT Access
        ReadDiscreteInputs = 0x02,
        /// <summary>
        /// The values are the standard Modbus function codes except Custom65_RefreshWO.
        /// YHModbusProtocol handles only ReadCoils, ReadHoldingRegisters and Custom65_RefreshWO.
        /// </summary>
        ReadCoils = 0x01,
        WriteSingleCoil = 0x05,
        WriteMultipleCoils = 0x0F,
        // 16bitAccess
        ReadInputRegister = 0x04,
        ReadHoldingRegisters = 0x03,
        WriteSingleRegister = 0x06,
        WriteMultipleRegisters = 0x10,
        ReadWriteMultipleRegisters = 0x17,
        MaskWriteRegister = 0x16,
        // FileRecordAccess
        ReadFileRecord = 0x14,
        WriteFileRecord = 0x15,

        //自定义功能码
        Custom65_RefreshWO = 0x41
    }

    /// <summary>
    /// Each value is a function code with the high bit 0x80 set, which is the form of the function
    /// byte in a Modbus exception response.
    /// </summary>
    public enum CommandError
    {
        //错误代码
        ReadDiscreteInputsError = 0x02 + 0x80,
        ReadCoilsError = 0x01 + 0x80,
        WriteSingleCoilError = 0x05 + 0x80,
        WriteMultipleCoilsError = 0x0F + 0x80,
        ReadInputRegisterError = 0x04 + 0x80,
        ReadHoldingRegistersError = 0x03 + 0x80,
        WriteSingleRegisterError = 0x06 + 0x80,
        WriteMultipleRegistersError = 0x10 + 0x80,
        ReadWriteMultipleRegistersError = 0x17 + 0x80,
        MaskWriteRegisterError = 0x16 + 0x80,
        ReadFileRecordError = 0x14 + 0x80,
        WriteFileRecordError = 0x15 + 0x80
    }

      

    /// <summary>
    /// Modbus类
    /// </summary>
    public class YHModbusProtocol : IDisposable
    {
        /// <summary>
        /// Serializes ReadSeriesData with its write and read callbacks, because all of them touch
        /// tcpClientReadSeries.
        /// </summary>
        private object lockReadSeries = new object();
        /// <summary>
        /// 批量读取完成事件
        /// </summary>
        public event ModbusReceiveEvent.MDRespondHandler ReadSeriesDataComplete;

        /// <summary>
        /// Holds the most recent ReadSeriesData request; earlier requests keep their own holder
        /// through the callback state.
        /// </summary>
        private TCPClient tcpClientReadSeries = null;
        /// <summary>
        /// 读取批量数值
        /// </summary> 
        public void ReadSeriesData(string IP, int Port, string StationNo, CommandCode commandCode, string startPoint, int length)
        {
            try
            {
                lock (lockReadSeries)
                {
                    //初始化连接
                    if (tcpClientReadSeries == null || tcpClientReadSeries.TcpClient != null) //上次请求的连接仍在用时另建, 各请求的点位与应答互不覆盖
                    {
                        tcpClientReadSeries = new TCPClient();
                    }
                    // After the check above, the holder never has a TcpClient at this point, so
                    // every call creates and connects a new socket.
                    if (tcpClientReadSeries.TcpClient == null)
                    {
                        tcpClientReadSeries.TcpClient = new TcpClient();
                    }
                    if (!tcpClientReadSeries.TcpClient.Client.Connected)
                    {
                        // Connect is synchronous and blocks while the lock is held. If it fails,
                        // it throws, the catch below logs the error and nothing is sent.
                        tcpClientReadSeries.TcpClient.Connect(IPAddress.Parse(IP), Port);
                        tcpClientReadSeries.ipLocalEndPoint = (IPEndPoint)tcpClientReadSeries.TcpClient.Client.LocalEndPoint;
                        tcpClientReadSeries.Name = tcpClientReadSeries.ipLocalEndPoint.Port + "->" + tcpClientReadSeries.TcpClient.Client.RemoteEndPoint.ToString();
                        // The request parameters are saved on the holder because the read callback
                        // needs them to decode the response after this method has returned.
                        tcpClientReadSeries.StartPoint = startPoint;
                        tcpClientReadSeries.commandCode = commandCode;
                        tcpClientReadSeries.Length = length;
                    }
                    
                    //分类执行命令
                    string realPoint = string.Empty;
                    switch (commandCode)
                    {
                        case CommandCode.ReadCoils:
                            Common commonCoils = new Common();
                            realPoint = commonCoils.GetFatekPointToModBusPoint(startPoint);
                            // Drops the area prefix digit, so X9 becomes 10009 and then 0009.
                            // int.Parse below reads these characters as decimal, so 0009 becomes 9
                            // and is written back as the hex 0009.
                            realPoint = realPoint.Substring(1, 4);

                            // The transaction id 1 is formatted as 01 and right-padded to 0100.
                            // StationNo is parsed as decimal and sent as one hex byte, so 1
                            // becomes 01.
                            commonCoils.TransFlag = 0x0001.ToString("X2").PadRight(4, '0');
                            commonCoils.StationFlag = int.Parse(StationNo).ToString("X2");
                            commonCoils.FunctionCode = 0x01.ToString("X2");
                            realPoint = int.Parse(realPoint).ToString("X4");
                            // The PDU data is the start address followed by the quantity, four hex
                            // digits each. X9 with length 8 gives 00090008, and the whole frame is
                            // 12 bytes: 0100 0000 0006 01 01 00090008.
                            realPoint = realPoint + length.ToString("X4");
                            byte[] reqPduCoils = commonCoils.GetRequestPDU(realPoint);

                            NetworkStream nsImmeCL = tcpClientReadSeries.TcpClient.GetStream();
                            if (nsImmeCL.CanWrite)
                            {
                                // Both the write and the read are started before either completes.
                                // The write callback only ends the write; the read callback
                                // handles the whole response.
                                nsImmeCL.BeginWrite(reqPduCoils, 0, reqPduCoils.Length, new AsyncCallback(SendCallbackReadSeriesData), nsImmeCL);
                            }
                            if (nsImmeCL.CanRead)
                            {
                                // Stored on the holder so that the read callback, which receives
                                // only the holder, can copy the received bytes out of it.
                                byte[] buffer = tcpClientReadSeries.data = new byte[260]; //应答最长260字节(Modbus TCP ADU)
                                // The holder is passed, not the field, so the response stays tied
                                // to this request even if a later call replaces
                                // tcpClientReadSeries.
                                nsImmeCL.BeginRead(buffer, 0, buffer.Length, new AsyncCallback(ReceiveCallbackReadSeries), tcpClientReadSeries);
                            }

                            break;
                        case CommandCode.ReadHoldingRegisters:
                            Common commonHRS = new Common();
                            realPoint = commonHRS.GetFatekPointToModBusPoint(startPoint);
                            realPoint = realPoint.Substring(1, 4);

                            // Here the transaction id becomes 0300.
                            commonHRS.TransFlag = 0x0003.ToString("X2").PadRight(4, '0');
                            commonHRS.StationFlag = int.Parse(StationNo).ToString("X2");
                            commonHRS.FunctionCode = 0x03.ToString("X2");
                            realPoint = int.Parse(realPoint).ToString("X4");
                            // Example: a seven-character start point with length 4 asks for 8
                            // registers (0008).
                            realPoint = realPoint + (startPoint.Length == 7 ? length * 2 : length).ToString("X4"); //DD双字占两个寄存器
                            byte[] reqPduHRS = commonHRS.GetRequestPDU(realPoint);
                            NetworkStream nsImmeHR = tcpClientReadSeries.TcpClient.GetStream();
                            if (nsImmeHR.CanWrite)
                            {
                                nsImmeHR.BeginWrite(reqPduHRS, 0, reqPduHRS.Length, new AsyncCallback(SendCallbackReadSeriesData), nsImmeHR);
                            }
                            if (nsImmeHR.CanRead)
                            {
                                byte[] buffer = tcpClientReadSeries.data = new byte[260]; //应答最长260字节(Modbus TCP ADU)
                                nsImmeHR.BeginRead(buffer, 0, buffer.Length, new AsyncCallback(ReceiveCallbackReadSeries), tcpClientReadSeries);
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.ModbusProtocolError);
            }
        }
        /// <summary>
        /// BeginWrite回调函数解析
        /// </summary>
        private void SendCallbackReadSeriesData(IAsyncResult iAsyncResult)
        {
            lock (lockReadSeries)
            {
                // The state is the stream that was passed to BeginWrite.
                NetworkStream ns = (NetworkStream)iAsyncResult.AsyncState;
                try
                {
                    ns.EndWrite(iAsyncResult);
                }
                catch (ObjectDisposedException)
                {
                    //应答已先读完, 连接已由接收回调关闭
                }
                catch (Exception exp)
                {
                    Log.GetIns().WriteErrorLog(exp, Log.LogType.ModbusProtocolError);
                }
            }
        }
        /// <summary>
        /// BeginRead回调函数解析
        /// </summary>
        /// <param name="iAsyncResult"></param>
        private void ReceiveCallbackReadSeries(IAsyncResult iAsyncResult)
        {
            // Uses the same lock as ReadSeriesData, so a response is decoded only after the
            // request method has finished its setup.
            lock (lockReadSeries)
            {
                if (tcpClientReadSeries == null) return;
                TCPClient tcpclient = (TCPClient)iAsyncResult.AsyncState;
                try
                {
                    //如果已经连接则获取数据并使用BeginResad方法读取数据并递归调用函数
                    if (tcpclient.TcpClient != null && tcpclient.TcpClient.Client != null && tcpclient.TcpClient.Client.Connected)
                    {  //获得本地连接的 IP 端口号 
                        IPEndPoint localIpep = tcpclient.ipLocalEndPoint;
                        //得到一个可以读取数据的对象                              
                        NetworkStream networkStream = tcpclient.TcpClient.GetStream();
                        // Both parts of this sender string describe the local end of the
                        // connection, not the device.
                        string strSocket = tcpclient.ipLocalEndPoint.Port + "->" + localIpep.ToString();
                        if (networkStream.CanRead)
                        {
                            // EndRead returns the byte count of this single read, and only that
                            // many bytes are copied out of the 260-byte buffer.
                            Byte[] buffer = new Byte[networkStream.EndRead(iAsyncResult)]; //本次读到的应答
                            Array.Copy(tcpclient.data, buffer, buffer.Length);
                            // Decoding is skipped when no handler is subscribed, but the
                            // connection is still closed below.
                            if (this.ReadSeriesDataComplete != null)
                            {
                                // Decoding depends on the command code saved at request time, not
                                // on the function byte in the response.
                                Dictionary<string, string> dicPointValue = new Common().GetSeriesPointValue(buffer, tcpclient.commandCode, tcpclient.StartPoint, tcpclient.Length);
                                // The handlers are invoked asynchronously, so this callback does
                                // not wait for them while it holds the lock.
                                this.ReadSeriesDataComplete.BeginInvoke(strSocket, dicPointValue, null, null);
                            }
                        }
                    }
                    //清空TCPCLIENT
                    tcpclient.Dispose();
                }
                catch (Exception exp)
                {
                    Log.GetIns().WriteErrorLog(exp, Log.LogType.ModbusProtocolError);
                }
            }
        }

        /// <summary>
        /// 自定义功能码RefreshWO
        /// </summary>
        public event ModbusReceiveEvent.MDRespondHandler CustomFunCodeComplete;
        /// <summary>
        /// A separate lock and holder for the custom function-code path, so these requests and
        /// series reads do not block each other.
        /// </summary>
        private object lockCustomFunCode = new object();
        private TCPClient tcpClientCustomFunCode = null;
        /// <summary>
        /// 发送自定义功能码
        /// </summary> 
        public void TxCustomFunCode(string IP, int Port, string StationNo, CommandCode commandCode, string startPoint = "01", int length = 1)
        {
            try
            {
                lock(lockCustomFunCode)
                {
                    //初始化连接
                    if (tcpClientCustomFunCode == null || tcpClientCustomFunCode.TcpClient != null) //上次请求的连接仍在用时另建
                    {
                        tcpClientCustomFunCode = new TCPClient();
                    }
                    if (tcpClientCustomFunCode.TcpClient == null)
                    {
                        tcpClientCustomFunCode.TcpClient = new TcpClient();
                    }
                    if (!tcpClientCustomFunCode.TcpClient.Client.Connected)
                    {
                        tcpClientCustomFunCode.TcpClient.Connect(IPAddress.Parse(IP), Port);
                        tcpClientCustomFunCode.ipLocalEndPoint = (IPEndPoint)tcpClientCustomFunCode.TcpClient.Client.LocalEndPoint;
                        tcpClientCustomFunCode.Name = tcpClientCustomFunCode.ipLocalEndPoint.Port + "->" + tcpClientCustomFunCode.TcpClient.Client.RemoteEndPoint.ToString();
                        tcpClientCustomFunCode.StartPoint = startPoint;
                        tcpClientCustomFunCode.commandCode = commandCode;
                        tcpClientCustomFunCode.Length = length;
                    }

                    //分类执行命令
                    string realPoint = string.Empty;
                    switch (commandCode)
                    {
                        case CommandCode.Custom65_RefreshWO:
                            Common commonCoils = new Common();

                            // Sets transaction id 4100 and function byte 41. The start point is
                            // parsed as decimal, so the defaults 01 and 1 give the data 00010001.
                            commonCoils.TransFlag = 0x0041.ToString("X2").PadRight(4, '0');
                            commonCoils.StationFlag = int.Parse(StationNo).ToString("X2");
                            commonCoils.FunctionCode = 0x41.ToString("X2");
                            realPoint = int.Parse(startPoint).ToString("X4");
                            realPoint = realPoint + length.ToString("X4");
                            // With the defaults and StationNo 1, the frame is 4100 0000 0006 01 41
                            // 00010001.
                            byte[] reqPduCoils = commonCoils.GetRequestPDU(realPoint);

                            NetworkStream nsImmeCL = tcpClientCustomFunCode.TcpClient.GetStream();
                            if (nsImmeCL.CanWrite)
                            {
                                nsImmeCL.BeginWrite(reqPduCoils, 0, reqPduCoils.Length, new AsyncCallback(SendCallbackCustomFunCode), nsImmeCL);
                            }
                            if (nsImmeCL.CanRead)
                            {
                                // Stored on the holder so the read callback can copy the reply
                                // from it.
                                byte[] buffer = tcpClientCustomFunCode.data = new byte[260]; //应答最长260字节(Modbus TCP ADU)
                                nsImmeCL.BeginRead(buffer, 0, buffer.Length, new AsyncCallback(ReceiveCallbackCustomFunCode), tcpClientCustomFunCode);
                            }

                            break;
                        default:
                            break;

                    }
                }
            }
            catch (Exception exp)
            {
                Log.GetIns().WriteErrorLog(exp, Log.LogType.ModbusProtocolError);
            }
        }
        /// <summary>
        /// BeginWrite回调函数解析
        /// </summary>
        private void SendCallbackCustomFunCode(IAsyncResult iAsyncResult)
        {
            lock (lockCustomFunCode)
            {
                NetworkStream ns = (NetworkStream)iAsyncResult.AsyncState;
                try
                {
                    ns.EndWrite(iAsyncResult);
                }
                catch (ObjectDisposedException)
                {
                    //应答已先读完, 连接已由接收回调关闭
                }
                catch (Exception exp)
                {
                    Log.GetIns().WriteErrorLog(exp, Log.LogType.ModbusProtocolError);
                }
            }
        }
        /// <summary>
        /// BeginRead回调函数解析
        /// </summary>
        /// <param name="iAsyncResult"></param>
        private void ReceiveCallbackCustomFunCode(IAsyncResult iAsyncResult)
        {
            lock (lockCustomFunCode)
            {
                // Uses the same lock as TxCustomFunCode and SendCallbackCustomFunCode.
                if (tcpClientCustomFunCode == null) return;
                TCPClient tcpclient = (TCPClient)iAsyncResult.AsyncState;
                try
                {
                    //如果已经连接则获取数据并使用BeginResad方法读取数据并递归调用函数
                    if (tcpclient.TcpClient != null && tcpclient.TcpClient.Client != null && tcpclient.TcpClient.Client.Connected)
                    {  //获得本地连接的 IP 端口号 
                        IPEndPoint localIpep = tcpclient.ipLocalEndPoint;
                        //得到一个可以读取数据的对象                              
                        NetworkStream networkStream = tcpclient.TcpClient.GetStream();
                        string strSocket = tcpclient.ipLocalEndPoint.Port + "->" + localIpep.ToString();
                        if (networkStream.CanRead)
                        {
                            // Only the bytes returned by this single EndRead are copied and
                            // decoded.
                            Byte[] buffer = new Byte[networkStream.EndRead(iAsyncResult)]; //本次读到的应答
                            Array.Copy(tcpclient.data, buffer, buffer.Length);
                            if (this.CustomFunCodeComplete != null)
                            {
                                // GetSeriesPointValue handles only ReadCoils and
                                // ReadHoldingRegisters, so for Custom65_RefreshWO the handlers
                                // receive an empty dictionary. The default start point 01
                                // translates to an empty address.
                                Dictionary<string, string> dicPointValue = new Common().GetSeriesPointValue(buffer, tcpclient.commandCode, tcpclient.StartPoint, tcpclient.Length);
                                this.CustomFunCodeComplete.BeginInvoke(strSocket, dicPointValue, null, null);                            
                            }
                        }
                    }
                    //清空TCPCLIENT
                    tcpclient.Dispose();
                }
                catch (Exception exp)
                {
                    Log.GetIns().WriteErrorLog(exp, Log.LogType.ModbusProtocolError);
                }
            }
        }

        /// <summary>
        /// Holds no resources of its own; the receive callbacks close each connection.
        /// </summary>
        public void Dispose() 
        {
        }

        ~YHModbusProtocol()
        {
            Dispose();
        }
    }

    /// <summary>
    /// 声明类
    /// </summary>
    public class ModbusReceiveEvent
    {
        /// <summary>
        /// sender is the port-&gt;endpoint string built in the receive callbacks.
        /// </summary>
        public delegate void MDRespondHandler(object sender, Dictionary<string, string> pointValue);
    }

    /// <summary>
    /// 申明传输数据结构体
    /// </summary>
    public class TCPClient : IDisposable
    {
        /// <summary>
        /// Per-request state: the socket, the request parameters needed to decode the reply, and
        /// the receive buffer. The next request reuses a holder only after Close has cleared its
        /// TcpClient.
        /// </summary>
        private string _Name = "";
        private string _StartPoint = "";
        private IPEndPoint _ipLocalEndPoint;
        private TcpClient _TcpClient = null;
        private CommandCode _commandCode;
        private int _length;
        private byte[] _data;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string StartPoint
        {
            get { return _StartPoint; }
            set { _StartPoint = value; }
        }

        public CommandCode commandCode { get { return _commandCode; } set { _commandCode = value; } }
        public int Length { get { return _length; } set { _length = value; } }
        
        public IPEndPoint ipLocalEndPoint
        {
            get { return _ipLocalEndPoint; }
            set { _ipLocalEndPoint = value; }
        }

        public TcpClient TcpClient
        {
            get { return _TcpClient; }
            set { _TcpClient = value; }
        }
        
        public byte[] data { get { return _data; } set { _data = value; } }


        /// <summary>
        /// Does nothing unless the socket is still connected. In that case it closes the socket and
        /// clears the name, socket, buffer and start point, leaving commandCode and Length as they
        /// were. A holder whose socket was never connected keeps its TcpClient, so the request
        /// methods create a new holder instead of reusing it.
        /// </summary>
        public void Close()
        {
            try
            {
                if (_TcpClient != null && _TcpClient.Client != null && _TcpClient.Client.Connected)
                {
                    _TcpClient.Close();
                    Name = "";
                    _TcpClient = null;
                    data = null;
                    _StartPoint = "";
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// The finalizer runs the same Close, so a holder that is collected while still connected
        /// has its connection closed.
        /// </summary>
        ~TCPClient()
        {
            Close();
        }
    }
}
