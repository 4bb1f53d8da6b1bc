/*
 * Translates PLC-style addresses such as X9 or D100 into hex Modbus point strings, builds Modbus
 * TCP request frames, and unpacks read responses into a point-to-value dictionary. A caller sets
 * TransFlag, StationFlag and FunctionCode before calling GetRequestPDU, because those three hex
 * strings are copied into the frame as they are. GetSeriesPointValue uses the address translation
 * to build its keys and GetBitString to split coil bytes into bits.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using CommonTLB;

namespace MBDeviceService
{
    public class Common
    {
        /// <summary>
        /// 事务处理标识
        /// </summary>
        public string TransFlag { set; get; }

        /// <summary>
        /// 单元标识
        /// </summary>
        public string StationFlag { set; get; }

        /// <summary>
        /// 功能码
        /// </summary>
        public string FunctionCode { set; get; }

        /// <summary>
        /// 获取ModBus点位
        /// </summary> 
        public string GetFatekPointToModBusPoint(string applicationAddress)
        {
            // The empty string is returned when the first letter matches no case. The number after
            // the letter is read as decimal and written as hex: three digits for the bit areas and
            // four for D. Example: X9 gives 1 + 0 + 009 = 10009, and D100 gives 4 + 0 + 0064 =
            // 400064.
            string point = string.Empty;
            switch (applicationAddress.Substring(0,1))
            {
                case "X":
                    point = "1" + "0" + Convert.ToInt32(applicationAddress.Substring(1)).ToString("X3");
                    break;
                case "Y":
                    point = "1" + "1" + Convert.ToInt32(applicationAddress.Substring(1)).ToString("X3");
                    break;
                case "R":
                    point = "1" + "2" + Convert.ToInt32(applicationAddress.Substring(1)).ToString("X3");
                    break;
                case "F":
                    point = "1" + "3" + Convert.ToInt32(applicationAddress.Substring(1)).ToString("X3");
                    break;
                case "T":
                    point = "3" + "0" + Convert.ToInt32(applicationAddress.Substring(1)).ToString("X3");
                    break;
                case "C":
                    point = "3" + "1" + Convert.ToInt32(applicationAddress.Substring(1)).ToString("X3");
                    break;
                case "D":
                    point = "4" + "0" + Convert.ToInt32(applicationAddress.Substring(1)).ToString("X4");
                    break;
                default:
                    break;
            }
            return point;
        }


        /// <summary>
        /// 获取批量点的ByteList
        /// </summary> 
        /// <returns></returns>
        public Dictionary<string, string> GetSeriesPointValue(byte[] buffer, CommandCode commandCode, string startPoint, int length)
        {
            Dictionary<string, string> dicPointValue = new Dictionary<string, string>();
            string realPoint = GetFatekPointToModBusPoint(startPoint);
            switch (commandCode)
            {
                case CommandCode.ReadCoils:
                    string bitStatus = string.Empty;
                    // Data bytes start at index 9, after the seven-byte Modbus TCP header, the
                    // function code and the byte count. Each byte is prepended, so bit 0 of the
                    // first byte ends up as the rightmost character.
                    for (int index = 9; index < buffer.Length; index++)
                    {
                        bitStatus = GetBitString(buffer[index]) + bitStatus;
                    }
                    string onBIT = "1";
                    // Keeps only the lowest length bits, because a response padded to whole bytes
                    // carries unused high bits in its last byte.
                    if (bitStatus.Length > length)
                    {
                        bitStatus = bitStatus.Substring(bitStatus.Length - length);
                    }
                    for (int index = 0; index <length; index++)
                    {
                        // The key is the first five characters of the translated address, a dot,
                        // and the low hex digit of address + index. Example: start X9 gives 10009,
                        // so index 0 yields 10009.09, and index 7 yields 10009.00 because 0x10010
                        // % 16 is 0.
                        string realPointValue = realPoint.Substring(0, 5) + "." + ((Convert.ToInt32(realPoint, 16) + index) % 16).ToString("X").ToUpper().PadLeft(2, '0');
                        // The value is bit * 1000 + 1, so an on coil is stored as 1001 and an off
                        // coil as 1.
                        dicPointValue.Add(realPointValue, (Convert.ToInt32(bitStatus.Substring(bitStatus.Length - (index + 1), 1)) * 1000 + Convert.ToInt32(onBIT)).ToString());
                    }
                    break;
                case CommandCode.ReadHoldingRegisters:
                    for (int index = 0; index < length; index++)
                    {
                        // Each register is two bytes, high byte first, starting at index 9, so
                        // bytes 0x01 0x02 give 258. The key is the translated address plus index,
                        // written in hex.
                        dicPointValue.Add((Convert.ToInt32(realPoint, 16) + index).ToString("X"), (buffer[9 + index * 2] * 256 + (buffer[10+ index * 2])).ToString());
                    }

                    break;
                default:
                    break;
            }
            return dicPointValue;
        }
        /// <summary>
        /// 字节转换成8字符2进制串
        /// </summary>
        /// <param name="currentByte"></param>
        /// <returns></returns>
        public string GetBitString(byte currentByte)
        {
            // Each pass takes the lowest bit and prepends it, so the result always has eight
            // characters: 5 becomes 00000101.
            string result = string.Empty;
            for (int index = 0; index < 8; index++)
            {
                result = currentByte % 2 + result;
                currentByte = Convert.ToByte(currentByte / 2);
            }
            return result;
        }

        #region Modbus PDU生成
        //格式说明：
        //事务标识符 2字节  输入请求和响应信息
        //协议标识符 2字节  输入请求和响应信息
        //长度 2字节        输入请求和响应信息
        //单元标识 1字节    输入请求和响应信息
        //功能码 1字节      输入请求和响应信息
        //数据 a字节        输入请求和响应信息
        public byte[] GetRequestPDU(string PduData)
        {
            // The length field counts the data bytes (two hex characters each) plus the unit and
            // function bytes. For example, PduData 00090008 gives 4 + 2, written as 0006.
            string message = string.Empty;
            message = this.TransFlag;
            message += "0000";
            message += ((PduData.Length / 2) + 2).ToString("X4");
            message += this.StationFlag;
            message += this.FunctionCode;
            message += PduData;
            return CommonTLB.ToByte.HexStringToByteArray(message); 

        }
        #endregion
    }
}
