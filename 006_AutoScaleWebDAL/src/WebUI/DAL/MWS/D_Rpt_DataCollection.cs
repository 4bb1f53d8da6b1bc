/*
 * Reads process data for one work order and batch from whichever database the integration mode
 * selects and returns it as DataTables for report charts. GetCurveValues turns one attribute's
 * readings into chart points with zero-based indexes, seconds since the first reading and process
 * names in the session language. The other two methods return a process-type time setting and the
 * formula codes of up to two work orders. Every query is built as text, with string inputs passed
 * through SqlText, and errors from DB are rethrown unchanged.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using AutoScaleWeb.Common;
using AutoScaleWeb.dbHelper;

namespace AutoScaleWeb.DAL.MWS
{
    public class D_Rpt_DataCollection
    {
        /// <summary>
        /// Shared connection helper for GetCurveValues; its third branch replaces it with a
        /// machine-specific connection, so later calls on the same instance use that connection
        /// too.
        /// </summary>
        private DB db = new DB();

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// O'Neil becomes O''Neil; null stays null, and string.Format then writes it as an empty
        /// string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Three branches build the same shape of result (ValueIndex, XValues, YValues, XTimes,
        /// ProcessType, ProcessName) and differ only in the database queried and whether Corp and
        /// MachineID filter the rows.
        /// </summary>
        public DataTable GetCurveValues(string sAttributeID, string Corp, int MachineID, string WorkOrderNo, string Batch)
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();
                DataTable dt;
                // The word bank is read into a local before the load call, so when it starts null
                // it stays null here and ProcessName keeps its raw word codes for this call.
                DataTable dtWordBank = Mtd.dtWordBank_MWS;
                if (dtWordBank == null) Mtd.LoadMultiLanguageWordBankData_MWS();

                if (Mtd.IntegratedDbMode == false)
                {
                    #region IntegratedDbModel=0
                    // The first statement finds the earliest CreateTime under the same filter as
                    // the main select, so XValues start at 0 for the first reading.
                    sbSql.AppendLine(" declare @startTime as datetime ");
                    sbSql.AppendLine(" select @startTime=min([CreateTime]) from [AMMWS].[dbo].[t_MFG_ProcessDataCollection] ");
                    sbSql.AppendLine(string.Format(" WHERE [WorkOrderNo]='{0}' and [Batch]='{1}' and [AttributeID]='{2}' ", SqlText(WorkOrderNo), SqlText(Batch), SqlText(sAttributeID)));
                    // dense_rank over ID minus 1 gives a zero-based point index: IDs 105, 107 and
                    // 110 become 0, 1 and 2.
                    sbSql.AppendLine(" select (cast(dense_rank() over(order by t1.[ID]) as int)-1) as ValueIndex");
                    // XValues are whole seconds after @startTime (start 08:00:00, reading at
                    // 08:01:30 gives 90), and readings are cast to one decimal place.
                    sbSql.AppendLine(" ,DATEDIFF(ss,@startTime,[CreateTime]) as XValues,cast(t1.[AttributeValue] as decimal(10,1)) as YValues, t1.[CreateTime] as XTimes ");
                    sbSql.AppendLine(" ,t1.ProcessType,t2.LanguageWordCode ProcessName from [AMMWS].[dbo].[t_MFG_ProcessDataCollection] t1 ");
                    // The left join keeps readings with no group 'A' config row; their ProcessName
                    // is then null.
                    sbSql.AppendLine(" left join [AMMWS].[dbo].[t_MFG_ProcessConfig] t2 on t1.ProcessType=t2.ConfigSN and t2.ConfigGroup='A' ");
                    sbSql.AppendLine(string.Format(" WHERE [WorkOrderNo]='{0}' and [Batch]='{1}' and [AttributeID]='{2}' ", SqlText(WorkOrderNo), SqlText(Batch), SqlText(sAttributeID)));
                    dt = db.ExecuteDataTable(sbSql.ToString());
                    if (dt != null && dtWordBank != null)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Looks up the word code in the session language (Session["language"]
                            // must be set) and replaces it with the first matching LanguageText,
                            // keeping the code when nothing matches.
                            DataRow[] rs = dtWordBank.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", dr["ProcessName"].ToString(), HttpContext.Current.Session["language"].ToString()));
                            dr["ProcessName"] = rs.Length > 0 ? rs[0]["LanguageText"] : dr["ProcessName"].ToString();
                        }
                    }
                    #endregion
                }
                else
                {
                    // In integrated mode with a separate MES database, readings come from PMS_DC
                    // and are also filtered by Corp and LineID equal to MachineID, while the
                    // config join still reads AMMWS.
                    if (AutoScaleWeb.Common.Mtd.MESExist)
                    {
                        #region IntegratedDbModel=1
                        sbSql.AppendLine(" declare @startTime as datetime ");
                        sbSql.AppendLine(" select @startTime=min([CreateTime]) from [PMS_DC].[dbo].[t_MFG_ProcessDataCollection] ");
                        // The Corp and MachineID filter is repeated here so @startTime comes from
                        // the same rows as the main select.
                        sbSql.Append(string.Format(" WHERE Corp='{3}' and LineID={4} and [WorkOrderNo]='{0}' and [Batch]='{1}' and [AttributeID]='{2}' ", SqlText(WorkOrderNo), SqlText(Batch), SqlText(sAttributeID), SqlText(Corp), MachineID));
                        sbSql.AppendLine(" select (cast(dense_rank() over(order by t1.[ID]) as int)-1) as ValueIndex");
                        sbSql.AppendLine(" ,DATEDIFF(ss,@startTime,[CreateTime]) as XValues,cast(t1.[AttributeValue] as decimal(10,1)) as YValues, t1.[CreateTime] as XTimes ");
                        sbSql.AppendLine(" ,t1.ProcessType,t2.LanguageWordCode ProcessName from [PMS_DC].[dbo].[t_MFG_ProcessDataCollection] t1 ");
                        sbSql.AppendLine(" left join [AMMWS].[dbo].[t_MFG_ProcessConfig] t2 on t1.ProcessType=t2.ConfigSN and t2.ConfigGroup='A' ");
                        sbSql.AppendLine(string.Format(" WHERE t1.Corp='{3}' and t1.LineID={4} and [WorkOrderNo]='{0}' and [Batch]='{1}' and [AttributeID]='{2}' ", SqlText(WorkOrderNo), SqlText(Batch), SqlText(sAttributeID), SqlText(Corp), MachineID));
                        dt = db.ExecuteDataTable(sbSql.ToString());
                        if (dt != null && dtWordBank != null)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                DataRow[] rs = dtWordBank.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", dr["ProcessName"].ToString(), HttpContext.Current.Session["language"].ToString()));
                                dr["ProcessName"] = rs.Length > 0 ? rs[0]["LanguageText"] : dr["ProcessName"].ToString();
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region IntegratedDbModel=1 but there is no separate database
                        // Without that database, the query runs against the machine database named
                        // in the session, which must hold MachineDBIP and MachineDBName.
                        db = new DB(HttpContext.Current.Session["MachineDBIP"].ToString(), HttpContext.Current.Session["MachineDBName"].ToString());

                        sbSql.AppendLine(" declare @startTime as datetime ");
                        sbSql.AppendLine(" select @startTime=min([CreateTime]) from [AMMWS].[dbo].[t_MFG_ProcessDataCollection] ");
                        sbSql.AppendLine(string.Format(" WHERE [WorkOrderNo]='{0}' and [Batch]='{1}' and [AttributeID]='{2}' ", SqlText(WorkOrderNo), SqlText(Batch), SqlText(sAttributeID)));
                        sbSql.AppendLine(" select (cast(dense_rank() over(order by t1.[ID]) as int)-1) as ValueIndex");
                        sbSql.AppendLine(" ,DATEDIFF(ss,@startTime,[CreateTime]) as XValues,cast(t1.[AttributeValue] as decimal(10,1)) as YValues, t1.[CreateTime] as XTimes ");
                        sbSql.AppendLine(" ,t1.ProcessType,t2.LanguageWordCode ProcessName from [AMMWS].[dbo].[t_MFG_ProcessDataCollection] t1 ");
                        sbSql.AppendLine(" left join [AMMWS].[dbo].[t_MFG_ProcessConfig] t2 on t1.ProcessType=t2.ConfigSN and t2.ConfigGroup='A' ");
                        sbSql.AppendLine(string.Format(" WHERE [WorkOrderNo]='{0}' and [Batch]='{1}' and [AttributeID]='{2}' ", SqlText(WorkOrderNo), SqlText(Batch), SqlText(sAttributeID)));
                        dt = db.ExecuteDataTable(sbSql.ToString());
                        if (dt != null && dtWordBank != null)
                        {
                            foreach (DataRow dr in dt.Rows)
                            {
                                DataRow[] rs = dtWordBank.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", dr["ProcessName"].ToString(), HttpContext.Current.Session["language"].ToString()));
                                dr["ProcessName"] = rs.Length > 0 ? rs[0]["LanguageText"] : dr["ProcessName"].ToString();
                            }
                        }
                        #endregion
                    }
                }
                return dt;
            }
            catch { throw; }
        }

        /// <summary>
        /// Returns the AttributeValue rows of the 'Time'/'Setting' attribute for ProcessType 12 of
        /// one work order and batch; integrated mode reads PMS and also filters by Corp and
        /// MachineID.
        /// </summary>
        public DataTable GetConstantTemperatureSettingTime(string Corp, int MachineID, string WorkOrderNo, string Batch)
        {
            try
            {
                // This local helper, not the field, runs the query.
                DB db = new DB();
                string sessionLanguage = HttpContext.Current.Session["language"].ToString();
                StringBuilder sbSql = new StringBuilder();
                if (Mtd.IntegratedDbMode == false)
                {
                    sbSql.AppendLine(" select [AttributeValue] from [AMMWS].[dbo].[t_MFG_ProcessTypeRecord] ");
                    sbSql.AppendLine(string.Format(" where [WorkOrderNo]='{0}' and [Batch]='{1}' and ProcessType=12 and [AttributeGroup]='Time' and [AttributeID]='Setting' ", SqlText(WorkOrderNo), SqlText(Batch)));
                }
                else
                {
                    sbSql.AppendLine(" select [AttributeValue] from [PMS].[dbo].[t_MFG_ProcessTypeRecord] ");
                    sbSql.AppendLine(string.Format(" where [WorkOrderNo]='{0}' and [Batch]='{1}' and ProcessType=12 and [AttributeGroup]='Time' and [AttributeID]='Setting' ", SqlText(WorkOrderNo), SqlText(Batch)));
                    sbSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlText(Corp), MachineID));
                }
                return db.ExecuteDataTable(sbSql.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// Both modes run the same query against AMMWS and return one row per matching work order;
        /// the left join leaves FormulaCode and FormulaName null when no formula matches.
        /// </summary>
        public DataTable GetFormulaNoByWorkOrderNo(string WorkOrderNo1, string WorkOrderNo2)
        {
            try
            {
                DB db = new DB();
                StringBuilder sbSql = new StringBuilder();
                if (Mtd.IntegratedDbMode == false)
                {
                    sbSql.AppendLine(" SELECT [WorkOrderNo],[FormulaCode],[FormulaName] FROM [AMMWS].[dbo].[t_MFG_WorkOrder] t1 left join [AMMWS].[dbo].[t_MFG_Formula] t2 on t1.FormulaGUID=t2.GUID ");
                    sbSql.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' or t1.WorkOrderNo='{1}' ", SqlText(WorkOrderNo1), SqlText(WorkOrderNo2)));
                }
                else
                {
                    sbSql.AppendLine(" SELECT [WorkOrderNo],[FormulaCode],[FormulaName] FROM [AMMWS].[dbo].[t_MFG_WorkOrder] t1 left join [AMMWS].[dbo].[t_MFG_Formula] t2 on t1.FormulaGUID=t2.GUID ");
                    sbSql.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' or t1.WorkOrderNo='{1}' ", SqlText(WorkOrderNo1), SqlText(WorkOrderNo2)));
                }
                return db.ExecuteDataTable(sbSql.ToString());
            }
            catch { throw; }
        }
    }
}
