/*
 * Builds display tables for codes held in the t_SYS_WordBank database table and in alarm logs,
 * translated into the user's language. Translations come from a table of WordCode, LanguageCode
 * and LanguageText rows, taken from Mtd.dtWordBank_AWS or, when that is null, read from an XML
 * file by ReadXmlToDtMultiWordBank. Each query method builds SQL text with string inputs passed
 * through SqlEscape, runs it through the shared DB helper, joins the result in memory with the
 * translation rows for the language in the ASP.NET session, and copies the matches into a new
 * DataTable. Callers therefore need a current HttpContext whose Session["language"] is set.
 */
using System;
using System.Data;
using AutoScaleWeb.dbHelper;
using System.Linq;
using System.Xml;
using System.Text;
using AutoScaleWeb.Common;
using System.Globalization;

namespace AutoScaleWeb.DAL.AWS
{
    public class D_WordBank
    {
        /// <summary>
        /// One DB helper per D_WordBank instance, used by every query method here.
        /// </summary>
        private DB db = new dbHelper.DB();

        /// <summary>
        /// TypeCode 1 returns the raw WordCode list for the group, 2 returns translated names, 3
        /// returns code and name pairs, and 4 returns the code prefixed to the name; any other
        /// value returns an empty table with no columns.
        /// </summary>
        public DataTable GetWordsXml(string WordClassCode, int TypeCode)
        {
            try
            {
                // Type 1 needs no translation, so it returns before the word bank is loaded.
                if (TypeCode == 1)
                {
                    DataTable dtCodes = db.ExecuteDataTable(string.Format(@"
                      select WordCode
                      from AWS_V5.dbo.[t_SYS_WordBank]
                      where [WordGroup] = '{0}'
                      order by SortID
                    ", SqlEscape(WordClassCode)));

                    return dtCodes;
                }

                // When the shared table is null, the XML is read into this local variable only, so
                // each such call reads the file again.
                var dtorigin = Mtd.dtWordBank_AWS;

                if (dtorigin == null)
                {
                    ReadXmlToDtMultiWordBank(Mtd.filePathWordBank_AWS, ref dtorigin);
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(@"
                  select [WordCode],[SortID],LanguageWordCode
                  from AWS_V5.dbo.[t_SYS_WordBank]
                  where [WordGroup] = '{0}'
                  order by SortID
                ", SqlEscape(WordClassCode));

                string sql = sb.ToString();

                var dbTable = db.ExecuteDataTable(sql);

                // Column names and order match what existing callers bind to; rows are added
                // positionally below, so the Rows.Add arguments must follow the Columns.Add order.
                DataTable dtRetval = new DataTable();//建立與舊版DataTable相同格式的DataTable

                switch (TypeCode)
                {
                    case 2://文字
                        dtRetval.Columns.Add("WordName");

                        // Inner join: a database row whose LanguageWordCode has no translation in
                        // the session language is dropped rather than shown untranslated. Both
                        // keys are trimmed so padded values still match, and Trim requires
                        // LanguageWordCode and WordCode to be non-null.
                        var WordsValues =
                            from d in dbTable.AsEnumerable()
                            join w in dtorigin.AsEnumerable()
                                on d.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode").Trim()
                            select new { d, w }
                            into a
                            where a.w.Field<string>("LanguageCode").Trim() == System.Web.HttpContext.Current.Session["language"].ToString()
                            orderby a.d.Field<string>("SortID")
                            select new { WordName = a.w.Field<string>("LanguageText") };

                        // ToList runs the query before rows are added; the session language is
                        // read once per joined row during that run.
                        WordsValues.ToList().ForEach(q => dtRetval.Rows.Add(q.WordName));

                        break;
                    case 3://下拉
                        dtRetval.Columns.Add("WordCode");
                        dtRetval.Columns.Add("WordName");

                        var CodeNameValues =
                            from d in dbTable.AsEnumerable()
                            join w in dtorigin.AsEnumerable()
                                on d.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode").Trim()
                            select new { d, w }
                            into a
                            where a.w.Field<string>("LanguageCode").Trim() == System.Web.HttpContext.Current.Session["language"].ToString()
                            orderby a.d.Field<string>("SortID")
                            select new { WordCode = a.d.Field<string>("WordCode"), WordName = a.w.Field<string>("LanguageText") };

                        // Each row is a value and label pair, WordCode first and translated text
                        // second.
                        CodeNameValues.ToList().ForEach(q => dtRetval.Rows.Add(q.WordCode, q.WordName));

                        break;
                    case 4://GridView 切換 LanguageText
                        dtRetval.Columns.Add("WordCode");
                        dtRetval.Columns.Add("WordName");

                        var NameValues =
                            from d in dbTable.AsEnumerable()
                            join w in dtorigin.AsEnumerable()
                                on d.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode").Trim()
                            select new { d, w }
                            into a
                            where a.w.Field<string>("LanguageCode").Trim() == System.Web.HttpContext.Current.Session["language"].ToString()
                            orderby a.d.Field<string>("SortID")
                            select
                                new
                                {
                                    // WordName joins the code and the translation with a hyphen;
                                    // for example WordCode "A01" with LanguageText "Start" gives
                                    // "A01-Start".
                                    WordCode = a.d.Field<string>("WordCode"),
                                    WordName = a.d.Field<string>("WordCode") + "-" + a.w.Field<string>("LanguageText")
                                };

                        NameValues.ToList().ForEach(q => dtRetval.Rows.Add(q.WordCode, q.WordName));

                        break;
                }
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns alarm log rows between From and To inclusive, optionally limited to one
        /// AlarmGroup, with group and message translated into the session language and ordered
        /// newest first.
        /// </summary>
        public DataTable GetAlarmLog(string Corp, int MachineID, DateTime From, DateTime To, string AlarmGroup)
        {
            try
            {
                var dtorigin = Mtd.dtWordBank_AWS;

                if (dtorigin == null)
                {
                    ReadXmlToDtMultiWordBank(Mtd.filePathWordBank_AWS, ref dtorigin);
                }
                StringBuilder sb = new StringBuilder();
                // InvariantInfo keeps the date text independent of the server culture, so the SQL
                // literal always follows Mtd.DBDateTimeFormat.
                var strDateFrom = From.ToString(Mtd.DBDateTimeFormat, DateTimeFormatInfo.InvariantInfo);
                var strDateTo = To.ToString(Mtd.DBDateTimeFormat, DateTimeFormatInfo.InvariantInfo);

                // Outside integrated mode the local tables are queried with no Corp or MachineID
                // filter; in integrated mode the [PMS].[dbo] log table is filtered by both, with
                // MachineID written as a bare integer.
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmMsg AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from t_SYS_AlarmLog t1
                     left join t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where AlarmTime >= '{0}' and AlarmTime <= '{1}' ", strDateFrom, strDateTo);
                }
                else
                {
                    // AlarmMsg is selected twice, as AlarmCode and AlarmMsg, so the original code
                    // survives after AlarmMsg is replaced by its translation. Style 120 yields
                    // text like "yyyy-mm-dd hh:mi:ss", which sorts chronologically as a string.
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmMsg AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from [PMS].[dbo].[t_SYS_AlarmLog] t1
                     left join AWS_V5.dbo.t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where t1.Corp='{2}' and t1.MachineID={3} and AlarmTime >= '{0}' and AlarmTime <= '{1}' ", strDateFrom, strDateTo, SqlEscape(Corp), MachineID);
                }

                // The filter is appended after the WHERE clause built above, so it is ANDed with
                // the date range.
                if (!string.IsNullOrWhiteSpace(AlarmGroup))
                    sb.AppendFormat(" and AlarmGroup='{0}'", SqlEscape(AlarmGroup));

                var dbTable = db.ExecuteDataTable(sb.ToString());
                // Left join on the message code: DefaultIfEmpty keeps alarms with no translation,
                // giving w as null, which the AlarmMsg selection below checks.
                var NameValues =
                    from a in dbTable.AsEnumerable()
                    join wb in dtorigin.AsEnumerable().Where(x => x.Field<string>("LanguageCode").Trim() == System.Web.HttpContext.Current.Session["language"].ToString())
                        on a.Field<string>("AlarmCode").Trim() equals wb.Field<string>("WordCode").Trim() into ws
                    from w in ws.DefaultIfEmpty()
                    select new { a, w };

                // Inner join on the group: an alarm whose AlarmGroup, or "" when it is null,
                // matches no WordCode in the session language is left out of the result.
                var NameValues2 =
                    from a in NameValues
                    join w in dtorigin.AsEnumerable()
                        on (a.a.Field<string>("AlarmGroup") ?? "").Trim() equals w.Field<string>("WordCode").Trim()
                    select new { a, w }
                    into list
                    where list.w.Field<string>("LanguageCode").Trim() == System.Web.HttpContext.Current.Session["language"].ToString()
                    orderby list.a.a.Field<string>("AlarmTime") descending
                    select
                        new
                        {
                            // Falls back to the database value when LanguageText is null; a
                            // missing XML attribute yields an empty string rather than null, so it
                            // does not take the fallback.
                            AlarmGroup = list.w.Field<string>("LanguageText") == null ?
                            list.a.a.Field<string>("AlarmGroup") : list.w.Field<string>("LanguageText"),//可能為null值因為舊版PMS中沒有此警報。為0代表無異常，使用原值。
                            AlarmTime = list.a.a.Field<string>("AlarmTime"),
                            AlarmCode = list.a.a.Field<string>("AlarmCode"),
                            AlarmMsg = list.a.w == null || list.a.w.Field<string>("LanguageText") == null ?
                            list.a.a.Field<string>("AlarmMsg") : list.a.w.Field<string>("LanguageText"),//可能為null值因為舊版PMS中沒有此警報。為0代表無異常，使用原值。
                            Notes = list.a.a.Field<string>("Notes")
                        };

                // Clone copies only the schema, so the columns are AlarmGroup, AlarmCode,
                // AlarmMsg, Notes, AlarmTime, and the Rows.Add below must supply values in that
                // order.
                DataTable dtRetval = dbTable.Clone();
                NameValues2.ToList().ForEach(
                    q => dtRetval.Rows.Add(q.AlarmGroup, q.AlarmCode, q.AlarmMsg, q.Notes, q.AlarmTime)
                    );
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Like GetAlarmLog, but only the RowNum most recent alarms are fetched, by wrapping the
        /// query in select top RowNum and sorting the outer query by AlarmTime descending.
        /// </summary>
        public DataTable GetAlarmLog2(string Corp, int MachineID, DateTime DateFrom, DateTime DateTo, string AlarmGroup, int RowNum)
        {
            try
            {
                var dtorigin = Mtd.dtWordBank_AWS;
                if (dtorigin == null)
                {
                    ReadXmlToDtMultiWordBank(Mtd.filePathWordBank_AWS, ref dtorigin);
                }

                StringBuilder sb = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    // The opening of the wrapper must come first; the WHERE clause and the
                    // optional group filter go inside it, and the closing ")a order by" is
                    // appended last.
                    sb.AppendLine(string.Format("select top {0} * from (", RowNum));
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmMsg AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from t_SYS_AlarmLog t1
                     left join t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where AlarmTime >= '{0}' and AlarmTime <= '{1}' ", DateFrom.ToString(Mtd.DBDateTimeFormat, DateTimeFormatInfo.InvariantInfo), DateTo.ToString(Mtd.DBDateTimeFormat, DateTimeFormatInfo.InvariantInfo));

                }
                else
                {
                    sb.AppendLine(string.Format("select top {0} * from (",RowNum));
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmMsg AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from [PMS].[dbo].[t_SYS_AlarmLog] t1
                     left join AWS_V5.dbo.t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where t1.Corp='{2}' and t1.MachineID={3} and AlarmTime >= '{0}' and AlarmTime <= '{1}' ", DateFrom.ToString(Mtd.DBDateTimeFormat, DateTimeFormatInfo.InvariantInfo), DateTo.ToString(Mtd.DBDateTimeFormat, DateTimeFormatInfo.InvariantInfo), SqlEscape(Corp), MachineID);
                }

                // Appended before the closing parenthesis, so the filter applies inside the
                // subquery before TOP limits the rows.
                if (!string.IsNullOrWhiteSpace(AlarmGroup))
                    sb.AppendFormat(" and AlarmGroup='{0}'", SqlEscape(AlarmGroup));

                // TOP applies in the order of this ORDER BY, so, for example, RowNum 50 keeps the
                // 50 latest alarm times; RowNum 0 returns no rows.
                sb.AppendLine(")a order by AlarmTime desc");

                var dbTable = db.ExecuteDataTable(sb.ToString());
                // Here the message join is an inner join, unlike GetAlarmLog, so alarms whose
                // AlarmMsg has no translation in the session language are dropped after TOP. The
                // result can therefore hold fewer than RowNum rows.
                var NameValues =
                    from a in dbTable.AsEnumerable()
                    join w in dtorigin.AsEnumerable()
                        on a.Field<string>("AlarmMsg").Trim() equals w.Field<string>("WordCode").Trim()
                    select new { a, w }
                    into list
                    where list.w.Field<string>("LanguageCode").Trim() == System.Web.HttpContext.Current.Session["language"].ToString().Trim()
                    select new { list.a, list.w };

                // The second inner join, on the group, can also remove rows; the null AlarmGroup
                // of a failed SQL left join becomes "" before trimming.
                var NameValues2 =
                    from a in NameValues
                    join w in dtorigin.AsEnumerable()
                            on (a.a.Field<string>("AlarmGroup") ?? "").Trim() equals w.Field<string>("WordCode").Trim()
                    select new { a, w }
                    into list
                    where list.w.Field<string>("LanguageCode").Trim() ==
                         System.Web.HttpContext.Current.Session["language"].ToString().Trim()
                    orderby list.a.a.Field<string>("AlarmTime") descending
                    select
                        new
                        {
                            // Falls back to the raw group or message when the matched LanguageText
                            // is null.
                            AlarmGroup = list.w.Field<string>("LanguageText") == null ?
                                        list.a.a.Field<string>("AlarmGroup") : list.w.Field<string>("LanguageText"),//可能為null值因為舊版PMS中沒有此警報。為0代表無異常，使用原值。
                            AlarmTime = list.a.a.Field<string>("AlarmTime"),
                            AlarmCode = list.a.a.Field<string>("AlarmCode"),
                            AlarmMsg = list.a.w.Field<string>("LanguageText") == null ?
                            list.a.a.Field<string>("AlarmMsg") : list.a.w.Field<string>("LanguageText"),//可能為null值因為舊版PMS中沒有此警報。為0代表無異常，使用原值。
                            Notes = list.a.a.Field<string>("Notes")
                        };

                // Same positional rule as GetAlarmLog: the values passed to Rows.Add must follow
                // the order of the cloned columns.
                DataTable dtRetval = dbTable.Clone();
                NameValues2.ToList().ForEach(
                    q => dtRetval.Rows.Add(q.AlarmGroup, q.AlarmCode, q.AlarmMsg, q.Notes, q.AlarmTime)
                    );
                return dtRetval;
            }
            catch 
            {
                throw;
            }
        }


        //------------------------------------------ 章魚函式 ------------------------------------------

        /// <summary>
        /// 讀XML到DataTable(多XML版)
        /// </summary>
        /// <param name="pFilePath">XML檔路徑</param>
        /// <param name="pDt">DataTable(指定Table Schema)</param>
        public void ReadXmlToDtMultiWordBank(string pFilePath, ref DataTable pDt)
        {
            // pDt is always replaced with a new three-column table, even when the file is missing,
            // so callers get an empty table, not null, and later joins then match nothing.
            try
            {
                //Define our dataset with is structure from the schema
                pDt = new DataTable();
                // Column order is WordCode, LanguageCode, LanguageText; the Rows.Add below fills
                // them positionally.
                pDt.Columns.Add("WordCode");
                pDt.Columns.Add("LanguageCode");
                pDt.Columns.Add("LanguageText");

                // A missing file is not an error; the method returns the empty table.
                if (System.IO.File.Exists(pFilePath))
                {
                    //Now define our document element
                    XmlDocument d = new XmlDocument();
                    // With no resolver, external resources referenced by the XML, such as DTDs,
                    // are not fetched while loading.
                    d.XmlResolver = null;
                    //Load the XML
                    d.Load(pFilePath);
                    //Now we're ready to read the XML
                    if (d != null)
                    {

                        // GetElementsByTagName finds WordCode elements at any depth below the
                        // root, not only its direct children.
                        var m_NodeList = d.DocumentElement.GetElementsByTagName("WordCode");

                        // Every WordCode element yields one row for each of its child elements, so
                        // a code with three language children gives three rows sharing the same
                        // Code attribute.
                        foreach (var wordXmlNode in m_NodeList)
                        {
                            // Only element nodes are kept; text, comment and other child nodes are
                            // skipped.
                            var wordXmlElement = wordXmlNode as XmlElement;

                            if (wordXmlElement != null)
                            {
                                //取得WordCode
                                var code = wordXmlElement.GetAttribute("Code");

                                //再取得其下LanguageCode
                                foreach (XmlNode languageXmlNode in wordXmlElement.ChildNodes)
                                {
                                    // GetAttribute returns an empty string for a missing
                                    // attribute, so such rows hold "" rather than DBNull.
                                    var languageXmlElement = languageXmlNode as XmlElement;
                                    if (languageXmlElement != null)
                                    {
                                        //將每組組LanguageCode建立DataRow，並於最後加進DataTable
                                        pDt.Rows.Add(code, languageXmlElement.GetAttribute("LanguageCode"),
                                            languageXmlElement.GetAttribute("LanguageText"));
                                    }
                                }

                            }
                        }

                    }
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b, and null stays null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
