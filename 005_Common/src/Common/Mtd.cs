/*
 * Holds process-wide settings flags, multilingual word-bank tables, input validators, MD5 hashing,
 * DES string encryption, text-file logging, config lookup, WMI machine identifiers, log cleanup,
 * DataTable/XML conversion and network reachability probes. Static fields are shared by every
 * caller in the AppDomain and keep their values between calls. The MWS word-bank loader only
 * produces rows after xmlDocMessage_MWS has been assigned a loaded document. ClearLogs reads
 * LogDirs.xml, deletes old files and then hands each configured folder to DeleteEmptyDir. The
 * three structs at the end hold string constants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using System.Data;
using System.IO;
using System.Management;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace AutoScaleWeb.Common
{
    /// <summary>
    /// Mixes static members with instance methods. None of the instance methods read instance
    /// state, but callers still need an Mtd object to reach them.
    /// </summary>
    public class Mtd
    {
        /// <summary>
        /// Static, so one value is shared by every request and thread in the process until it is
        /// reassigned.
        /// </summary>
        public static string BU_Code = string.Empty;
        //是否存在密炼
        public static bool MESExist = false;
        //配方审核
        public static bool FormulaNeedVerify = false;
        //开启独立库
        public static bool IntegratedDbMode = false;
        //智能模式
        public static bool IntelligentMode = false;

        /// <summary>
        /// The WriteLog overloads take a parameter with the same name, which shadows this field, so
        /// logging never reads it.
        /// </summary>
        public static string filePath = string.Empty;
        //允许删除配方
        public static bool AllowDeleteFormula = false;
        //采用恒温混炼
        public static bool UseConstantTempMixing =false ;
        //胶料是测长度
        public static bool RubberScaleExist=false ;
        //同炼配置
        public static string MasterScaleType = string.Empty;
        public static string AssistantScaleType = string.Empty;
        //自动控制配置,开启后才会自动发炼胶指令
        public static bool UseAutomaticControl = false;
        public static bool UseHighMixerControl = false;

        public static string ScaleType = string.Empty; 

        #region 多语言
        //多语言XML文件路径
        public static string filePathWordBank = AppDomain.CurrentDomain.BaseDirectory + "bin\\MultiLanguageXML\\MultiLanguageWordBank.xml";
        /// <summary>
        /// These paths are built once, when the type initializes, from the application base
        /// directory with backslash separators.
        /// </summary>
        public static string filePathMapping = AppDomain.CurrentDomain.BaseDirectory + "bin\\MultiLanguageXML\\MultiLanguageMapping.xml";
        public static string filePathMessage = AppDomain.CurrentDomain.BaseDirectory + "bin\\MultiLanguageXML\\MultiLanguageMessage.xml";

        //加载的语言映射文档
        public static System.Xml.XmlDocument xmlDocMapping = null;
        //加载的语言词库文档
        public static System.Xml.XmlDocument xmlDocWordBank = null;
        //加载的消息文档
        public static System.Xml.XmlDocument xmlDocMessage = null;

        //语言代码映射DataTable
        public static System.Data.DataTable dtMapping = null;
        //语言词库DataTable
        public static System.Data.DataTable dtWordBank = null;
        #endregion

        #region 多语言消息XML
        //加载的消息集合
        public static Dictionary<string, Dictionary<string, string>> dicMessage = null;


        #endregion

        #region AWS多语言
        //AWS多语言XML文件路径
        public static string filePathWordBank_AWS = AppDomain.CurrentDomain.BaseDirectory + "bin\\MultiLanguageXML\\WordBank_AWS.xml";

        //加载的消息文档
        public static System.Xml.XmlDocument xmlDocMessage_AWS = null;

        //AWS词库DataTable
        public static System.Data.DataTable dtWordBank_AWS = null;

        #endregion

        #region MWS多语言
        //MWS多语言XML文件路径
        public static string filePathWordBank_MWS = AppDomain.CurrentDomain.BaseDirectory + "bin\\MultiLanguageXML\\WordBank_MWS_New.xml";

        //加载的消息文档
        public static System.Xml.XmlDocument xmlDocMessage_MWS = null;

        //MWS词库DataTable
        public static System.Data.DataTable dtWordBank_MWS = null;
        #endregion


        /// <summary>
        /// Rebuilds dtWordBank_MWS as a flat table with one row per child element of every Language
        /// element. For example, &lt;Language LanguageCode="X"&gt;&lt;W
        /// Code="A"&gt;text&lt;/W&gt;&lt;/Language&gt; yields the row (A, X, text). If the source
        /// document is null or has no root, the result is an empty table with the three columns.
        /// </summary>
        public static void LoadMultiLanguageWordBankData_MWS()
        {
            try
            {
                // A new table is made on every call, so reloading replaces the old rows instead of
                // duplicating them.
                dtWordBank_MWS = new System.Data.DataTable();
                dtWordBank_MWS.Columns.Add("WordCode");
                dtWordBank_MWS.Columns.Add("LanguageCode");
                dtWordBank_MWS.Columns.Add("LanguageText");

                if (xmlDocMessage_MWS != null && xmlDocMessage_MWS.DocumentElement != null)
                {
                    // GetElementsByTagName searches all descendants, so Language elements are
                    // picked up at any depth, not only directly under the root.
                    System.Xml.XmlNodeList LanguagelstList = xmlDocMessage_MWS.DocumentElement.GetElementsByTagName("Language");

                    foreach (System.Xml.XmlNode objLanguage in LanguagelstList)
                    {
                        // The as-cast yields null for non-element nodes, which are skipped.
                        System.Xml.XmlElement mytemp = objLanguage as System.Xml.XmlElement;

                        if (mytemp != null)
                        {
                            // ChildNodes also includes text, whitespace and comment nodes; the
                            // cast below filters those out.
                            XmlNodeList pp = mytemp.ChildNodes;

                            foreach (XmlNode objchild in pp)
                            {
                                System.Xml.XmlElement objchild2 = objchild as System.Xml.XmlElement;

                                if (objchild2 != null)
                                {

                                    // The child's tag name is ignored; only its Code attribute and
                                    // text matter. A missing attribute gives an empty string
                                    // because GetAttribute returns empty when the attribute is
                                    // absent.
                                    DataRow rowCell = dtWordBank_MWS.NewRow();
                                    rowCell["WordCode"] = objchild2.GetAttribute("Code");
                                    rowCell["LanguageCode"] = mytemp.GetAttribute("LanguageCode");
                                    rowCell["LanguageText"] = objchild2.InnerText;

                                    dtWordBank_MWS.Rows.Add(rowCell);
                                }

                            }
                        }
                    }
                }
            }
            catch
            {
                // Rethrows with the original stack trace; the catch block adds no handling of its
                // own.
                throw;
            }
        }

        /// <summary>
        /// Encrypt and Decrypt both use this IV, and DES needs exactly 8 bytes. Changing it makes
        /// previously encrypted strings undecryptable.
        /// </summary>
        private static byte[] IV = {0x12, 0x34, 0x56, 0x78, 0x90, 0xAB, 0xCD, 0xEF};
        /// <summary> 
        /// 不安全字符
        /// </summary> 
        public static string UnSafeStr = " ;  ,  %  *  !  ' ";
        /// <summary>
        /// 数据库时间格式
        /// </summary>
        public static string DBDateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Parses with the current culture. Any exception, including the one thrown for a null
        /// argument, is turned into false.
        /// </summary>
        public bool IsDate(string str)
        {
            try
            {
                DateTime.Parse(str);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a new Regex from the caller's pattern on every call. An invalid pattern throws
        /// ArgumentException. A null input throws at Trim. The pattern is not anchored, so a match
        /// anywhere in the trimmed text counts.
        /// </summary>
        public bool RegexValidate(string regexString, string validateString)
        {
            Regex r = new Regex(regexString);
            return r.IsMatch(validateString.Trim());

        }

        /// <summary>
        /// 是否浮点格式
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isFloat(string validateString)
        {
            // Accepts unsigned digits with an optional fractional part: "12" and "0.5" match;
            // "-1", ".5" and "1." do not.
            Regex r = new Regex(@"^\d+(\.\d+)?$");
            return r.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 是否为大于0的Float数据
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isFloatGreaterThanZero(string validateString)
        {
            if (isFloat(validateString))
            {
                // Parses the untrimmed string, which is acceptable because decimal.Parse's default
                // style allows surrounding whitespace. "0.00" passes isFloat but parses to 0, so
                // it returns false; "0.01" returns true.
                return decimal.Parse(validateString) > 0;
            }
            return false;
        }

        /// <summary>
        /// 是否为正整数
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isPosNum(string validateString)
        {
            // An optional plus sign and no leading zero: "+5" and "10" pass; "0", "007" and "-3"
            // fail. The pattern has no length limit, so digit strings too large for int still
            // pass.
            Regex r = new Regex(@"^\+?[1-9][0-9]*$");
            return r.IsMatch(validateString.Trim());
        }

        /// <summary>
        /// 是否为Email邮箱
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isEmail(string validateString)
        {
            Regex r = new Regex(@"^\w+((-\w+)|(\.\w+))*\@[A-Za-z0-9]+((\.|-)[A-Za-z0-9]+)*\.[A-Za-z0-9]+$");
            return r.IsMatch(validateString.Trim());
        }


        /// <summary>
        /// 加密字符串进行MD5加密GB2312编码
        /// </summary>
        /// <param name="inStr"></param>
        /// <returns></returns>
        public string MD5(string inStr)
        {
            // Hashes the GB2312 bytes of the input, so non-ASCII text hashes differently from its
            // UTF-8 form. The 16 hash bytes become 32 lowercase hex characters; for example, byte
            // 0x0A is written as "0a".
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] bte = Encoding.GetEncoding("GB2312").GetBytes(inStr);
            byte[] byteResult = md5.ComputeHash(bte);

            string md5Resut = "";
            for (int i = 0; i < byteResult.Length; i++ )
            {
                md5Resut += byteResult[i].ToString("x2");
            }
            return md5Resut;

        }

        /// <summary>
        /// 转换为繁体中文
        /// </summary>
        /// <param name="Str">传入字符串</param>
        /// <returns></returns>
        public string ConvertTraditionalChinese(string str)
        {
            // The locale id passed to StrConv stays 0 unless the installed UI culture name is
            // exactly zh-TW.
            int LCID = 0;
            if (System.Globalization.CultureInfo.InstalledUICulture.Name == "zh-TW")
                LCID = 0x804;
            return Strings.StrConv(str, Microsoft.VisualBasic.VbStrConv.TraditionalChinese, LCID);
        }

        /// <summary>
        /// 加密字符串进行DES加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Encrypt(string Key, string str)
        {
            // Only the first 8 characters of Key are used. This line is outside the try, so a Key
            // shorter than 8 characters, or a null str on the next lines, throws to the caller
            // instead of returning empty. If non-ASCII key characters encode to more than 8 bytes,
            // the key size is invalid; that error is raised inside the try and gives an empty
            // result.
            byte[] rgbKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
            byte[] rgbIV = IV;
            byte[] byteStr = Encoding.UTF8.GetBytes(str);
            try
            {
                DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms,
                    desProvider.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cs.Write(byteStr, 0, byteStr.Length);
                // FlushFinalBlock pads the last block and writes it; until then the final partial
                // block is still buffered. A 5-byte input becomes 8 cipher bytes (12 Base64
                // chars), and an 8-byte input becomes 16 bytes (24 chars).
                cs.FlushFinalBlock();
                return System.Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
                // Even empty input encrypts to one padded block, so an empty return means only
                // that encryption failed.
                return string.Empty;
            }
        }

        /// <summary>
        /// 解密DES字符串
        /// </summary>
        /// <param name="DecryptStr"></param>
        /// <returns></returns>
        public static string Decrypt(string Key, string DecryptStr)
        {
            try
            {
                // Unlike Encrypt, the key substring is taken inside the try, so a short key yields
                // an empty string here. Key characters and IV must match those used by Encrypt.
                byte[] rgbKey = Encoding.UTF8.GetBytes(Key.Substring(0, 8));
                byte[] rgbIV = IV;
                // Input that is not valid Base64 throws FormatException and ends in the
                // empty-string return.
                byte[] byteStr = System.Convert.FromBase64String(DecryptStr);
                DESCryptoServiceProvider desProvider = new DESCryptoServiceProvider();
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms,
                    desProvider.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cs.Write(byteStr, 0, byteStr.Length);
                // Corrupted data or a different key that breaks the padding throws here and is
                // reported as an empty string.
                cs.FlushFinalBlock();
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch
            {
                return string.Empty;
            }
        }

        //记录日志
        public static void WriteLog(string str)
        {
            try
            {
                // Writes to log.txt under the base directory, appends rather than overwriting, and
                // adds a timestamp.
                WriteLog(string.Empty, str, 1, true);
            }
            catch
            {

                throw  ;
            }
            
        }

        //记录日志(文件路径，文本，是否创建，是否插入时间)
        public static void WriteLog(string filePath, string str, int i, bool AppendTime)
        {
            // An i of 0 overwrites the file; any other value appends. With AppendTime, each entry
            // becomes "text [yyyy-MM-dd HH:mm:ss]" followed by CRLF.
            if (string.IsNullOrEmpty(filePath))
                filePath = AppDomain.CurrentDomain.BaseDirectory + "log.txt";

            if (!File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Close();
            }
            StreamWriter sw;
            if (i == 0)
                sw = new StreamWriter(filePath); //create
            else
                sw = File.AppendText(filePath); //append

            try
            {
                StringBuilder myStr = new StringBuilder(str);
                if (AppendTime)
                    myStr.Append(" [" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]");
                myStr.Append("\r\n");
                sw.Write(myStr.ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                // Closing in finally releases the file handle even when the write throws.
                sw.Close();
            }
        }

        //记录日志
        public static void WriteLog(string filePath, List<string> lt, int i)
        {
            // Uses the same create-or-append rule as the overload above, with no timestamp. Each
            // string is written on its own CRLF line, and a null entry becomes a blank line. An
            // empty list with i of 0 leaves the file empty.
            if (string.IsNullOrEmpty(filePath))
                filePath = AppDomain.CurrentDomain.BaseDirectory + "log.txt";

            if (!File.Exists(filePath))
            {
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                fs.Close();
            }
            StreamWriter sw;
            if (i == 0)
                sw = new StreamWriter(filePath); //create
            else
                sw = File.AppendText(filePath); //append

            try
            {
                foreach (string objStr in lt)
                {
                    sw.Write(objStr + "\r\n");
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                sw.Close();
            }
        }

        /// <summary>
        /// 取配置默认值
        /// </summary>
        /// <param name="ConfigName"></param>
        /// <returns></returns>
        public static string GetConfigValue(string ConfigName)
        {
            // Reloads app.config.xml from the base directory on every call. The loop does not stop
            // at the first match, so with duplicate Name attributes the last Value wins. If no
            // element matches, the result is an empty string.
            System.Xml.XmlDataDocument xmldoc = new System.Xml.XmlDataDocument();
            string returnValue = string.Empty;
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "app.config.xml"))
            {
                try
                {
                    xmldoc.Load(AppDomain.CurrentDomain.BaseDirectory + "app.config.xml");
                    // The root element must be named configuration; otherwise conf is null, and
                    // the resulting NullReferenceException is rethrown.
                    XmlNode conf = xmldoc.SelectSingleNode("configuration");
                    foreach (XmlNode objNode in conf.ChildNodes)
                    {
                        // A direct cast, so every child of configuration must be an element. A
                        // comment or text node there throws InvalidCastException.
                        XmlElement objGntaskElement = (XmlElement)objNode;
                        if (objGntaskElement.GetAttribute("Name").ToString() == ConfigName)
                            returnValue = objGntaskElement.GetAttribute("Value").ToString();
                    }
                }
                catch
                {
                    throw;
                }
            }
            else
            {
                // A missing file is an error rather than an empty result, unlike a missing key.
                throw new Exception("Config file does not exist");
            }
            return returnValue;
        }

        #region 获取机器信息
        /// <summary>
        /// 获取MAC地址
        /// </summary>
        /// <returns></returns>
        public string GetMAC()
        {
            // Concatenates the MACs of every IP-enabled adapter in WMI enumeration order, with no
            // separator. Two adapters give 24 hex characters, and none gives an empty string.
            string strReturn = string.Empty;
            using (ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
            {
                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"])
                    {
                        // Splitting on ':' and joining again simply removes the colons, turning
                        // "AA:BB:…" into "AABB…".
                        string[] s = mo["MacAddress"].ToString().Split(':');
                        for (int i = 0; i < s.Length; i++)
                        {
                            strReturn += s[i];
                        }
                    }
                }
            }
            return strReturn;
        }

        /// <summary>
        /// 获取CPUID
        /// </summary>
        /// <returns></returns>
        public string GetCPUID()
        {
            string cpuInfo = string.Empty;
            using (ManagementClass cimobject = new ManagementClass("Win32_Processor"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    // Appends each processor's trimmed ProcessorId with no separator. A processor
                    // with no ProcessorId value makes ToString throw.
                    cpuInfo += mo.Properties["ProcessorId"].Value.ToString().Trim();
                }
            }
            return cpuInfo;
        }

        /// <summary>
        /// 获取硬盘序列号
        /// </summary>
        /// <returns></returns>
        public string GetHardID()
        {
            string strReturn = string.Empty;
            using (ManagementClass cimobject = new ManagementClass("Win32_DiskDrive"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // MediaType is trimmed, stripped of spaces and upper-cased before comparison,
                    // so "Fixed hard disk media" matches and other media types are skipped. This
                    // method collects Model strings, not serial numbers.
                    if ((mo["MediaType"] == null ? "" : mo["MediaType"].ToString().Trim().Replace(" ", "").ToUpper()) == "FIXEDHARDDISKMEDIA")
                        strReturn += (mo["Model"] == null ? "" : mo["Model"].ToString().Trim());
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Like GetHardID, but collects serial numbers, each prefixed with "|". Two fixed disks
        /// give "|S1|S2", so a non-empty result always starts with "|".
        /// </summary>
        public string GetHardID2()
        {
            string strReturn = string.Empty;
            using (ManagementClass cimobject = new ManagementClass("Win32_DiskDrive"))
            {
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // The null check covers only MediaType; a fixed disk with a null SerialNumber
                    // throws on ToString.
                    if (mo["MediaType"] != null && mo["MediaType"].ToString().Trim().Replace(" ", "").ToUpper() == "FIXEDHARDDISKMEDIA")
                        strReturn = strReturn + "|" + mo["SerialNumber"].ToString().Trim();
                }
            }
            return strReturn;

        }
        #endregion

        #region 清理日志
        /// <summary>
        /// 清理日志
        /// </summary>
        public void ClearLogs()
        {
            // Does nothing when LogDirs.xml is absent. Any exception ends the cleanup silently,
            // which can leave it partly done.
            try
            {
                //存储需要清理的目录
                List<string> ltPath = new List<string>();

                //临时存储需要的目录
                List<string> ltTemp = new List<string>();

                //保存天数
                TimeSpan Days = new TimeSpan();

                //如果存在配置文件，则按配置文件执行
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "LogDirs.xml"))
                {
                    //加的参数格式要与文件格式一致
                    XmlDocument doc = new XmlDocument();
                    // doc.ChildNodes[1] assumes the element holding days and dirs comes second
                    // among the document's top-level nodes, for example after an XML declaration.
                    doc.Load(AppDomain.CurrentDomain.BaseDirectory + "LogDirs.xml");


                    //传找到父节点
                    foreach (XmlNode node in doc.ChildNodes[1])
                    {
                        // 如果节点为参数节点，则获取保存的参数值
                        if (node.Name.Equals("days"))
                        {
                            // Without a days node, Days stays zero, so every file is older than it
                            // and all files are deleted. With days set to 7, a file created 10
                            // days ago is removed and one created 3 days ago is kept. Non-numeric
                            // text throws and stops the cleanup.
                            Days = new TimeSpan(Convert.ToInt32(node.InnerText), 0, 0, 0);
                            continue;
                        }

                        // 获取文件夹列表
                        if (node.Name.Equals("dirs"))
                        {
                            foreach (XmlNode node2 in node.ChildNodes)
                            {
                                // The BaseDirectory path ends with a separator, so each entry is
                                // appended as a relative path, for example "Logs".
                                ltPath.Add(AppDomain.CurrentDomain.BaseDirectory + node2.InnerText);
                            }
                            continue;
                        }
                    }
                    //得到目录后处理其下文件
                    foreach (string strPath in ltPath)
                    {
                        // Files from all folders are collected before any deletion, so a missing
                        // configured folder throws here and aborts the cleanup before anything is
                        // deleted. Age is measured from the creation time, not the last write.
                        ltTemp.AddRange(Directory.GetFiles(strPath, "*", SearchOption.AllDirectories).Where(o => DateTime.Now - new FileInfo(o).CreationTime > Days));
                    }
                    foreach (string strPath in ltTemp)
                    {
                        // A file that cannot be deleted, for example because it is locked, stops
                        // the remaining deletions.
                        File.Delete(strPath);
                    }
                    //处理日志数据文件夹,删除找到的日志文件夹中无日志文件的空文件夹。
                    foreach (string strPath in ltPath)
                    {
                        // Runs after the file deletions so that folders emptied by them can be
                        // removed.
                        DeleteEmptyDir(strPath, ltPath);
                    }

                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 递归删除空文件夹
        /// </summary>
        /// <param name="path"></param>
        public static void DeleteEmptyDir(string path, List<string> ltDirs)
        {
            try
            {
                // Works post-order: children first, then this folder. Directory.Delete without
                // recursion fails on a non-empty folder; the catch swallows that, so folders that
                // still hold files survive.
                string[] dirs = Directory.GetDirectories(path);
                //若文件夹数组为空，并且和配置文件目录一致，则跳过
                if (dirs.Length == 0)
                {
                    // A leaf that is itself a configured root is returned from early; the Contains
                    // check below also protects roots at any level.
                    foreach (string strStr in ltDirs)
                    {
                        if (path == strStr)
                            return;
                    }
                }
                for (int i = 0; i < dirs.Length; i++)
                {
                    // Each recursive call has its own try, so one failing subfolder does not stop
                    // its siblings.
                    DeleteEmptyDir(dirs[i], ltDirs);
                }
                // This is an exact string comparison, so a root is protected only when it is
                // spelled exactly as built from the config entry.
                if (!ltDirs.Contains(path))
                    Directory.Delete(path);
            }
            catch (Exception e)
            {

            }
        }
        #endregion
        #region DataSet与XML转换

        /// <summary>
        /// 把DataTable对象的数据转换xml格式的字符串
        /// 上载调用,采用UTF8编码
        /// </summary>
        /// <param name="xmlDS">DataTable对象</param>
        /// <returns>xml格式的字符串</returns>
        public string ConvertDataTableToXML(DataTable xmlDS)
        {
            // Serializes the table through WriteXml into memory as UTF-8 without a BOM, then
            // decodes it back to a trimmed string. A table with no TableName cannot be written by
            // WriteXml; that error, like any other, returns an empty string.
            MemoryStream stream = null;
            XmlTextWriter writer = null;
            try
            {
                stream = new MemoryStream();
                //从stream装载到XmlTextWriter
                writer = new XmlTextWriter(stream, new UTF8Encoding(false));
                //用WriteXml方法写入文件.
                xmlDS.WriteXml(writer);
                // The flush must come before the length is read; otherwise buffered output is
                // missing from the stream.
                writer.Flush();
                int count = (int)stream.Length;
                byte[] arr = new byte[count];
                // Writing left the position at the end, so the stream is rewound before reading
                // the bytes back.
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(arr, 0, count);
                //返回UTF8解码的文本
                UTF8Encoding utf = new UTF8Encoding();
                return utf.GetString(arr).Trim();
            }
            catch
            {
                return string.Empty;
            }
            finally
            {
                // Closing the writer also closes the MemoryStream under it.
                if (writer != null) writer.Close();
            }
        }

        /// <summary>
        /// 将XML文件转换为一个DataSet对象
        /// </summary>
        /// <param name="xmlData">包含XML数据的流</param> 
        /// <returns>一个DataSet对象</returns>
        public DataSet ConvertXMLToDataSet(string xmlData)
        {
            StringReader stream = null;
            XmlTextReader reader = null;
            try
            {
                // ReadXml infers a schema when the XML carries none, producing one table per
                // repeating element.
                DataSet xmlDS = new DataSet();
                stream = new StringReader(xmlData);
                //从stream装载到XmlTextReader
                reader = new XmlTextReader(stream);
                // With no resolver, the reader does not fetch external resources referenced by the
                // document.
                reader.XmlResolver = null;
                //用ReadXml方法写入文件.
                xmlDS.ReadXml(reader);
                return xmlDS;
            }
            catch (Exception ex)
            {
                string strTest = ex.Message;
                // Any failure, including a null xmlData, returns null, so callers must check for
                // null before using the result.
                return null;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
        }



        #endregion

        #region 验证字母和数字
        //验证字母和数字,只允许输入字母、数字、中划线。
        public bool isEnNum(string validateString)
        {
            // ASCII letters, digits and hyphens only, at least one character after trimming. Empty
            // input, whitespace-only input and Chinese characters fail.
            bool returnValue = true;
            Regex r = new Regex(@"^[A-Za-z0-9\-]+$");
            returnValue = r.IsMatch(validateString.Trim());
            return returnValue;
        }
        #endregion

        #region 安全SQL验证
        /// <summary>
        /// 安全SQL验证
        /// </summary>
        /// <param name="validateString"></param>
        /// <returns></returns>
        public bool isSafeSqlStr(string validateString)
        {
            // Empty or whitespace-only input returns true, and a null input is caught and returns
            // false. The keywords are matched as lowercase substrings, so ordinary words such as
            // "order" (contains "or") or "Sandy" (contains "and") are rejected.
            bool returnValue = true;
            try
            {
                if (validateString.Trim() != "")
                {
                    string input = "and|or|exec|execute|insert|select|delete|update|alter|create|drop|count|\\*|chr|char|asc|mid|substring|master|truncate|declare|xp_cmdshell|restore|backup";
                    string[] inputarray = input.Split('|');
                    foreach (string s in inputarray)
                    {
                        if (validateString.ToLower().IndexOf(s) >= 0)
                        {
                            returnValue = false;
                        }
                    }
                    if (returnValue)
                    {
                        // Inside the character class, | is literal too. Any of ; | , [ ] { } % @ *
                        // ! ' rejects the input, so "a@b" returns false.
                        Regex r = new Regex(@"[;|,|\[|\]|\}|\{|%|@|\*|!|\']");
                        if (r.IsMatch(validateString.Trim()))
                            returnValue = false;
                    }
                }
            }
            catch
            {
                returnValue = false;
            }
            return returnValue;
        }

        #endregion

        #region 验证字母、数字和下划线
        //验证字母、数字和下划线,只允许输入字母、数字、中划线和下划线,字母或数字开头，长度50限制。
        public bool isRegularWords(string validateString)
        {
            bool returnValue = true;
            // The first character must be a letter or digit, followed by 0–49 letters, digits,
            // underscores or hyphens, so the trimmed length is 1–50. "a_b-c" passes, and "_abc"
            // and any 51-character string fail.
            Regex r = new Regex(@"^[a-zA-Z0-9][a-zA-Z0-9_-]{0,49}$");
            returnValue = r.IsMatch(validateString.Trim());
            return returnValue;
        }
        #endregion

        #region 两次PING检查IP地址是否正确连接
        /// <summary>
        /// 检查IP地址是否正确连接，PING2个数据包
        /// </summary>
        /// <param name="IPAddress">IP地址</param>
        /// <returns></returns>
        public static bool TestPCConn(string IPAddress)
        {
            try
            {
                // A null or blank address returns false without sending anything.
                if (!string.IsNullOrWhiteSpace(IPAddress))
                {
                    Ping pingSender = new Ping();

                    PingOptions pingoptions = new PingOptions();
                    pingoptions.DontFragment = true;

                    // The payload is 32 ASCII bytes, sent once with DontFragment set and a 500 ms
                    // timeout.
                    string data = "Test Data! Test Data! Test Data!";
                    byte[] buffer = Encoding.ASCII.GetBytes(data);
                    int timeout = 500;

                    PingReply reply = pingSender.Send(IPAddress, timeout, buffer, pingoptions);

                    // Any status other than Success, such as TimedOut or
                    // DestinationHostUnreachable, counts as not connected. An unresolvable host
                    // throws and is caught below.
                    if (reply.Status == IPStatus.Success)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 检查数据库服务器是否连接
        public static bool TestDBConn(string ipAddress)
        {
            bool bRet = false;
            try
            {
                string strIp = ipAddress;
                // Checks only whether a TCP connection to port 80 succeeds within 500 ms; every
                // exception is reported as false.
                string strPort = "80";
                bRet = TestConnection(strIp, int.Parse(strPort), 500);
            }
            catch (Exception ex)
            { 
            
            }
            return bRet;
        }

        /// <summary>  
        /// 测试网络连通性  
        /// </summary>  
        /// <param name="host">主机</param>  
        /// <param name="port">端口</param>  
        /// <param name="millisecondsTimeout">远程主机超时时间,单位:毫秒</param>  
        /// <returns>true可连通,false不可以连通</returns>  
        public static bool TestConnection(string host, int port, int millisecondsTimeout)
        {
            var client = new TcpClient();
            try
            {
                // Starts the connect asynchronously so the wait below can be capped at
                // millisecondsTimeout.
                var result = client.BeginConnect(host, port, null, null);

                result.AsyncWaitHandle.WaitOne(millisecondsTimeout);

                // The result comes from Connected rather than from the wait's return value, so
                // only a connection completed within the window counts. The finally block closes
                // it either way.
                return client.Connected;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                client.Close();
            }
        }
        #endregion

        /// <summary>
        /// Decodes a fixed set of entities. &amp;nbsp; is removed rather than turned into a space.
        /// Because &amp;amp; is replaced after &amp;lt;, "&amp;amp;lt;" becomes "&amp;lt;" rather
        /// than "&lt;". Because &amp;#183; is replaced after &amp;amp;, "&amp;amp;#183;" ends up as
        /// "·". A null input throws.
        /// </summary>
        public static string ChangeTxT(string Meaning)
        {
            Meaning = Meaning.Replace("&nbsp;", "");
            Meaning = Meaning.Replace("&lt;", "<");
            Meaning = Meaning.Replace("&gt;", ">");
            Meaning = Meaning.Replace("&apos;", "'");
            Meaning = Meaning.Replace("&quot;", "\"");
            Meaning = Meaning.Replace("&amp;", "&");
            Meaning = Meaning.Replace("&#183;", "·");
            return Meaning;
        }
    }

    /// <summary>
    /// The states are string codes "1", "2" and "3", so they compare as strings, not numbers. The
    /// fields are static and not readonly, so code can reassign them at run time.
    /// </summary>
    public struct WorkOrderState
    {
        public static string UnProd = "1";
        public static string Proding = "2";
        public static string ProdEnd = "3";
    }

    /// <summary>
    /// 操作方式：新增、修改、删除
    /// </summary>
    public struct OperateMode
    {
        /// <summary>
        /// Each value equals its field name.
        /// </summary>
        public static string Add = "Add";
        public static string Upt = "Upt";
        public static string Del = "Del";
    }
    /// <summary>
    /// 设备类型：混炼、称量
    /// </summary>
    public struct EquipType
    {
        public static string AWS = "AWS";
        public static string MWS = "MWS";
    }
}
