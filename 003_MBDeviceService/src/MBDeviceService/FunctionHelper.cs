/*
 * Shared conversion helpers, reached through the single static instance that GetIns returns. Many
 * methods convert between decimal, binary and hex text. The Modbus helpers unpack coil bytes
 * (least significant bit first) and signed 16-bit registers from response hex. Another pair builds
 * and parses packets whose hex header and data are ASCII-encoded and wrapped in 0x02 and 0x03
 * bytes; ConvertPackageDataToParams reads what ConvertParamsToPackageData produces. Some methods
 * return 0, "" or false on error, while others rethrow, so callers must know which kind they call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;

namespace MBDeviceService
{
    /// <summary>
    /// 常用函数帮助类
    /// </summary>
    public partial class FunctionHelper
    {
        /// <summary>
        /// Created when the type initializes; every GetIns call returns this same object.
        /// </summary>
        private static FunctionHelper _instance = new FunctionHelper();
        public static FunctionHelper GetIns()
        {
            return _instance;
        }


        #region Convert 进制转换 start

        /// <summary>
        /// 10进制转16进制
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public string Convert10To16(int intValue, int Length, bool HasSymbolBit = false)
        {
            string strResult = "0";
            try
            {
                // With HasSymbolBit, Length 4 casts to short (-1 gives "FFFF"), Length 8 gives
                // 32-bit two's complement ("FFFFFFFF"), and any other Length returns Length zeros.
                if (HasSymbolBit)
                {
                    switch (Length)
                    {
                        case 4:
                            strResult = ((short)intValue).ToString($"X{Length}");
                            break;
                        case 8:
                            strResult = string.Format("{0:X8}", intValue);
                            break;
                        default:
                            strResult = strResult.PadLeft(Length, '0');
                            break;
                    }
                }
                else
                {
                    // Length is only a minimum width: 300 with Length 2 gives "12C". A negative
                    // value prints eight two's complement digits whatever Length is.
                    strResult = intValue.ToString($"X{Length}");
                }
            }
            catch (Exception e)
            {
                Log.GetIns().WriteErrorLog(e, Log.LogType.System);
                // On a formatting error, the result falls back to zeros padded to Length.
                strResult = strResult.PadLeft(Length, '0');
            }
            return strResult;
        }

        /// <summary>
        /// 10进制转2进制
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public string Convert10To2(int intValue)
        {
            try
            {
                // Negative values come back as their 32-digit two's complement form.
                return Convert.ToString(intValue, 2);
            }
            catch (Exception)
            {
                return "0";
            }
        }


        /// <summary>
        /// 2进制转10进制
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public int Convert2To10(string strValue)
        {
            try
            {
                // Invalid digits return 0; a string of 32 ones gives -1.
                return Convert.ToInt32(strValue, 2);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 10进制转2进制转10进制
        /// </summary>
        /// <param name="intValue"></param>
        /// <returns></returns>
        public int Convert10To2To10(int intValue)
        {
            try
            {
                return Convert.ToInt32(Convert.ToString(intValue, 2), 2);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// 2进制转16进制
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string Convert2To16(string strValue)
        {
            try
            {
                // Returns at least two hex digits: "101" is 5, giving "05". Invalid input gives an
                // empty string.
                return string.Format("{0:X2}", Convert.ToInt32(strValue, 2));
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        #region 常用类型转换,按位存储
        /// <summary>
        /// 将int型转为16进制字符串
        /// </summary>
        /// <param name="data"></param>
        /// <param name="length">数据长度</param>
        /// <returns></returns>
        public string toHexString(int data, int length)
        {
            // Zero and negative data stay empty and end up as length zeros. For example, 10 with
            // length 2 gives "0A", and a value wider than length is kept whole.
            string hex = "";
            if (data > 0)
                hex = Convert.ToString(data, 16).ToUpper();
            if (hex.Length < length)
            {
                StringBuilder tmp = new StringBuilder(0);
                tmp.Length = 0;
                tmp.Append(hex);
                while (tmp.Length < length)
                {
                    tmp.Insert(0, "0");
                }
                hex = tmp.ToString();
            }
            return hex;
        }

        /// <summary>
        /// 浮点型转int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public string FloatToIntString(float data)
        {
            // BitConverter returns bytes in machine order, and inserting each at the front
            // reverses them. On a little-endian machine, 1.0f (bytes 00 00 80 3F) becomes
            // "3F800000".
            byte[] tmpBytes = BitConverter.GetBytes(data);
            StringBuilder orderBytes = new StringBuilder(0);
            for (int i = 0; i < tmpBytes.Length; i++)
            {
                orderBytes.Insert(0, toHexString(tmpBytes[i] & 0xff, 2));
            }
            return orderBytes.ToString();
        }

        /// <summary>
        /// 4字节16进制转浮点数
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public float StringToFloat(string data)
        {
            // Any length other than 8 returns 0; non-hex characters still throw FormatException.
            if (data.Length < 8 || data.Length > 8)
            {
                return 0;
            }
            byte[] buffer = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // Undoes FloatToIntString's order: buffer[0] takes the last pair, so "3F800000"
                // fills 00 00 80 3F and decodes to 1.0 on little-endian machines.
                buffer[i] = Convert.ToByte(data.Substring((3 - i) * 2, 2), 16);
            }
            return BitConverter.ToSingle(buffer, 0);
        }

        /// <summary>
        /// 2进制转16进制 切割为字节类型(Modbus专用)
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string Convert2To16ForModbusStatus(string strValue)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(strValue)) return string.Empty;
                var result = new StringBuilder();

                // Input is a bit string in point order. Each chunk of up to 8 bits is reversed so
                // the first point becomes the least significant bit, and the byte count is
                // prefixed. For example, "101100001" gives "10110000" → 0D and "1" → 01, so
                // "020D01".
                int count = 0;
                while (strValue.Length > 0)
                {
                    count += 1;
                    var str = strValue.Length > 8 ? strValue.Substring(0, 8) : strValue;

                    str = this.UpSideDown(str);

                    result.Append(this.Convert2To16(str));

                    strValue = strValue.Length > 8 ? strValue.Substring(8) : string.Empty;
                }
                result.Insert(0, string.Format("{0:X2}", count));
                return result.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 16进制字符串转2进制 切割为字节类型(Modbus专用)
        /// </summary>
        /// <param name="HexValue"></param>
        /// <returns></returns>
        public int[] Convert16To2ForModbusStatus(string HexValue)
        {
            try
            {
                List<int> values = new List<int>();
                while (HexValue.Length > 0)
                {
                    // Each pair becomes 8 bits, reversed so bit 0 comes first: "0D" gives
                    // 1,0,1,1,0,0,0,0. The result always has 8 values per byte, padding bits
                    // included. An invalid pair turns into eight zeros, and an odd-length input
                    // throws when the last pair is cut.
                    string strHexChar = HexValue.Substring(0, 2);
                    strHexChar = System.Convert.ToString(this.Convert16To10(strHexChar), 2).PadLeft(8, '0');
                    strHexChar = this.UpSideDown(strHexChar);

                    for (int i = 0; i < 8; i++)
                    {
                        values.Add(int.Parse(strHexChar[i].ToString()));
                    }
                    HexValue = HexValue.Length > 2 ? HexValue.Substring(2) : string.Empty;
                }
                return values.ToArray();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 16进制转10 切割为字节类型(Modbus专用)
        /// </summary>
        /// <param name="HexValue"></param>
        /// <returns></returns>
        public short[] Convert16To10ForModbusReg(string HexValue)
        {
            try
            {
                List<short> values = new List<short>();
                while (HexValue.Length > 0)
                {
                    // Reads four characters per register as signed 16-bit: "0064" is 100 and
                    // "FFFF" is -1. A length that is not a multiple of 4 throws.
                    values.Add(System.Convert.ToInt16(HexValue.Substring(0, 4), 16));
                    HexValue = HexValue.Length > 4 ? HexValue.Substring(4) : string.Empty;
                }
                return values.ToArray();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 16进制转10
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public int Convert16To10(string strValue, bool HasSymbolBit = false)
        {
            try
            {
                int result = 0;
                if (HasSymbolBit)
                {
                    // The width picks the signed type: 2 characters as sbyte ("FF" gives -1), 4 as
                    // short, 8 as int; any other width, including 3, returns 0.
                    switch (strValue.Length)
                    {
                        case 2:
                            result = System.Convert.ToSByte(strValue, 16);
                            break;
                        case 4:
                            result = System.Convert.ToInt16(strValue, 16);
                            break;
                        case 8:
                            result = System.Convert.ToInt32(strValue, 16);
                            break;
                        case 3:
                            break;
                    }
                }
                else
                {
                    // Up to 8 hex digits parse as an int, so "FFFFFFFF" gives -1; longer or
                    // invalid text goes to the catch.
                    result = int.Parse(strValue, System.Globalization.NumberStyles.HexNumber);
                }
                return result;
            }
            catch (Exception)
            {

                // This evaluates to 0, so every failure, null input included, returns 0.
                return System.Convert.ToInt32("0", 16);
            }
        }

        /// <summary>
        /// 字符串转ASCII为16进制
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string ConvertStringToASCII(string strValue)
        {
            string strResult = "";
            try
            {
                // ASCIIEncoding turns characters outside 7-bit ASCII into '?' (0x3F). "AB" gives
                // "4142", and null input falls to the catch and yields "".
                System.Text.ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                byte[] byteArray = asciiEncoding.GetBytes(strValue);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < byteArray.Length; i++)
                {
                    sb.AppendFormat("{0:X2}", byteArray[i]);
                }
                strResult = sb.ToString();
            }
            catch (Exception)
            {
            }
            return strResult;
        }

        /// <summary>
        /// 字符串转ASCII为16进制
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string[] ConvertStringToASCII(string[] strValue, int Length, int Step)
        {
            // Each input string fills Step consecutive slots, so entry i occupies indexes i*Step
            // to i*Step+Step-1.
            string[] temp = new string[strValue.Length * Step];
            try
            {
                for (int i = 0; i < strValue.Length; i++)
                {
                    // The pieces from SplitLength are joined back into one string before encoding.
                    var htempstr = this.SplitLength(strValue[i], 2);
                    string htempValue = "";
                    foreach (var item in htempstr)
                    {
                        htempValue = htempValue + item;
                    }

                    System.Text.ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                    byte[] byteArray = asciiEncoding.GetBytes(htempValue);
                    System.Text.StringBuilder sb = new StringBuilder();
                    for (int j = 0; j < byteArray.Length; j++)
                    {
                        sb.AppendFormat("{0:X2}", byteArray[j]);
                    }

                    // The hex is padded with '0' to Length*Step and cut into Step slices of
                    // Length. For example, "AB" with Length 4 and Step 2 gives "4142" and "0000";
                    // hex beyond Length*Step is dropped.
                    var hstring = sb.ToString().PadRight(Length * Step, '0');
                    for (int j = 0; j < Step; j++)
                    {
                        temp[i * Step + j] = hstring.Substring(j * Length, Length);
                    }

                }
            }
            catch (Exception)
            {
            }
            // After an error, the remaining slots stay null and the partly filled array is still
            // returned.
            return temp;
        }

        /// <summary>
        /// 将一个字符串左右倒转
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public string UpSideDown(string strValue)
        {
            // Null input is caught and yields an empty string.
            string result = "";
            try
            {
                result = new string(strValue.ToCharArray().Reverse().ToArray());
            }
            catch (Exception)
            {
            }
            return result;
        }


        /// <summary>
        /// 验证是否为数字
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool isNumberic(string message)
        {
            try
            {
                // Accepts only unsigned digits with an optional fraction: "12" and "1.5" pass,
                // while "-1", ".5", "1." and " 1" fail. Null is caught and returns false.
                Regex rex = new Regex(@"^\d+(\.\d+)?$");
                if (rex.IsMatch(message))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 16进制字符转byte
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public byte[] StringToHexByte(string hexString)
        {
            // Spaces are removed first. An odd length gets a trailing space, so the last pair
            // trims to one digit: "ABC" gives 0xAB and 0x0C. Non-hex characters throw
            // FormatException.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2).Trim(), 16);
            return returnBytes;
        }

        /// <summary>
        /// byte转成16进制字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="l">字节长度</param>
        /// <returns></returns>
        public string byteToHexString(byte[] bytes, int l)
        {
            string str = "";
            if (bytes != null)
            {
                // Encodes only the first l bytes; an l larger than the array throws, and a null
                // array yields "".
                for (int i = 0; i < l; i++)
                {
                    str += bytes[i].ToString("X2");
                }
            }

            return str;
        }
        /// <summary>
        /// 字符串ASCII编码 转成 16进制字符串 再转换成 byte
        /// </summary>
        public byte[] StringToASCIItoHexByte(string s)
        {
            try
            {
                // Amounts to the ASCII bytes of s: "AB" becomes "4142", then 0x41 and 0x42.
                return this.StringToHexByte(this.ConvertStringToASCII(s));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 将字节转换成宽字节字符串
        /// </summary>
        /// <param name="bytes">需要转换的字节</param>
        /// <param name="l"></param>
        /// <returns></returns>
        public string byteToHexToString(byte[] bytes, int l)
        {
            try
            {
                // Hex-encodes the first l bytes and passes that text to ConvertASCIIToString.
                return this.ConvertASCIIToString(this.byteToHexString(bytes, l));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 转换数据包参数到数据包
        /// </summary>
        /// <param name="DataType"></param>
        public byte[] ConvertParamsToPackageData(int DataType, int SourceEquipCode, int TargetEquipCode, string DataString)
        {
            try
            {
                // The length counts the whole frame in hex characters. The 10-character header
                // (type 2, length 4, source 2, target 2) encodes to 20, and the 02 and 03 markers
                // add 4, hence +24. For example, "AB" encodes to 4, giving 28, or "001C".
                var strLength = GetIns().Convert10To16(this.ConvertStringToASCII(DataString).Length + 24, 4);
                // Type and equipment codes must stay within 0-255 to remain two hex digits; a
                // wider value shifts every offset ConvertPackageDataToParams relies on.
                var strPackageData = string.Format("{0}{1}{2}{3}{4}", this.Convert10To16(DataType, 2), strLength, this.Convert10To16(SourceEquipCode, 2), this.Convert10To16(TargetEquipCode, 2), DataString);
                // With type 1, source 5 and target 6, "01001C0506AB" encodes to 24 hex characters,
                // and the markers bring it to 28, matching the length field.
                return this.StringToHexByte(string.Format("02{0}03", this.ConvertStringToASCII(strPackageData)));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 转换数据包到数据包参数类
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public List<string[]> ConvertPackageDataToParams(byte[] bytes)
        {
            try
            {
                var listParams = new List<string[]>();
                var strSplit = new string[4];
                var strSBCollect = new StringBuilder();
                if (bytes != null)
                {
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        // A 0x02 byte discards anything collected so far and starts a new frame.
                        if (bytes[i].ToString("X2") == "02")
                        {
                            strSBCollect.Clear();
                        }
                        else if (bytes[i].ToString("X2") == "03")
                        {
                            //解析
                            var strResult = strSBCollect.ToString();
                            // strResult is the hex of the frame's ASCII bytes between the markers;
                            // under 20 characters it cannot hold the header and is skipped.
                            if (strResult.Length < 20) continue;
                            // A fresh array per frame is needed because the previous one may
                            // already be stored in listParams.
                            strSplit = new string[4];
                            strSplit[0] = string.Empty;
                            strSplit[1] = string.Empty;
                            strSplit[2] = string.Empty;
                            strSplit[3] = string.Empty;
                            // Offsets are twice the packed header widths: 0-3 type, 4-11 length,
                            // 12-15 source, 16-19 target, and data from 20. Each number goes
                            // through ConvertASCIIToString, then Convert16To10.
                            strSplit[0] = this.Convert16To10(this.ConvertASCIIToString(strResult.Substring(0, 4))).ToString();
                            strSplit[1] = this.Convert16To10(this.ConvertASCIIToString(strResult.Substring(12, 4))).ToString();
                            strSplit[2] = this.Convert16To10(this.ConvertASCIIToString(strResult.Substring(16, 4))).ToString();
                            strSplit[3] = this.ConvertASCIIToString(strResult.Substring(20));
                            // The stored length includes the 4 marker characters, which strResult
                            // lacks; the 28 from the packing example leaves 24.
                            var strLength = this.Convert16To10(this.ConvertASCIIToString(strResult.Substring(4, 8))) - 4;

                            // A frame whose size disagrees with its length field is dropped
                            // without notice.
                            if (strResult.Length == strLength) listParams.Add(strSplit);
                        }
                        else
                        {
                            strSBCollect.Append(bytes[i].ToString("X2"));
                        }
                    }
                }
                return listParams;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// 判断指定IP或域名是否Ping通
        /// </summary>
        /// <param name="strIpOrDName">待ping目标(IP或域名)</param>
        /// <returns>True:Ping通;False:Ping不通</returns>
        public bool PingIpOrDomainName(string strIpOrDName)
        {
            try
            {
                // Sends an empty payload with a 120 ms timeout. Any status other than Success, or
                // any exception such as an unresolvable host name, returns false.
                Ping pingSender = new Ping();
                PingOptions options = new PingOptions();
                // 使用默认TTL值128,并且不分段传输数据            
                options.DontFragment = true;
                string data = "";
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                int timeout = 120; //超时值          
                PingReply reply = pingSender.Send(strIpOrDName, timeout, buffer, options);
                string strInfo = reply.Status.ToString();
                if (strInfo == "Success")
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool isFloat(string validateString)
        {
            // Uses the same pattern as isNumberic, but trims surrounding whitespace first, so "
            // 1.5 " passes.
            Regex rex = new Regex(@"^\d+(\.\d+)?$");
            return rex.IsMatch(validateString.Trim());
        }

        #endregion 常用类型转换,按位存储

    }
}
