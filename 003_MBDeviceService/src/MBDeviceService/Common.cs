/*
 * Holds the fields of a Modbus TCP frame as hex text and integers. It also maps PLC point names
 * with Y, X, M and D prefixes to Modbus addresses, builds request frames, and turns read responses
 * into maps from point name to value. A caller sets TransFlag, StationFlag and FunctionCode, then
 * passes the address part to GetRequestPDU, which computes the length field itself.
 * GetSeriesPointValue parses the response header into a separate Common instance, so decoding
 * leaves the request fields untouched. Decode failures go to the Modbus protocol error log.
 */
using System;
using System.Collections.Generic;

namespace MBDeviceService
{
    public class Common
    {
        /// <summary>
        /// 交易标识 2 Byte
        /// </summary>
        public string TransFlag { get; set; }
        /// <summary>
        /// 协议标识 2 Byte
        /// </summary>
        public string ProtocolFlag { get; set; } = "0000";
        /// <summary>
        /// 数据长度 2 Byte
        /// </summary>
        public string DataLength { get; set; }
        /// <summary>
        /// 站标识 1 Byte
        /// </summary>
        public string StationFlag { get; set; }
        /// <summary>
        /// 功能码 1 Byte
        /// </summary>
        public string FunctionCode { get; set; }
        /// <summary>
        /// 起始地址
        /// </summary>
        public int BgnAddress { get; set; }
        /// <summary>
        /// 寄存器数量
        /// </summary>
        public int AddressQty { get; set; }
        /// <summary>
        /// 地址值
        /// </summary>
        public string AddressValue { get; set; }
        /// <summary>
        /// 请求长度
        /// </summary>
        public string RequestDataLength { get; set; }
        /// <summary>
        /// 写入单个线圈地址
        /// </summary>
        public string WriteSingleAddress { get; set; }
        /// <summary>
        /// 写入单个16进制值
        /// </summary>
        public string WriteSingleHexValue { get; set; }
        /// <summary>
        /// 写入多个地址的长度
        /// </summary>
        public int WriteMultiAddrDataLength { get; set; }
        /// <summary>
        /// 写入多个线圈的16进制值
        /// </summary>
        public string WriteMultiHexValue { get; set; }
        /// <summary>
        /// 读取多个线圈或者寄存器的值长度
        /// </summary>
        public int ReadMultiAddrDataLength { get; set; }
        /// <summary>
        /// 读取返回16进制数值
        /// </summary>
        public string ReadMultiHexValue { get; set; }

        /// <summary>
        /// fatek地址转 modbus协议地址
        /// </summary>
        /// <param name="startPoint"></param>
        /// <returns></returns>
        public string GetFatekPointToModBusPoint(string startPoint)
        {
            try
            {
                // Stays empty for any prefix or length matched by no branch, so such names give ""
                // rather than an exception.
                string strModbusPoint = string.Empty;//Modbus转换后的地址
                if (startPoint.StartsWith("Y") && startPoint.Length == 5)
                {
                    // Y points keep their four digits: "Y0012" becomes "00012".
                    strModbusPoint = startPoint.Substring(1, 4).PadLeft(5, '0');
                }
                else if (startPoint.StartsWith("X") && startPoint.Length == 5)
                {
                    // X inputs are offset by 1000: "X0003" gives 1003, padded to "01003".
                    strModbusPoint = (Convert.ToInt32(startPoint.Substring(1, 4)) + 1000).ToString().PadLeft(5, '0');
                }
                else if (startPoint.StartsWith("M"))
                {
                    // M relays are offset by 2000 with no length check: "M0010" gives "02010", and
                    // a name shorter than five characters makes Substring throw, which is
                    // rethrown.
                    strModbusPoint = (Convert.ToInt32(startPoint.Substring(1, 4)) + 2000).ToString().PadLeft(5, '0');
                }
                else if (startPoint.StartsWith("D"))
                {
                    if (startPoint.Length == 6)
                    {
                        // Six-character D registers add 6000 to their five digits and prefix "4":
                        // "D00100" gives 6100, so "46100".
                        strModbusPoint = "4" + (Convert.ToInt32(startPoint.Substring(1, 5)) + 6000).ToString().PadLeft(4, '0');
                    }
                    else if (startPoint.Length == 7)
                    {
                        // Seven-character names have a two-letter prefix, so the digits start at
                        // index 2; "DD00100" also gives "46100".
                        strModbusPoint = "4" + (Convert.ToInt32(startPoint.Substring(2, 5)) + 6000).ToString().PadLeft(4, '0');
                    }
                }
                return strModbusPoint;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///获取请求的完整帧
        /// </summary>
        /// <param name="strPDU"></param>
        /// <returns></returns>
        public byte[] GetRequestPDU(string strPDU)
        {
            try
            {

                // The length field counts the PDU bytes (half its hex length) plus one byte each
                // for station and function code. For example, the 8-character PDU "00000008" gives
                // 4 + 2 = 6, written "0006". This also sets RequestDataLength.
                this.RequestDataLength = string.Format("{0:X4}", strPDU.Length / 2 + 2);
                // Nothing is padded here, so each field must already hold its full hex width: 4
                // characters for the 2-byte fields and 2 for the 1-byte ones.
                var strResult = string.Format(
                    "{0}{1}{2}{3}{4}{5}",
                    this.TransFlag, this.ProtocolFlag,
                    this.RequestDataLength, this.StationFlag,
                    this.FunctionCode, strPDU
                );
                return FunctionHelper.GetIns().StringToHexByte(strResult);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取一段区域的IO点位状态
        /// </summary>
        /// <param name="recdata"></param>
        /// <param name="commandCode"></param>
        /// <param name="startPoint"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetSeriesPointValue(byte[] recdata, CommandCode commandCode, string startPoint, int length)
        {
            // Declared outside the try so the catch can return whatever points were decoded before
            // a failure.
            Dictionary<string, string> PointInfo = new Dictionary<string, string>();
            try
            {

                string key = string.Empty;
                // Each byte becomes two hex characters, so every offset below is a byte offset
                // times two.
                string strRecData = FunctionHelper.GetIns().byteToHexString(recdata, recdata.Length);
                Common common = new Common();
                // Characters 0-3 hold the transaction id, 4-7 the protocol id, 8-11 the length,
                // 12-13 the station and 14-15 the function code; 16-17 hold the data byte count in
                // both read cases.
                common.TransFlag = strRecData.Substring(0, 4);
                common.ProtocolFlag = strRecData.Substring(4, 4);
                common.DataLength = strRecData.Substring(8, 4);
                common.StationFlag = strRecData.Substring(12, 2);
                common.FunctionCode = strRecData.Substring(14, 2);
                switch (commandCode)
                {
                    case MBDeviceService.CommandCode.ReadCoils:
                        common.ReadMultiAddrDataLength = FunctionHelper.GetIns().Convert16To10(strRecData.Substring(16, 2));
                        // Data starts at character 18 and spans byte count × 2 characters; a
                        // shorter response throws and is logged.
                        common.ReadMultiHexValue = strRecData.Substring(18, common.ReadMultiAddrDataLength * 2);

                        // Bits come least significant first within each byte, so statusList[0] is
                        // the first coil requested.
                        var statusList = FunctionHelper.GetIns().Convert16To2ForModbusStatus(common.ReadMultiHexValue);


                        for (var i = 0; i < length; i++)
                        {
                            // Keys keep the start letter and count up from its four digits:
                            // "Y0010" with length 3 gives Y0010, Y0011 and Y0012. A length beyond
                            // the returned bits throws into the catch.
                            key = startPoint.Substring(0, 1) + string.Format("{0:0000}", int.Parse(startPoint.Substring(1, 4)) + i);

                            if (!PointInfo.ContainsKey(key))
                            {
                                PointInfo.Add(key, statusList[i].ToString());
                            }
                            else
                            {
                                PointInfo[key] = statusList[i].ToString();
                            }
                        }

                        break;
                    case MBDeviceService.CommandCode.ReadHoldingRegisters:
                        common.ReadMultiAddrDataLength = FunctionHelper.GetIns().Convert16To10(strRecData.Substring(16, 2));
                        common.ReadMultiHexValue = strRecData.Substring(18, common.ReadMultiAddrDataLength * 2);

                        // Each register is read as a signed 16-bit value, so 0xFFFF becomes -1.
                        var values = FunctionHelper.GetIns().Convert16To10ForModbusReg(common.ReadMultiHexValue);
                        for (var i = 0; i < length; i++)
                        {

                            if (startPoint.Length == 6)
                            {
                                // Six-character start points map one register per key: D00100,
                                // D00101, and so on.
                                key = startPoint.Substring(0, 1) + string.Format("{0:00000}", int.Parse(startPoint.Substring(1, 5)) + i);
                            }
                            else
                            {
                                // Other start points, such as "DD00100", are double words: each
                                // key takes two registers and the address steps by 2, so 2 ×
                                // length registers must be present.
                                key = startPoint.Substring(0, 2) + string.Format("{0:00000}", int.Parse(startPoint.Substring(2, 5)) + i * 2);
                                // The low word is cast to ushort so its sign bit is not spread
                                // into the high half: low 0x0001 and high 0x0002 give (2 << 16) |
                                // 1 = 131073.
                                PointInfo[key] = ((values[i * 2 + 1] << 16) | (ushort)values[i * 2]).ToString(); //DD为32位双字, 低字在前
                                continue;
                            }
                            if (!PointInfo.ContainsKey(key))
                            {
                                PointInfo.Add(key, values[i].ToString());
                            }
                            else
                            {
                                PointInfo[key] = values[i].ToString();
                            }
                        }
                        break;
                }

                return PointInfo;
            }
            catch (Exception ex)
            {
                // Any parsing failure is logged rather than thrown, and the caller receives the
                // points decoded so far.
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ModbusProtocolError);
                return PointInfo;
            }
        }

    }
}
