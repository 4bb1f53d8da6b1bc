/*
 * Groups helpers reached through the shared instance from GetIns: number-base conversions between
 * decimal, hex and binary strings, ASCII-to-hex encoding of strings, DES and MD5 string digests,
 * inch/cm/pixel scaling and a checksum over hex digit pairs. Most methods catch their own
 * exceptions, write them to Log.GetIns() under LogType.System and return a fallback such as "0",
 * 0, an empty string or default(T). The DES methods, GenerateKey, GetMd5, the unit conversions and
 * CheckSumLRC have no catch and let exceptions reach the caller. ConvertStringToASCII(string[])
 * relies on SplitLength, and SplitLength reverses each chunk, which shapes that method's output.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Common
{
    /// <summary>
    /// 功能类
    /// </summary>
    public class Function
    {
        /// <summary>
        /// Function has no instance fields, so the shared instance carries no state between calls.
        /// </summary>
        private static Function _instance = new Function();

        /// <summary>
        /// 获取功能单件对象
        /// </summary>
        /// <returns>功能对象</returns>
        public static Function GetIns()
        {
            return _instance;
        }

        /// <summary>
        /// 10进制转16进制
        /// </summary>
        /// <param name="intValue">10进制数</param>
        /// <param name="Length">长度</param>
        /// <returns>16进制字符串</returns>
        public string Convert10To16(int intValue, int Length)
        {
            //16进制长度为4位
            string strValue = "0";
            try
            {
                // Length picks the width. A Length of 4 gives the low 16 bits as four hex digits
                // and 8 gives eight digits. Any other width returns "0" padded with zeros, e.g.
                // Length 6 gives "000000".
                switch (Length)
                {
                    case 4:
                        //10进制换16进制（高位0000,正好4位，更好的剔除高8位就是低8位的10进制数据）
                        strValue = ((Int16)intValue).ToString(string.Format("X{0}", Length));
                        break;
                    case 8:
                        Int16 minValue = 0, maxValue = 0;
                        //找到高低位数据
                        maxValue = (Int16)(intValue >> 16);
                        minValue = (Int16)(intValue & 0xFFFF);

                        if (maxValue != 0)//4字节，高4位
                            strValue = maxValue.ToString(string.Format("X{0}", 4)) + //"1234"
                                minValue.ToString(string.Format("X{0}", 4)); //"5678"
                        else
                            strValue = ((Int16)intValue).ToString(string.Format("X{0}", Length));
                        break;
                    default:
                        strValue = strValue.PadLeft(Length, '0');
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                // strValue is assigned only after a successful format, so this pads the initial
                // "0" to Length zeros.
                strValue = strValue.PadLeft(Length, '0');
            }
            return strValue;
        }

        /// <summary>
        /// 10进制转2进制
        /// </summary>
        /// <param name="intValue">10进制数</param>
        /// <param name="Length">长度参数</param>
        /// <returns>2进制字符串</returns>
        public string Convert10To2(int intValue, int Length)
        {
            try
            {
                // Length is not applied here. The result has no leading zeros, e.g. 5 gives "101",
                // and a negative value gives its full 32-bit two's-complement form.
                return Convert.ToString(intValue, 2); //返回2进制数
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                return "0";
            }
        }

        /// <summary>
        /// 16进制转2进制
        /// </summary>
        /// <param name="strValue">16进制字符串</param>
        /// <returns>2进制字符串</returns>
        public string Convert16To2(string strValue)
        {
            try
            {
                UInt32 intTemp = 0;
                // Only 4- and 8-digit inputs are parsed. Any other length leaves intTemp at 0, so
                // the result is zeros of length times four, e.g. "ABC" gives twelve zeros.
                switch (strValue.Length)
                {
                    case 4:
                        intTemp = Convert.ToUInt16(strValue, 16);
                        break;
                    case 8:
                        intTemp = Convert.ToUInt32(strValue, 16);
                        break;
                }
                
                //2进制数补足0的位数等于16进制倍数乘4
                return Convert.ToString(intTemp, 2).PadLeft(strValue.Length * 4, '0');
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                return "0";
            }
        }
        /// <summary>
        /// 2进制转10进制
        /// </summary>
        /// <param name="strValue">2进制字符串</param>
        /// <returns>10进制</returns>
        public int Convert2To10(string strValue)
        {
            try
            {
                // A 32-digit string with a leading 1 comes back negative, e.g. 32 ones give -1.
                return Convert.ToInt32(strValue, 2);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                return 0;
            }
        }
        
        /// <summary>
        /// 10进制转2进制再转10进制
        /// </summary>
        /// <param name="intValue">10进制</param>
        /// <returns>10进制</returns>
        public int Convert10To2To10(int intValue)
        {
            try
            {
                // Convert.ToString(int, 2) writes negatives as 32-bit two's complement and
                // Convert.ToInt32 reads them back the same way, so the result equals the input,
                // e.g. -6 stays -6.
                return Convert.ToInt32(Convert.ToString(intValue, 2), 2);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                return 0;
            }
        }
        
        /// <summary>
        /// 16进制转10进制
        /// </summary>
        /// <param name="strValue">16进制字符串</param>
        /// <returns>10进制</returns>
        public int Convert16To10(string strValue)
        {
            try
            {
                int iTmp = 0;
                // A 4-digit string is read as a signed 16-bit value, so "FFFF" gives -1 rather
                // than 65535, while "0000FFFF" gives 65535. Other lengths return 0.
                switch (strValue.Length)
                {
                    case 4:
                        iTmp = Convert.ToInt16(strValue, 16);
                        break;
                    case 8:
                        iTmp = Convert.ToInt32(strValue, 16);
                        break;
                }
                return iTmp;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                return Convert.ToInt32("0", 16);
            }
        }
        
        /// <summary>
        /// 字符串转ASCII码
        /// </summary>
        /// <param name="strValue">字符数组</param>
        /// <returns>ASCII码</returns>
        public string ConvertStringToASCII(string strValue, int Length)
        {
            string str = "";
            try
            {
                // Each ASCII char becomes one byte, and ASCIIEncoding replaces chars outside 0-127
                // with '?' (0x3F).
                byte[] btTemp = new ASCIIEncoding().GetBytes(strValue);
                StringBuilder sbTemp = new StringBuilder();
                for (int i = 0; i < btTemp.Length; i++)
                {
                    sbTemp.AppendFormat("{0:X2}", btTemp[i]);
                }
                // Zeros are added only on the left, e.g. "AB" gives "4142", and with Length 6 it
                // gives "004142". A result longer than Length is kept whole, not cut.
                str = sbTemp.ToString().PadLeft(Length, '0');
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
            return str;
        }

        /// <summary>
        /// 字符串按两位分割成ASCII码并转16进制
        /// </summary>
        /// <param name="strValue">字符数组</param>
        /// <param name="Length">长度</param>
        /// <param name="Step">所需步长</param>
        /// <returns>字符数组</returns>
        public string[] ConvertStringToASCII(string[] strValue, int Length, int Step)
        {
            // Each input string fills Step consecutive slots of Length hex digits, so string i
            // lands at indexes i*Step through i*Step+Step-1. If an exception stops the loop, the
            // later slots stay null.
            string[] strTemp = new string[strValue.Length * Step];
            try
            {
                for (int i = 0; i < strValue.Length; i++)
                {
                    // SplitLength reverses each two-char chunk and left-pads a short last chunk
                    // with a space. So "ABC" becomes ["BA", " C"], and the joined text "BA C" is
                    // what gets hex-encoded.
                    string[] strResult = SplitLength(strValue[i], 2);

                    string strResultSplict = "";
                    foreach (string item in strResult)
                    {
                        strResultSplict += item;
                    }

                    byte[] btTemp = new ASCIIEncoding().GetBytes(strResultSplict);
                    StringBuilder sbTemp = new StringBuilder();
                    for (int k = 0; k < btTemp.Length; k++)
                    {
                        sbTemp.AppendFormat("{0:X2}", btTemp[k]);
                    }
                    // Right-padding with '0' fills the fixed width, and hex beyond Length*Step
                    // digits is dropped. E.g. "AB" with Length 4 and Step 2: the join gives "BA",
                    // hex "4241", padded "42410000", slots "4241" and "0000".
                    string strResult16 = sbTemp.ToString().PadRight(Length * Step, '0');
                    for (int j = 0; j < Step; j++)
                    {
                        strTemp[i * Step + j] = strResult16.Substring(j * Length, Length);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
            return strTemp;
        }
        
        /// <summary>
        /// 字符串倒序
        /// </summary>
        /// <param name="strValue">字符串</param>
        /// <returns>倒序字符串</returns>
        public string UpSideDown(string strValue)
        {
            string str = "";

            try
            {
                // Builds the reversed text one char at a time, e.g. "abc" gives "cba". A null
                // input is logged and yields "".
                for (int i = strValue.Length - 1; i >= 0; i--)
                {
                    str += strValue[i];
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
            return str;
        }
        
        /// <summary>
        /// 按长度分割字符串
        /// </summary>
        /// <param name="strValue">要分割的字符串</param>
        /// <param name="count">分割长度</param>
        /// <returns>字符素组</returns>
        public string[] SplitLength(string strValue, int count)
        {
            // Sizes the result as the ceiling of length over count, e.g. 5 chars with count 2 give
            // 3 slots. An empty string gives an empty array. This runs before the try, so a count
            // of 0 throws to the caller.
            string[] strResult = new string[int.Parse(Math.Ceiling(decimal.Parse(strValue.Length.ToString()) / decimal.Parse(count.ToString())).ToString())];
            try
            {
                Char[] ch = Encoding.Default.GetChars(Encoding.Default.GetBytes(strValue));
                int intCountNum = 0;
                for (int i = 0; i < ch.Length; i++)
                {
                    if (intCountNum < strResult.Length)
                    {
                        // A slot counts as full once it holds count chars, and each new char goes
                        // in front of the current slot, so chunks come out reversed. For "ABCD"
                        // with count 2 the steps are "A", then "BA", then the next slot gets "C"
                        // and becomes "DC".
                        if (!(strResult[intCountNum] == null || strResult[intCountNum].Length < count))
                        {
                            intCountNum++;
                            strResult[intCountNum] = ch[i] + strResult[intCountNum];
                        }
                        else
                            strResult[intCountNum] = ch[i] + strResult[intCountNum];
                    }
                }
                for (int i = 0; i < strResult.Length; i++)
                {
                    // Left-pads with spaces so a short last chunk reaches count chars, e.g. "C"
                    // becomes " C".
                    strResult[i] = strResult[i].PadLeft(count);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
            }
            return strResult;
        }

        /// <summary>
        /// 深度copy
        /// </summary>
        public T Clone<T>(T RealObject)
        {
            try
            {
                // Copies by serializing to XML in memory and reading it back. Only what
                // XmlSerializer handles is copied: public read/write members of a type with a
                // parameterless constructor.
                using (Stream objectStream = new MemoryStream())
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(objectStream, RealObject);
                    // Rewinds the stream so Deserialize starts at the first byte written.
                    objectStream.Seek(0, SeekOrigin.Begin);
                    return (T)serializer.Deserialize(objectStream);
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                return default(T);
            }
        }
        
        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="pToEncrypt">待加密的字符串</param>
        /// <param name="sKey">加密密钥,要求为8位</param>
        /// <returns>加密后的字符串</returns>
        public string DESEncrypt(string pToEncrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] inputByteArray = System.Text.Encoding.Default.GetBytes(pToEncrypt);
            // The same key bytes serve as both Key and IV, so DESDecrypt must get the same key. A
            // key that is not 8 ASCII bytes makes this setter throw to the caller.
            des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
            des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            // Each cipher byte becomes two uppercase hex digits. With the provider's default
            // padding the ciphertext is a whole number of 8-byte blocks, so the output length is a
            // multiple of 16 chars.
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }
        
        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="pToDecrypt">待解密的字符串</param>
        /// <param name="sKey">解密密钥,要求为8位,和加密密钥相同</param>
        /// <returns>解密后的字符串</returns>
        public string DESDecrypt(string pToDecrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Reads the hex text two digits per byte. An odd trailing digit is ignored, and a
            // non-hex pair throws to the caller.
            byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
            for (int x = 0; x < pToDecrypt.Length / 2; x++)
            {
                int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }

            des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
            des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            // Decodes with Encoding.Default to match the encoding DESEncrypt used on the plain
            // text.
            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }
        
        /// <summary>
        /// 获得密钥
        /// </summary>
        /// <returns>密钥</returns>
        public string GenerateKey()
        {
            DESCryptoServiceProvider desCrypto =
            (DESCryptoServiceProvider)DESCryptoServiceProvider.Create();
            // Returns the random 8-byte key that DES generates, turned into text by ASCII
            // decoding.
            return System.Text.Encoding.ASCII.GetString(desCrypto.Key);
        }

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="strValue">加密字符串</param>
        /// <returns>加密字符串</returns>
        public string GetMd5(string strValue)
        {
            //实例化一个md5对像
            MD5 md5 = MD5.Create();

            // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择
            string md5Result = "";
            // Hashes the UTF-8 bytes. The lowercase digits are uppercased at the end, so the
            // result is 32 uppercase hex characters.
            byte[] md5Arr = md5.ComputeHash(Encoding.UTF8.GetBytes(strValue));
            for (int i = 0; i < md5Arr.Length; i++)
            {
                //十六进制转换，x2为小写,X2为大写
                md5Result = md5Result + md5Arr[i].ToString("x2");
            }
            return md5Result.ToUpper();
        }

        /// <summary>
        /// 英寸转厘米
        /// </summary>
        /// <param name="decimalIn">输入的英寸值</param>
        /// <returns>厘米值</returns>
        public decimal ConvertInToCm(decimal decimalIn)
        {
            // Uses 2.54 cm per inch, e.g. 10 in gives 25.4 cm. ConvertCmToIn divides by the same
            // factor.
            return decimalIn * decimal.Parse("2.54".ToString());
        }
        
        /// <summary>
        /// 厘米转英寸
        /// </summary>
        /// <param name="decimalCm">输入的厘米值</param>
        /// <returns>英寸值</returns>
        public decimal ConvertCmToIn(decimal decimalCm)
        {
            return decimalCm / decimal.Parse("2.54".ToString());
        }
        
        /// <summary>
        /// 英寸转像素
        /// </summary>
        /// <param name="decimalIn">输入的英寸值</param>
        /// <returns>像素值</returns>
        public decimal ConvertInToPixel(decimal decimalIn)
        {
            // Uses 72 pixels per inch, e.g. 2 in gives 144 pixels, and ConvertPixelToIn divides by
            // it.
            return decimalIn * decimal.Parse("72".ToString());
        }
        
        /// <summary>
        /// 像素转英寸
        /// </summary>
        /// <param name="decimalPixel">输入的像素值值</param>
        /// <returns>英寸值</returns>
        public decimal ConvertPixelToIn(decimal decimalPixel)
        {
            return decimalPixel / decimal.Parse("72".ToString());
        }
        
        /// <summary>
        /// 判断是否为浮点数
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool isNumberic(string message)
        {
            try
            {
                // Accepts one or more digits with an optional dot followed by digits. "12" and
                // "12.5" match, while "-1", ".5", "1." and "1e3" do not. A null message is logged
                // and gives false.
                System.Text.RegularExpressions.Regex rex =
                new System.Text.RegularExpressions.Regex(@"^\d+(\.\d+)?$");
                if (rex.IsMatch(message))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.System);
                return false;
            }
        }
        
        /// <summary>
        /// 溢位位运算法求和
        /// </summary>
        /// <param name="ASCIIValue">ASCII</param>
        /// <returns>ASCII</returns>
        public char[,] CheckSumLRC(char[,] ASCIIValue)
        {
            char[,] charReturn = new char[1, 2];
            // Expects an n-by-2 array in which each row is one byte written as two hex digit
            // chars. Any other width returns two '\0' chars.
            if (ASCIIValue.GetLength(1) == 2)
            {
                string strQ = "";
                string strB = "";
                int intSum = 0;
                //遵循"溢位位运算法"运算规则，读指令，有效数据内容低位开始相加16进制后取余
                for (int j = ASCIIValue.GetLength(1) - 1; j >= 0; j--) //列
                {
                    for (int i = 0; i < ASCIIValue.GetLength(0); i++) //行
                    {
                        // A char that is not a hex digit throws FormatException to the caller,
                        // since nothing here catches it.
                        intSum = intSum + int.Parse(ASCIIValue[i, j].ToString(), 
                            System.Globalization.NumberStyles.HexNumber);
                    }

                    if (j == 1)
                    {
                        strQ = (intSum % 16).ToString("X");
                        intSum = intSum / 16;
                    }
                    else
                        strB = (intSum % 16).ToString("X");
                }
                // The high digit goes to [0,0] and the low digit to [0,1]. Last takes the single
                // char of each one-digit string.
                charReturn[0, 0] = Enumerable.Last(strB.ToCharArray());
                charReturn[0, 1] = Enumerable.Last(strQ.ToCharArray());
            }

            return charReturn;
        }
    }
}
