/*
 * Builds T-SQL text for batch-weighing reports and runs it through one DB helper: work order
 * lists, batch timing, weighing detail with per-scale subtotals, alarms, process parameters,
 * weighing and recheck listings, material consumption and stock. Each public method branches on
 * Mtd.IntegratedDbMode. When false it queries unprefixed local tables and ignores Corp and
 * MachineID. When true it reads PMS, AMMWS and LineInventory by qualified name and mostly filters
 * on Corp and MachineID. Caller text enters quoted literals through EscapeSql, and the alarm and
 * process reports translate codes in memory through the cached word bank Mtd.dtWordBank_MWS, keyed
 * by the session's "language" value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using System.Web;
using AutoScaleWeb.dbHelper;

namespace AutoScaleWeb.DAL.MWS
{
    /// <summary>
    /// Holds no state apart from its DB helper: every public method builds its own StringBuilder.
    /// Calls on one instance share only that helper and the static Mtd settings and word bank, and
    /// no call depends on an earlier one.
    /// </summary>
    public class D_Reports
    {
        /// <summary>
        /// Runs every query text built here via ExecuteDataTable; one instance is created per
        /// D_Reports object and reused by all its methods.
        /// </summary>
        DB db = new DB();

        /// <summary>
        /// Doubles each single quote so a value can sit inside a '...' SQL literal, e.g. ab'c
        /// becomes ab''c. Null is passed back as null, and string.Format renders a null argument as
        /// an empty string, so a null filter turns like '%{0}%' into '%%'. LIKE wildcards such as %
        /// and _ are left as they are, so they keep their pattern meaning inside the like clauses.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Lists work orders that have completion barcodes, one row per distinct WorkOrderNo. Each
        /// row carries line, batch counts, start and finish times, the work order date as
        /// yyyy-mm-dd (style 23), formula code and name, total formula weight and total weighed
        /// weight. WorkOrderNo and FormulaCode are substring matches. The From/To range on barcode
        /// CreateTime applies only when both search terms are blank and From has a value, so a
        /// search by number or formula ignores the dates.
        /// </summary>
        public DataTable GetBatchWorkOrder(string Corp, int MachineID, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // Null here means no date filter: both strings stay null unless From has a value,
                // and the filter tests below check strFormDateFrom != null.
                string strFormDateFrom = null;
                string strFormDateTo = null;
                if (From != null)
                {
                    // Both bounds go through Mtd.DBDateTimeFormat so they can be compared as text
                    // literals against CreateTime. To is converted without its own null test, and
                    // Convert.ToDateTime turns a null To into DateTime.MinValue.
                    strFormDateFrom = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                    strFormDateTo = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);
                }
                // Local mode reads completion barcodes, work orders, formulas and weighing records
                // from the connection's own database, and Corp and MachineID play no part.
                if (!Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine(@" select t1.WorkOrderNo,t2.LineID,t2.TargetBatchNum,t2.FinishBatchNum,t2.StartTime,t2.FinishTime,convert(varchar(20),t2.FormDate,23) WorkOrderDate,t3.FormulaCode,t3.FormulaName");
                    strSql.AppendLine(@" ,t5.MaterialTotalWeight,ISNULL(t4.TotalWeight,0) FinishWeight ");
                    // The date condition is spliced into the t1 subquery, so it limits which work
                    // orders are listed rather than which weighings are summed. With either search
                    // term present, it is replaced by an empty string.
                    strSql.AppendLine(string.Format(@" from (select distinct WorkOrderNo from t_MFG_WorkOrderCompletionBarcode {0}) t1 "
                                        , string.IsNullOrWhiteSpace(WorkOrderNo) && string.IsNullOrWhiteSpace(FormulaCode) && strFormDateFrom != null ? string.Format("where CreateTime >= '{0}' and CreateTime <= '{1}'", strFormDateFrom.ToString(), strFormDateTo.ToString()) : ""));
                    strSql.AppendLine(@" left join t_MFG_WorkOrder t2 on t1.WorkOrderNo = t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join t_MFG_Formula t3 on t2.FormulaGUID=t3.GUID ");
                    // t4 totals WeighingValue per work order across every weighing record,
                    // counting null values as 0. ISNULL in the select list turns a work order with
                    // no weighings into FinishWeight 0.
                    strSql.AppendLine(@" left join (select WorkOrderNo,Sum(isnull(WeighingValue,0)) TotalWeight from t_MFG_WeighingRecord group by WorkOrderNo) t4 on t1.WorkOrderNo = t4.WorkOrderNo ");
                    // t5 sums the formula's MaterialWeight per work order into
                    // MaterialTotalWeight. That value stays NULL for a work order with no formula
                    // rows, because this join is not wrapped in ISNULL.
                    strSql.AppendLine(@" left join (select sum(MaterialWeight) MaterialTotalWeight,WorkOrderNo from [t_MFG_WorkOrderFormula]");
                    strSql.AppendLine(@" group by WorkOrderNo) t5 on t1.WorkOrderNo=t5.WorkOrderNo ");
                    // The WHERE clause comes from three cases: number only, number and formula
                    // joined by and, or formula only. With both blank, no WHERE is emitted. A
                    // FormulaCode filter on the left-joined t3 also drops work orders whose
                    // formula row is absent, since like against NULL is not true.
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                    {
                        strSql.AppendLine(string.Format(@" where t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                        if (!string.IsNullOrWhiteSpace(FormulaCode))
                        {
                            strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(FormulaCode))
                    {
                        strSql.AppendLine(string.Format(@" where t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    }
                }
                else
                {
                    strSql.AppendLine(@" select t1.WorkOrderNo,t2.LineID,t2.TargetBatchNum,t2.FinishBatchNum,t2.StartTime,t2.FinishTime");
                    strSql.AppendLine(@" ,convert(varchar(20),t2.FormDate,23) WorkOrderDate,t3.FormulaCode,t3.FormulaName");
                    strSql.AppendLine(@" ,t5.MaterialTotalWeight,ISNULL(t4.TotalWeight,0) FinishWeight ");
                    strSql.AppendLine(@" from");
                    strSql.AppendLine(@" (");
                    strSql.AppendLine(@"     select distinct WorkOrderNo ");
                    strSql.AppendLine(@"     from [PMS].[dbo].[t_MFG_ZWorkOrderCompletionBarcode] ");
                    // Integrated mode scopes the barcode subquery to the caller's Corp and
                    // MachineID. Corp is quoted and escaped; MachineID is an int and goes in bare.
                    strSql.AppendLine(string.Format(@"     where Corp='{0}' and MachineID={1}", EscapeSql(Corp), MachineID));
                    // Same rule as local mode: the date window is added only when both search
                    // terms are blank and From was given. It is appended as an extra and on the
                    // Corp/MachineID WHERE.
                    if (string.IsNullOrWhiteSpace(WorkOrderNo) && string.IsNullOrWhiteSpace(FormulaCode) && strFormDateFrom != null)
                        strSql.AppendLine(string.Format(@"   and CreateTime >= '{0}' and CreateTime <= '{1}'", strFormDateFrom.ToString(), strFormDateTo.ToString()));
                    strSql.AppendLine(@" ) t1");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_WorkOrder t2 on t1.WorkOrderNo = t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_Formula t3 on t2.FormulaGUID=t3.GUID ");
                    strSql.AppendLine(@" left join ");
                    strSql.AppendLine(@" (");
                    strSql.AppendLine(@"     select WorkOrderNo,Sum(isnull(WeighingValue,0)) TotalWeight");
                    strSql.AppendLine(@"     from [PMS].[dbo].[t_MFG_ZWeighingRecord] ");
                    // The weighing totals are filtered by Corp and MachineID as well, so
                    // FinishWeight counts only this machine's weighings. t2, t3 and t5 come from
                    // AMMWS without those filters.
                    strSql.AppendLine(string.Format(@"   where Corp='{0}' and MachineID={1}", EscapeSql(Corp), MachineID));
                    strSql.AppendLine(@"     group by WorkOrderNo");
                    strSql.AppendLine(@" ) t4 on t1.WorkOrderNo = t4.WorkOrderNo ");
                    strSql.AppendLine(@" left join (select sum(MaterialWeight) MaterialTotalWeight,WorkOrderNo from AMMWS.dbo.[t_MFG_WorkOrderFormula] ");
                    strSql.AppendLine(@" group by WorkOrderNo) t5 on t1.WorkOrderNo=t5.WorkOrderNo ");
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                    {
                        strSql.AppendLine(string.Format(@" where t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                        if (!string.IsNullOrWhiteSpace(FormulaCode))
                        {
                            strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(FormulaCode))
                    {
                        strSql.AppendLine(string.Format(@" where t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    }
                }
                // Returns whatever DataTable the helper produces; the catch below only rethrows,
                // so database errors reach the caller unchanged.
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Variant of GetBatchWorkOrder that wraps the same query in select top {i} * from (...) p
        /// to cap the row count at i. Its date rule differs: both bounds are always formatted, and
        /// the CreateTime window applies whenever WorkOrderNo and FormulaCode are both blank, even
        /// if From is null. No ORDER BY is added, so which i rows come back is left to the server.
        /// </summary>
        public DataTable GetBatchWorkOrder2(string Corp, int MachineID, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To,int i)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // There is no null test here, unlike GetBatchWorkOrder. A null From or To is
                // converted to DateTime.MinValue before formatting, and those bounds are used
                // whenever the search terms are blank.
                string strFormDateFrom = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                string strFormDateTo = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    // i goes in as an int, so the top clause is always numeric. The alias p after
                    // the optional WHERE clause closes this derived table.
                    strSql.AppendLine(string.Format(@"select top {0} * from (",i));
                    strSql.AppendLine(@" select t1.WorkOrderNo,t2.LineID,t2.TargetBatchNum,t2.FinishBatchNum,t2.StartTime,t2.FinishTime,convert(varchar(20),t2.FormDate,23) WorkOrderDate,t3.FormulaCode,t3.FormulaName");
                    strSql.AppendLine(@" ,t5.MaterialTotalWeight,ISNULL(t4.TotalWeight,0) FinishWeight ");
                    // The date window goes inside the barcode subquery only when both search terms
                    // are blank; otherwise the searches run over all dates.
                    strSql.AppendLine(string.Format(@" from (select distinct WorkOrderNo from t_MFG_WorkOrderCompletionBarcode {0}) t1 "
                                        , string.IsNullOrWhiteSpace(WorkOrderNo) && string.IsNullOrWhiteSpace(FormulaCode) ? string.Format("where CreateTime >= '{0}' and CreateTime <= '{1}'", strFormDateFrom.ToString(), strFormDateTo.ToString()) : ""));
                    strSql.AppendLine(@" left join t_MFG_WorkOrder t2 on t1.WorkOrderNo = t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join t_MFG_Formula t3 on t2.FormulaGUID=t3.GUID ");
                    strSql.AppendLine(@" left join (select WorkOrderNo,Sum(isnull(WeighingValue,0)) TotalWeight from t_MFG_WeighingRecord group by WorkOrderNo) t4 on t1.WorkOrderNo = t4.WorkOrderNo ");
                    strSql.AppendLine(@" left join (select sum(MaterialWeight) MaterialTotalWeight,WorkOrderNo from [t_MFG_WorkOrderFormula]");
                    strSql.AppendLine(@" group by WorkOrderNo) t5 on t1.WorkOrderNo=t5.WorkOrderNo");
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                    {
                        strSql.AppendLine(string.Format(@" where t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                        if (!string.IsNullOrWhiteSpace(FormulaCode))
                        {
                            strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(FormulaCode))
                    {
                        strSql.AppendLine(string.Format(@" where t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    }
                    // Closes the derived table opened by the top {i} wrapper. The WHERE above must
                    // stay inside these parentheses because it refers to t1 and t3.
                    strSql.AppendLine(@")p");
                    
                }
                else
                {
                    strSql.AppendLine(string.Format(@"select top {0} * from (", i));
                    strSql.AppendLine(@" select t1.WorkOrderNo,t2.LineID,t2.TargetBatchNum,t2.FinishBatchNum,t2.StartTime,t2.FinishTime");
                    strSql.AppendLine(@" ,convert(varchar(20),t2.FormDate,23) WorkOrderDate,t3.FormulaCode,t3.FormulaName");
                    strSql.AppendLine(@" ,t5.MaterialTotalWeight,ISNULL(t4.TotalWeight,0) FinishWeight ");
                    strSql.AppendLine(@" from");
                    strSql.AppendLine(@" (");
                    strSql.AppendLine(@"     select distinct WorkOrderNo ");
                    strSql.AppendLine(@"     from [PMS].[dbo].[t_MFG_ZWorkOrderCompletionBarcode] ");
                    strSql.AppendLine(string.Format(@"     where Corp='{0}' and MachineID={1}", EscapeSql(Corp), MachineID));
                    // This test has no From check, unlike GetBatchWorkOrder, so with blank search
                    // terms the window is always added in integrated mode too.
                    if (string.IsNullOrWhiteSpace(WorkOrderNo) && string.IsNullOrWhiteSpace(FormulaCode))
                        strSql.AppendLine(string.Format(@"   and CreateTime >= '{0}' and CreateTime <= '{1}'", strFormDateFrom.ToString(), strFormDateTo.ToString()));
                    strSql.AppendLine(@" ) t1");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_WorkOrder t2 on t1.WorkOrderNo = t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_Formula t3 on t2.FormulaGUID=t3.GUID ");
                    strSql.AppendLine(@" left join ");
                    strSql.AppendLine(@" (");
                    strSql.AppendLine(@"     select WorkOrderNo,Sum(isnull(WeighingValue,0)) TotalWeight");
                    strSql.AppendLine(@"     from [PMS].[dbo].[t_MFG_ZWeighingRecord] ");
                    strSql.AppendLine(string.Format(@"   where Corp='{0}' and MachineID={1}", EscapeSql(Corp), MachineID));
                    strSql.AppendLine(@"     group by WorkOrderNo");
                    strSql.AppendLine(@" ) t4 on t1.WorkOrderNo = t4.WorkOrderNo ");
                    strSql.AppendLine(@" left join (select sum(MaterialWeight) MaterialTotalWeight,WorkOrderNo from AMMWS.dbo.[t_MFG_WorkOrderFormula] ");
                    strSql.AppendLine(@" group by WorkOrderNo) t5 on t1.WorkOrderNo=t5.WorkOrderNo ");
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                    {
                        strSql.AppendLine(string.Format(@" where t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                        if (!string.IsNullOrWhiteSpace(FormulaCode))
                        {
                            strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(FormulaCode))
                    {
                        strSql.AppendLine(string.Format(@" where t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    }
                    strSql.AppendLine(@")p");
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fills five out values for one batch of one work order from process time records and
        /// weighing records, using up to five queries. The outputs are the first start time, the
        /// last end time, the seconds between them, and the seconds from the earliest start of
        /// process type 4, 5 or 6 to the start of the last process. The fifth is the summed valid
        /// weight. Each value keeps its default when its query finds nothing, and because the
        /// parameters are ref, values set before an exception stay with the caller.
        /// </summary>
        public void GetBatchInfo(string Corp, int MachineID, string pWorkOrderNo, int pBatch, ref string pStartTime, ref string pFinishTime, ref int pUseTime, ref int pMixTime, ref string pActualTotalWeight)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();

                // Defaults are written first, so the caller never sees its own earlier values.
                // Empty times, zero durations and a "0" weight remain when no record matches.
                pStartTime = "";
                pFinishTime = "";
                pUseTime = 0;
                pMixTime = 0;
                pActualTotalWeight = "0";

                DateTime? dtStart = null, dtFinish = null;
                if (!Mtd.IntegratedDbMode)
                {
                    // Start time comes from the ProcessTime/Start rows. Ordering by ProcessSN
                    // ascending, then AttributeTime descending, picks the lowest process number,
                    // and its latest Start if that process was recorded more than once.
                    strSql.AppendFormat(@"
                                SELECT top(1) [AttributeTime]
                                  FROM [t_MFG_ProcessTypeRecord]
                                  where  WorkOrderNo='{0}' and Batch={1}
                                    and AttributeGroup='ProcessTime' and AttributeID='Start'
                                   order by ProcessSN,AttributeTime desc
                                ", EscapeSql(pWorkOrderNo), pBatch);
                }
                else
                {
                    strSql.AppendFormat(@"
                                SELECT top(1) [AttributeTime]
                                  FROM PMS.dbo.[t_MFG_ProcessTypeRecord]
                                  where Corp='{2}' and MachineID={3} and  WorkOrderNo='{0}' and Batch={1}
                                    and AttributeGroup='ProcessTime' and AttributeID='Start'
                                   order by ProcessSN,AttributeTime desc
                                ", EscapeSql(pWorkOrderNo), pBatch, EscapeSql(Corp), MachineID);
                }
                DataTable dt = db.ExecuteDataTable(strSql.ToString());
                if (dt != null && dt.Rows.Count > 0)
                {
                    // AttributeTime is read back through its string form with DateTime.Parse. It
                    // is then stored in pStartTime in the default DateTime string format of the
                    // current culture.
                    dtStart = DateTime.Parse(dt.Rows[0]["AttributeTime"].ToString());
                    pStartTime = dtStart.Value.ToString();
                }

                // The same builder is reused for each query, so it is cleared before each new
                // statement is appended.
                strSql.Clear();
                if (!Mtd.IntegratedDbMode)
                {
                    // End time: ProcessSN descending picks the highest-numbered process's End
                    // record, latest first. Finish therefore means the end of the last process
                    // rather than of the first.
                    strSql.AppendFormat(@"
                                SELECT top(1) [AttributeTime]
                                  FROM [t_MFG_ProcessTypeRecord]
                                  where  WorkOrderNo='{0}' and Batch={1}
                                    and AttributeGroup='ProcessTime' and AttributeID='End'
                                   order by ProcessSN desc,AttributeTime desc
                                ", EscapeSql(pWorkOrderNo), pBatch);
                }
                else
                {
                    strSql.AppendFormat(@"
                                SELECT top(1) [AttributeTime]
                                  FROM [PMS].[dbo].[t_MFG_ProcessTypeRecord]
                                  where Corp='{2}' and MachineID={3} and WorkOrderNo='{0}' and Batch={1}
                                    and AttributeGroup='ProcessTime' and AttributeID='End'
                                   order by ProcessSN desc,AttributeTime desc
                                ", EscapeSql(pWorkOrderNo), pBatch, EscapeSql(Corp), MachineID);
                }

                dt = db.ExecuteDataTable(strSql.ToString());
                if (dt != null && dt.Rows.Count > 0)
                {
                    dtFinish = DateTime.Parse(dt.Rows[0]["AttributeTime"].ToString());
                    pFinishTime = dtFinish.Value.ToString();
                }

                // Use time exists only when both ends were found. It is total whole seconds:
                // Days*86400 + Hours*3600 + Minutes*60 + Seconds, so a span of 1 day 02:03:04
                // gives 86400+7200+180+4 = 93784. A finish earlier than the start gives a negative
                // count, since all TimeSpan components are then negative.
                if (dtStart != null && dtFinish != null)
                {
                    TimeSpan useTimeSpan = dtFinish.Value - dtStart.Value;
                    pUseTime = useTimeSpan.Days * 24 * 3600 + useTimeSpan.Hours * 3600 + useTimeSpan.Minutes * 60 + useTimeSpan.Seconds;
                }

                strSql.Clear();
                if (!Mtd.IntegratedDbMode)
                {
                    // Mix start is the earliest Start record of any process with ProcessType 4, 5
                    // or 6, taking the lowest ProcessSN first and then the earliest time. This
                    // query does not restrict AttributeGroup.
                    strSql.Append(@" SELECT top 1 [AttributeTime] FROM [t_MFG_ProcessTypeRecord] ");
                    strSql.AppendFormat(@" where  WorkOrderNo='{0}' and Batch={1} ", EscapeSql(pWorkOrderNo), pBatch);
                    strSql.Append(@" and ProcessType in (4,5,6) and AttributeID='Start' order by ProcessSN asc,AttributeTime asc ");
                }
                else
                {
                    strSql.Append(@" SELECT top 1 [AttributeTime] FROM [PMS].[dbo].[t_MFG_ProcessTypeRecord] ");
                    strSql.AppendFormat(@" where Corp='{2}' and MachineID={3} and  WorkOrderNo='{0}' and Batch={1} ", EscapeSql(pWorkOrderNo), pBatch, EscapeSql(Corp), MachineID);
                    strSql.Append(@" and ProcessType in (4,5,6) and AttributeID='Start' order by ProcessSN asc,AttributeTime asc ");
                }
                dt = db.ExecuteDataTable(strSql.ToString());
                if (dt != null && dt.Rows.Count>0)
                {
                    strSql.Clear();
                    if (!Mtd.IntegratedDbMode)
                    {
                        // Only when such a start exists is the Start of the highest-numbered
                        // ProcessTime record fetched. pMixTime is measured from the mix start to
                        // that last process start, not to a finish time.
                        strSql.AppendFormat(@"
                                    SELECT top(1) [AttributeTime]
                                      FROM [t_MFG_ProcessTypeRecord]
                                      where  WorkOrderNo='{0}' and Batch={1}
                                        and AttributeGroup='ProcessTime' and AttributeID='Start'
                                       order by ProcessSN desc,AttributeTime desc
                                    ", EscapeSql(pWorkOrderNo), pBatch);
                    }
                    else
                    {
                        strSql.AppendFormat(@"
                                    SELECT top(1) [AttributeTime]
                                      FROM [PMS].[dbo].[t_MFG_ProcessTypeRecord]
                                      where Corp='{2}' and  MachineID={3} and  WorkOrderNo='{0}' and Batch={1}
                                        and AttributeGroup='ProcessTime' and AttributeID='Start'
                                       order by ProcessSN desc,AttributeTime desc
                                    ", EscapeSql(pWorkOrderNo), pBatch, EscapeSql(Corp), MachineID);
                    }

                    DataTable dtMixEnd = db.ExecuteDataTable(strSql.ToString());
                    if (dtMixEnd != null && dtMixEnd.Rows.Count > 0)
                    {
                        // Both times are parsed from their string forms and subtracted with the
                        // same seconds formula as pUseTime, so 00:04:10 gives 250. If the last
                        // start lies before the mix start, the result is negative.
                        TimeSpan useTimeSpan = (DateTime.Parse(dtMixEnd.Rows[0]["AttributeTime"].ToString()) - DateTime.Parse(dt.Rows[0]["AttributeTime"].ToString()));
                        pMixTime = useTimeSpan.Days * 24 * 3600 + useTimeSpan.Hours * 3600 + useTimeSpan.Minutes * 60 + useTimeSpan.Seconds;
                    }
                }

                strSql.Clear();
                if (!Mtd.IntegratedDbMode)
                {
                    // The weight sums only IsValid = 1 weighings of this batch and casts to
                    // decimal(18,2), which rounds: 10.004 + 5.003 = 15.007 becomes 15.01.
                    strSql.AppendFormat(@"
                                  select cast(sum(isnull(WeighingValue,0)) as decimal(18,2)) ActualTotalWeight from t_MFG_WeighingRecord
                                   where IsValid =1 and WorkOrderNo='{0}' and Batch={1}
                                ", EscapeSql(pWorkOrderNo),pBatch);
                }
                else
                {
                    strSql.AppendFormat(@"
                                  select cast(sum(isnull(WeighingValue,0)) as decimal(18,2)) ActualTotalWeight from [PMS].[dbo].[t_MFG_ZWeighingRecord] 
                                  where IsValid =1 and Corp='{2}' and MachineID={3}  
                                  and WorkOrderNo='{0}' and Batch={1}
                                ", EscapeSql(pWorkOrderNo), pBatch, EscapeSql(Corp), MachineID);
                }

                dt = db.ExecuteDataTable(strSql.ToString());
                // An aggregate without GROUP BY always returns one row, so this test passes even
                // with no weighings. In that case the sum is NULL and DBNull's ToString gives an
                // empty string, which replaces the "0" default.
                if (dt != null && dt.Rows.Count > 0)
                {
                    pActualTotalWeight = dt.Rows[0]["ActualTotalWeight"].ToString();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Produces the same per-batch weighing report as GetBatchWeighingRecord, with the same SQL
        /// text in both modes. The subtotal, scale and total labels are fixed English strings set
        /// here rather than word bank texts.
        /// </summary>
        public DataTable GetBatchWeighingRecord2(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();

                D_MultiLanguage __dml = new D_MultiLanguage();
                // These are the label slots for the SQL. strSumString1 marks each scale subtotal
                // row, 2 to 5 name the scales reported as ScaleNo 1, 2, 3 and 0, and 6 marks the
                // grand total row.
                string strSumString1 = "Subtotal";
                strSumString1 = strSumString1 == "" ? "Sub SUM" : strSumString1;
                string strSumString2 = "Main Scale";
                strSumString2 = strSumString2 == "" ? "Main Scale" : strSumString2;
                string strSumString3 = "Assistant Scale";
                strSumString3 = strSumString3 == "" ? "Sub Scale" : strSumString3;
                string strSumString4 = "Liquid Scale";
                strSumString4 = strSumString4 == "" ? "Liquid Scale" : strSumString4;
                string strSumString5 = "Rubber Scale";
                strSumString5 = strSumString5 == "" ? "Rubber Scale" : strSumString5;
                string strSumString6 = "Total";
                strSumString6 = strSumString6 == "" ? "Total SUM" : strSumString6;

                if (!Mtd.IntegratedDbMode)
                {
                    // Format slots: {0} is the escaped work order, {1} the batch, {2} the subtotal
                    // label, {3} to {6} the scale labels and {7} the total label; the labels go
                    // into quoted literals as they stand. The first statement copies this batch's
                    // valid weighings into #t1 with ErrorValue = weighed - target and ErrorRate as
                    // a percentage of target. The second reads #t1 back as the report, and the
                    // last two remove #t1 in the same batch.
                    strSql.AppendFormat(@"
                                select t1.MaterialNo,t3.PartName,t2.MaterialWeight,t1.WeighingValue,
                                (t1.WeighingValue - t2.MaterialWeight) ErrorValue,	
                                (case t2.MaterialWeight when 0 then null else ((t1.WeighingValue-t2.MaterialWeight)/t2.MaterialWeight * 100) end) ErrorRate,
                                t1.StepNo ,t1.WeighTime,t1.ScaleNo,t1.StartTime,t1.HighSpeedTime,t1.LowSpeedTime	
                                into #t1
                                from (select * from t_MFG_WeighingRecord	
                                    where WorkOrderNo='{0}' and Batch={1} and IsValid=1	)  t1	
                                left join t_MFG_WorkOrderFormula t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.MaterialNo=t2.MaterialNo and t1.StepNo=t2.StepNo	
                                left join dbo.t_BAS_Parts t3 on t1.MaterialNo=t3.PartNo	
                                where t1.WorkOrderNo='{0}' and t1.Batch={1} and t1.IsValid=1	
                                order by t1.WeighTime,t1.StepNo,t1.MaterialNo

	                            --主磅
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=1
	                            union all
	                            select null,'{2}','{3}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end),null ,null,null,null,null
	                            from #t1 where ScaleNo=1 group by ScaleNo

	                            --副磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=2
	                            union all
	                            select null,'{2}','{4}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=2 group by ScaleNo

                                --液磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=3
	                            union all
	                            select null,'{2}','{5}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=3 group by ScaleNo

	                            --胶料秤（胶料、小料包）
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=0
	                            union all
	                            select null,'{2}','{6}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=0 group by ScaleNo

	                            --总计
	                            union all
	                            select null,'{7}','{7}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1

	                            truncate table #t1
	                            drop table #t1
                            "
                                , EscapeSql(pWorkOrderNo), pBatch, strSumString1, strSumString2, strSumString3, strSumString4, strSumString5, strSumString6);
                }
                else
                {
                    // Integrated mode reads weighings from PMS, filtered by Corp ({8}) and
                    // MachineID ({9}), and part names from LineInventory. t_MFG_WorkOrderFormula
                    // has no database prefix and so resolves in the connection's current database.
                    strSql.AppendFormat(@"
                                select t1.MaterialNo,t3.PartName,t2.MaterialWeight,t1.WeighingValue,
                                (t1.WeighingValue - t2.MaterialWeight) ErrorValue,	
                                (case t2.MaterialWeight when 0 then null else ((t1.WeighingValue-t2.MaterialWeight)/t2.MaterialWeight * 100) end) ErrorRate,
                                t1.StepNo ,t1.WeighTime,t1.ScaleNo,t1.StartTime,t1.HighSpeedTime,t1.LowSpeedTime	
                                into #t1
                                from (select * from [PMS].[dbo].[t_MFG_ZWeighingRecord]	
                                where Corp='{8}' and MachineID={9} and WorkOrderNo='{0}' and Batch={1} and IsValid=1	)  t1	
                                left join t_MFG_WorkOrderFormula t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.MaterialNo=t2.MaterialNo and t1.StepNo=t2.StepNo	
                                left join LineInventory.dbo.t_BAS_Parts t3 on t1.MaterialNo=t3.PartNo	
                                where t1.WorkOrderNo='{0}' and t1.Batch={1} and t1.IsValid=1	
                                order by t1.WeighTime,t1.StepNo,t1.MaterialNo

	                            --主磅
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=1
	                            union all
	                            select null,'{2}','{3}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end),null ,null,null,null,null
	                            from #t1 where ScaleNo=1 group by ScaleNo

	                            --副磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=2
	                            union all
	                            select null,'{2}','{4}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=2 group by ScaleNo

                                --液磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=3
	                            union all
	                            select null,'{2}','{5}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=3 group by ScaleNo

	                            --胶料秤（胶料、小料包）
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=0
	                            union all
	                            select null,'{2}','{6}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=0 group by ScaleNo

	                            --总计
	                            union all
	                            select null,'{7}','{7}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1

	                            truncate table #t1
	                            drop table #t1
                            "
                                , EscapeSql(pWorkOrderNo), pBatch, strSumString1, strSumString2, strSumString3, strSumString4, strSumString5, strSumString6
                                , EscapeSql(Corp), MachineID);
                }

                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns per-batch weighing detail with subtotals in one result set. It lists each valid
        /// weighing of the batch grouped by scale, follows each scale with its subtotal row, and
        /// ends with one grand total row. The labels for those rows come from the word bank in the
        /// current language, with English text when a lookup returns empty. Corp and MachineID are
        /// used only in integrated mode.
        /// </summary>
        public DataTable GetBatchWeighingRecord(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();

                D_MultiLanguage __dml = new D_MultiLanguage();
                // GetLanguageWordBankText is called with an empty second argument. An empty result
                // is replaced by the English fallback on the following line, so every label slot
                // holds non-empty text.
                string strSumString1 = __dml.GetLanguageWordBankText("W0135", "");
                strSumString1 = strSumString1 == "" ? "Sub SUM" : strSumString1;
                string strSumString2 = __dml.GetLanguageWordBankText("W0136", "");
                strSumString2 = strSumString2 == "" ? "Main Scale" : strSumString2;
                string strSumString3 = __dml.GetLanguageWordBankText("W0137", "");
                strSumString3 = strSumString3 == "" ? "Sub Scale" : strSumString3;
                string strSumString4 = __dml.GetLanguageWordBankText("W0138", "");
                strSumString4 = strSumString4 == "" ? "Liquid Scale" : strSumString4;
                string strSumString5 = __dml.GetLanguageWordBankText("W0139", "");
                strSumString5 = strSumString5 == "" ? "Rubber Scale" : strSumString5;
                string strSumString6 = __dml.GetLanguageWordBankText("W0113", "");
                strSumString6 = strSumString6 == "" ? "Total SUM" : strSumString6;

                // Both branches emit the same shape, with columns named by the first select. The
                // parts are written in the order ScaleNo 1, 2, 3, 0, then the total. A subtotal
                // row puts the subtotal label in MaterialNo and the scale label in PartName, sums
                // targets, weights and errors, and takes its rate as
                // sum(ErrorValue)/sum(MaterialWeight)*100. A scale with no weighings gets no
                // subtotal row, because GROUP BY over no rows returns none, while the ungrouped
                // total row always appears.
                if (!Mtd.IntegratedDbMode)
                {
                    // #t1 joins each weighing to its formula target by work order, material and
                    // step. A target of 20 weighed at 20.5 gives ErrorValue 0.5 and ErrorRate
                    // 0.5/20*100 = 2.5, and a target of 0 gives a NULL rate. EndTime adds
                    // HighSpeedTime + LowSpeedTime seconds to StartTime, counting nulls as 0, so
                    // 12 + 3 puts EndTime 15 s after StartTime.
                    strSql.AppendFormat(@"
                                select t1.MaterialNo,t3.PartName,t2.MaterialWeight,t1.WeighingValue,
                                (t1.WeighingValue - t2.MaterialWeight) ErrorValue,	
                                (case t2.MaterialWeight when 0 then null else ((t1.WeighingValue-t2.MaterialWeight)/t2.MaterialWeight * 100) end) ErrorRate,
                                t1.StepNo ,t1.WeighTime,t1.ScaleNo,t1.StartTime,t1.HighSpeedTime,t1.LowSpeedTime	
                                into #t1
                                from (select * from t_MFG_WeighingRecord	
                                    where WorkOrderNo='{0}' and Batch={1} and IsValid=1	)  t1	
                                left join t_MFG_WorkOrderFormula t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.MaterialNo=t2.MaterialNo and t1.StepNo=t2.StepNo	
                                left join dbo.t_BAS_Parts t3 on t1.MaterialNo=t3.PartNo	
                                where t1.WorkOrderNo='{0}' and t1.Batch={1} and t1.IsValid=1	
                                order by t1.WeighTime,t1.StepNo,t1.MaterialNo

	                            --主磅
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=1
	                            union all
	                            select null,'{2}','{3}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end),null ,null,null,null,null
	                            from #t1 where ScaleNo=1 group by ScaleNo

	                            --副磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=2
	                            union all
	                            select null,'{2}','{4}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=2 group by ScaleNo

                                --液磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=3
	                            union all
	                            select null,'{2}','{5}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=3 group by ScaleNo

	                            --胶料秤（胶料、小料包）
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=0
	                            union all
	                            select null,'{2}','{6}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=0 group by ScaleNo

	                            --总计
	                            union all
	                            select null,'{7}','{7}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1

	                            truncate table #t1
	                            drop table #t1
                            "
                                , EscapeSql(pWorkOrderNo), pBatch, strSumString1, strSumString2, strSumString3, strSumString4, strSumString5, strSumString6);
                }
                else
                {
                    // Integrated mode differs only in its sources and its Corp/MachineID filter. A
                    // worked subtotal: targets 10 and 20 weighed at 10.2 and 19.9 give ErrorValue
                    // 0.2 and -0.1, so the subtotal row shows 30, 30.1, 0.1 and a rate of about
                    // 0.33. Sums skip NULLs, so weighings without a formula match add their weight
                    // but no target or error.
                    strSql.AppendFormat(@"
                                select t1.MaterialNo,t3.PartName,t2.MaterialWeight,t1.WeighingValue,
                                (t1.WeighingValue - t2.MaterialWeight) ErrorValue,	
                                (case t2.MaterialWeight when 0 then null else ((t1.WeighingValue-t2.MaterialWeight)/t2.MaterialWeight * 100) end) ErrorRate,
                                t1.StepNo ,t1.WeighTime,t1.ScaleNo,t1.StartTime,t1.HighSpeedTime,t1.LowSpeedTime	
                                into #t1
                                from (select * from [PMS].[dbo].[t_MFG_ZWeighingRecord]	
                                where Corp='{8}' and MachineID={9} and WorkOrderNo='{0}' and Batch={1} and IsValid=1	)  t1	
                                left join t_MFG_WorkOrderFormula t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.MaterialNo=t2.MaterialNo and t1.StepNo=t2.StepNo	
                                left join LineInventory.dbo.t_BAS_Parts t3 on t1.MaterialNo=t3.PartNo	
                                where t1.WorkOrderNo='{0}' and t1.Batch={1} and t1.IsValid=1	
                                order by t1.WeighTime,t1.StepNo,t1.MaterialNo

	                            --主磅
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=1
	                            union all
	                            select null,'{2}','{3}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end),null ,null,null,null,null
	                            from #t1 where ScaleNo=1 group by ScaleNo

	                            --副磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=2
	                            union all
	                            select null,'{2}','{4}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=2 group by ScaleNo

                                --液磅
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=3
	                            union all
	                            select null,'{2}','{5}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=3 group by ScaleNo

	                            --胶料秤（胶料、小料包）
	                            union all
	                            select StepNo,MaterialNo,PartName,MaterialWeight,WeighingValue,ErrorValue,ErrorRate,WeighTime,StartTime,HighSpeedTime,LowSpeedTime,dateadd(ss,isnull([HighSpeedTime],0)+isnull([LowSpeedTime],0),[StartTime]) EndTime from #t1 where ScaleNo=0
	                            union all
	                            select null,'{2}','{6}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1 where ScaleNo=0 group by ScaleNo

	                            --总计
	                            union all
	                            select null,'{7}','{7}',sum(MaterialWeight) MaterialWeight,sum(WeighingValue) WeighingValue,sum(ErrorValue) ErrorValue,(case sum(MaterialWeight) when 0 then null else (sum(ErrorValue)/sum(MaterialWeight) * 100) end ),null ,null,null,null,null
	                            from #t1

	                            truncate table #t1
	                            drop table #t1
                            "
                                , EscapeSql(pWorkOrderNo), pBatch, strSumString1, strSumString2, strSumString3, strSumString4, strSumString5, strSumString6
                                , EscapeSql(Corp), MachineID);
                }

                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists the alarms logged for one batch, newest first, with the alarm group and message
        /// translated into the session language. The SQL maps each raw AlarmGroup to a word code
        /// through t_SYS_WordBank entries of group 'AlarmGroup'. The LINQ query then looks up both
        /// the message and the group text in the cached word bank.
        /// </summary>
        public DataTable GetBatchAlarm(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                // The cached word bank is loaded on first need. When Mtd.dtWordBank_MWS is null,
                // the loader is called and the field re-read, so later calls reuse the same table.
                DataTable dtAllLanguageWordBank = Mtd.dtWordBank_MWS;
                if (dtAllLanguageWordBank == null)
                {
                    Mtd.LoadMultiLanguageWordBankData_MWS();
                    dtAllLanguageWordBank = Mtd.dtWordBank_MWS;
                }

                StringBuilder strSql = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // The left join replaces AlarmGroup with the word bank code, so an alarm whose
                    // group has no 'AlarmGroup' entry comes back with a NULL AlarmGroup. Style 120
                    // formats AlarmTime as yyyy-mm-dd hh:mi:ss, a fixed-width text whose string
                    // order matches time order.
                    strSql.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmCode,AlarmMsg,Notes,CONVERT(varchar(20),AlarmTime,120) AlarmTime 
                     from t_SYS_AlarmLog t1
                     left join t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where t1.WorkOrderNo = '{0}' and t1.Batch = {1}  ", EscapeSql(pWorkOrderNo), pBatch);
                }
                else
                {
                    strSql.AppendFormat(@"
                     select t2.LanguageWordCode AlarmGroup,AlarmCode,AlarmMsg,Notes,CONVERT(varchar(20),AlarmTime,120) AlarmTime 
                     from [PMS].[dbo].[t_SYS_ZAlarmLog] t1
                     left join AMMWS.dbo.t_SYS_WordBank t2
                     on t2.WordCode = t1.AlarmGroup and t2.WordGroup='AlarmGroup'
                     where t1.Corp='{2}' and t1.MachineID={3} and t1.WorkOrderNo = '{0}' and t1.Batch = {1}  ", EscapeSql(pWorkOrderNo), pBatch, EscapeSql(Corp), MachineID);
                }
                DataTable _dt = db.ExecuteDataTable(strSql.ToString());

                // Both joins are inner joins. An alarm is dropped unless its trimmed AlarmMsg and
                // its AlarmGroup (NULL read as empty) each match a WordCode with a row in the
                // session language, and duplicate word bank rows for one code and language
                // multiply the alarm. AlarmMsg must not be NULL, since Trim is called on it.
                // Sorting the style-120 strings descending lists the newest alarm first.
                var q = from a in _dt.AsEnumerable()
                        join w in dtAllLanguageWordBank.AsEnumerable()
                        on a.Field<string>("AlarmMsg").Trim() equals w.Field<string>("WordCode").Trim()
                        where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim()

                        join g in dtAllLanguageWordBank.AsEnumerable()
                        on (a.Field<string>("AlarmGroup") ?? "").Trim() equals g.Field<string>("WordCode").Trim()
                        where g.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim()
                        orderby a.Field<string>("AlarmTime") descending

                        select new
                        {
                            AlarmGroup = g.Field<string>("LanguageText") == null ? a.Field<string>("AlarmGroup") : g.Field<string>("LanguageText"),//某批次的报警，取当时的信息，而不是设备当前的报警信息
                            AlarmTime = a.Field<string>("AlarmTime"),
                            AlarmCode = a.Field<string>("AlarmCode"),
                            AlarmText = w.Field<string>("LanguageText") == null ? a.Field<string>("AlarmMsg") : w.Field<string>("LanguageText"),
                            AlarmMsg = a.Field<string>("Notes")
                        };
                // Clone copies the query's column layout without rows: AlarmGroup, AlarmCode,
                // AlarmMsg, Notes, AlarmTime. Rows.Add fills them by position, so the translated
                // text lands in AlarmMsg and the projection's AlarmMsg, which holds Notes, lands
                // in Notes. Reordering either the select list or the Add arguments shifts data
                // between columns.
                DataTable dtRetval = _dt.Clone();
                q.ToList().ForEach(r => dtRetval.Rows.Add(r.AlarmGroup, r.AlarmCode, r.AlarmText, r.AlarmMsg, r.AlarmTime));
                return dtRetval;

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one row per process step of a batch, keyed by ProcessSN, and spreads each step's
        /// attribute records into columns. These cover start and finish times, duration, set and
        /// actual values for current, power, pressure, speed, time, temperature, tipping bucket, up
        /// and down times, discharge start and end, and a condition. After this pivot, the
        /// Condition code is replaced by translated text, and steps listed in
        /// t_MFG_WorkOrderProcess get a suffix on their name.
        /// </summary>
        public DataTable GetBatchProcess(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();

                //工序
                if (!Mtd.IntegratedDbMode)
                {
                    // Only records whose ProcessType matches a ConfigSN in config group 'A'
                    // survive, because the WHERE on the left-joined t2 rejects NULL groups. The
                    // second select keeps a row when its AttributeTime equals the latest time of
                    // any (ProcessSN, AttributeGroup, AttributeID) group, which thins out repeated
                    // recordings. #t1 is then emptied and dropped within the same batch.
                    strSql.AppendFormat(@"
                                    select t1.ProcessType,t2.LanguageWordCode ProcessTypeName
                                          ,[ProcessSN]
                                          ,[AttributeGroup]
                                          ,[AttributeID]
                                          --,[AttributeName]
                                          ,[AttributeValue]
                                          ,[AttributeTime] into #t1
                                      from [t_MFG_ProcessTypeRecord] t1
                                      left join [t_MFG_ProcessConfig] t2 on t1.ProcessType = t2.ConfigSN
                                      where t2.ConfigGroup='A'
                                      and WorkOrderNo='{0}' and Batch={1}
                                      order by ProcessSN

                                       select * from #t1 where AttributeTime in (select max(AttributeTime) from #t1 group by ProcessSN,AttributeGroup,AttributeID having count(*)>0) 
                                       -- and AttributeGroup = 'ProcessTime' 
                                     order by ProcessSN

                                     truncate table #t1
                                     drop table #t1
                                    ", EscapeSql(pWorkOrderNo), pBatch);
                }
                else
                {
                    strSql.AppendFormat(@"
                                    select t1.ProcessType,t2.LanguageWordCode ProcessTypeName
                                          ,[ProcessSN]
                                          ,[AttributeGroup]
                                          ,[AttributeID]
                                          --,[AttributeName]
                                          ,[AttributeValue]
                                          ,[AttributeTime] into #t1
                                      from PMS.dbo.[t_MFG_ProcessTypeRecord] t1
                                      left join [t_MFG_ProcessConfig] t2 on t1.ProcessType = t2.ConfigSN
                                      where t1.Corp='{2}' and  t1.MachineID={3} and t2.ConfigGroup='A'
                                      and WorkOrderNo='{0}' and Batch={1}
                                      order by ProcessSN

                                       select * from #t1 where AttributeTime in (select max(AttributeTime) from #t1 group by ProcessSN,AttributeGroup,AttributeID having count(*)>0) 
                                       -- and AttributeGroup = 'ProcessTime' 
                                     order by ProcessSN

                                     truncate table #t1
                                     drop table #t1
                                    ", EscapeSql(pWorkOrderNo), pBatch, EscapeSql(Corp), MachineID);
                }

                DataTable _dt = db.ExecuteDataTable(strSql.ToString());

                // This is the same lazy load of the word bank as in GetBatchAlarm. It is needed
                // here for the process names and later for the Condition text.
                DataTable dtAllLanguageWordBank = Mtd.dtWordBank_MWS;
                if (dtAllLanguageWordBank == null)
                {
                    Mtd.LoadMultiLanguageWordBankData_MWS();
                    dtAllLanguageWordBank = Mtd.dtWordBank_MWS;
                }

                // This is an inner join on the trimmed config word code, so a step whose name code
                // has no entry for the session language is dropped from the report. Language codes
                // are compared here without Trim. Field<int> and Field<DateTime> require
                // ProcessType, ProcessSN and AttributeTime to be non-null int and datetime
                // columns, or the projection throws.
                var q = from p in _dt.AsEnumerable()
                        join w in dtAllLanguageWordBank.AsEnumerable()
                        on p.Field<string>("ProcessTypeName").Trim() equals w.Field<string>("WordCode").Trim()
                        where w.Field<string>("LanguageCode") == HttpContext.Current.Session["language"].ToString()

                        orderby p.Field<int>("ProcessSN")

                        select new
                        {
                            ProcessType = p.Field<int>("ProcessType"),
                            ProcessTypeName = w.Field<string>("LanguageText"),
                            AttributeGroup = p.Field<string>("AttributeGroup"),
                            AttributeID = p.Field<string>("AttributeID"),
                            AttributeValue = p.Field<string>("AttributeValue"),
                            AttributeTime = p.Field<DateTime>("AttributeTime"),
                            ProcessSN = p.Field<int>("ProcessSN")
                        };
                // GroupBy keeps the first-seen order of keys, and q is sorted by ProcessSN, so
                // groups come out in ascending step order. Each group holds all attribute records
                // of one step.
                var q2 = q.GroupBy(l => l.ProcessSN).Select(g => g);

                // Every column is added without a type and so holds strings. The order of these
                // columns must match the argument order of the Rows.Add call below, which fills
                // them by position.
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("ProcessType");
                dtRetval.Columns.Add("ProcessTypeName");
                dtRetval.Columns.Add("StartTime");
                dtRetval.Columns.Add("FinishTime");
                dtRetval.Columns.Add("UseTime");

                dtRetval.Columns.Add("Current_SetValue");
                dtRetval.Columns.Add("Current_ActualValue");
                dtRetval.Columns.Add("Power_SetValue");
                dtRetval.Columns.Add("Power_ActualValue");
                dtRetval.Columns.Add("Pressure_SetValue");
                dtRetval.Columns.Add("Pressure_ActualValue");
                dtRetval.Columns.Add("Speed_SetValue");
                dtRetval.Columns.Add("Speed_ActualValue");
                dtRetval.Columns.Add("Time_SetValue");
                dtRetval.Columns.Add("Time_ActualValue");
                dtRetval.Columns.Add("Temperature_SetValue");
                dtRetval.Columns.Add("Temperature_ActualValue");
                dtRetval.Columns.Add("TippingBucketTime_SetValue");
                dtRetval.Columns.Add("TippingBucketTime_ActualValue");
                dtRetval.Columns.Add("UpTime_SetValue");
                dtRetval.Columns.Add("UpTime_ActualValue");
                dtRetval.Columns.Add("DownTime_SetValue");
                dtRetval.Columns.Add("DownTime_ActualValue");
                dtRetval.Columns.Add("DischargingTime_Start");
                dtRetval.Columns.Add("DischargingTime_End");

                dtRetval.Columns.Add("Condition");
                dtRetval.Columns.Add("ProcessSN");

                // For each step, the first record supplies the type and the translated name. All
                // other fields start empty and stay empty when the step has no record for them.
                q2.ToList().ForEach(group =>
                {
                    string ProcessType = group.First().ProcessType.ToString();
                    string ProcessTypeName = group.First().ProcessTypeName;

                    string startTime = "",
                        finishTime = "",
                        useTime = "",

                        Current_SetValue = "",
                        Current_ActualValue = "",
                        Power_SetValue = "",
                        Power_ActualValue = "",
                        Pressure_SetValue = "",
                        Pressure_ActualValue = "",
                        Speed_SetValue = "",
                        Speed_ActualValue = "",
                        Time_SetValue = "",
                        Time_ActualValue = "",
                        Temperature_SetValue = "",
                        Temperature_ActualValue = "",
                        TippingBucketTime_SetValue = "",
                        TippingBucketTime_ActualValue = "",
                        UpTime_SetValue = "",
                        UpTime_ActualValue = "",
                        DownTime_SetValue = "",
                        DownTime_ActualValue = "",
                        DischargingTime_Start = "",
                        DischargingTime_End = "",

                        condition = "";

                    // Records are grouped again by AttributeGroup, and each group name picks the
                    // fields it fills; a group not named in the switch is ignored. Within a group,
                    // a later record with the same AttributeID overwrites an earlier one, so the
                    // last record enumerated wins.
                    group.GroupBy(p => p.AttributeGroup).Select(g => g).ToList().ForEach(p =>
                    {
                        switch (p.First().AttributeGroup)
                        {
                            case "ProcessTime":
                                // ProcessTime is the only group read from AttributeTime. Its Start
                                // and End records become the step's start and finish times in the
                                // default DateTime string format.
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Start")
                                    {
                                        startTime = pp.AttributeTime.ToString();
                                    }
                                    else if (pp.AttributeID == "End")
                                    {
                                        finishTime = pp.AttributeTime.ToString();
                                    }
                                });
                                // Duration is computed only when both times exist, from the Hours,
                                // Minutes and Seconds of the span: 01:02:03 gives 3600+120+3 =
                                // 3723. The times are parsed back from the strings just stored.
                                if (!string.IsNullOrWhiteSpace(startTime) && !string.IsNullOrWhiteSpace(finishTime))
                                {
                                    TimeSpan t = DateTime.Parse(finishTime) - DateTime.Parse(startTime);
                                    useTime = (t.Hours * 3600 + t.Minutes * 60 + t.Seconds).ToString();
                                }
                                break;
                            case "Current":
                                // The nine Setting/Actual groups from Current down to DownTime
                                // each copy AttributeValue into their own pair of fields: Setting
                                // goes to the set value and Actual to the actual value.
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        Current_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        Current_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "Power":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        Power_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        Power_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "Pressure":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        Pressure_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        Pressure_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "Speed":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        Speed_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        Speed_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "Time":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        Time_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        Time_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "Temperature":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        Temperature_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        Temperature_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "TippingBucketTime":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        TippingBucketTime_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        TippingBucketTime_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "UpTime":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        UpTime_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        UpTime_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            case "DownTime":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        DownTime_SetValue = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "Actual")
                                    {
                                        DownTime_ActualValue = pp.AttributeValue;
                                    }
                                });
                                break;
                            // DischargingTime uses Start and End IDs like ProcessTime, but it
                            // takes AttributeValue, so its two fields carry the stored values
                            // rather than AttributeTime.
                            case "DischargingTime":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Start")
                                    {
                                        DischargingTime_Start = pp.AttributeValue;
                                    }
                                    else if (pp.AttributeID == "End")
                                    {
                                        DischargingTime_End = pp.AttributeValue;
                                    }
                                });
                                break;
                            // Condition keeps only the Setting value. That value is a ConfigSN,
                            // which is replaced by translated text after the pivot.
                            case "Condition":
                                p.ToList().ForEach(pp =>
                                {
                                    if (pp.AttributeID == "Setting")
                                    {
                                        condition = pp.AttributeValue;
                                    }
                                });
                                break;
                        }
                    });

                    // Rows.Add passes 27 values in the same order as the 27 columns declared
                    // above. ProcessSN goes last as text, and the later name merge compares it
                    // against SN.
                    dtRetval.Rows.Add(ProcessType, ProcessTypeName, startTime, finishTime, useTime, Current_SetValue, Current_ActualValue
                        , Power_SetValue, Power_ActualValue, Pressure_SetValue, Pressure_ActualValue, Speed_SetValue, Speed_ActualValue, Time_SetValue, Time_ActualValue
                        , Temperature_SetValue, Temperature_ActualValue, TippingBucketTime_SetValue, TippingBucketTime_ActualValue, UpTime_SetValue, UpTime_ActualValue
                        , DownTime_SetValue, DownTime_ActualValue, DischargingTime_Start, DischargingTime_End, condition, group.First().ProcessSN.ToString());
                });

                strSql.Clear();
                // Condition codes are resolved against config group 'B'. This query and the two
                // after it have no integrated-mode variant and read unprefixed tables from the
                // connection's current database.
                strSql.Append(@"
    SELECT [ConfigSN]   ,[LanguageWordCode]
    FROM [t_MFG_ProcessConfig]
    where ConfigGroup='B'
");
                DataTable dtCondition = db.ExecuteDataTable(strSql.ToString());
                foreach (DataRow dr in dtRetval.Rows)
                {
                    // An empty Condition yields no match. Otherwise the code goes unquoted into a
                    // DataTable.Select filter, so it must be numeric text, and ConfigSN=<code>
                    // finds its config row.
                    DataRow[] conditionRows = string.IsNullOrWhiteSpace(dr["Condition"].ToString()) ? new DataRow[0] : dtCondition.Select(string.Format("ConfigSN={0}", dr["Condition"].ToString()));
                    if (conditionRows.Length > 0)
                    {
                        // The first word bank row for the config's word code in the session
                        // language supplies the text. With no such row, or no config row at all,
                        // Condition becomes an empty string, so the column never keeps a raw code.
                        var rows = dtAllLanguageWordBank.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", conditionRows[0]["LanguageWordCode"].ToString(), HttpContext.Current.Session["language"].ToString()));
                        dr["Condition"] = rows.Length > 0 ? rows[0]["LanguageText"].ToString() : "";
                    }
                    else
                        dr["Condition"] = "";
                }

                //流称的工序
                strSql.Clear();
                // Reads the work order's process entries that carry a non-zero PlatformID, with
                // the word code of the config whose id equals that PlatformID. The query does not
                // filter by batch.
                strSql.AppendFormat(@"
      select SN,t2.LanguageWordCode from [t_MFG_WorkOrderProcess] t1
        left join [t_MFG_ProcessConfig] t2 
        on t1.PlatformID = t2.id
        where WorkOrderNo='{0}' and PlatformID != 0
", EscapeSql(pWorkOrderNo));
                DataTable dtWOProcess = db.ExecuteDataTable(strSql.ToString());

                // This is an inner join to the word bank in the session language; the config word
                // code is trimmed but the bank's WordCode is not. LanguageWordCode must be
                // non-null for every entry, because Trim is called on it even when the left join
                // found no config.
                var q3 = from p in dtWOProcess.AsEnumerable()
                         join w in dtAllLanguageWordBank.AsEnumerable()
                         on p.Field<string>("LanguageWordCode").Trim() equals w.Field<string>("WordCode")
                         where w.Field<string>("LanguageCode") == HttpContext.Current.Session["language"].ToString()

                         orderby p.Field<int>("SN")
                         select new
                         {
                             SN = p.Field<int>("SN"),
                             LanguageText = w.Field<string>("LanguageText"),
                         };

                // Copies the translated entries, sorted by SN, into an untyped table of SN and
                // text that the merge loop scans.
                DataTable dtWOProcessText = new DataTable();
                dtWOProcessText.Columns.Add("SN");
                dtWOProcessText.Columns.Add("LanguageText");
                q3.ToList().ForEach(r => dtWOProcessText.Rows.Add(r.SN, r.LanguageText));
                //将主线流称的单据上拆分过的工序合并
                foreach (DataRow dr in dtRetval.Rows)
                {
                    // For each step, the first entry whose SN equals the step's ProcessSN,
                    // compared as text, appends an underscore and its text to the name, so names X
                    // and Y give X_Y. break stops after one match, so duplicate SNs add nothing
                    // further.
                    foreach (DataRow dr1 in dtWOProcessText.Rows)
                    {
                        if (dr["ProcessSN"].ToString() == dr1["SN"].ToString())
                        {
                            dr["ProcessTypeName"] = dr["ProcessTypeName"].ToString() + "_" + dr1["LanguageText"].ToString();
                            break;
                        }
                    }
                }
                // Every value in the returned table is a string, with one row per translated step
                // in ascending ProcessSN order.
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists valid weighing records (IsValid = 1, non-empty work order) with formula code,
        /// batch, material, weight cast to decimal(10,2) and part name. WeighTime is the CreateTime
        /// of the batch's completion barcode. Work order and formula code are optional substring
        /// filters, and NotShowRubber removes ScaleNo 0 and below. The date range always applies,
        /// and it tests the completion barcode time rather than the weighing itself.
        /// </summary>
        public DataTable GetWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode, bool NotShowRubber)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // Both bounds are always formatted, and a null From or To is formatted from
                // DateTime.MinValue via Convert.ToDateTime.
                string strFormDateFrom = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                string strFormDateTo = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine(@" select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t1.MaterialNo,CAST(WeighingValue AS DECIMAL(10,2)) WeighingValue,t4.PartName MaterialName,t5.CreateTime WeighTime ");
                    strSql.AppendLine(@" from t_MFG_WeighingRecord t1 ");
                    strSql.AppendLine(@" left join t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    // Parts are joined only when ValidFlag = 1, so a material without a valid part
                    // row keeps its weighing with a NULL MaterialName.
                    strSql.AppendLine(@" left join dbo.t_BAS_Parts t4 on t4.PartNo= t1.MaterialNo and t4.ValidFlag=1");
                    // Barcodes are matched by work order and batch, so each weighing appears once
                    // per barcode row of its batch. Because the date filter below tests
                    // t5.CreateTime in the WHERE, weighings of batches with no barcode are
                    // excluded.
                    strSql.AppendLine(@" left join [t_MFG_WorkOrderCompletionBarcode] t5 on t1.WorkOrderNo=t5.WorkOrderNo and t1.Batch=t5.Batch");
                    strSql.AppendLine(@" where t1.WorkOrderNo<>'' and t1.IsValid=1 ");
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                        strSql.AppendLine(string.Format(@" and t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                    if (!string.IsNullOrWhiteSpace(FormulaCode))
                        strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    // Keeping only ScaleNo > 0 removes scale 0, the scale that the batch weighing
                    // report labels with its rubber-scale text.
                    if (NotShowRubber)
                        strSql.AppendLine(@" and t1.ScaleNo>0 ");
                    // The range is inclusive at both ends and compares CreateTime with the
                    // formatted strings.
                    strSql.AppendLine(string.Format(@" and t5.CreateTime>='{0}'", strFormDateFrom));
                    strSql.AppendLine(string.Format(@" and t5.CreateTime<='{0}'", strFormDateTo));
                }
                else
                {
                    strSql.AppendLine(@" select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t1.MaterialNo,CAST(WeighingValue AS DECIMAL(10,2)) WeighingValue,t4.PartName MaterialName,t5.CreateTime WeighTime ");
                    strSql.AppendLine(@" from [PMS].[dbo].[t_MFG_ZWeighingRecord] t1 ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    strSql.AppendLine(@" left join LineInventory.dbo.t_BAS_Parts t4 on t4.PartNo= t1.MaterialNo and t4.ValidFlag=1");
                    strSql.AppendLine(@" left join [PMS].[dbo].[t_MFG_ZWorkOrderCompletionBarcode] t5 on t1.WorkOrderNo=t5.WorkOrderNo and t1.Batch=t5.Batch");
                    strSql.AppendLine(@" where t1.WorkOrderNo<>'' and t1.IsValid=1 ");
                    // Integrated mode adds the Corp and MachineID filter on the weighing table.
                    // The barcode join uses PMS's completion barcode table but is not filtered by
                    // them.
                    strSql.AppendLine(string.Format(@" and t1.Corp='{0}' and t1.MachineID={1}", EscapeSql(Corp), MachineID));
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                        strSql.AppendLine(string.Format(@" and t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                    if (!string.IsNullOrWhiteSpace(FormulaCode))
                        strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    if (NotShowRubber)
                        strSql.AppendLine(@" and t1.ScaleNo>0 ");
                    strSql.AppendLine(string.Format(@" and t5.CreateTime>='{0}'", strFormDateFrom));
                    strSql.AppendLine(string.Format(@" and t5.CreateTime<='{0}'", strFormDateTo));
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Produces the same listing as GetWeighingRecord, with StepNo added after Batch in the
        /// column list; sources, joins, filters and the date rule are otherwise the same.
        /// </summary>
        public DataTable GetFractionalWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode, bool NotShowRubber)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                string strFormDateFrom = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                string strFormDateTo = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);

                if (!Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine(@" select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t1.StepNo,t1.MaterialNo,CAST(WeighingValue AS DECIMAL(10,2)) WeighingValue,t4.PartName MaterialName,t5.CreateTime WeighTime ");
                    strSql.AppendLine(@" from t_MFG_WeighingRecord t1 ");
                    strSql.AppendLine(@" left join t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    strSql.AppendLine(@" left join dbo.t_BAS_Parts t4 on t4.PartNo= t1.MaterialNo and t4.ValidFlag=1");
                    strSql.AppendLine(@" left join [t_MFG_WorkOrderCompletionBarcode] t5 on t1.WorkOrderNo=t5.WorkOrderNo and t1.Batch=t5.Batch");
                    strSql.AppendLine(@" where t1.WorkOrderNo<>'' and t1.IsValid=1 ");
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                        strSql.AppendLine(string.Format(@" and t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                    if (!string.IsNullOrWhiteSpace(FormulaCode))
                        strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    if (NotShowRubber)
                        strSql.AppendLine(@" and t1.ScaleNo>0 ");
                    strSql.AppendLine(string.Format(@" and t5.CreateTime>='{0}'", strFormDateFrom));
                    strSql.AppendLine(string.Format(@" and t5.CreateTime<='{0}'", strFormDateTo));
                }
                else
                {
                    strSql.AppendLine(@" select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t1.StepNo,t1.MaterialNo,CAST(WeighingValue AS DECIMAL(10,2)) WeighingValue,t4.PartName MaterialName,t5.CreateTime WeighTime ");
                    strSql.AppendLine(@" from [PMS].[dbo].[t_MFG_ZWeighingRecord] t1 ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    strSql.AppendLine(@" left join LineInventory.dbo.t_BAS_Parts t4 on t4.PartNo= t1.MaterialNo and t4.ValidFlag=1");
                    strSql.AppendLine(@" left join [PMS].[dbo].[t_MFG_ZWorkOrderCompletionBarcode] t5 on t1.WorkOrderNo=t5.WorkOrderNo and t1.Batch=t5.Batch");
                    strSql.AppendLine(@" where t1.WorkOrderNo<>'' and t1.IsValid=1 ");
                    strSql.AppendLine(string.Format(@" and t1.Corp='{0}' and t1.MachineID={1}", EscapeSql(Corp), MachineID));
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                        strSql.AppendLine(string.Format(@" and t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                    if (!string.IsNullOrWhiteSpace(FormulaCode))
                        strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    if (NotShowRubber)
                        strSql.AppendLine(@" and t1.ScaleNo>0 ");
                    strSql.AppendLine(string.Format(@" and t5.CreateTime>='{0}'", strFormDateFrom));
                    strSql.AppendLine(string.Format(@" and t5.CreateTime<='{0}'", strFormDateTo));
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Capped version of GetFractionalWeighingRecord that wraps the same query in select top
        /// {RowNum} * from (...) b. With no ORDER BY, which RowNum rows are returned is left to the
        /// server.
        /// </summary>
        public DataTable GetFractionalWeighingRecord2(string Corp, int MachineID, string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode, bool NotShowRubber,int RowNum)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                string strFormDateFrom = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                string strFormDateTo = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);

                if (!Mtd.IntegratedDbMode)
                {
                    // RowNum is an int, so the top clause is always numeric. The closing )b below
                    // must follow every filter line.
                    strSql.AppendLine(string.Format(@"select top {0} * from (",RowNum));
                    strSql.AppendLine(@" select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t1.StepNo,t1.MaterialNo,CAST(WeighingValue AS DECIMAL(10,2)) WeighingValue,t4.PartName MaterialName,t5.CreateTime WeighTime ");
                    strSql.AppendLine(@" from t_MFG_WeighingRecord t1 ");
                    strSql.AppendLine(@" left join t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    strSql.AppendLine(@" left join dbo.t_BAS_Parts t4 on t4.PartNo= t1.MaterialNo and t4.ValidFlag=1");
                    strSql.AppendLine(@" left join [t_MFG_WorkOrderCompletionBarcode] t5 on t1.WorkOrderNo=t5.WorkOrderNo and t1.Batch=t5.Batch");
                    strSql.AppendLine(@" where t1.WorkOrderNo<>'' and t1.IsValid=1 ");
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                        strSql.AppendLine(string.Format(@" and t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                    if (!string.IsNullOrWhiteSpace(FormulaCode))
                        strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    if (NotShowRubber)
                        strSql.AppendLine(@" and t1.ScaleNo>0 ");
                    strSql.AppendLine(string.Format(@" and t5.CreateTime>='{0}'", strFormDateFrom));
                    strSql.AppendLine(string.Format(@" and t5.CreateTime<='{0}'", strFormDateTo));
                    strSql.AppendLine(@")b");
                }
                else
                {
                    strSql.AppendLine(string.Format(@"select top {0} * from (", RowNum));
                    strSql.AppendLine(@" select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t1.StepNo,t1.MaterialNo,CAST(WeighingValue AS DECIMAL(10,2)) WeighingValue,t4.PartName MaterialName,t5.CreateTime WeighTime ");
                    strSql.AppendLine(@" from [PMS].[dbo].[t_MFG_ZWeighingRecord] t1 ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    strSql.AppendLine(@" left join AMMWS.dbo.t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    strSql.AppendLine(@" left join LineInventory.dbo.t_BAS_Parts t4 on t4.PartNo= t1.MaterialNo and t4.ValidFlag=1");
                    strSql.AppendLine(@" left join [PMS].[dbo].[t_MFG_ZWorkOrderCompletionBarcode] t5 on t1.WorkOrderNo=t5.WorkOrderNo and t1.Batch=t5.Batch");
                    strSql.AppendLine(@" where t1.WorkOrderNo<>'' and t1.IsValid=1 ");
                    strSql.AppendLine(string.Format(@" and t1.Corp='{0}' and t1.MachineID={1}", EscapeSql(Corp), MachineID));
                    if (!string.IsNullOrWhiteSpace(WorkOrderNo))
                        strSql.AppendLine(string.Format(@" and t1.WorkOrderNo like '%{0}%'", EscapeSql(WorkOrderNo)));
                    if (!string.IsNullOrWhiteSpace(FormulaCode))
                        strSql.AppendLine(string.Format(@" and t3.FormulaCode like '%{0}%'", EscapeSql(FormulaCode)));
                    if (NotShowRubber)
                        strSql.AppendLine(@" and t1.ScaleNo>0 ");
                    strSql.AppendLine(string.Format(@" and t5.CreateTime>='{0}'", strFormDateFrom));
                    strSql.AppendLine(string.Format(@" and t5.CreateTime<='{0}'", strFormDateTo));
                    strSql.AppendLine(@")b");
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists valid recheck records (IsValid = 1) with formula code, setting, tolerance, weighed
        /// and rechecked values and recheck time. The result is limited to the first RowNum rows
        /// ordered by work order, batch, scale and step. WorkOrderNo and FormulaCode are always
        /// applied as substring filters, with blank or null values becoming '%%'. Because the
        /// FormulaCode test is on the left-joined formula, records whose work order has no formula
        /// are excluded.
        /// </summary>
        public DataTable GetWeighingRecheckRecord2(string Corp, int MachineID, string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode, int RowNum)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine(string.Format(@"select top {0} * from (",RowNum));
                    strSql.AppendLine(@"select t4.FormulaCode,t1.WorkOrderNo,t1.Batch,t1.ScaleNo,t1.StepNo,t1.SettingValue,ISNULL(Tolerance,0) Tolerance,t1.WeighingValue,RecheckingValue,RecheckingTime ");
                    strSql.AppendLine(" from t_MFG_WeighingRecheckRecord t1 left join ");
                    // Tolerance per step: the inner query keeps the largest Tolerance of each
                    // material on scales 1 to 9, and the outer query adds those per work order,
                    // scale and step. Material A listed twice with 0.2 and 0.1, plus material B
                    // with 0.3, gives 0.2 + 0.3 = 0.5. A step with no formula rows gets ISNULL's
                    // 0.
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,SUM(Tolerance) Tolerance from ");
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,MAX(Tolerance) Tolerance from t_MFG_WorkOrderFormula where ScaleNo>0 and ScaleNo<10 group by WorkOrderNo,ScaleNo,StepNo,MaterialNo) t ");
                    strSql.AppendLine(" group by WorkOrderNo,ScaleNo,StepNo) t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.ScaleNo=t2.ScaleNo and t1.StepNo=t2.StepNo ");
                    strSql.AppendLine(" left join t_MFG_WorkOrder t3 on t1.WorkOrderNo=t3.WorkOrderNo ");
                    strSql.AppendLine(" left join t_MFG_Formula t4 on t3.FormulaGUID=t4.[GUID] ");
                    strSql.AppendFormat(" where t1.IsValid=1 and t1.WorkOrderNo like '%{0}%' and t4.FormulaCode like '%{1}%' ", EscapeSql(WorkOrderNo), EscapeSql(FormulaCode));
                    // These times are inserted with DateTime's default ToString for the current
                    // culture rather than Mtd.DBDateTimeFormat. SQL Server parses that text when
                    // comparing it with RecheckingTime.
                    strSql.AppendFormat(" and RecheckingTime>='{0}' and RecheckingTime<='{1}'", FromTime, ToTime);
                    strSql.AppendLine(@")b");
                    // The ORDER BY sits outside the derived table, so top {RowNum} takes the first
                    // rows in work order, batch, scale and step order.
                    strSql.AppendLine(" order by WorkOrderNo,Batch,ScaleNo,StepNo");
                }
                else
                {
                    strSql.AppendLine(string.Format(@"select top {0} * from (",RowNum));
                    strSql.AppendLine(@"select t4.FormulaCode,t1.WorkOrderNo,t1.Batch,t1.ScaleNo,t1.StepNo,t1.SettingValue,ISNULL(Tolerance,0) Tolerance,t1.WeighingValue,RecheckingValue,RecheckingTime ");
                    strSql.AppendLine(" from PMS.dbo.t_MFG_WeighingRecheckRecord t1 left join ");
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,SUM(Tolerance) Tolerance from ");
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,MAX(Tolerance) Tolerance from AMMWS.dbo.t_MFG_WorkOrderFormula where ScaleNo>0 and ScaleNo<10 group by WorkOrderNo,ScaleNo,StepNo,MaterialNo) t ");
                    strSql.AppendLine(" group by WorkOrderNo,ScaleNo,StepNo) t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.ScaleNo=t2.ScaleNo and t1.StepNo=t2.StepNo ");
                    strSql.AppendLine(" left join AMMWS.dbo.t_MFG_WorkOrder t3 on t1.WorkOrderNo=t3.WorkOrderNo ");
                    strSql.AppendLine(" left join AMMWS.dbo.t_MFG_Formula t4 on t3.FormulaGUID=t4.[GUID] ");
                    strSql.AppendFormat(" where t1.IsValid=1 and t1.WorkOrderNo like '%{0}%' and t4.FormulaCode like '%{1}%' ", EscapeSql(WorkOrderNo), EscapeSql(FormulaCode));
                    // In integrated mode the Corp and MachineID filter follows the search filters
                    // and precedes the time range. The leading spaces keep the appended fragments
                    // apart.
                    strSql.AppendLine(string.Format(@" and t1.Corp='{0}' and t1.MachineID={1}", EscapeSql(Corp), MachineID));
                    strSql.AppendFormat(" and RecheckingTime>='{0}' and RecheckingTime<='{1}'", FromTime, ToTime);
                    strSql.AppendLine(@")b");
                    strSql.AppendLine(" order by WorkOrderNo,Batch,ScaleNo,StepNo");
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Uncapped version of GetWeighingRecheckRecord2 with the same joins, tolerance sum,
        /// filters and ordering. Its time bounds are formatted with Mtd.DBDateTimeFormat and are
        /// inclusive at both ends.
        /// </summary>
        public DataTable GetWeighingRecheckRecord(string Corp, int MachineID, string WorkOrderNo, DateTime From, DateTime To, string FormulaCode)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // From and To are already DateTime here, so Convert.ToDateTime returns them
                // unchanged before formatting.
                string strFormDateFrom = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                string strFormDateTo = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);

                if (!Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine(@"select t4.FormulaCode,t1.WorkOrderNo,t1.Batch,t1.ScaleNo,t1.StepNo,t1.SettingValue,ISNULL(Tolerance,0) Tolerance,t1.WeighingValue,RecheckingValue,RecheckingTime ");
                    strSql.AppendLine(" from t_MFG_WeighingRecheckRecord t1 left join ");
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,SUM(Tolerance) Tolerance from ");
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,MAX(Tolerance) Tolerance from t_MFG_WorkOrderFormula where ScaleNo>0 and ScaleNo<10 group by WorkOrderNo,ScaleNo,StepNo,MaterialNo) t ");
                    strSql.AppendLine(" group by WorkOrderNo,ScaleNo,StepNo) t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.ScaleNo=t2.ScaleNo and t1.StepNo=t2.StepNo ");
                    strSql.AppendLine(" left join t_MFG_WorkOrder t3 on t1.WorkOrderNo=t3.WorkOrderNo ");
                    strSql.AppendLine(" left join t_MFG_Formula t4 on t3.FormulaGUID=t4.[GUID] ");
                    strSql.AppendFormat(" where t1.IsValid=1 and t1.WorkOrderNo like '%{0}%' and t4.FormulaCode like '%{1}%' ", EscapeSql(WorkOrderNo), EscapeSql(FormulaCode));
                    strSql.AppendFormat(" and RecheckingTime>='{0}' and RecheckingTime<='{1}'", strFormDateFrom, strFormDateTo);
                    strSql.AppendLine(" order by WorkOrderNo,Batch,ScaleNo,StepNo");
                }
                else
                {
                    strSql.AppendLine(@"select t4.FormulaCode,t1.WorkOrderNo,t1.Batch,t1.ScaleNo,t1.StepNo,t1.SettingValue,ISNULL(Tolerance,0) Tolerance,t1.WeighingValue,RecheckingValue,RecheckingTime ");
                    strSql.AppendLine(" from PMS.dbo.t_MFG_WeighingRecheckRecord t1 left join ");
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,SUM(Tolerance) Tolerance from ");
                    strSql.AppendLine(" (select WorkOrderNo,ScaleNo,StepNo,MAX(Tolerance) Tolerance from AMMWS.dbo.t_MFG_WorkOrderFormula where ScaleNo>0 and ScaleNo<10 group by WorkOrderNo,ScaleNo,StepNo,MaterialNo) t ");
                    strSql.AppendLine(" group by WorkOrderNo,ScaleNo,StepNo) t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.ScaleNo=t2.ScaleNo and t1.StepNo=t2.StepNo ");
                    strSql.AppendLine(" left join AMMWS.dbo.t_MFG_WorkOrder t3 on t1.WorkOrderNo=t3.WorkOrderNo ");
                    strSql.AppendLine(" left join AMMWS.dbo.t_MFG_Formula t4 on t3.FormulaGUID=t4.[GUID] ");
                    strSql.AppendFormat(" where t1.IsValid=1 and t1.WorkOrderNo like '%{0}%' and t4.FormulaCode like '%{1}%' ", EscapeSql(WorkOrderNo), EscapeSql(FormulaCode));
                    strSql.AppendLine(string.Format(@" and t1.Corp='{0}' and t1.MachineID={1}", EscapeSql(Corp), MachineID));
                    strSql.AppendFormat(" and RecheckingTime>='{0}' and RecheckingTime<='{1}'", strFormDateFrom, strFormDateTo);
                    strSql.AppendLine(" order by WorkOrderNo,Batch,ScaleNo,StepNo");
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Totals weighed material by period. Each row holds a period label, a material shown as
        /// MaterialNo-PartName, and the sum of WeighingValue. iType picks the period: 0 is year, 1
        /// is year and month, and any other value is year, month and day. MaterialNo is a substring
        /// filter, and Corp and MachineID apply only in integrated mode.
        /// </summary>
        public DataTable GetMainMaterialRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                // The window covers whole days. From is cut to its midnight, and To is moved to
                // the midnight after its day and compared with <, so all of To's day is included:
                // To on day D at 15:30 becomes day D+1 at 00:00:00.
                string strFormDateTime = FromTime.ToString("yyyy-MM-dd 00:00:00");
                string strToTime = ToTime.AddDays(1).ToString("yyyy-MM-dd 00:00:00");

                string vyear = "";
                // vyear is used both as ConsumptionTime and in GROUP BY, so the two must stay
                // identical. Months and days are not zero-padded, giving labels like Y-3 or Y-3-7
                // for a year Y.
                if (iType == 0)
                {
                    vyear = " convert(nvarchar(4),year([WeighTime])) ";
                }
                else if (iType == 1)
                {
                    vyear = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime])) ";
                }
                else
                {
                    vyear = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime]))+'-'+convert(nvarchar(2),day([WeighTime])) ";
                }

                StringBuilder strSql = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine("select * from ");
                    strSql.AppendLine("(");
                    strSql.AppendLine(string.Format(@" SELECT {0} as ConsumptionTime", vyear));
                    // Materials without a part row still appear, since ISNULL turns a missing
                    // PartName into an empty suffix such as M1-.
                    strSql.AppendLine(@" ,MaterialNo + '-' + ISNULL(PartName,'') MaterialNo,sum([WeighingValue]) as ConsumptionWeight ");
                    // Local mode names the weighing table with the AMMWS database prefix, while
                    // part names come from dbo in the current database.
                    strSql.AppendLine(@" FROM [AMMWS].[dbo].[t_MFG_WeighingRecord] t1 ");
                    strSql.AppendLine(@" left join [dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    strSql.AppendLine(string.Format(@" where [MaterialNo] like '%{0}%'", EscapeSql(MaterialNo)));
                    strSql.AppendLine(string.Format(@" and [WeighTime]>='{0}'", strFormDateTime));
                    strSql.AppendLine(string.Format(@" and [WeighTime]<'{0}'", strToTime));
                    strSql.AppendLine(string.Format(@" group by  {0},MaterialNo + '-' + ISNULL(PartName,'') ", vyear));
                    strSql.AppendLine(@")p");
                    // ConsumptionTime is text, so this ORDER BY is textual and Y-10 sorts before
                    // Y-2. Equal labels are still adjacent, which GetMaterial relies on.
                    strSql.AppendLine("order by ConsumptionTime");
                }
                else
                {
                    strSql.AppendLine("select * from ");
                    strSql.AppendLine("(");
                    strSql.AppendLine(string.Format(@" SELECT {0} as ConsumptionTime", vyear));
                    strSql.AppendLine(@" ,MaterialNo + '-' + ISNULL(PartName,'') MaterialNo,sum([WeighingValue]) as ConsumptionWeight ");
                    strSql.AppendLine(@" FROM [PMS].[dbo].[t_MFG_ZWeighingRecord] t1 ");
                    strSql.AppendLine(@" left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    strSql.AppendLine(string.Format(@" where [MaterialNo] like '%{0}%'", EscapeSql(MaterialNo)));
                    strSql.AppendLine(string.Format(@" and [WeighTime]>='{0}'", strFormDateTime));
                    strSql.AppendLine(string.Format(@" and [WeighTime]<'{0}'", strToTime));
                    // Integrated mode adds the Corp and MachineID filter to the weighing rows
                    // before grouping, so the totals cover only that machine.
                    strSql.AppendLine(string.Format(@" and t1.Corp='{0}' and t1.MachineID={1}", EscapeSql(Corp), MachineID));
                    strSql.AppendLine(string.Format(@" group by  {0},MaterialNo + '-' + ISNULL(PartName,'') ", vyear));
                    strSql.AppendLine(@")p");
                    strSql.AppendLine("order by ConsumptionTime");
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the same consumption query as GetMainMaterialRecord and reshapes it into one
        /// MaterialConsumptionListModel per period label. Each entry holds that period's materials
        /// and weights. An empty result yields an empty list.
        /// </summary>
        public IList<MaterialConsumptionListModel> GetMaterial(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                string strFormDateTime = FromTime.ToString("yyyy-MM-dd 00:00:00");
                string strToTime = ToTime.AddDays(1).ToString("yyyy-MM-dd 00:00:00");

                string vyear = "";
                if (iType == 0)
                {
                    vyear = " convert(nvarchar(4),year([WeighTime])) ";
                }
                else if (iType == 1)
                {
                    vyear = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime])) ";
                }
                else
                {
                    vyear = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime]))+'-'+convert(nvarchar(2),day([WeighTime])) ";
                }

                StringBuilder strSql = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine("select * from ");
                    strSql.AppendLine("(");
                    strSql.AppendLine(string.Format(@" SELECT {0} as ConsumptionTime", vyear));
                    strSql.AppendLine(@" ,MaterialNo + '-' + ISNULL(PartName,'') MaterialNo,sum([WeighingValue]) as ConsumptionWeight ");
                    strSql.AppendLine(@" FROM [AMMWS].[dbo].[t_MFG_WeighingRecord] t1 ");
                    strSql.AppendLine(@" left join [dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    strSql.AppendLine(string.Format(@" where [MaterialNo] like '%{0}%'", EscapeSql(MaterialNo)));
                    strSql.AppendLine(string.Format(@" and [WeighTime]>='{0}'", strFormDateTime));
                    strSql.AppendLine(string.Format(@" and [WeighTime]<'{0}'", strToTime));
                    strSql.AppendLine(string.Format(@" group by  {0},MaterialNo + '-' + ISNULL(PartName,'') ", vyear));
                    strSql.AppendLine(@")p");
                    strSql.AppendLine("order by ConsumptionTime");
                }
                else
                {
                    strSql.AppendLine("select * from ");
                    strSql.AppendLine("(");
                    strSql.AppendLine(string.Format(@" SELECT {0} as ConsumptionTime", vyear));
                    strSql.AppendLine(@" ,MaterialNo + '-' + ISNULL(PartName,'') MaterialNo,sum([WeighingValue]) as ConsumptionWeight ");
                    strSql.AppendLine(@" FROM [PMS].[dbo].[t_MFG_ZWeighingRecord] t1 ");
                    strSql.AppendLine(@" left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    strSql.AppendLine(string.Format(@" where [MaterialNo] like '%{0}%'", EscapeSql(MaterialNo)));
                    strSql.AppendLine(string.Format(@" and [WeighTime]>='{0}'", strFormDateTime));
                    strSql.AppendLine(string.Format(@" and [WeighTime]<'{0}'", strToTime));
                    strSql.AppendLine(string.Format(@" and t1.Corp='{0}' and t1.MachineID={1}", EscapeSql(Corp), MachineID));
                    strSql.AppendLine(string.Format(@" group by  {0},MaterialNo + '-' + ISNULL(PartName,'') ", vyear));
                    strSql.AppendLine(@")p");
                    strSql.AppendLine("order by ConsumptionTime");
                }

                DataTable dt = db.ExecuteDataTable(strSql.ToString());
                IList<MaterialConsumptionListModel> ent = new List<MaterialConsumptionListModel>();
                MaterialConsumptionListModel et = null;
                string consumptionTime = "";
                // Relies on the rows being sorted by ConsumptionTime: a new entry starts whenever
                // the label differs from the previous row's, so equal labels must be adjacent or a
                // period would be split. consumptionTime starts empty and labels built from
                // WeighTime are never empty, so the first row always opens an entry and et is set
                // before use.
                foreach (DataRow dr in dt.Rows)
                {
                    string x = dr["ConsumptionTime"].ToString();
                    if (consumptionTime != x)
                    {
                        // The constructor receives the label twice plus an empty list, which
                        // collects this row and the period's later rows.
                        et = new MaterialConsumptionListModel(x, dr["ConsumptionTime"].ToString(), new List<MaterialConsumptionModel>());
                        ent.Add(et);
                        consumptionTime = x;
                    }
                    MaterialConsumptionModel m = new MaterialConsumptionModel();
                    m.MaterialNo = dr["MaterialNo"].ToString();
                    // The weight passes through its string form; a NULL sum would arrive as an
                    // empty string, and decimal.Parse would throw FormatException.
                    m.ConsumptionWeight = decimal.Parse(dr["ConsumptionWeight"].ToString());
                    et.MaterialConsumption.Add(m);
                }
                return ent;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns current material stock in two parts joined by union all. Unused material
        /// barcodes (BeUsed = 0) are summed per material with BucketNo '' and Feedin 0. Valid
        /// bucket stock (ValidFlag = 1) is summed per material and bucket with Feedin 1. The method
        /// takes no parameters, so no Corp or MachineID filter exists.
        /// </summary>
        public DataTable GetMaterialStoring()
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // Local mode reads LineInventory through four-part names on a linked server
                    // named Tanks and joins part names from t_BAS_Parts in the current database.
                    // The surrounding check for that linked server is commented out, so the
                    // statement runs whether or not the server is defined.
                    strSql.AppendLine(@"
                                    -- if( (select count(1) from sys.servers where name='Tanks') > 0)  -- 检查链式连接是否存在
                                    -- begin
                                    SELECT t1.[MaterialNo],t2.PartName [MaterialName],'' [BucketNo],sum(isnull(t1.[UnitBarcodeWeight],0)) [Weight],
	                                    cast(0 as bit) [Feedin] FROM Tanks.[LineInventory].[dbo].[t_BAS_MaterialBarcode] t1 
	                                    left join [t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo 
	                                    where [BeUsed]=0 group by t1.[MaterialNo],t2.PartName 
	                                     union all 
	                                     SELECT t1.[MaterialNo],t2.PartName [MaterialName],t1.[BucketNo],sum(isnull(t1.[SignedQty],0)) [Weight],
	                                     cast(1 as bit) [Feedin]  FROM Tanks.[LineInventory].[dbo].[t_BAS_BucketStock] t1
	                                     left join [t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo
	                                      where t1.[ValidFlag]=1 group by t1.[MaterialNo],t2.PartName,t1.[BucketNo]
                                    -- end
                                    ");
                }
                else
                {
                    // Integrated mode reads the same two sources directly from LineInventory and
                    // restricts bucket stock to MachineID = 0.
                    strSql.AppendLine(@" SELECT t1.[MaterialNo],t2.PartName [MaterialName],'' [BucketNo],sum(isnull(t1.[UnitBarcodeWeight],0)) [Weight],
	                                    cast(0 as bit) [Feedin] FROM [LineInventory].[dbo].[t_BAS_MaterialBarcode] t1 
	                                    left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo 
	                                    where [BeUsed]=0 group by t1.[MaterialNo],t2.PartName 
	                                     union all 
	                                     SELECT t1.[MaterialNo],t2.PartName [MaterialName],t1.[BucketNo],sum(isnull(t1.[SignedQty],0)) [Weight],
	                                     cast(1 as bit) [Feedin]  FROM [LineInventory].[dbo].[t_BAS_BucketStock] t1
	                                     left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo
	                                      where t1.MachineID=0 and t1.[ValidFlag]=1 group by t1.[MaterialNo],t2.PartName,t1.[BucketNo]
                                    ");
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
