/*
 * Reads word bank, process configuration and alarm log rows with ad hoc SQL, then turns their
 * language word codes into text for the language held in the web session. Each query method, apart
 * from the TypeCode 1 path of GetWordsXml, first takes the shared multilingual word bank table
 * from Common.Mtd and loads it if it is still null. It then runs its SQL through the DB helper and
 * joins the result in memory with that cache on trimmed word codes, keeping only cache entries
 * whose LanguageCode equals Session["language"]. The joined rows are copied into a new DataTable
 * for the caller, and string arguments are put into the SQL text with their single quotes doubled.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using AutoScaleWeb.Model;
using System.Web;

namespace AutoScaleWeb.DAL.MWS
{
    public class D_WordBank
    {
        /// <summary>
        /// One helper instance per D_WordBank object, used for every query this class runs.
        /// </summary>
        private AutoScaleWeb.dbHelper.DB db = new AutoScaleWeb.dbHelper.DB();

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, so O'Neil
        /// becomes O''Neil; null is passed through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// TypeCode picks the output shape: 1 gives raw WordCode rows straight from SQL, 2 gives
        /// WordName only, 3 gives WordCode and WordName, and 4 gives WordCode plus a "code-text"
        /// WordName. Any other value still runs the query but returns an empty table with no
        /// columns.
        /// </summary>
        public DataTable GetWordsXml(string WordClassCode, int TypeCode) {
            try
            {
                // The TypeCode 1 path skips the word bank cache and the session entirely, so it is
                // the only path that works without an HTTP session.
                if (TypeCode == 1)
                {
                    return db.ExecuteDataTable(string.Format(@"
                      select WordCode
                      from OBVOVEX.dbo.[t_SYS_WordBank]
                      where [WordGroup] = '{0}'
                      order by SortID
                    ", EscapeSql(WordClassCode)));
                }

                // Shared cache of every language's texts; it is reloaded here only when null, so a
                // populated cache is reused as is across requests.
                DataTable dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                if (dtWordBank_MWS == null)
                {
                    Common.Mtd.LoadMultiLanguageWordBankData_MWS();
                    dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                }

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(@"
                  select [WordCode],[SortID],LanguageWordCode
                  from OBVOVEX.dbo.[t_SYS_WordBank]
                  where [WordGroup] = '{0}'
                  order by SortID
                ", EscapeSql(WordClassCode));
                // LanguageWordCode is the key into the cache; because the join below is inner, a
                // word with no text in the session language does not appear in the result.
                DataTable dt_left = db.ExecuteDataTable( sb.ToString());

                // The result columns are added per case, so the column set depends entirely on
                // TypeCode.
                DataTable dt = new DataTable();
                switch (TypeCode) {
                    case 2:
                        // Session["language"] is compared without trimming here, while the cache
                        // side is trimmed, so a session value with stray spaces matches nothing.
                        dt.Columns.Add("WordName");
                        (from d in dt_left.AsEnumerable()
                         join w in dtWordBank_MWS.AsEnumerable()
                         on d.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode").Trim()
                         where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString()
                         orderby d.Field<string>("SortID")
                         select new
                         {
                             WordName = w.Field<string>("LanguageText")
                         }
                        ).ToList().ForEach(q =>
                        {
                            dt.Rows.Add(new object[] { q.WordName });
                        });
                        break;
                    // Same join and SortID ordering as case 2, but the raw WordCode is kept beside
                    // the translated text, which suits value/label bindings.
                    case 3:
                        dt.Columns.Add("WordCode");
                        dt.Columns.Add("WordName");
                        (from d in dt_left.AsEnumerable()
                         join w in dtWordBank_MWS.AsEnumerable()
                         on d.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode").Trim()
                         where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString()
                         orderby d.Field<string>("SortID")
                         select new
                         {
                             WordCode = d.Field<string>("WordCode"),
                             WordName = w.Field<string>("LanguageText")
                         }
                        ).ToList().ForEach(q =>
                        {
                            dt.Rows.Add(new object[] { q.WordCode, q.WordName });
                        });
                        break;
                    case 4:
                        dt.Columns.Add("WordCode");
                        dt.Columns.Add("WordName");
                        (from d in dt_left.AsEnumerable()
                         join w in dtWordBank_MWS.AsEnumerable()
                         on d.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode").Trim()
                         where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString()
                         orderby d.Field<string>("SortID")
                         select new
                         {
                             // For WordCode "A01" whose text is "Open", WordName becomes
                             // "A01-Open".
                             WordCode = d.Field<string>("WordCode"),
                             WordName = d.Field<string>("WordCode") + "-" + w.Field<string>("LanguageText")
                         }
                        ).ToList().ForEach(q =>
                        {
                            dt.Rows.Add(new object[] { q.WordCode, q.WordName });
                        });
                        break;
                }

                return dt;
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace intact; the
                // same pattern closes every method below.
                throw;
            }
        }


        /// <summary>
        /// Returns every process config row with its name in the session language, preceded by one
        /// fixed placeholder row.
        /// </summary>
        public DataTable GetProcessConfig()
        {
            try
            {
                // Same lazy load of the shared word bank cache as in GetWordsXml.
                DataTable dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                if (dtWordBank_MWS == null)
                {
                    Common.Mtd.LoadMultiLanguageWordBankData_MWS();
                    dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                }

                StringBuilder sb = new StringBuilder();
                // No filter is applied, so the whole configuration table is read on each call.
                sb.AppendLine(@"select id ,ConfigGroup,ConfigSN ,ConfigCode,LanguageWordCode from OBVOVEX.dbo.t_MFG_ProcessConfig");
                DataTable dt_left = db.ExecuteDataTable(sb.ToString());

                DataTable dt = new DataTable();
                DataColumn dcID = new DataColumn("id");
                dcID.DataType = typeof(int);
                dt.Columns.Add(dcID);
                dt.Columns.Add("ConfigGroup");
                DataColumn dcSN = new DataColumn("ConfigSN");
                dcSN.DataType = typeof(int);
                dt.Columns.Add(dcSN);
                dt.Columns.Add("ConfigCode");
                dt.Columns.Add("ConfigName");
                // The placeholder row comes before all joined rows: id 0, group "R", ConfigSN 0,
                // code and name "-". The strings "0" are converted by the int-typed columns.
                dt.Rows.Add(new object[] { "0", "R", "0", "-", "-" });

                (from c in dt_left.AsEnumerable()
                 join w in dtWordBank_MWS.AsEnumerable()
                 on c.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode").Trim()
                 where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim()
                 orderby c.Field<int>("ConfigSN")
                 select new
                 {
                     id = c.Field<int>("id"),
                     ConfigGroup = c.Field<string>("ConfigGroup"),
                     ConfigSN=c.Field<int>("ConfigSN"),
                     ConfigCode=c.Field<string>("ConfigCode"),
                     ConfigName = w.Field<string>("LanguageText")
                 }
                ).ToList().ForEach(q =>
                {
                    dt.Rows.Add(new object[] { q.id, q.ConfigGroup, q.ConfigSN,q.ConfigCode,q.ConfigName });
                })
                ;

                return dt;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Returns at most RowNum of the newest alarms between DateFrom and DateTo, both inclusive,
        /// with message and group shown in the session language. The message translation is looked
        /// up by the AlarmMsg text.
        /// </summary>
        public DataTable GetAlarmLog2(string Corp,int MachineID,DateTime DateFrom,DateTime DateTo,string AlarmGroup, int RowNum)
        {
            try
            {
                DataTable dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                if (dtWordBank_MWS == null)
                {
                    Common.Mtd.LoadMultiLanguageWordBankData_MWS();
                    dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                }

                StringBuilder sb = new StringBuilder();

                // Outside integrated mode the unqualified local alarm and word bank tables are
                // read with no Corp or MachineID filter; in integrated mode the PMS table is read
                // and filtered by both.
                if (!Common.Mtd.IntegratedDbMode)
                {
                    // The query is wrapped as "top N * from (...) a order by AlarmTime desc", so
                    // TOP keeps the RowNum newest rows. RowNum is an int, so it goes into the text
                    // as a number.
                    sb.AppendLine(string.Format("Select top {0} * from(", RowNum));
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from t_SYS_AlarmLog t1
                     left join t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where AlarmTime >= '{0}' and AlarmTime <= '{1}' ", DateFrom.ToString(Common.Mtd.DBDateTimeFormat),DateTo.ToString(Common.Mtd.DBDateTimeFormat));
                }
                else
                {
                    sb.AppendLine(string.Format("Select top {0} * from(", RowNum));
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from [PMS].[dbo].[t_SYS_ZAlarmLog] t1
                     left join OBVOVEX.dbo.t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where Corp='{2}' and MachineID={3} and AlarmTime >= '{0}' and AlarmTime <= '{1}' ",DateFrom.ToString(Common.Mtd.DBDateTimeFormat),DateTo.ToString(Common.Mtd.DBDateTimeFormat),EscapeSql(Corp),MachineID);
                }
                // The optional group filter is added to the WHERE clause; a null, empty or blank
                // AlarmGroup means all groups.
                if (!string.IsNullOrWhiteSpace(AlarmGroup))
                    sb.AppendFormat(" and AlarmGroup='{0}'", EscapeSql(AlarmGroup));
                // AlarmTime was converted with style 120 to "yyyy-mm-dd hh:mi:ss", so sorting the
                // text matches time order, both here and in the LINQ orderby below.
                sb.AppendLine(")a order by AlarmTime desc");

                DataTable dt = db.ExecuteDataTable(sb.ToString());

                // Clone copies only the schema of the SQL result, which keeps the column order
                // AlarmGroup, AlarmCode, AlarmMsg, Notes, AlarmTime used by Rows.Add below.
                DataTable dtRetval = dt.Clone();
                (from a in dt.AsEnumerable()
                 join w in dtWordBank_MWS.AsEnumerable()
                  on a.Field<string>("AlarmMsg").Trim() equals w.Field<string>("WordCode").Trim()
                 where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim()
                 join g in dtWordBank_MWS.AsEnumerable().Where(x => x.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim())
                     on (a.Field<string>("AlarmGroup") ?? "").Trim() equals g.Field<string>("WordCode").Trim() into gj
                 from g in gj.DefaultIfEmpty()
                 orderby a.Field<string>("AlarmTime") descending
                 select new
                 {
                     // The group join is a left join, so a group with no translation keeps its
                     // LanguageWordCode, or null when the SQL left join found no word bank row.
                     // The message join is inner, so alarms whose AlarmMsg has no entry in the
                     // session language are dropped.
                     AlarmGroup = (g != null && g.Field<string>("LanguageText") != null ? g.Field<string>("LanguageText") : a.Field<string>("AlarmGroup")),
                     AlarmTime = (a.Field<string>("AlarmTime")),
                     AlarmCode = (a.Field<string>("AlarmCode")),
                     AlarmMsg = (w.Field<string>("LanguageText") != null ? w.Field<string>("LanguageText") : a.Field<string>("AlarmMsg")),
                     Notes = (a.Field<string>("Notes"))
                 }
                ).ToList().ForEach(q =>
                {
                    // The values are added in the cloned schema's column order, not in the order
                    // of the anonymous type.
                    dtRetval.Rows.Add(new object[] {q.AlarmGroup,q.AlarmCode,q.AlarmMsg,q.Notes,q.AlarmTime });
                }
                );

                return dtRetval;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Same as GetAlarmLog2, but with no row limit and with the message translation looked up
        /// by AlarmCode instead of AlarmMsg.
        /// </summary>
        public DataTable GetAlarmLog(string Corp,int MachineID, DateTime From, DateTime To, string AlarmGroup)
        {
            try
            {
                DataTable dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                if (dtWordBank_MWS == null)
                {
                    Common.Mtd.LoadMultiLanguageWordBankData_MWS();
                    dtWordBank_MWS = Common.Mtd.dtWordBank_MWS;
                }

                StringBuilder sb = new StringBuilder();

                // Both bounds are formatted with the shared database date format and compared
                // inclusively in SQL.
                string StartDTime = Convert.ToDateTime(From).ToString(Common.Mtd.DBDateTimeFormat);

                string EndDTime = Convert.ToDateTime(To).ToString(Common.Mtd.DBDateTimeFormat);

                // The mode switch matches GetAlarmLog2: local tables without filters, or the PMS
                // table filtered by Corp and MachineID.
                if (!Common.Mtd.IntegratedDbMode)
                {
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from t_SYS_AlarmLog t1
                     left join t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where AlarmTime >= '{0}' and AlarmTime <= '{1}' ", StartDTime, EndDTime);
                }
                else
                {
                    sb.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmCode,AlarmMsg,Notes,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                     from [PMS].[dbo].[t_SYS_ZAlarmLog] t1
                     left join OBVOVEX.dbo.t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where Corp='{2}' and MachineID={3} and AlarmTime >= '{0}' and AlarmTime <= '{1}' ", StartDTime, EndDTime, EscapeSql(Corp), MachineID);
                }
                // No wrapping query is used here, so the filter is simply added at the end of the
                // WHERE clause, and no SQL ORDER BY is applied.
                if (!string.IsNullOrWhiteSpace(AlarmGroup))
                    sb.AppendFormat(" and AlarmGroup='{0}'", EscapeSql(AlarmGroup));

                DataTable dt = db.ExecuteDataTable(sb.ToString());

                // Only the schema is copied, and the LINQ orderby below sorts the rows by their
                // style-120 AlarmTime text, newest first.
                DataTable dtRetval = dt.Clone();
                (from a in dt.AsEnumerable()
                 join w in dtWordBank_MWS.AsEnumerable()
                  on a.Field<string>("AlarmCode").Trim() equals w.Field<string>("WordCode").Trim()
                 where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim()
                 join g in dtWordBank_MWS.AsEnumerable().Where(x => x.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim())
                     on (a.Field<string>("AlarmGroup") ?? "").Trim() equals g.Field<string>("WordCode").Trim() into gj
                 from g in gj.DefaultIfEmpty()
                 orderby a.Field<string>("AlarmTime") descending
                 select new
                 {
                    // As in GetAlarmLog2, a missing group text falls back to the raw group value,
                    // but an AlarmCode with no entry in the session language removes the alarm
                    // from the result.
                    AlarmGroup = (g != null && g.Field<string>("LanguageText") != null ? g.Field<string>("LanguageText") : a.Field<string>("AlarmGroup")),
                    AlarmTime = (a.Field<string>("AlarmTime")),
                    AlarmCode = (a.Field<string>("AlarmCode")),
                    AlarmMsg = (w.Field<string>("LanguageText") != null ? w.Field<string>("LanguageText") : a.Field<string>("AlarmMsg")),
                    Notes = (a.Field<string>("Notes"))
                 }
                ).ToList().ForEach(q =>
                {
                    dtRetval.Rows.Add(new object[] {q.AlarmGroup,q.AlarmCode,q.AlarmMsg,q.Notes,q.AlarmTime });
                }
                );

                return dtRetval;
            }
            catch
            {
                throw;
            }
        }


    }
}
