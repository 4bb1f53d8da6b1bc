/*
 * Loads the application settings and the multi-language text in the static constructor, which runs
 * once per application domain before the first page of this type or any subclass is created. The
 * settings from appSettings go into shared Mtd members. LoadLanguage then reads five XML files
 * into XmlDocuments and turns them into lookup structures on Mtd: a mapping table from form and
 * control to word code, word-bank tables with one row per word and language, and a nested message
 * dictionary. Each table and dictionary loader in this class rebuilds its structure from scratch.
 * Every catch block rethrows, so a failure here stops the type from initializing.
 */
using AutoScaleWeb.Common;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Xml;

namespace AutoScaleWeb.page_template
{
    /// <summary>
    /// Pages inherit from this class so that the static loading runs before any page is used; the
    /// class adds no instance members of its own.
    /// </summary>
    public class BasePage_MultiLanguage : System.Web.UI.Page
    {
       


        /// <summary>
        /// Runs once per application domain. Every key read here must exist in appSettings, because
        /// ToString is called on the value and a missing key gives null. Each flag is true only for
        /// the exact, case-sensitive value "Y", so "y" or "Yes" gives false.
        /// </summary>
        static BasePage_MultiLanguage()
        {
            Mtd.BU_Code = ConfigurationManager.AppSettings["BU_Code"].ToString();
            Mtd.MESExist = ConfigurationManager.AppSettings["MESExist"].ToString()=="Y"?true:false;
            Mtd.FormulaNeedVerify = ConfigurationManager.AppSettings["FormulaNeedVerify"].ToString()=="Y"?true:false;
            Mtd.IntegratedDbMode = ConfigurationManager.AppSettings["IntegratedDbMode"].ToString()=="Y"?true:false;
            Mtd.IntelligentMode = ConfigurationManager.AppSettings["IntelligentMode"].ToString()=="Y"?true:false;
            Mtd.filePath = ConfigurationManager.AppSettings["filePath"].ToString();

            LoadLanguage();
        }

        #region 讀取語系相關data
        /// <summary>
        /// 讀取語系相關data
        /// </summary>
        private static void LoadLanguage()
        {
            try
            {
                // The XML documents must be loaded first, because each loader that follows reads
                // from them. None of the four loaders in this class reads another loader's output.
                LoadMultiLanguageXml();
                LoadMultiLanguageMappingData();
                LoadMultiLanguageWordBankData();
                LoadMultiLanguageMessageData();
                LoadMultiLanguageWordBankData_AWS();
                // The MWS word bank is built by a method on Mtd rather than in this class.
                Mtd.LoadMultiLanguageWordBankData_MWS();
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion


        #region 讀取語系相關data
        /// <summary>
        /// 讀取語系相關data
        /// </summary>
        private static void LoadMultiLanguageXml()
        {
            try
            {
                #region 讀取語系xml
                // The documents are replaced only while at least one of them is still null. Once
                // all five exist, a later call loads nothing, even if the files have changed on
                // disk.
                if (Mtd.xmlDocMapping == null || Mtd.xmlDocWordBank == null || Mtd.xmlDocMessage == null || Mtd.xmlDocMessage_AWS == null || Mtd.xmlDocMessage_MWS == null)
                {
                    Mtd.xmlDocMapping = new XmlDocument();
                    Mtd.xmlDocWordBank = new XmlDocument();
                    Mtd.xmlDocMessage = new XmlDocument();
                    Mtd.xmlDocMessage_AWS = new XmlDocument();
                    Mtd.xmlDocMessage_MWS = new XmlDocument();
                    // A missing file leaves an empty XmlDocument whose DocumentElement is null,
                    // and the loaders test for that case before reading.
                    if (File.Exists(Mtd.filePathMapping))
                    {
                        Mtd.xmlDocMapping.Load(Mtd.filePathMapping);
                    }
                    if (File.Exists(Mtd.filePathWordBank))
                    {
                        Mtd.xmlDocWordBank.Load(Mtd.filePathWordBank);
                    }
                    if (File.Exists(Mtd.filePathMessage))
                    {
                        Mtd.xmlDocMessage.Load(Mtd.filePathMessage);
                    }
                    if (File.Exists(Mtd.filePathWordBank_AWS))
                    {
                        Mtd.xmlDocMessage_AWS.Load(Mtd.filePathWordBank_AWS);
                    }
                    if (File.Exists(Mtd.filePathWordBank_MWS))
                    {
                        Mtd.xmlDocMessage_MWS.Load(Mtd.filePathWordBank_MWS);
                    }
                }
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 建立語系xml檔
        /// <summary>
        /// 建立語系xml檔
        /// </summary>
        private static void CreateXmlFile(string pFilePath)
        {
            try
            {
                // Writes a new file that holds only an XML declaration and an empty Root element;
                // an existing file is left untouched.
                if (!File.Exists(pFilePath))
                {
                    //因路徑不存在,所以需先新增該路徑檔夾.
                    string directoryPath = Path.GetDirectoryName(pFilePath);
                    // CreateDirectory also creates any missing parent folders.
                    if (!Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }
                    //檢查xml檔案所在路徑有否存在,才新增/修改xml檔案.
                    if (Directory.Exists(directoryPath))
                    {
                        XmlDocument doc = new XmlDocument();
                        
                        XmlNode xmlConfigurationNode = doc.CreateXmlDeclaration("1.0", "utf-8", "");
                        doc.AppendChild(xmlConfigurationNode);

                        XmlNode root = doc.CreateElement("Root");
                        doc.AppendChild(root);
                        doc.Save(pFilePath);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 讀取語系字典檔
        /// <summary>
        /// 讀取語系字典檔
        /// </summary>
        private static void LoadMultiLanguageWordBankData()
        {
            try
            {
                // The table is rebuilt on every call with three string columns. It is therefore
                // empty rather than null when the word-bank file is missing or has no root.
                Mtd.dtWordBank = new DataTable();
                Mtd.dtWordBank.Columns.Add("WordCode");
                Mtd.dtWordBank.Columns.Add("LanguageCode");
                Mtd.dtWordBank.Columns.Add("LanguageText");
                if (Mtd.xmlDocWordBank != null && Mtd.xmlDocWordBank.DocumentElement != null)
                {
                    //讀取PG/EM字典檔
                    DataTable dt = Mtd.dtWordBank;
                    string wordCode = "";
                    // GetElementsByTagName matches WordCode elements at any depth under the root,
                    // not only direct children. For example, a WordCode with Code "W1" and two
                    // child elements with LanguageCode "en" and "zh" produces two rows, both with
                    // WordCode W1.
                    foreach (var xmlWordCode in Mtd.xmlDocWordBank.DocumentElement.GetElementsByTagName("WordCode"))
                    {
                        XmlElement wordCodeElement = xmlWordCode as XmlElement;
                        if (wordCodeElement != null)
                        {
                            wordCode = wordCodeElement.GetAttribute("Code");
                            foreach (var xmlLanguage in wordCodeElement.ChildNodes)
                            {
                                // Text and comment children fail the cast and are skipped, so each
                                // child element of any name becomes one row. An absent attribute
                                // is stored as an empty string, because GetAttribute returns empty
                                // for a missing attribute.
                                XmlElement languageElement = xmlLanguage as XmlElement;
                                if (languageElement != null)
                                {
                                    DataRow row = dt.NewRow();
                                    row["WordCode"] = wordCode;
                                    row["LanguageCode"] = languageElement.GetAttribute("LanguageCode");
                                    row["LanguageText"] = languageElement.GetAttribute("LanguageText");
                                    // Uniqueness is not enforced, so a repeated code or language
                                    // gives a repeated row.
                                    dt.Rows.Add(row);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion


        #region 讀取MESSAGE的語系字典檔
        /// <summary>
        /// 讀取語系字典檔
        /// </summary>
        private static void LoadMultiLanguageMessageData()
        {
            try
            {
                // Maps a word code to a dictionary from language code to text, for example "M01"
                // to { "en" to "Saved" }.
                Mtd.dicMessage = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> { };
                if (Mtd.xmlDocMessage != null && Mtd.xmlDocMessage.DocumentElement != null)
                {
                    //讀取PG/EM字典檔
                    System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> dic = Mtd.dicMessage;
                    string wordCode = "";
                    string LanguageCode = "";
                    string LanguageText = "";
                    foreach (var xmlWordCode in Mtd.xmlDocMessage.DocumentElement.GetElementsByTagName("WordCode"))
                    {
                        XmlElement wordCodeElement = xmlWordCode as XmlElement;
                        if (wordCodeElement != null)
                        {
                            wordCode = wordCodeElement.GetAttribute("Code");

                            // A WordCode element with a blank Code is skipped entirely, together
                            // with its children.
                            if (!string.IsNullOrWhiteSpace(wordCode))
                            {
                                var inside_dic = new System.Collections.Generic.Dictionary<string, string> { };
                                foreach (var languageEle in wordCodeElement.ChildNodes)
                                {
                                    XmlElement languageElement = languageEle as XmlElement;
                                    if (languageElement != null)
                                    {
                                        LanguageCode = languageElement.GetAttribute("LanguageCode");
                                        LanguageText = languageElement.GetAttribute("LanguageText");

                                        // Children without a LanguageCode are dropped, but an
                                        // empty LanguageText is still kept.
                                        if (!string.IsNullOrWhiteSpace(LanguageCode))
                                        {
                                            // Dictionary.Add throws ArgumentException when the
                                            // same LanguageCode appears twice under one WordCode.
                                            // The exception is rethrown and stops the static load.
                                            inside_dic.Add(LanguageCode, LanguageText);
                                        }

                                    }
                                }

                                // A Code that repeats anywhere in the file also throws here. The
                                // DataTable loaders, by contrast, accept duplicates.
                                dic.Add(wordCode, inside_dic);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion


        #region 讀取語系對應檔
        /// <summary>
        /// 讀取語系對應檔
        /// </summary>
        private static void LoadMultiLanguageMappingData()
        {
            try
            {
                // Rebuilt on every call; each row ties one control on one form to a word code.
                Mtd.dtMapping = new DataTable();
                Mtd.dtMapping.Columns.Add("FormName");
                Mtd.dtMapping.Columns.Add("FormNameText");
                Mtd.dtMapping.Columns.Add("ControlName");
                Mtd.dtMapping.Columns.Add("WordCode");
                if (Mtd.xmlDocMapping != null && Mtd.xmlDocMapping.DocumentElement != null)
                {
                    //讀取PG/EM語系對應
                    DataTable dtTemp = Mtd.dtMapping;
                    string formName = "";
                    string formNameText = "";
                    // Form elements are matched at any depth. Each child element of a form becomes
                    // one row that carries the form's Name and Description.
                    foreach (var xmlForm in Mtd.xmlDocMapping.DocumentElement.GetElementsByTagName("Form"))
                    {
                        XmlElement formElement = xmlForm as XmlElement;
                        if (formElement != null)
                        {
                            formName = formElement.GetAttribute("Name");
                            formNameText = formElement.GetAttribute("Description");
                            // count tracks element children only, so a form that contains only
                            // text or comments counts as empty.
                            int count = 0;
                            foreach (var xmlControl in formElement.ChildNodes)
                            {
                                XmlElement controlElement = xmlControl as XmlElement;
                                if (controlElement != null)
                                {
                                    DataRow row = dtTemp.NewRow();
                                    row["FormName"] = formName;
                                    row["FormNameText"] = formNameText;
                                    row["ControlName"] = controlElement.GetAttribute("ControlName");
                                    row["WordCode"] = controlElement.GetAttribute("WordCode");
                                    dtTemp.Rows.Add(row);
                                    count++;
                                }
                            }
                            // A form without control elements still gets one row with an empty
                            // ControlName and WordCode, so its name and description stay in the
                            // table. For example, a Form with Name "F1" and Description "Main" and
                            // no children yields the single row (F1, Main, "", "").
                            if (count == 0)
                            {
                                //無child,新增一筆 row放畫面中文,Form欄位中文
                                DataRow row = dtTemp.NewRow();
                                row["FormName"] = formName;
                                row["FormNameText"] = formNameText;
                                row["ControlName"] = "";
                                row["WordCode"] = "";
                                dtTemp.Rows.Add(row);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region 讀取AWS語系字典檔
        /// <summary>
        /// 讀取語系字典檔
        /// </summary>
        private static void LoadMultiLanguageWordBankData_AWS()
        {
            try
            {
                // Uses the same columns and the same row-per-language rule as dtWordBank, but
                // reads from the document held in Mtd.xmlDocMessage_AWS.
                Mtd.dtWordBank_AWS = new DataTable();
                Mtd.dtWordBank_AWS.Columns.Add("WordCode");
                Mtd.dtWordBank_AWS.Columns.Add("LanguageCode");
                Mtd.dtWordBank_AWS.Columns.Add("LanguageText");
                if (Mtd.xmlDocMessage_AWS != null && Mtd.xmlDocMessage_AWS.DocumentElement != null)
                {
                    //讀取PG/EM字典檔
                    DataTable dt = Mtd.dtWordBank_AWS;
                    string wordCode = "";
                    foreach (var xmlWordCode in Mtd.xmlDocMessage_AWS.DocumentElement.GetElementsByTagName("WordCode"))
                    {
                        XmlElement wordCodeElement = xmlWordCode as XmlElement;
                        if (wordCodeElement != null)
                        {
                            wordCode = wordCodeElement.GetAttribute("Code");
                            foreach (var xmlLanguage in wordCodeElement.ChildNodes)
                            {
                                XmlElement languageElement = xmlLanguage as XmlElement;
                                if (languageElement != null)
                                {
                                    DataRow row = dt.NewRow();
                                    row["WordCode"] = wordCode;
                                    row["LanguageCode"] = languageElement.GetAttribute("LanguageCode");
                                    row["LanguageText"] = languageElement.GetAttribute("LanguageText");
                                    dt.Rows.Add(row);
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

    }
}
