/*
 * Builds SQL text for work orders and runs it through one DB helper: listing orders and their
 * formula lines, checks on whether an order may be deleted, resized or ended, the matching writes,
 * adding orders and swapping their sort positions. Most query methods branch on
 * Common.Mtd.IntegratedDbMode. Without it, table names are unqualified and rows are not filtered
 * by company or machine. With it, tables are named through the AWS_V5, PMS or LineInventory
 * databases and rows are limited to one BU_Code/Corp and MachineID. The check methods are separate
 * queries, and the write methods repeat none of those checks themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using AutoScaleWeb.dbHelper;
using AutoScaleWeb.Model;
using Common;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.DAL.AWS
{
    /// <summary>
    /// Data-access class whose methods each assemble one SQL string, or a short list of them, and
    /// return the helper's result; it keeps no state besides the helper.
    /// </summary>
    public class D_WorkOrder
    {
        /// <summary>
        /// Helper shared by every method of one instance; all reads and writes go through its
        /// ExecuteDataTable, ExecuteScalar, ExecuteNonQuery or ExecuteSqlTran_1.
        /// </summary>
        private DB db = new DB();

        /// <summary>
        /// Prepares text for a quoted SQL literal by doubling each single quote, e.g. O'Neil
        /// becomes O''Neil; null stays null, and string.Format then inserts it as an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Reparses an id or state string as a 64-bit integer with invariant culture and writes it
        /// back, e.g. " 007 " becomes "7" and "-3" stays "-3"; non-numeric text throws
        /// FormatException and values beyond long range throw OverflowException.
        /// </summary>
        private static string SqlNumber(string value)
        {
            return long.Parse(value.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 获取工单
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="MachineType">机台类型</param>
        /// <param name="ProductNo">产品编码</param>
        /// <param name="From">开始日期</param>
        /// <param name="To">结束日期</param>
        /// <param name="ltState">状态</param>
        /// <returns></returns>
        public DataTable GetWorkOrder(string Corp, int MachineID, int MachineType, string ProductNo, DateTime? From, DateTime? To, List<string> ltState, bool isDefault)
        {
            // Every method wraps its body in a catch that only rethrows, so helper and parse
            // exceptions reach the caller with their original stack.
            try
            {
                string sState = string.Empty;
                // Convert.ToDateTime on a null nullable yields DateTime.MinValue; the formatted
                // bound is only appended when the matching date filter applies.
                string timeFrom = Convert.ToDateTime(From).ToString(Common.Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                string timeTo = Convert.ToDateTime(To).ToString(Common.Mtd.DBDateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo);
                // State strings are normalised before the query shape is chosen, so a non-numeric
                // state throws even on the default path, which does not use them.
                if (ltState != null)
                    sState = string.Join(",", ltState.Select(s => SqlNumber(s)));

                StringBuilder sbSQL = new StringBuilder();
                // Weight scale factor inlined into the SELECT: 1 for machine type 0, otherwise
                // 1000, so a stored 2.5 is returned as 2500 on other machine types.
                decimal d = 1000;
                if (MachineType == 0)
                    d = 1;
                if (!Common.Mtd.IntegratedDbMode)
                {
                    // The default list ignores ProductNo, the dates and the state list; it unions
                    // today's orders with older orders whose OrderState is below 3, then orders by
                    // OrderState descending and SortID.
                    if (isDefault)
                    {
                        // OrderWeight is the formula's MaterialTotalWeight times TargetBatchNum,
                        // scaled by d; e.g. 12 times 5 batches gives 60, or 60000 with d of 1000.
                        sbSQL.AppendLine(string.Format("select tb.id,tb.WorkOrderNo,convert(varchar(20),FormDate,23) FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight*{0} OrderWeight,tb.MachineID,TargetBatchNum", d));
                        // FinishWeight sums BatchWeight of the completion barcode rows joined on
                        // WorkOrderNo; an order with no barcode rows gets 0 because ISNULL
                        // replaces the null product before SUM.
                        sbSQL.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,convert(varchar(20),StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID from", d));
                        sbSQL.AppendLine(" (");
                        sbSQL.AppendLine("     select t1.*,t2.MaterialTotalWeight*t1.TargetBatchNum OrderWeight from");
                        sbSQL.AppendLine("     (");
                        sbSQL.AppendLine("         select id,WorkOrderNo,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum");
                        sbSQL.AppendLine("         ,FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code ");
                        // GETDATE converted with style 120 and cut to 10 characters gives today's
                        // date as yyyy-mm-dd, which FormDate is compared against.
                        sbSQL.AppendLine("         from t_MFG_WorkOrder where FormDate=CONVERT(varchar(10),GETDATE(),120)");
                        sbSQL.AppendLine("         union all");
                        sbSQL.AppendLine("         select id,WorkOrderNo,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum,FinishWeight ");
                        sbSQL.AppendLine("         ,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code");
                        sbSQL.AppendLine("         from t_MFG_WorkOrder where FormDate<CONVERT(varchar(10),GETDATE(),120) and OrderState<3  ");
                        sbSQL.AppendLine("     ) t1 left join t_MFG_Formula t2 on t2.[GUID]=t1.FormulaGUID");
                        sbSQL.AppendLine(" ) tb");
                        sbSQL.AppendLine(" left join t_MFG_WorkOrderCompletionBarcode tb2 on tb.WorkOrderNo=tb2.WorkOrderNo");
                        sbSQL.AppendLine(" group by tb.id,tb.WorkOrderNo,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,tb.MachineID");
                        sbSQL.AppendLine(" ,TargetBatchNum,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID ");
                        sbSQL.AppendLine(" order by OrderState desc,SortID");
                    }
                    else
                    {
                        // The filtered list computes OrderWeight inline from the formula join, so
                        // MaterialTotalWeight must appear in the GROUP BY below.
                        sbSQL.AppendLine(string.Format(" select t1.id,t1.WorkOrderNo,convert(varchar(20),FormDate,23) FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum,(t3.MaterialTotalWeight*t1.TargetBatchNum)*{0} OrderWeight,t1.MachineID,TargetBatchNum  ", d));
                        sbSQL.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,convert(varchar(20),StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID", d));
                        sbSQL.AppendLine(" from t_MFG_WorkOrder t1 ");
                        sbSQL.AppendLine(" left join t_MFG_WorkOrderCompletionBarcode t2  on t1.WorkOrderNo=t2.WorkOrderNo");
                        sbSQL.AppendLine(" left join t_MFG_Formula t3 on t3.[GUID]=t1.FormulaGUID");
                        // A null or empty ProductNo makes the pattern '%%', which matches every
                        // order with a non-null ProductNo.
                        sbSQL.AppendLine(string.Format(" where t1.ProductNo like '%{0}%' ", SqlText(ProductNo)));
                        if (From != null)
                            sbSQL.AppendLine(string.Format(" and FormDate>='{0}' ", timeFrom));
                        // The upper date bound is applied only when From is also given; a To alone
                        // adds no filter.
                        if (From != null && To != null)
                            sbSQL.AppendLine(string.Format(" and FormDate<='{0}' ", timeTo));
                        // An empty or null state list adds no state filter, so orders in all
                        // states are returned.
                        if (ltState != null && ltState.Count > 0)
                            sbSQL.AppendLine(string.Format(" and OrderState in ({0}) ", sState));

                        sbSQL.AppendLine(" group by t1.id,t1.WorkOrderNo,FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum,t3.MaterialTotalWeight,t1.MachineID,TargetBatchNum");
                        sbSQL.AppendLine(" ,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID order by OrderState desc,SortID");
                    }
                }
                else
                {
                    if (isDefault)
                    {
                        // Same default list as above, but with database-qualified tables and each
                        // union part limited to the given company and machine.
                        sbSQL.AppendLine(string.Format("select tb.id,tb.WorkOrderNo, convert(varchar(20),FormDate,23) FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight*{0} OrderWeight,tb.MachineID,TargetBatchNum", d));
                        sbSQL.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,convert(varchar(20),StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID from", d));
                        sbSQL.AppendLine(" (");
                        sbSQL.AppendLine("     select t1.*,t2.MaterialTotalWeight*t1.TargetBatchNum OrderWeight from");
                        sbSQL.AppendLine("     (");
                        sbSQL.AppendLine("         select id,WorkOrderNo,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum");
                        sbSQL.AppendLine("         ,FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code ");
                        sbSQL.AppendLine("         from AWS_V5.dbo.t_MFG_WorkOrder where FormDate=CONVERT(varchar(10),GETDATE(),120)");
                        sbSQL.AppendLine(string.Format("       and BU_Code='{0}' and MachineID={1}  ", SqlText(Corp), MachineID));
                        sbSQL.AppendLine("         union all");
                        sbSQL.AppendLine("         select id,WorkOrderNo,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum,FinishWeight ");
                        sbSQL.AppendLine("         ,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code");
                        sbSQL.AppendLine("         from AWS_V5.dbo.t_MFG_WorkOrder where FormDate<CONVERT(varchar(10),GETDATE(),120) and OrderState<3  ");
                        sbSQL.AppendLine(string.Format("       and BU_Code='{0}' and MachineID={1} ", SqlText(Corp), MachineID));
                        sbSQL.AppendLine("     ) t1 left join AWS_V5.dbo.t_MFG_Formula t2 on t2.[GUID]=t1.FormulaGUID");
                        sbSQL.AppendLine(" ) tb");
                        // The barcode join also requires matching Corp and MachineID, so barcodes
                        // of another company or machine with the same WorkOrderNo are not summed.
                        sbSQL.AppendLine(" left join PMS.dbo.t_MFG_WorkOrderCompletionBarcode tb2 on tb.WorkOrderNo=tb2.WorkOrderNo");
                        sbSQL.AppendLine(" and tb2.Corp = tb.BU_Code and tb2.MachineID = tb.MachineID");
                        sbSQL.AppendLine(" group by tb.id,tb.WorkOrderNo,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,tb.MachineID");
                        sbSQL.AppendLine(" ,TargetBatchNum,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID ");
                        sbSQL.AppendLine(" order by OrderState desc,SortID");
                    }
                    else
                    {
                        sbSQL.AppendLine(string.Format(" select t1.id,t1.WorkOrderNo,convert(varchar(20),FormDate,23) FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum,(t3.MaterialTotalWeight*t1.TargetBatchNum)*{0} OrderWeight,t1.MachineID,TargetBatchNum ", d));
                        sbSQL.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,convert(varchar(20),StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID", d));
                        sbSQL.AppendLine(" from AWS_V5.dbo.t_MFG_WorkOrder t1 ");
                        sbSQL.AppendLine(" left join PMS.dbo.t_MFG_WorkOrderCompletionBarcode t2 on t1.WorkOrderNo=t2.WorkOrderNo");
                        sbSQL.AppendLine(" and t2.Corp = t1.BU_Code and t2.MachineID = t1.MachineID");
                        sbSQL.AppendLine(" left join AWS_V5.dbo.t_MFG_Formula t3 on t3.[GUID]=t1.FormulaGUID");
                        sbSQL.AppendLine(string.Format(" where t1.ProductNo like '%{0}%' ", SqlText(ProductNo)));
                        if (From != null)
                            sbSQL.AppendLine(string.Format(" and FormDate>='{0}' ", timeFrom));
                        if (From != null && To != null)
                            sbSQL.AppendLine(string.Format(" and FormDate<='{0}' ", timeTo));
                        if (ltState != null && ltState.Count > 0)
                            sbSQL.AppendLine(string.Format(" and OrderState in ({0}) ", sState));
                        // Company and machine filters are appended after the optional filters;
                        // every preceding condition is joined with and, so order does not change
                        // the result.
                        sbSQL.AppendLine(string.Format(" and t1.BU_Code='{0}' and t1.MachineID={1} ", SqlText(Corp), MachineID));
                        sbSQL.AppendLine(" group by t1.id,t1.WorkOrderNo,FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum,t3.MaterialTotalWeight,t1.MachineID,TargetBatchNum");
                        sbSQL.AppendLine(" ,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID order by OrderState desc,SortID");
                    }
                }
                // Returns the helper's table; its columns follow the aliases above, whichever of
                // the four query shapes was built.
                return db.ExecuteDataTable(sbSQL.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单配方详情
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="MachineType">机台类型</param>
        /// <param name="WorkOrderNo">工单号</param>
        /// <returns></returns>
        public DataTable GetWorkOrderFormula(string Corp, int MachineID, int MachineType, string WorkOrderNo)
        {
            try
            {
                // Same weight scale rule as GetWorkOrder, applied here to weight, speed, inching,
                // drop difference and tolerance columns.
                decimal d = 1000;
                if (MachineType == 0)
                    d = 1;
                StringBuilder sbSQL = new StringBuilder();
                if (!Common.Mtd.IntegratedDbMode)
                {
                    // AppendFormat adds no line break; the trailing ", " and leading space keep
                    // the next fragment a separate token.
                    sbSQL.AppendFormat("select isnull(ChannelNo,'0') ChannelNo,MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,Speed2*{0} Speed2,Speed3*{0} Speed3, ", d);
                    sbSQL.AppendFormat(" Inching*{0} Inching,DropDiff*{0} DropDiff,Tolerance*{0} Tolerance from t_MFG_WorkOrderFormula t1 ", d);
                    // Part names come from a left join, so a formula line whose material has no
                    // part row still appears with a null PartName; ChannelNo null is shown as '0'.
                    sbSQL.AppendLine(string.Format(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo where WorkOrderNo='{0}' order by ChannelNo ", SqlText(WorkOrderNo)));
                }
                else
                {
                    sbSQL.AppendLine(string.Format("select isnull(ChannelNo,'0') ChannelNo,MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,Speed2*{0} Speed2,Speed3*{0} Speed3, ", d));
                    sbSQL.AppendLine(string.Format(" Inching*{0} Inching,DropDiff*{0} DropDiff,Tolerance*{0} Tolerance ", d));
                    sbSQL.AppendLine(" from t_MFG_WorkOrderFormula t1");
                    sbSQL.AppendLine(" left join  LineInventory.dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo");
                    sbSQL.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' ", SqlText(WorkOrderNo)));
                    // In integrated mode the formula lines table is filtered by a Corp column, not
                    // BU_Code as on the work order table.
                    sbSQL.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", SqlText(Corp), MachineID));
                    sbSQL.AppendLine(" order by ChannelNo ");
                }
                return db.ExecuteDataTable(sbSQL.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判断工单是否可以删除
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="WorkOrderNo">工单号</param>
        /// <returns></returns>
        public bool CanBeDeleteWorkOrder(string Corp, int MachineID, string WorkOrderNo)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();
                // This check always reads AWS_V5.dbo.t_MFG_WorkOrder; only the company and machine
                // filters depend on the mode.
                sbSQL.AppendLine(" select COUNT(id) from AWS_V5.dbo.t_MFG_WorkOrder");
                // An order is deletable only while OrderState is below 2 and no batch has
                // finished; a null FinishBatchNum counts as 0.
                sbSQL.AppendLine(" where ( OrderState<2 and ISNULL(FinishBatchNum,0)=0 )");
                sbSQL.AppendLine(string.Format(" and WorkOrderNo='{0}'", SqlText(WorkOrderNo)));
                if (Common.Mtd.IntegratedDbMode)
                    sbSQL.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", SqlText(Corp), MachineID));
                // COUNT always returns one row, so the scalar is never null here; true means at
                // least one matching order row.
                return int.Parse(db.ExecuteScalar(sbSQL.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 删除工单及其配方
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="WorkOrderNo">工单号</param>
        /// <returns></returns>
        public bool DeleteWorkOrder(string Corp, int MachineID, string WorkOrderNo)
        {
            try
            {
                // Both deletes are handed over together in one list to ExecuteSqlTran_1, whose
                // bool result is returned unchanged; this method does no state check itself.
                ArrayList listSql = new ArrayList();
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.AppendFormat("DELETE FROM AWS_V5.dbo.t_MFG_WorkOrder WHERE WorkOrderNo='{0}'", SqlText(WorkOrderNo));
                if (Common.Mtd.IntegratedDbMode)
                    sbSQL.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", SqlText(Corp), MachineID));
                listSql.Add(sbSQL.ToString());
                // Clearing the builder lets the second statement reuse it; without it the formula
                // delete would carry the first statement as a prefix.
                sbSQL.Clear();
                sbSQL.AppendFormat("DELETE FROM AWS_V5.dbo.t_MFG_WorkOrderFormula WHERE WorkOrderNo='{0}'", SqlText(WorkOrderNo));
                if (Common.Mtd.IntegratedDbMode)
                    sbSQL.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlText(Corp), MachineID));
                listSql.Add(sbSQL.ToString());
                return db.ExecuteSqlTran_1(listSql);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取工单状态，用于判断目标批数是否可被修改
        /// </summary>
        /// <param name="WorkOrderID">工单ID</param>
        /// <returns></returns>
        public int CanBeModifyTargetBatchNum(string WorkOrderID)
        {
            // Returns the order's OrderState, or -1 when no row has that id.
            int iResult = -1;
            try
            {
                // The id string goes through SqlNumber, so a non-numeric id throws instead of
                // reaching the database.
                DataTable dt = db.ExecuteDataTable("select OrderState from AWS_V5.dbo.t_MFG_WorkOrder WHERE id=" + SqlNumber(WorkOrderID));
                if (dt.Rows.Count > 0)
                    iResult = int.Parse(dt.Rows[0]["OrderState"].ToString());
            }
            catch
            {
                throw;
            }
            return iResult;
        }
        /// <summary>
        /// 判断目标批数是否OK
        /// </summary>
        /// <param name="WorkOrderID">工单ID</param>
        /// <param name="TargetBatchNum">目标批数</param>
        /// <returns></returns>
        public bool isTargetBatchNumOK(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();//判断要修改的值是否大于已生产的批数
                sbSQL.AppendLine(" select COUNT(id) from AWS_V5.dbo.t_MFG_WorkOrder");
                // True only when FinishBatchNum is strictly below the new target, e.g. 4 finished
                // allows a target of 5 but not 4; a null FinishBatchNum compares as unknown in SQL
                // and makes the count 0.
                sbSQL.AppendLine(string.Format("  WHERE id={0} and FinishBatchNum<{1}", SqlNumber(WorkOrderID), TargetBatchNum));
                return int.Parse(db.ExecuteScalar(sbSQL.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 更新目标批数
        /// </summary>
        /// <param name="WorkOrderID">工单ID</param>
        /// <param name="TargetBatchNum">目标批数</param>
        /// <returns></returns>
        public bool UpdateWorkOrder(string WorkOrderID, int TargetBatchNum)    //修改对应条数的TargetBatchNum值
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();//修改批数
                // Sets the target and stamps UpdateTime; it does not check OrderState or finished
                // batches, which CanBeModifyTargetBatchNum and isTargetBatchNumOK query
                // separately.
                sbSQL.AppendFormat("UPDATE AWS_V5.dbo.t_MFG_WorkOrder SET TargetBatchNum={0},UpdateTime=getdate() WHERE id={1}", TargetBatchNum, SqlNumber(WorkOrderID));
                int rt = db.ExecuteNonQuery(sbSQL.ToString());
                // True when at least one row changed, so an unknown id returns false rather than
                // throwing.
                if (rt > 0) { return true; }
                return false;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取配方详情
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="MachineType">机台类型</param>
        /// <param name="FGUID">配方GUID</param>
        /// <returns></returns>
        public DataTable GetFormulaEntry(string Corp, int MachineID, int MachineType, string FGUID)
        {
            try
            {
                decimal d = 1000;
                if (MachineType == 0)
                    d = 1;
                StringBuilder sb = new StringBuilder();
                if (!Common.Mtd.IntegratedDbMode)
                {
                    // Each formula entry is returned with its part name and bucket; a part held in
                    // several buckets yields one row per bucket, and no bucket yields BucketNo
                    // '0'.
                    sb.AppendLine(string.Format(" select MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,isnull(t3.BucketNo,'0') BucketNo,t3.MachineID,t3.MachineCode", d));
                    sb.AppendLine(" from t_MFG_FormulaEntry t1 ");
                    sb.AppendLine(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(" left join t_BAS_Buckets t3 on t2.PartNo=t3.PartNo");
                    sb.AppendLine(string.Format(" where MFormulaGUID='{0}'", SqlText(FGUID)));
                }
                else
                {
                    sb.AppendLine(string.Format(" select MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,isnull(t3.BucketNo,'0') BucketNo,t3.MachineID,t3.MachineCode", d));
                    sb.AppendLine(" from AWS_V5.dbo.t_MFG_FormulaEntry t1 ");
                    sb.AppendLine(" left join [LineInventory].[dbo].t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    sb.AppendLine(" left join AWS_V5.dbo.t_BAS_Buckets t3 on t2.PartNo=t3.PartNo");
                    // The company and machine conditions sit in the bucket join, not the WHERE, so
                    // entries without a bucket on this machine still appear with BucketNo '0'.
                    sb.AppendLine(string.Format(" and t3.Corp='{0}' and t3.MachineID={1}", SqlText(Corp), MachineID));
                    sb.AppendLine(string.Format(" where MFormulaGUID='{0}'", SqlText(FGUID)));
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 判断配方是或否存在小料且这些小料存在该机台上
        /// </summary>
        /// <param name="Corp">公司代码</param>
        /// <param name="MachineID">机台号</param>
        /// <param name="sFormulaCode">配方</param>
        /// <returns></returns>
        public bool OneMicroMaterialatLeast(string Corp, int MachineID, string sFormulaCode)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                if (!Common.Mtd.IntegratedDbMode)
                {
                    // Requiring a non-null BucketNo turns the bucket join into a match filter:
                    // only entries whose material sits in some bucket count.
                    sb.AppendLine(" select t1.[id] from [t_MFG_Formula] t1 left join [t_MFG_FormulaEntry] t2 on t1.GUID=t2.MFormulaGUID ");
                    sb.AppendLine(" left join [t_BAS_Buckets] t3 on t2.MaterialNo=t3.PartNo ");
                    sb.AppendLine(string.Format(" where t1.FormulaCode='{0}' and (t3.BucketNo is not null) ", SqlText(sFormulaCode)));
                }
                else
                {
                    sb.AppendLine(" select t1.[id] from AWS_V5.dbo.[t_MFG_Formula] t1");
                    sb.AppendLine(" left join AWS_V5.dbo.[t_MFG_FormulaEntry] t2 on t1.GUID=t2.MFormulaGUID ");
                    // Here a bucket counts only if it belongs to the formula's own Corp and
                    // MachineID, and the formula itself must belong to the given company and
                    // machine.
                    sb.AppendLine(" left join AWS_V5.dbo.[t_BAS_Buckets] t3 on t2.MaterialNo=t3.PartNo and t3.Corp=t1.Corp and t3.MachineID=t1.MachineID");
                    sb.AppendLine(string.Format(" where t1.FormulaCode='{0}' and (t3.BucketNo is not null) ", SqlText(sFormulaCode)));
                    sb.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1} ", SqlText(Corp), MachineID));
                }
                // True when any row comes back, i.e. at least one material of the formula is in a
                // bucket.
                return db.ExecuteDataTable(sb.ToString()).Rows.Count > 0;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 添加工单
        /// </summary>
        /// <param name="wom"></param>
        /// <returns></returns>
        public bool AddWorkOrder(WorkOrderModel wom)
        {
            try
            {
                ArrayList listSql = new ArrayList();
                StringBuilder sbSQL = new StringBuilder();
                // Format "N" gives 32 hex digits without hyphens; the same value is written to
                // WOGUID and passed to the stored procedure, linking the call to the new row.
                string gstr = Guid.NewGuid().ToString("N");
                string date = "";
                // FormDate falls back to the current local time when the model gives no date,
                // formatted with invariant culture as yyyy-MM-dd HH:mm:ss.
                if (wom.FormDate2 == null)
                    date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                else
                    date = Convert.ToDateTime(wom.FormDate2).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                sbSQL.Clear();
                sbSQL.AppendLine("insert into AWS_V5.dbo.t_MFG_WorkOrder(BU_Code,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,MachineID,TargetBatchNum,WOGUID,MachineCode) VALUES(");
                // OrderBatchNum fills both OrderBatchNum and TargetBatchNum, so a new order starts
                // with its target equal to the ordered batches; MachineID is written as a quoted
                // string.
                sbSQL.AppendLine(string.Format("'{0}','{1}','{2}','{3}',{4},{5},'{6}',{7},'{8}','{9}')", SqlText(wom.BU_Code), date, SqlText(wom.ProductNo), SqlText(wom.FormulaGUID), wom.OrderBatchNum, wom.OrderWeight, wom.MachineID.ToString(), wom.OrderBatchNum, gstr, SqlText(wom.MachineCode)));
                listSql.Add(sbSQL.ToString());
                // The log call runs while the list holds only the insert, so the procedure call is
                // not logged.
                global::Common.Log.GetIns().WriteReadmeLog(listSql, global::Common.Log.LogType.DEBUG);
                sbSQL.Clear();
                // The insert is added to the list before the procedure call; the procedure name
                // depends on the mode.
                if (!Common.Mtd.IntegratedDbMode)
                    sbSQL.AppendFormat("exec p_CreateWorkOrderNo '{0}'", gstr);
                else
                    sbSQL.AppendFormat("exec AWS_V5.dbo.p_ICreateWorkOrderNo '{0}'", gstr);
                listSql.Add(sbSQL.ToString());
                return db.ExecuteSqlTran_1(listSql);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Swaps sort positions: the row id1 gets SortID2 and id2 gets SortID1, e.g. ids 10 and 11
        /// at 3 and 4 end at 4 and 3; both updates go to ExecuteSqlTran_1 together.
        /// </summary>
        public bool UpdateWorkOrderSort(int id1, int id2, int SortID1, int SortID2)
        {
            try
            {
                ArrayList listSql = new ArrayList();
                listSql.Add("UPDATE AWS_V5.dbo.t_MFG_WorkOrder SET SortID=" + SortID2 + ",UpdateTime=getdate() WHERE id=" + id1);
                listSql.Add("UPDATE AWS_V5.dbo.t_MFG_WorkOrder SET SortID=" + SortID1 + ",UpdateTime=getdate() WHERE id=" + id2);
                return db.ExecuteSqlTran_1(listSql);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// An order can be ended when it is in state 2, or when it has finished batches while still
        /// below state 2; the table name is unqualified in both modes, so it resolves in the
        /// connection's database.
        /// </summary>
        public bool CanBeEndWorkOrder(string Corp, int MachineID, string strWorkOrderNo)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.AppendLine("select COUNT(id) from t_MFG_WorkOrder where WorkOrderNo='" + SqlText(strWorkOrderNo) + "' and (OrderState=2 or (ISNULL(FinishBatchNum,0)>0 and OrderState<2))");
                if (Common.Mtd.IntegratedDbMode)
                    sbSQL.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", SqlText(Corp), MachineID));
                return int.Parse(db.ExecuteScalar(sbSQL.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
        public bool EndWorkOrder(string Corp, int MachineID, string strWorkOrderNo)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();
                // State 3 is the value the default list in GetWorkOrder excludes for orders dated
                // before today, so ended older orders drop out of that list.
                sbSQL.AppendLine("Update t_MFG_WorkOrder set OrderState=3 where WorkOrderNo='" + SqlText(strWorkOrderNo) + "'");
                if (Common.Mtd.IntegratedDbMode)
                    sbSQL.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", SqlText(Corp), MachineID));
                // True when any row was updated; no state check is made here, CanBeEndWorkOrder
                // holds that query.
                return db.ExecuteNonQuery(sbSQL.ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// True when the given id is in state 2 and holds the highest SortID among all state-2
        /// orders, across every company and machine.
        /// </summary>
        public bool isWorkOrderEid(string WorkOrderID)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();//判断当前工单是否在进行中的最后一条
                sbSQL.AppendLine(" select COUNT(*)  from t_MFG_WorkOrder");
                // The id is inserted as a quoted string, not through SqlNumber, so a non-numeric
                // id fails in the database rather than in C#.
                sbSQL.AppendLine(string.Format("where id='{0}'", SqlText(WorkOrderID)));
                // With no state-2 rows the subquery yields null, the equality is unknown and the
                // count is 0, so the method returns false.
                sbSQL.AppendLine("  and OrderState='2' and SortID=(select MAX(SortID) from t_MFG_WorkOrder where OrderState='2')");
                return int.Parse(db.ExecuteScalar(sbSQL.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
    }
}
