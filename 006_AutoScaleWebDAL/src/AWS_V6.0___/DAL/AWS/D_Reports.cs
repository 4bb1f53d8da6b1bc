/*
 * Builds and runs SELECT report queries for a batching and weighing system: work orders and their
 * batches, per-batch weighing details, alarms and barcodes, stock adjustments, stock-in, material
 * consumption, manual weighings and scale checks. Each public method passes its text inputs
 * through SqlText, assembles one SQL text in a StringBuilder and hands it to the shared DB
 * instance, which returns a DataTable. AGetMaterial reshapes that table into a grouped model list,
 * and GetBatchAlarm translates its rows through the word bank. Every method picks one of two query
 * variants from Mtd.IntegratedDbMode. The standalone variant reads unqualified local tables, and
 * the integrated variant reads database-qualified tables and adds Corp and MachineID filters. The
 * only state the methods share is the db helper and the static Mtd settings, so they can be called
 * in any order.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using AutoScaleWeb.dbHelper;
using AutoScaleWeb.Model;
using System.Collections;
using Common;
using System.Collections.Generic;

using System.Linq;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.DAL.AWS
{
    public class D_Reports
    {
        /// <summary>
        /// Single query helper for this instance. Every method hands it a complete SQL string and
        /// returns, or post-processes, the DataTable it gives back.
        /// </summary>
        DB db = new DB();

        /// <summary>
        /// Doubles each single quote, so a value such as O'Brien becomes O''Brien and stays inside
        /// the quoted literal it is formatted into. Null passes through as null, and string.Format
        /// later renders it as an empty string, so a null filter behaves like an empty one.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //获取批次工单
        public DataTable GetBatchWorkOrder(string Corp, int MachineID, int MachineType, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To)
        {
            try
            {
                Corp = SqlText(Corp);
                WorkOrderNo = SqlText(WorkOrderNo);
                FormulaCode = SqlText(FormulaCode);

                // Scale factor for weight columns: 1 when MachineType is 0, otherwise 1000. A
                // stored BatchWeight of 0.25 is reported as 0.25 or 250 respectively.
                decimal vUnit = 1000;
                if (MachineType == 0) vUnit = 1;

                StringBuilder sb = new StringBuilder();


                string dateFrom = null;
                string dateTo = null;
                // Both bounds are formatted only when From has a value, using the database format
                // and the invariant culture so the text does not depend on the server's regional
                // settings.
                if (From != null)
                {
                    dateFrom = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    dateTo = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                }
                // Standalone variant: plain table names and no Corp/MachineID filtering. Corp and
                // MachineID are unused on this path.
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t3.FormulaName,Convert(varchar(20),t2.FormDate,23) FormDate,t2.OrderBatchNum,");
                    // MaterialTotalWeight is the order weight spread evenly over the planned
                    // batches. OrderWeight 12, OrderBatchNum 4 and vUnit 1000 give 12*1000/4 =
                    // 3000, and OrderWeight itself is reported as 12000.
                    sb.AppendLine(string.Format("t2.OrderWeight*{0}/t2.OrderBatchNum MaterialTotalWeight,t2.OrderWeight*{0} OrderWeight,", vUnit));
                    sb.AppendLine("t2.StartTime,t2.FinishTime,t3.CreateTime FormulaCreateTime,t1.BatchWeight,t1.FinishBatchNum ");
                    // t1 totals the completed batches per work order from the completion-barcode
                    // table: the sum of batch weights, scaled by vUnit, and the count of batch
                    // rows, which becomes FinishBatchNum.
                    sb.AppendLine(string.Format("from ( select WorkOrderNo,SUM(BatchWeight*{0}) BatchWeight,COUNT(Batch) FinishBatchNum ", vUnit));
                    sb.AppendLine("from t_MFG_WorkOrderCompletionBarcode ");
                    // The value is wrapped in % on both sides, so it matches anywhere in the work
                    // order number. An empty or null WorkOrderNo yields '%%', which matches every
                    // non-null number.
                    sb.AppendLine(string.Format(" where WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    // The date filter is applied only when both bounds exist. It applies to the
                    // completion time of the barcode rows, not to the work order dates.
                    if (dateFrom != null && dateTo != null)
                        sb.AppendLine(string.Format(" and CreateTime>='{0}' and CreateTime<='{1}' ", dateFrom.ToString(), dateTo.ToString()));
                    sb.AppendLine("   group by WorkOrderNo");
                    sb.AppendLine("  ) t1  ");
                    sb.AppendLine(string.Format(" left join ( select * from t_MFG_WorkOrder where WorkOrderNo like '%{0}%' ", WorkOrderNo));

                    sb.AppendLine(" ) t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    sb.AppendLine(string.Format("  left join (select * from t_MFG_Formula where FormulaCode like '%{0}%' ", FormulaCode));
                    sb.AppendLine("  ) t3 on t2.FormulaGUID=t3.[GUID]");
                    // These outer conditions run after the left joins. A NULL never satisfies
                    // LIKE, so rows without a matching work order (t2) or formula (t3) are
                    // filtered out and only fully matched rows are returned.
                    sb.AppendLine(string.Format(" where t1.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t2.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t3.FormulaCode like '%{0}%' ", FormulaCode));
                }
                else
                {
                    // Integrated variant: the same columns, but completion data comes from the PMS
                    // database and each subquery is restricted to the caller's Corp and MachineID.
                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t3.FormulaName,Convert(varchar(20),t2.FormDate,23) FormDate,t2.OrderBatchNum,");
                    sb.AppendLine(string.Format(" t2.OrderWeight*{0}/t2.OrderBatchNum MaterialTotalWeight,t2.OrderWeight*{0} OrderWeight,", vUnit));
                    sb.AppendLine(" t2.StartTime,t2.FinishTime,t3.CreateTime FormulaCreateTime,t1.BatchWeight,t1.FinishBatchNum ");
                    sb.AppendLine(" from (");
                    sb.AppendLine(string.Format("   select Corp,MachineID,WorkOrderNo,SUM(BatchWeight*{0}) BatchWeight,COUNT(Batch) FinishBatchNum ", vUnit));
                    sb.AppendLine("     from PMS.dbo.t_MFG_WorkOrderCompletionBarcode ");
                    // Grouping in t1 also includes Corp and MachineID so those columns are
                    // available for the joins to t2 below.
                    sb.AppendLine(string.Format("   where Corp='{0}' and MachineID={1}", Corp, MachineID));
                    sb.AppendLine(string.Format("   and WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    if (dateFrom != null && dateTo != null)
                        sb.AppendLine(string.Format(" and CreateTime>='{0}' and CreateTime<='{1}' ", dateFrom.ToString(), dateTo.ToString()));
                    sb.AppendLine("     group by Corp,MachineID,WorkOrderNo");
                    sb.AppendLine("  ) t1  ");
                    sb.AppendLine("  left join ( select * from t_MFG_WorkOrder");
                    // The work order table holds the corporation in BU_Code, so Corp is compared
                    // against that column here and in the join condition that follows.
                    sb.AppendLine(string.Format(" where WorkOrderNo like '%{0}%' and BU_Code='{1}' and MachineID={2}) t2", WorkOrderNo, Corp, MachineID));

                    sb.AppendLine(" on t1.WorkOrderNo=t2.WorkOrderNo ");
                    sb.AppendLine(" and t2.BU_Code = t1.Corp and t2.MachineID = t1.MachineID");
                    sb.AppendLine(" left join (select * from t_MFG_Formula");
                    sb.AppendLine(string.Format(" where FormulaCode like '%{0}%' and Corp='{1}' and MachineID={2} ) t3", FormulaCode, Corp, MachineID));
                    sb.AppendLine(" on t2.FormulaGUID=t3.[GUID]");
                    sb.AppendLine(string.Format(" where t1.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t2.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t3.FormulaCode like '%{0}%' ", FormulaCode));
                }
                ArrayList al = new ArrayList();
                al.Add(sb.ToString());
                // The finished SQL text is written to the readme log under this method's log type
                // before it is executed, so the exact query can be inspected afterwards.
                Log.GetIns().WriteReadmeLog(al, Log.LogType.D_Reports_GetBatchWorkOrder);
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                // Rethrows unchanged. Any database or formatting error reaches the caller with its
                // original stack.
                throw;
            }
        }

        /// <summary>
        /// Same query as GetBatchWorkOrder, wrapped in a TOP clause that caps the result at RowNum
        /// rows. It does not write the query log.
        /// </summary>
        public DataTable GetBatchWorkOrder2(string Corp, int MachineID, int MachineType, string WorkOrderNo, string FormulaCode, DateTime? From, DateTime? To, int RowNum)
        {
            try
            {
                Corp = SqlText(Corp);
                WorkOrderNo = SqlText(WorkOrderNo);
                FormulaCode = SqlText(FormulaCode);

                decimal vUnit = 1000;
                if (MachineType == 0) vUnit = 1;

                StringBuilder sb = new StringBuilder();

                // Each bound is formatted on its own and may be null. The filter below still needs
                // both, so a single bound is ignored. Unlike GetBatchWorkOrder, no culture is
                // passed, so the current culture applies.
                string dateFrom = From == null ? null : Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                string dateTo = To == null ? null : Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    // The inner report is aliased wo and the outer TOP takes the first RowNum rows
                    // the server produces. No ORDER BY is applied, so which rows are kept is left
                    // to the server.
                    sb.AppendLine(string.Format("select top {0} * from (", RowNum));//增加分页
                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t3.FormulaName,Convert(varchar(20),t2.FormDate,23) FormDate,t2.OrderBatchNum,");
                    sb.AppendLine(string.Format("t2.OrderWeight*{0}/t2.OrderBatchNum MaterialTotalWeight,t2.OrderWeight*{0} OrderWeight,", vUnit));
                    sb.AppendLine("t2.StartTime,t2.FinishTime,t3.CreateTime FormulaCreateTime,t1.BatchWeight,t1.FinishBatchNum ");
                    sb.AppendLine(string.Format("from ( select WorkOrderNo,SUM(BatchWeight*{0}) BatchWeight,COUNT(Batch) FinishBatchNum ", vUnit));
                    sb.AppendLine("from t_MFG_WorkOrderCompletionBarcode ");
                    sb.AppendLine(string.Format(" where WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    if (dateFrom != null && dateTo != null)
                        sb.AppendLine(string.Format(" and CreateTime>='{0}' and CreateTime<='{1}' ", dateFrom.ToString(), dateTo.ToString()));
                    sb.AppendLine("   group by WorkOrderNo");
                    sb.AppendLine("  ) t1  ");
                    sb.AppendLine(string.Format(" left join ( select * from t_MFG_WorkOrder where WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(" ) t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    sb.AppendLine(string.Format("  left join (select * from t_MFG_Formula where FormulaCode like '%{0}%' ", FormulaCode));
                    sb.AppendLine("  ) t3 on t2.FormulaGUID=t3.[GUID]");
                    sb.AppendLine(string.Format(" where t1.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t2.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t3.FormulaCode like '%{0}%' ", FormulaCode));
                    sb.AppendLine(")wo");//增加分页
                }
                else
                {
                    // Integrated counterpart of the capped query: same wrapper, with the
                    // Corp/MachineID-filtered inner query from GetBatchWorkOrder.
                    sb.AppendLine(string.Format("select top {0} * from (", RowNum));
                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t3.FormulaName,Convert(varchar(20),t2.FormDate,23) FormDate,t2.OrderBatchNum,");
                    sb.AppendLine(string.Format(" t2.OrderWeight*{0}/t2.OrderBatchNum MaterialTotalWeight,t2.OrderWeight*{0} OrderWeight,", vUnit));
                    sb.AppendLine(" t2.StartTime,t2.FinishTime,t3.CreateTime FormulaCreateTime,t1.BatchWeight,t1.FinishBatchNum ");
                    sb.AppendLine(" from (");
                    sb.AppendLine(string.Format("   select Corp,MachineID,WorkOrderNo,SUM(BatchWeight*{0}) BatchWeight,COUNT(Batch) FinishBatchNum ", vUnit));
                    sb.AppendLine("     from PMS.dbo.t_MFG_WorkOrderCompletionBarcode ");
                    sb.AppendLine(string.Format("   where Corp='{0}' and MachineID={1}", Corp, MachineID));
                    sb.AppendLine(string.Format("   and WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    if (dateFrom != null && dateTo != null)
                        sb.AppendLine(string.Format(" and CreateTime>='{0}' and CreateTime<='{1}' ", dateFrom.ToString(), dateTo.ToString()));
                    sb.AppendLine("     group by Corp,MachineID,WorkOrderNo");
                    sb.AppendLine("  ) t1  ");
                    sb.AppendLine("  left join ( select * from t_MFG_WorkOrder");
                    sb.AppendLine(string.Format(" where WorkOrderNo like '%{0}%' and BU_Code='{1}' and MachineID={2}) t2", WorkOrderNo, Corp, MachineID));
                    sb.AppendLine(" on t1.WorkOrderNo=t2.WorkOrderNo ");
                    sb.AppendLine(" and t2.BU_Code = t1.Corp and t2.MachineID = t1.MachineID");
                    sb.AppendLine(" left join (select * from t_MFG_Formula");
                    sb.AppendLine(string.Format(" where FormulaCode like '%{0}%' and Corp='{1}' and MachineID={2} ) t3", FormulaCode, Corp, MachineID));
                    sb.AppendLine(" on t2.FormulaGUID=t3.[GUID]");
                    sb.AppendLine(string.Format(" where t1.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t2.WorkOrderNo like '%{0}%' ", WorkOrderNo));
                    sb.AppendLine(string.Format(" and t3.FormulaCode like '%{0}%' ", FormulaCode));
                    sb.AppendLine(")wo");//增加分页
                }

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }


        //获取完成批次
        public DataTable GetCompletedBatch(string Corp, int MachineID, int MachineType, string pWorkOrderNo)
        {
            try
            {
                Corp = SqlText(Corp);
                pWorkOrderNo = SqlText(pWorkOrderNo);

                // BatchWeight is scaled by the same MachineType rule as the batch work order
                // report, so both reports show weights in the same scale.
                decimal vUnit = 1000;
                if (MachineType == 0) vUnit = 1;

                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(string.Format(" select Batch,BatchWeight*{0} BatchWeight,Barcode,CreateTime,op1 from t_MFG_WorkOrderCompletionBarcode ", vUnit));
                    // Exact match on the work order number, unlike the LIKE searches elsewhere.
                    // Rows come back in batch order.
                    sb.AppendLine(string.Format(" where WorkOrderNo='{0}' order by Batch ", pWorkOrderNo));
                }
                else
                {
                    sb.AppendLine(string.Format(" select Batch,BatchWeight*{0} BatchWeight,Barcode,CreateTime,op1  ", vUnit));
                    sb.AppendLine(" from PMS.dbo.t_MFG_WorkOrderCompletionBarcode ");
                    sb.AppendLine(string.Format(" where WorkOrderNo='{0}'", pWorkOrderNo));
                    // The integrated variant narrows the work order to one corporation and
                    // machine, since the same number may exist for several.
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Corp, MachineID));
                    sb.AppendLine(" order by Batch");
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        //获取批次称量详细记录
        public DataTable GetBatchWeighingRecord(string Corp, int MachineID, int MachineType, string pWorkOrderNo, int pBatch)
        {
            try
            {
                Corp = SqlText(Corp);
                pWorkOrderNo = SqlText(pWorkOrderNo);

                decimal vUnit = 1000;
                if (MachineType == 0) vUnit = 1;

                StringBuilder sb = new StringBuilder();
                // The escaped work order number is declared once as the T-SQL variable @wo and
                // reused by the record filter, the formula subquery and the final where clause.
                sb.AppendLine(" declare @wo varchar(100) ");
                sb.AppendLine(string.Format(" set @wo = '{0}' ", pWorkOrderNo));
                // When scaling by 1000 the weighed, set and error values are rounded to one
                // decimal. With vUnit 1 they are returned at full precision.
                if (vUnit == 1000)
                {
                    sb.AppendFormat("select t1.MaterialNo,t2.PartName,isnull(t5.ChannelNo,'0') ChannelNo,Convert(decimal(18,1),t1.WeighingValue*{0}) WeighingValue,t1.IsError ", vUnit);
                    sb.AppendLine(string.Format(" ,t1.WeighTime,Convert(decimal(18,1),t3.MaterialWeight*{0}) SetValue", vUnit));
                    // ErrorValue is weighed minus set, with missing values counted as 0. Weighed
                    // 0.0505 and set 0.05 with vUnit 1000 give 0.5.
                    sb.AppendLine(string.Format(" ,Convert(decimal(18,1),(ISNULL(t1.WeighingValue,0) - isnull(t3.MaterialWeight,0))*{0}) ErrorValue ", vUnit));
                }
                else
                {
                    sb.AppendFormat("select t1.MaterialNo,t2.PartName,isnull(t5.ChannelNo,'0') ChannelNo,t1.WeighingValue*{0} WeighingValue,t1.IsError ", vUnit);
                    sb.AppendLine(string.Format(" ,t1.WeighTime,t3.MaterialWeight*{0} SetValue", vUnit));
                    sb.AppendLine(string.Format(" ,(ISNULL(t1.WeighingValue,0) - isnull(t3.MaterialWeight,0))*{0} ErrorValue ", vUnit));
                }
                // ErrorRate is the deviation as a percentage of the set weight, rounded to two
                // decimals and not scaled by vUnit. The same example gives 0.0005/0.05*100 = 1.00.
                // It is NULL when no set weight exists or the set weight is 0, which avoids
                // dividing by zero.
                sb.AppendLine(" ,( case when (t3.MaterialWeight is null or t3.MaterialWeight = 0) then null else ");
                sb.AppendLine(" Convert(decimal(18,2),(ISNULL(t1.WeighingValue,0) - isnull(t3.MaterialWeight,0)) / t3.MaterialWeight * 100) ");
                sb.AppendLine(" end )  ErrorRate ");
                if (!Mtd.IntegratedDbMode)
                {
                    // t1 holds only valid weighing rows of the requested work order and batch.
                    sb.AppendLine(" from (select * from t_MFG_WeighingRecord ");
                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} and IsValid=1", pBatch));
                    sb.AppendLine("  ) t1 ");

                    sb.AppendLine(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo  ");
                    // t3 supplies the set weight per material from the work order's own formula
                    // copy, matched on MaterialNo.
                    sb.AppendLine(" left join (\tselect ChannelNo,MaterialNo,MaterialWeight from t_MFG_WorkOrderFormula ");
                    sb.AppendLine(" where WorkOrderNo=@wo ");
                    sb.AppendLine("  ) t3 on t1.MaterialNo=t3.MaterialNo ");
                    // The channel number is found through the bucket that holds the material and
                    // the machine channel bound to that bucket. A material with no bucket or
                    // channel reports ChannelNo '0' through the isnull in the select.
                    sb.AppendLine(" left join t_BAS_Buckets t4 on t1.MaterialNo=t4.PartNo ");
                    sb.AppendLine(" left join t_BAS_MachineChannels t5 on t4.id=t5.BucketID ");

                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} ", pBatch));
                    // Sorting is on the channel number text.
                    sb.AppendLine(" order by ChannelNo ");
                }
                else
                {
                    // Integrated variant: weighing records come from PMS and part names from
                    // LineInventory. Each joined table is tied back to the record's Corp and
                    // MachineID.
                    sb.AppendLine(" from (select * from PMS.dbo.t_MFG_WeighingRecord  ");
                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} and IsValid=1", pBatch));
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1} ", Corp, MachineID));
                    sb.AppendLine("  ) t1 ");
                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo  ");

                    sb.AppendLine(" left join (\tselect MachineID,ChannelNo,MaterialNo,MaterialWeight from t_MFG_WorkOrderFormula ");
                    sb.AppendLine(" where WorkOrderNo=@wo ");
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Corp, MachineID));
                    // Matching also on MachineID keeps set weights from another machine's copy of
                    // the same work order out of the result.
                    sb.AppendLine("  ) t3 on t1.MaterialNo=t3.MaterialNo and t3.MachineID = t1.MachineID");
                    sb.AppendLine(" left join t_BAS_Buckets t4 on t1.MaterialNo=t4.PartNo ");
                    sb.AppendLine(" and t4.Corp=t1.Corp and t4.MachineID=t1.MachineID");
                    sb.AppendLine(" left join t_BAS_MachineChannels t5 on t4.id=t5.BucketID ");
                    sb.AppendLine(" and t5.Corp=t1.Corp and t5.MachineID=t1.MachineID");

                    sb.AppendLine(string.Format(" where WorkOrderNo=@wo and Batch={0} ", pBatch));
                    sb.AppendLine(" order by ChannelNo ");
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        //获取批次报警记录
        public DataTable GetBatchAlarm(string Corp, int MachineID, string pWorkOrderNo, int pBatch)
        {
            try
            {
                Corp = SqlText(Corp);
                pWorkOrderNo = SqlText(pWorkOrderNo);

                // The word bank comes from the shared Mtd cache. If it is not loaded yet, it is
                // read from the configured XML file into this local variable for this call.
                DataTable dtWordBank = AutoScaleWeb.Common.Mtd.dtWordBank_AWS;
                if (dtWordBank == null)
                {
                    D_WordBank DWordBank = new D_WordBank();
                    DWordBank.ReadXmlToDtMultiWordBank(AutoScaleWeb.Common.Mtd.filePathWordBank_MWS, ref dtWordBank);
                }
                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // Style 20 renders AlarmTime as yyyy-mm-dd hh:mi:ss text. The C# sort further
                    // down relies on this fixed-width form, where text order equals time order.
                    sb.AppendLine(" select CONVERT(varchar(20),t1.AlarmTime,20) AlarmTime,t1.AlarmCode,t1.AlarmMsg,t2.LanguageWordCode AlarmGroup,t2.WordName AlarmGroupText,t1.Notes from ( ");
                    sb.AppendLine(" select AlarmTime,AlarmCode,AlarmMsg,AlarmGroup,Notes from t_SYS_AlarmLog ");
                    sb.AppendLine(string.Format("  where WorkOrderNo='{0}' and Batch={1} ) t1 ", pWorkOrderNo, pBatch));
                    // t2 maps the stored alarm group code to a language word code through the
                    // database word bank entries of group AlarmGroup. That language code is what
                    // the select returns as AlarmGroup.
                    sb.AppendLine(" left join ( select WordCode,WordName,LanguageWordCode from t_SYS_WordBank where WordGroup='AlarmGroup') t2 ");
                    sb.AppendLine(" on t1.AlarmGroup=t2.WordCode order by AlarmTime ");
                }
                else
                {
                    sb.AppendLine(" select CONVERT(varchar(20),t1.AlarmTime,20) AlarmTime  ,t1.AlarmCode,t1.AlarmMsg,t2.LanguageWordCode AlarmGroup,t2.WordName AlarmGroupText,t1.Notes from ( ");
                    sb.AppendLine(" select AlarmTime,AlarmCode,AlarmMsg,AlarmGroup,Notes from PMS.dbo.t_SYS_AlarmLog ");
                    sb.AppendLine(string.Format("  where WorkOrderNo='{0}' and Batch={1}  ", pWorkOrderNo, pBatch));
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1} ) t1", Corp, MachineID));
                    sb.AppendLine(" left join ( select WordCode,WordName,LanguageWordCode from t_SYS_WordBank where WordGroup='AlarmGroup') t2 ");
                    sb.AppendLine(" on t1.AlarmGroup=t2.WordCode order by AlarmTime ");
                }
                DataTable dtBatchAlarm = db.ExecuteDataTable(sb.ToString());
                // Both joins are inner joins against the word bank for the session language. An
                // alarm is kept only if its trimmed AlarmMsg and its AlarmGroup code each have an
                // entry there, and the entry's LanguageText replaces the raw text when it is not
                // null.
                var query = (from a in dtBatchAlarm.AsEnumerable()
                             join w in dtWordBank.AsEnumerable()
                             on a.Field<string>("AlarmMsg").Trim() equals w.Field<string>("WordCode").Trim()
                             where w.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim()
                             join g in dtWordBank.AsEnumerable()
                             on (a.Field<string>("AlarmGroup") ?? string.Empty).Trim() equals g.Field<string>("WordCode").Trim()
                             where g.Field<string>("LanguageCode").Trim() == HttpContext.Current.Session["language"].ToString().Trim()
                             orderby a.Field<string>("AlarmTime") descending
                             select new { AlarmGroup = g.Field<string>("LanguageText") == null ? a.Field<string>("AlarmGroup") : g.Field<string>("LanguageText"), AlarmTime = a.Field<string>("AlarmTime"), AlarmCode = a.Field<string>("AlarmCode"), AlarmMsg = w.Field<string>("LanguageText") == null ? a.Field<string>("AlarmMsg") : w.Field<string>("LanguageText"), Notes = a.Field<string>("Notes") }).ToList();
                // Clone copies only the column layout of the SQL result, giving an empty table
                // with the same six columns for the translated rows.
                DataTable dtRetval = dtBatchAlarm.Clone();
                // Values are added by position in the select's column order: AlarmTime, AlarmCode,
                // AlarmMsg, AlarmGroup, then AlarmGroupText left null, then Notes.
                query.ForEach(q => dtRetval.Rows.Add(q.AlarmTime, q.AlarmCode, q.AlarmMsg, q.AlarmGroup, null, q.Notes));
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        //获取批次条码
        public DataTable GetBatchBarcode(string Corp, int MachineID, int MachineType, string pWorkOrderNo, int pBatch)
        {
            try
            {
                Corp = SqlText(Corp);
                pWorkOrderNo = SqlText(pWorkOrderNo);

                decimal vUnit = 1000;
                if (MachineType == 0) vUnit = 1;

                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // The weight attached to a material barcode takes precedence. If no valid
                    // barcode row joined, the weighing record's own value is used, then scaled by
                    // vUnit.
                    sb.AppendLine("select t1.MaterialNo,t2.PartName,ISNULL(t3.WeighingValue,t1.WeighingValue)*" + vUnit + " WeighingValue");
                    sb.AppendLine(" ,t3.Barcode,t4.UnitBarcodeWeight,t5.op1,t5.CreateTime,Convert(varchar(20),t4.ExpirationDate,23) ExpirationDate from t_MFG_WeighingRecord t1 ");
                    sb.AppendLine(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    // Barcodes are matched on work order, batch and channel. A channel weighed
                    // from several valid barcodes produces one output row per barcode, each with
                    // its barcode-level weight.
                    sb.AppendLine(" left join t_MFG_WeighingRecordBarcode t3 on t1.WorkOrderNo=t3.WorkOrderNo and t1.Batch=t3.Batch and t1.ChannelNo=t3.ChannelNo ");
                    sb.AppendLine(" and t3.IsValid=1");
                    sb.AppendLine(" left join t_BAS_MaterialBarcode t4 on t3.Barcode=t4.Barcode ");
                    // Bucket stock supplies who put the barcode in (op1) and when. ExpirationDate
                    // is returned as yyyy-mm-dd text through style 23.
                    sb.AppendLine(" left join t_BAS_BucketStock t5 on t4.Barcode=t5.Barcode ");
                    sb.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' and t1.Batch={1}", pWorkOrderNo, pBatch));
                }
                else
                {
                    sb.AppendLine("select t1.MaterialNo,t2.PartName,ISNULL(t3.WeighingValue,t1.WeighingValue)*" + vUnit + " WeighingValue");
                    sb.AppendLine(" ,t3.Barcode,t4.UnitBarcodeWeight,t5.op1,t5.CreateTime,Convert(varchar(20),t4.ExpirationDate,23) ExpirationDate  ");
                    sb.AppendLine(" from PMS.dbo.t_MFG_WeighingRecord t1");
                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(" left join PMS.dbo.t_MFG_WeighingRecordBarcode t3 on t1.WorkOrderNo=t3.WorkOrderNo and t1.Batch=t3.Batch and t1.ChannelNo=t3.ChannelNo ");
                    sb.AppendLine(" and t3.IsValid=1");
                    sb.AppendLine(" and t3.Corp=t1.Corp and t3.MachineID=t1.MachineID");
                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_MaterialBarcode t4 on t3.Barcode=t4.Barcode ");
                    sb.AppendLine(" left join LineInventory.dbo.t_BAS_BucketStock t5 on t4.Barcode=t5.Barcode ");
                    sb.AppendLine(" and t5.Corp=t1.Corp and t5.MachineID=t1.MachineID");
                    sb.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' and t1.Batch={1}", pWorkOrderNo, pBatch));
                    // The integrated variant also limits the weighing records themselves to valid
                    // rows of the given corporation and machine.
                    sb.AppendLine(" and t1.IsValid=1");
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Corp, MachineID));
                }

                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        //查询称量记录
        public DataTable GetWeighingRecord(string Corp, int MachineID, string WorkOrderNo, DateTime FromTime, DateTime ToTime, string FormulaCode)
        {
            try
            {
                Corp = SqlText(Corp);
                WorkOrderNo = SqlText(WorkOrderNo);
                FormulaCode = SqlText(FormulaCode);

                StringBuilder sb = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t4.CreateTime WeighTime");
                    // Drops the first three characters of a non-empty channel number: a
                    // 5-character value keeps its last 2. An empty value stays empty.
                    sb.AppendLine(", case when LEN(ChannelNo)=0 then '' else RIGHT(ChannelNo,LEN(ChannelNo)-3) end ChannelNo");
                    // EPN keeps the text after the first five characters of the tb value, or an
                    // empty string when the batch has no tb row.
                    sb.AppendLine(",ISNULL(RIGHT(tb.EPN,LEN(tb.EPN)-5),'') EPN");
                    // Weights are always multiplied by 1000 and rounded to one decimal here.
                    // MachineType is not taken into account.
                    sb.AppendLine(",t1.MaterialNo,CAST(WeighingValue*1000 AS DECIMAL(10,1)) WeighingValue");
                    sb.AppendLine("from t_MFG_WeighingRecord t1");
                    sb.AppendLine("left join");
                    sb.AppendLine("(");
                    // tb picks, per work order and batch that has an error weighing (IsError=1) in
                    // the range, the alphabetically smallest BucketNo+PartNo combination among the
                    // weighed materials' buckets.
                    sb.AppendLine("     select WorkOrderNo,Batch,MIN(t2.BucketNo+t2.PartNo) EPN  ");
                    sb.AppendLine("     from t_MFG_WeighingRecord t1 ");
                    sb.AppendLine("     left join t_BAS_Buckets t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(string.Format("     where WorkOrderNo like '%{0}%' and WorkOrderNo<>'' and MaterialNo<>'' ",WorkOrderNo));
                    // Bounds are cut to the minute, so seconds are dropped. A ToTime of 10:30:45
                    // becomes 10:30, and a weighing at 10:30:20 falls outside the range.
                    sb.AppendLine(string.Format("     and WeighTime>='{0}' and WeighTime<='{1}' and IsError=1 ", FromTime.ToString("yyyy-MM-dd HH:mm", System.Globalization.DateTimeFormatInfo.InvariantInfo), ToTime.ToString("yyyy-MM-dd HH:mm", System.Globalization.DateTimeFormatInfo.InvariantInfo)));
                    sb.AppendLine("     group by WorkOrderNo,Batch ");
                    sb.AppendLine(") tb");
                    sb.AppendLine("on t1.WorkOrderNo=tb.WorkOrderNo and t1.Batch=tb.Batch ");
                    sb.AppendLine("left join t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    sb.AppendLine("left join t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    // The reported WeighTime column is the completion barcode's CreateTime for the
                    // batch, while the range filter below uses the weighing record's own time.
                    sb.AppendLine("left join t_MFG_WorkOrderCompletionBarcode t4 on t1.WorkOrderNo=t4.WorkOrderNo and t1.Batch=t4.Batch");
                    sb.AppendLine(string.Format("where t1.WorkOrderNo like '%{0}%' and t1.WorkOrderNo<>'' ", WorkOrderNo));
                    sb.AppendLine(string.Format("and t3.FormulaCode like '%{0}%'", FormulaCode));
                    sb.AppendLine(string.Format("and WeighTime>='{0}' and WeighTime<='{1}'", FromTime.ToString("yyyy-MM-dd HH:mm", System.Globalization.DateTimeFormatInfo.InvariantInfo), ToTime.ToString("yyyy-MM-dd HH:mm", System.Globalization.DateTimeFormatInfo.InvariantInfo)));
                    sb.AppendLine("order by WorkOrderNo,Batch ,ChannelNo,MaterialNo");
                }
                else
                {
                    sb.AppendLine("select t1.WorkOrderNo,t3.FormulaCode,t1.Batch,t4.CreateTime WeighTime");
                    sb.AppendLine(", case when LEN(ChannelNo)=0 then '' else RIGHT(ChannelNo,LEN(ChannelNo)-3) end ChannelNo");
                    sb.AppendLine(",ISNULL(RIGHT(tb.EPN,LEN(tb.EPN)-5),'') EPN");
                    sb.AppendLine(",t1.MaterialNo,CAST(WeighingValue*1000 AS DECIMAL(10,1)) WeighingValue");
                    sb.AppendLine("from PMS.dbo.t_MFG_WeighingRecord t1");
                    sb.AppendLine("left join");
                    sb.AppendLine("(");
                    sb.AppendLine("     select t1.Corp,t1.MachineID,WorkOrderNo,Batch,MIN(t2.BucketNo+t2.PartNo) EPN  ");
                    sb.AppendLine("     from PMS.dbo.t_MFG_WeighingRecord t1 ");
                    sb.AppendLine("     left join AWS_V5.dbo.t_BAS_Buckets t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(string.Format("     where WorkOrderNo like '%{0}%' and WorkOrderNo<>'' and MaterialNo<>'' ",WorkOrderNo));
                    sb.AppendLine(string.Format("     and WeighTime>='{0}' and WeighTime<='{1}' and IsError=1 ", FromTime.ToString("yyyy-MM-dd HH:mm"), ToTime.ToString("yyyy-MM-dd HH:mm")));
                    // In the integrated variant Corp and MachineID filter both the tb subquery and
                    // the outer rows. The joins are also keyed on them so data from another
                    // machine does not mix in.
                    sb.AppendLine(string.Format("     and t1.Corp='{0}' and t1.MachineID='{1}'",Corp,MachineID));
                    sb.AppendLine("     group by t1.Corp,t1.MachineID,WorkOrderNo,Batch ");
                    sb.AppendLine(") tb");
                    sb.AppendLine("on t1.WorkOrderNo=tb.WorkOrderNo and t1.Batch=tb.Batch and tb.Corp=t1.Corp and tb.MachineID=t1.MachineID");
                    sb.AppendLine("left join AWS_V5.dbo.t_MFG_WorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo and t2.BU_Code=t1.Corp and t2.MachineID=t1.MachineID");
                    sb.AppendLine("left join AWS_V5.dbo.t_MFG_Formula t3 on t2.FormulaGUID=t3.[GUID]");
                    sb.AppendLine("left join PMS.dbo.t_MFG_WorkOrderCompletionBarcode t4 on t1.WorkOrderNo=t4.WorkOrderNo and t1.Batch=t4.Batch");
                    sb.AppendLine("and t4.Corp=t1.Corp and t4.MachineID=t1.MachineID");
                    sb.AppendLine(string.Format("where t1.WorkOrderNo like '%{0}%' and t1.WorkOrderNo<>'' ", WorkOrderNo));
                    sb.AppendLine(string.Format("and t3.FormulaCode like '%{0}%'", FormulaCode));
                    sb.AppendLine(string.Format("and WeighTime>='{0}' and WeighTime<='{1}'", FromTime.ToString("yyyy-MM-dd HH:mm"), ToTime.ToString("yyyy-MM-dd HH:mm")));
                    sb.AppendLine(string.Format("and t1.Corp='{0}' and t1.MachineID='{1}'",Corp,MachineID));
                    sb.AppendLine("order by WorkOrderNo,Batch ,ChannelNo,MaterialNo");
                }
                ArrayList al = new ArrayList();
                al.Add(sb.ToString());
                Log.GetIns().WriteReadmeLog(al, Log.LogType.D_Reports_GetWeighingRecord);
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up everything weighed for the batches whose completion barcode starts with the
        /// given text. There is one row per material weighing, with the material barcode used when
        /// one exists.
        /// </summary>
        public DataTable GetWeighingBarcode(string Corp, int MachineID, string batchBarcode)
        {
            try
            {
                Corp = SqlText(Corp);
                batchBarcode = SqlText(batchBarcode);

                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // The standalone variant returns FormulaName and PartName as well. The
                    // integrated variant omits both columns, so callers must not expect them in
                    // that mode.
                    sb.AppendLine(" select w.WorkOrderNo,t2.FormulaCode,t2.FormulaName,w.Batch,w.BatchWeight*1000 BatchWeight,w.Barcode \t ");
                    sb.AppendLine(" ,w.MaterialNo,w.PartName,b.WeighingValue*1000 WeighingValue,b.Barcode as MaterialBarcode,w.CreateTime ");
                    sb.AppendLine(" from ");
                    sb.AppendLine(" \t(SELECT l.[id] ");
                    sb.AppendLine("       ,l.[WorkOrderNo] ");
                    sb.AppendLine("       ,l.[Batch] ");
                    sb.AppendLine("       ,l.[BatchWeight] ");
                    sb.AppendLine("       ,l.[Barcode] ");
                    sb.AppendLine("       ,l.[CreateTime] ");
                    sb.AppendLine(" \t  ,r2.ChannelNo ");
                    sb.AppendLine(" \t  ,r2.MaterialNo ");
                    sb.AppendLine(" \t  ,r2.WeighingValue ");
                    sb.AppendLine(" \t  ,t3.PartName ");
                    sb.AppendLine("    FROM [dbo].[t_MFG_WorkOrderCompletionBarcode] l ");
                    sb.AppendLine("   left join [dbo].[t_MFG_WeighingRecord]  r2 ");
                    sb.AppendLine("   on l.WorkOrderNo=r2.WorkOrderNo ");
                    sb.AppendLine("   and l.Batch=r2.Batch ");
                    sb.AppendLine("   left join t_BAS_Parts t3 on r2.MaterialNo=t3.PartNo  ");
                    // Prefix match only: 'ABC' finds ABC1 and ABC2 but not XABC. A % or _ in the
                    // input acts as a LIKE wildcard.
                    sb.AppendLine(string.Format("   where l.Barcode like '{0}%') w ", batchBarcode));
                    sb.AppendLine(" left join [dbo].[t_MFG_WeighingRecordBarcode] b ");
                    sb.AppendLine(" on w.WorkOrderNo=b.WorkOrderNo ");
                    sb.AppendLine(" and w.Batch=b.Batch ");
                    sb.AppendLine(" and w.ChannelNo=b.ChannelNo ");
                    // Only valid material-barcode rows are joined. Weighings without one keep a
                    // null MaterialBarcode and WeighingValue, since this value comes from b, not
                    // from the weighing record.
                    sb.AppendLine(" and b.IsValid=1");
                    sb.AppendLine(" left join t_MFG_WorkOrder t1");
                    sb.AppendLine(" on t1.WorkOrderNo = w.WorkOrderNo");
                    sb.AppendLine(" left join t_MFG_Formula t2");
                    sb.AppendLine(" on t2.[GUID] = t1.FormulaGUID");
                    sb.AppendLine(" order by w.WorkOrderNo,w.MaterialNo,w.Batch ");
                }
                else
                {
                    sb.AppendLine(" select w.WorkOrderNo,t2.FormulaCode,w.Batch,w.BatchWeight*1000 BatchWeight,w.Barcode \t ");
                    sb.AppendLine(" ,w.MaterialNo,b.WeighingValue*1000 WeighingValue,b.Barcode as MaterialBarcode,w.CreateTime ");
                    sb.AppendLine(" from ");
                    sb.AppendLine(" \t(SELECT l.[id] ");
                    sb.AppendLine("       ,l.[WorkOrderNo] ");
                    sb.AppendLine("       ,l.[Batch] ");
                    sb.AppendLine("       ,l.[BatchWeight] ");
                    sb.AppendLine("       ,l.[Barcode] ");
                    sb.AppendLine("       ,l.[CreateTime] ");
                    sb.AppendLine(" \t  ,r2.ChannelNo ");
                    sb.AppendLine(" \t  ,r2.MaterialNo ");
                    sb.AppendLine(" \t  ,r2.WeighingValue ");
                    sb.AppendLine(" \t  ,l.Corp,l.MachineID");
                    sb.AppendLine("   FROM PMS.[dbo].[t_MFG_WorkOrderCompletionBarcode] l ");
                    sb.AppendLine("   left join PMS.[dbo].[t_MFG_WeighingRecord]  r2 ");
                    sb.AppendLine("   on l.WorkOrderNo=r2.WorkOrderNo ");
                    sb.AppendLine("   and l.Batch=r2.Batch ");
                    // In the integrated variant the weighing records are also restricted to valid
                    // ones and tied to the barcode's corporation and machine.
                    sb.AppendLine("   and r2.Corp = l.Corp and r2.MachineID = l.MachineID and r2.IsValid=1");
                     sb.AppendLine(string.Format("   where l.Barcode like '{0}%' ", batchBarcode));
                    sb.AppendLine(string.Format(" \tand l.Corp='{0}' and l.MachineID={1}", Corp, MachineID));
                    sb.AppendLine("   ) w");
                    sb.AppendLine("   left join PMS.[dbo].[t_MFG_WeighingRecordBarcode] b ");
                    sb.AppendLine("   on w.WorkOrderNo=b.WorkOrderNo ");
                    sb.AppendLine("   and w.Batch=b.Batch ");
                    sb.AppendLine("   and w.ChannelNo=b.ChannelNo ");
                    sb.AppendLine("   and b.IsValid=1");
                    sb.AppendLine("   and b.Corp= w.Corp and b.MachineID=w.MachineID");
                    sb.AppendLine(" left join AWS_V5.dbo.t_MFG_WorkOrder t1");
                    sb.AppendLine(" on t1.WorkOrderNo = w.WorkOrderNo");
                    sb.AppendLine(" and t1.BU_Code = w.Corp and t1.MachineID = w.MachineID");
                    sb.AppendLine(" left join AWS_V5.dbo.t_MFG_Formula t2");
                    sb.AppendLine(" on t2.[GUID] = t1.FormulaGUID");
                    sb.AppendLine(" order by w.WorkOrderNo,w.MaterialNo,w.Batch ");
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        //查询调整记录
        public DataTable GetAdjustmentRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                Corp = SqlText(Corp);

                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // Qty is the product of Qty, AdjustFlag and 1000. Qty 0.2 with AdjustFlag -1
                    // is reported as -200. Both time bounds are inclusive.
                    sb.AppendLine(" select MaterialNo,BucketNo,Qty*AdjustFlag*1000 Qty,AdjustTime");
                    sb.AppendLine(" from t_BAS_BucketStockAdjustment ");
                    sb.AppendLine(string.Format(" where AdjustTime>='{0}' and AdjustTime<='{1}'", FromTime.ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo), ToTime.ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo)));
                }
                else
                {
                    sb.AppendLine(" select MaterialNo,BucketNo,Qty*AdjustFlag*1000 Qty,AdjustTime ");
                    sb.AppendLine(" from LineInventory.dbo.t_BAS_BucketStockAdjustment");
                    sb.AppendLine(string.Format(" where AdjustTime>='{0}' and AdjustTime<='{1}'", FromTime.ToString(Mtd.DBDateTimeFormat), ToTime.ToString(Mtd.DBDateTimeFormat)));
                    // The integrated variant additionally limits rows to AreaNo 1 and to the
                    // caller's corporation and machine.
                    sb.AppendFormat("  and AreaNo=1 and Corp='{0}' and MachineID={1}", Corp, MachineID);
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        //查询入库记录
        public DataTable GetStockInRecord(string Corp, int MachineID, string MaterialNo, DateTime From, DateTime To)
        {
            try
            {
                Corp = SqlText(Corp);
                MaterialNo = SqlText(MaterialNo);

                StringBuilder sb = new StringBuilder();
                string dtFrom = From.ToString(Mtd.DBDateTimeFormat);
                string dtTo = To.ToString(Mtd.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    // UnitBarcodeWeight falls back to the bucket stock quantity when the barcode
                    // has no material-barcode row.
                    sb.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode ");
                    // Style 111 renders CreateTime and ExpirationDate as yyyy/mm/dd text, so the
                    // time of day is not shown.
                    sb.AppendLine(",convert(varchar(20),t1.CreateTime,111) CreateTime,convert(varchar(20),t2.ExpirationDate,111) ExpirationDate ");
                    sb.AppendLine(" from t_BAS_BucketStock t1 left join t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    // The material filter is a contains match. An empty MaterialNo matches every
                    // non-null material, and the creation-time bounds are inclusive.
                    sb.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'", dtFrom, dtTo, MaterialNo);
                }
                else
                {
                    sb.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode  ");
                    sb.AppendLine(",convert(varchar(20),t1.CreateTime,111) CreateTime,convert(varchar(20),t2.ExpirationDate,111) ExpirationDate ");
                    sb.AppendLine(" from LineInventory.dbo.t_BAS_BucketStock t1 left join LineInventory.dbo.t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    sb.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'", dtFrom, dtTo, MaterialNo);
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Corp, MachineID));
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        public DataTable GetStockInRecord2(string Corp, int MachineID, string MaterialNo, DateTime From, DateTime To, int RowNum)
        {
            try
            {
                Corp = SqlText(Corp);
                MaterialNo = SqlText(MaterialNo);

                StringBuilder sb = new StringBuilder();
                string dtFrom = From.ToString(Mtd.DBDateTimeFormat);
                string dtTo = To.ToString(Mtd.DBDateTimeFormat);
                if (!Mtd.IntegratedDbMode)
                {
                    // Same query as GetStockInRecord, capped at RowNum rows. No ORDER BY is
                    // applied, so the server decides which rows are kept.
                    sb.AppendLine(string.Format("select top {0} * from (", RowNum));//增加分页
                    sb.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode ");
                    sb.AppendLine(",convert(varchar(20),t1.CreateTime,111) CreateTime,convert(varchar(20),t2.ExpirationDate,111) ExpirationDate ");
                    sb.AppendLine(" from t_BAS_BucketStock t1 left join t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    sb.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'", dtFrom, dtTo, MaterialNo);
                    sb.AppendLine(")b");//增加分页
                }
                else
                {
                    sb.AppendLine(string.Format("select top {0} * from (", RowNum));
                    sb.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode  ");
                    sb.AppendLine(",convert(varchar(20),t1.CreateTime,111) CreateTime,convert(varchar(20),t2.ExpirationDate,111) ExpirationDate ");
                    sb.AppendLine(" from LineInventory.dbo.t_BAS_BucketStock t1 left join LineInventory.dbo.t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    sb.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'", dtFrom, dtTo, MaterialNo);
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Corp, MachineID));
                    sb.AppendLine(")b");
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        //动态SQL
        public DataTable GetMicroMaterialRecord(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                Corp = SqlText(Corp);
                MaterialNo = SqlText(MaterialNo);

                // The range runs from midnight of FromTime's day to midnight after ToTime's day,
                // exclusive. Any ToTime on a given day therefore includes that whole day.
                string dateFrom = FromTime.ToString("yyyy-MM-dd 00:00:00");
                string dateTo = ToTime.AddDays(1).ToString("yyyy-MM-dd 00:00:00");
                string sgroup = "";
                // iType selects the period key: 0 groups by year, 1 by year-month, any other value
                // by year-month-day. Month and day are not zero-padded, so month 3 appears as -3.
                if (iType == 0)
                {
                    sgroup = " convert(nvarchar(4),year([WeighTime])) ";
                }
                else if (iType == 1)
                {
                    sgroup = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime])) ";
                }
                else
                {
                    sgroup = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime]))+'-'+convert(nvarchar(2),day([WeighTime])) ";
                }


                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine("select * from ");
                    sb.AppendLine("(");
                    sb.AppendLine(string.Format(" SELECT {0} as ConsumptionTime", sgroup));
                    // Each output row is one period and one material, labelled MaterialNo-PartName
                    // or MaterialNo-MaterialNo when no part name exists, with its summed weight
                    // times 1000.
                    sb.AppendLine(" ,MaterialNo + '-' + ISNULL(PartName,MaterialNo) MaterialNo,sum([WeighingValue])*1000 as ConsumptionWeight ");
                    sb.AppendLine(" FROM  [AWS_V5].[dbo].[t_MFG_WeighingRecord] t1 ");
                    sb.AppendLine(" left join  [AWS_V5].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(string.Format(" where [MaterialNo] like '%{0}%'", MaterialNo));
                    sb.AppendLine(string.Format(" and [WeighTime]>='{0}'", dateFrom));
                    sb.AppendLine(string.Format(" and [WeighTime]<'{0}'", dateTo));
                    // The group by repeats the period expression and material label exactly,
                    // because SQL Server requires grouping on the same expressions that are
                    // selected without an aggregate.
                    sb.AppendLine(string.Format(" group by  {0},MaterialNo + '-' + ISNULL(PartName,MaterialNo) ", sgroup));
                    sb.AppendLine(")p");
                    // ConsumptionTime is text, so ordering is alphabetical: within a year -10
                    // sorts before -3.
                    sb.AppendLine("order by ConsumptionTime");
                }
                else
                {
                    sb.AppendLine("select * from ");
                    sb.AppendLine("(");
                    sb.AppendLine(string.Format(" SELECT {0} as ConsumptionTime", sgroup));
                    sb.AppendLine(" ,MaterialNo + '-' + ISNULL(PartName,MaterialNo) MaterialNo,sum([WeighingValue])*1000 as ConsumptionWeight ");
                    sb.AppendLine(" FROM [PMS].[dbo].[t_MFG_WeighingRecord] t1 ");
                    sb.AppendLine(" left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(string.Format(" where [MaterialNo] like '%{0}%'", MaterialNo));
                    sb.AppendLine(string.Format(" and [WeighTime]>='{0}'", dateFrom));
                    sb.AppendLine(string.Format(" and [WeighTime]<'{0}'", dateTo));
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Corp, MachineID));
                    sb.AppendLine(string.Format(" group by  {0},MaterialNo + '-' + ISNULL(PartName,MaterialNo) ", sgroup));
                    sb.AppendLine(")p");
                    sb.AppendLine("order by ConsumptionTime");
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        //动态SQL
        public IList<MaterialConsumptionListModel> AGetMaterial(string Corp, int MachineID, DateTime FromTime, DateTime ToTime, int iType, string MaterialNo)
        {
            try
            {
                Corp = SqlText(Corp);
                MaterialNo = SqlText(MaterialNo);

                string dateFrom = FromTime.ToString("yyyy-MM-dd 00:00:00");
                string dateTo = ToTime.AddDays(1).ToString("yyyy-MM-dd 00:00:00");
                string sgroup = "";
                if (iType == 0)
                {
                    sgroup = " convert(nvarchar(4),year([WeighTime])) ";
                }
                else if (iType == 1)
                {
                    sgroup = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime])) ";
                }
                else
                {
                    sgroup = " convert(nvarchar(4),year([WeighTime]))+'-'+convert(nvarchar(2),month([WeighTime]))+'-'+convert(nvarchar(2),day([WeighTime])) ";
                }


                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine("select * from ");
                    sb.AppendLine("(");
                    sb.AppendLine(string.Format(" SELECT {0} as ConsumptionTime", sgroup));
                    // Same grouping as GetMicroMaterialRecord, but the summed weight is returned
                    // unscaled.
                    sb.AppendLine(" ,MaterialNo + '-' + ISNULL(PartName,MaterialNo) MaterialNo,sum([WeighingValue]) as ConsumptionWeight ");
                    sb.AppendLine(" FROM  [AWS_V5].[dbo].[t_MFG_WeighingRecord] t1 ");
                    sb.AppendLine(" left join  [AWS_V5].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(string.Format(" where [MaterialNo] like '%{0}%'", MaterialNo));
                    sb.AppendLine(string.Format(" and [WeighTime]>='{0}'", dateFrom));
                    sb.AppendLine(string.Format(" and [WeighTime]<'{0}'", dateTo));
                    sb.AppendLine(string.Format(" group by  {0},MaterialNo + '-' + ISNULL(PartName,MaterialNo) ", sgroup));
                    sb.AppendLine(")p");
                    sb.AppendLine("order by ConsumptionTime");
                }
                else
                {
                    sb.AppendLine("select * from ");
                    sb.AppendLine("(");
                    sb.AppendLine(string.Format(" SELECT {0} as ConsumptionTime", sgroup));
                    sb.AppendLine(" ,MaterialNo + '-' + ISNULL(PartName,MaterialNo) MaterialNo,sum([WeighingValue]) as ConsumptionWeight ");
                    sb.AppendLine(" FROM [PMS].[dbo].[t_MFG_WeighingRecord] t1 ");
                    sb.AppendLine(" left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(string.Format(" where [MaterialNo] like '%{0}%'", MaterialNo));
                    sb.AppendLine(string.Format(" and [WeighTime]>='{0}'", dateFrom));
                    sb.AppendLine(string.Format(" and [WeighTime]<'{0}'", dateTo));
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Corp, MachineID));
                    sb.AppendLine(string.Format(" group by  {0},MaterialNo + '-' + ISNULL(PartName,MaterialNo) ", sgroup));
                    sb.AppendLine(")p");
                    sb.AppendLine("order by ConsumptionTime");
                }
                DataTable dt = db.ExecuteDataTable(sb.ToString());
                IList<MaterialConsumptionListModel> MaterialConsumptionList = new List<MaterialConsumptionListModel>();
                MaterialConsumptionListModel MaterialConsumptionListItem = null;
                string ConsumptionTime = "";
                // Rows are grouped into one list item per period while walking the table. This
                // relies on the ORDER BY ConsumptionTime in the SQL keeping equal periods
                // adjacent.
                foreach (DataRow dr in dt.Rows)
                {
                    string PT = dr["ConsumptionTime"].ToString();
                    // A new item is started whenever the period text changes. The first row always
                    // starts one because ConsumptionTime begins as an empty string.
                    if (ConsumptionTime != PT)
                    {
                        // The period text is passed to the model constructor twice, together with
                        // an empty material list that the following rows fill.
                        MaterialConsumptionListItem = new MaterialConsumptionListModel(PT, dr["ConsumptionTime"].ToString(), new List<MaterialConsumptionModel>());
                        MaterialConsumptionList.Add(MaterialConsumptionListItem);
                        ConsumptionTime = PT;
                    }
                    MaterialConsumptionModel item = new MaterialConsumptionModel();
                    item.MaterialNo = dr["MaterialNo"].ToString();
                    // The sum is parsed from its text. A period whose weights are all NULL yields
                    // DBNull, whose text is empty, and decimal.Parse then throws, which is
                    // rethrown to the caller.
                    item.ConsumptionWeight = decimal.Parse(dr["ConsumptionWeight"].ToString());
                    MaterialConsumptionListItem.MaterialConsumption.Add(item);

                }

                return MaterialConsumptionList;
            }
            catch
            {
                throw;
            }
        }

        //查询手动称量记录
        public DataTable GetManualWeighingRecord(string Corp, int MachineID, DateTime From, DateTime To)
        {
            try
            {
                Corp = SqlText(Corp);

                StringBuilder sb = new StringBuilder();
                string dtFrom = From.ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                string dtTo = To.ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                if (!Mtd.IntegratedDbMode)
                {
                    sb.AppendLine(" SELECT [MaterialNo],isnull([WeighingValue],0)*1000 WeighingValue,[WeighTime] ");
                    // Manual weighings are the weighing rows whose WorkOrderNo is the literal
                    // ManualWeighed. A NULL weight is reported as 0, other weights times 1000, and
                    // both time bounds are inclusive.
                    sb.AppendLine(" FROM [AWS_V5].[dbo].[t_MFG_WeighingRecord] where WorkOrderNo = 'ManualWeighed'");
                    sb.AppendLine(string.Format(" and WeighTime>='{0}' and WeighTime<='{1}'", dtFrom, dtTo));
                }
                else
                {
                    sb.AppendLine(" SELECT [MaterialNo],isnull([WeighingValue],0)*1000 WeighingValue,[WeighTime] ");
                    sb.AppendLine(" FROM [PMS].[dbo].[t_MFG_WeighingRecord] where WorkOrderNo = 'ManualWeighed'");
                    sb.AppendLine(string.Format(" and WeighTime>='{0}' and WeighTime<='{1}'", dtFrom, dtTo));
                    // The integrated variant reads the PMS table and filters by corporation and
                    // machine.
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Corp, MachineID));
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
        //查询校秤记录
        public DataTable GetScaleCheckRecord(string Corp, int MachineID, DateTime From, DateTime To)
        {

            try
            {
                Corp = SqlText(Corp);

                StringBuilder sb = new StringBuilder();
                string dtFrom = From.ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                string dtTo = To.ToString(Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                if (!Mtd.IntegratedDbMode)
                {
                    // IsError is Y when RealValue lies outside StandardValue plus or minus
                    // Tolerance, and the bounds themselves count as N. With standard 500 and
                    // tolerance 2, a real value of 497 gives Y and 502 gives N.
                    sb.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    // DENSE_RANK numbers check sessions by EndTime: rows sharing an EndTime share
                    // a RecordNo, and numbers have no gaps (1, 1, 2, 3).
                    sb.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [EndTime]) AS RecordNo,[ScaleNo],[Tolerance]");
                    sb.AppendLine(" ,cast([StandardValue] as float) StandardValue, cast([RealValue] as float) RealValue,[StartTime],[EndTime] ");
                    // The EndTime bounds are exclusive on both sides, unlike most other reports
                    // here.
                    sb.AppendLine(string.Format(" FROM [AWS_V5].[dbo].[t_MFG_EmptyBucketCheckScale] where [EndTime]>'{0}' and [EndTime]<'{1}') tb ", dtFrom, dtTo));
                }
                else
                {
                    sb.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    // The integrated ranking orders by Corp and MachineID first, so RecordNo keeps
                    // increasing across machines rather than restarting for each one. It reads the
                    // AWS_V5 table in both modes.
                    sb.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [Corp],[MachineID],[EndTime]) AS RecordNo,[Corp],[MachineID],[ScaleNo],[Tolerance] ");
                    sb.AppendLine(" ,cast([StandardValue] as float) StandardValue, cast([RealValue] as float) RealValue,[StartTime],[EndTime]");
                    sb.AppendLine(string.Format(" FROM [AWS_V5].[dbo].[t_MFG_EmptyBucketCheckScale] where [Corp]='{0}' and [MachineID]={1} and [EndTime]>'{2}' and [EndTime]<'{3}') tb ", Corp, MachineID, dtFrom, dtTo));
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
