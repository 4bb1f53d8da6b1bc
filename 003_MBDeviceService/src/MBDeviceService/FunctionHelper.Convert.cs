/*
 * Provides string helpers: SplitLength passes through to the shared Common.Function instance, and
 * ConvertASCIIToString decodes a hex string, two digits per character.
 */
using System;
using System.Text;

namespace MBDeviceService
{
    /// <summary>
    /// 常用函数帮助类(字符串分割与ASCII转换)
    /// </summary>
    public partial class FunctionHelper
    {
        /// <summary>
        /// 按长度分割字符串
        /// </summary>
        public string[] SplitLength(string strValue, int count)
        {
            return global::Common.Function.GetIns().SplitLength(strValue, count);
        }

        /// <summary>
        /// 16进制ASCII码转字符串(ConvertStringToASCII的逆转换)
        /// </summary>
        public string ConvertASCIIToString(string strValue)
        {
            StringBuilder sb = new StringBuilder();
            // Example: "4142" gives "AB"; an odd trailing digit is ignored ("414" gives "A"), and
            // a non-hex pair throws FormatException.
            for (int i = 0; i + 1 < strValue.Length; i += 2)
            {
                sb.Append((char)System.Convert.ToByte(strValue.Substring(i, 2), 16));
            }
            return sb.ToString();
        }
    }
}
