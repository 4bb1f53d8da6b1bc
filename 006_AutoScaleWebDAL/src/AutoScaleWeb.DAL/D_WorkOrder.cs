/*
 * Builds SQL text for work orders and runs it through one DB instance: listing and searching,
 * reading the BOM and process steps, creating, deleting, changing the target batch count,
 * reordering and closing. Each query is built as a string, with caller text passed through
 * SqlEscape. Methods that touch several tables collect their statements in an ArrayList and pass
 * it to ExecuteSqlTran_1 in the order they were added. Mtd.IntegratedDbMode switches GetWorkOrder,
 * DeleteWorkOrder, CheckBucketMaterial and AddWorkOrder between unqualified tables and the AMMWS
 * and PMS database tables. The CanBe… and isTargetBatchNumOK checks are separate queries that only
 * return counts or a state, and none of the change methods repeats those checks itself.
 */
using AutoScaleWeb.dbHelper;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace AutoScaleWeb.DAL.MWS
{
    public class D_WorkOrder
    {
        /// <summary>
        /// Every query in this class runs through this one instance.
        /// </summary>
        DB db = new DB();

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(object value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal, so it's
            // becomes it''s. Non-string values such as session objects go through ToString first.
            // null stays null, and string.Format then writes nothing in its place.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取工单列表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <param name="ProductNo"></param>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <param name="ltState"></param>
        /// <param name="isDefault"></param>
        /// <returns></returns>
        public DataTable GetWorkOrder(string Corp, int MachineID, string ProductNo, DateTime? From, DateTime? To, List<string> ltState, bool isDefault)
        {
            try
            {
                string State = string.Empty;
                if (ltState != null)
                    State = string.Join(",", ltState.Select(s => "'" + SqlEscape(s) + "'"));

                StringBuilder strSql = new StringBuilder();
                // Convert.ToDateTime on a null DateTime? returns DateTime.MinValue, so both
                // strings are always produced. Only the From.HasValue checks below decide whether
                // they are used.
                string FromTime = Convert.ToDateTime(From).ToString(Mtd.DBDateTimeFormat);
                string ToTime = Convert.ToDateTime(To).ToString(Mtd.DBDateTimeFormat);
                // Only the branches taken when Mtd.IntegratedDbMode is true filter by Corp and
                // MachineID. The other two branches have no Corp or MachineID condition.
                if (!Mtd.IntegratedDbMode)
                {
                    if (isDefault)
                    {
                        #region[默认推送工单]
                        // Default list: every order dated today, plus orders from other dates
                        // whose OrderState is below 3, the value EndWorkOrder writes. OrderWeight
                        // is the formula's MaterialTotalWeight times TargetBatchNum, so 25 × 4 =
                        // 100. FinishWeight is recomputed as the sum of valid weighing records and
                        // replaces the stored FinishWeight column.
                        strSql.AppendLine("select tb.id,tb.WorkOrderNo,convert(varchar(20),FormDate,23) FormDate,tb.LineID,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,TargetBatchNum,FinishBatchNum");
                        strSql.AppendLine(" ,SUM(ISNULL(WeighingValue,0)) FinishWeight,convert(varchar(20),tb.StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID  ");
                        strSql.AppendLine(" from");
                        strSql.AppendLine(" (");
                        strSql.AppendLine(" 	select t1.*,t2.MaterialTotalWeight*t1.TargetBatchNum OrderWeight from");
                        strSql.AppendLine("     (");
                        strSql.AppendLine("         select id,WorkOrderNo,FormDate,LineID,ProductNo,FormulaGUID,OrderBatchNum,TargetBatchNum,FinishBatchNum");
                        strSql.AppendLine("         ,FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID ");
                        // DATEADD(DAY,0,DATEDIFF(DAY,0,GETDATE())) drops the time from the server
                        // clock, so at 14:30 it yields midnight of that day. FormDate must
                        // therefore hold a date with no time part to match.
                        strSql.AppendLine("         from t_MFG_WorkOrder where FormDate=DATEADD(DAY,0,DATEDIFF(DAY,0,GETDATE()))  ");
                        strSql.AppendLine("         union all");
                        strSql.AppendLine("         select id,WorkOrderNo,FormDate,LineID,ProductNo,FormulaGUID,OrderBatchNum,TargetBatchNum,FinishBatchNum, ");
                        strSql.AppendLine("         FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID");
                        strSql.AppendLine("         from t_MFG_WorkOrder where FormDate<>DATEADD(DAY,0,DATEDIFF(DAY,0,GETDATE())) and OrderState<3");
                        strSql.AppendLine("     ) t1 left join t_MFG_Formula t2 on t2.[GUID]=t1.FormulaGUID");
                        strSql.AppendLine(" ) tb ");
                        // Only IsValid=1 records count, so records that DeleteWorkOrder flags with
                        // IsValid=0 drop out of FinishWeight. An order with no records still gets
                        // one null-joined row, and ISNULL makes its sum 0.
                        strSql.AppendLine(" left join t_MFG_WeighingRecord tb2 on tb.WorkOrderNo=tb2.WorkOrderNo and tb2.IsValid=1");
                        strSql.AppendLine(" group by tb.id,tb.WorkOrderNo,FormDate,tb.LineID,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,TargetBatchNum,FinishBatchNum");
                        // Every non-aggregated column is grouped so that SUM collapses the
                        // weighing rows to one row per order. Rows are ordered by OrderState
                        // descending, then by SortID, the value UpdateWorkOrderSort swaps.
                        strSql.AppendLine(" ,tb.StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID order by OrderState desc,SortID");
                        #endregion
                    }
                    else
                    {
                        #region[工单搜索]
                        // Search gives the same columns as the default list, but covers all dates,
                        // joins the formula directly and adds the filters below.
                        strSql.AppendLine(" select t1.id,t1.WorkOrderNo,convert(varchar(20),FormDate,23) FormDate,t1.LineID,t1.ProductNo,FormulaGUID,OrderBatchNum,(t3.MaterialTotalWeight*t1.TargetBatchNum) OrderWeight ");
                        strSql.AppendLine(" ,TargetBatchNum,FinishBatchNum ,SUM(ISNULL(WeighingValue,0)) FinishWeight,convert(varchar(20),t1.StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID");
                        strSql.AppendLine(" from t_MFG_WorkOrder t1 left join t_MFG_WeighingRecord t2 on t1.WorkOrderNo=t2.WorkOrderNo and t2.IsValid=1");
                        strSql.AppendLine(" left join t_MFG_Formula t3 on t3.[GUID]=t1.FormulaGUID");
                        // ProductNo is used as a LIKE pattern, so a null or empty value gives '%%'
                        // and matches every non-null ProductNo. A % or _ inside the value acts as
                        // a wildcard.
                        strSql.AppendFormat("  where t1.ProductNo like '%{0}%'", SqlEscape(ProductNo));
                        // The date range is inclusive at both ends and is added only when From has
                        // a value.
                        if (From.HasValue)
                            strSql.AppendFormat(" and FormDate>='{0}' and FormDate<='{1}' ", FromTime, ToTime);
                        // An empty list adds no state filter, so orders in every state are
                        // returned.
                        if (ltState != null && ltState.Count > 0)
                            strSql.AppendFormat(" and OrderState in ({0}) ", State);
                        // MaterialTotalWeight is grouped here because OrderWeight is computed in
                        // the select list, not in a subquery as in the default branch.
                        strSql.AppendLine(" group by t1.id,t1.WorkOrderNo,FormDate,t1.LineID,t1.ProductNo,FormulaGUID,OrderBatchNum,t3.MaterialTotalWeight,TargetBatchNum,FinishBatchNum");
                        strSql.AppendLine(" ,t1.StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID order by OrderState desc,SortID");
                        #endregion
                    }
                }
                else//一体称
                {
                    if (isDefault)
                    {
                        #region[默认推送工单]
                        strSql.AppendLine(" select tb.id,tb.WorkOrderNo,convert(varchar(20),FormDate,23) FormDate,tb.LineID,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,TargetBatchNum,FinishBatchNum ");
                        strSql.AppendLine(" ,SUM(ISNULL(WeighingValue,0)) FinishWeight,convert(varchar(20),tb.StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID ");
                        strSql.AppendLine(" from");
                        strSql.AppendLine(" (");
                        strSql.AppendLine(" 	select t1.*,t2.MaterialTotalWeight*t1.TargetBatchNum OrderWeight from");
                        strSql.AppendLine("     (");
                        strSql.AppendLine("         select id,WorkOrderNo,FormDate,LineID,ProductNo,FormulaGUID,OrderBatchNum,TargetBatchNum,FinishBatchNum ");
                        strSql.AppendLine("         ,FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID");
                        // Corp is matched against BU_Code and MachineID is inserted as a bare
                        // number. AppendFormat adds no line break, so the leading spaces of the
                        // next line keep union all apart from the date condition.
                        strSql.AppendFormat("       from AMMWS.dbo.t_MFG_WorkOrder where BU_Code='{0}' and MachineID={1} and FormDate=DATEADD(DAY,0,DATEDIFF(DAY,0,GETDATE()))  ", SqlEscape(Corp), MachineID);
                        strSql.AppendLine("         union all");
                        strSql.AppendLine("         select id,WorkOrderNo,FormDate,LineID,ProductNo,FormulaGUID,OrderBatchNum,TargetBatchNum,FinishBatchNum,");
                        strSql.AppendLine("         FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID ");
                        strSql.AppendFormat("       from AMMWS.dbo.t_MFG_WorkOrder where BU_Code='{0}' and MachineID={1} and FormDate<>DATEADD(DAY,0,DATEDIFF(DAY,0,GETDATE())) and OrderState<3 ", SqlEscape(Corp), MachineID);
                        strSql.AppendLine("     ) t1 left join AMMWS.dbo.t_MFG_Formula t2 on t2.[GUID]=t1.FormulaGUID");
                        strSql.AppendLine(" ) tb ");
                        // In this mode, finished weight comes from PMS's t_MFG_ZWeighingRecord,
                        // which is the table DeleteWorkOrder invalidates in the same mode.
                        strSql.AppendLine(" left join [PMS].[dbo].[t_MFG_ZWeighingRecord] tb2 on tb.WorkOrderNo=tb2.WorkOrderNo and tb2.IsValid=1");
                        strSql.AppendLine(" group by tb.id,tb.WorkOrderNo,FormDate,tb.LineID,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,TargetBatchNum,FinishBatchNum");
                        strSql.AppendLine(" ,tb.StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID order by OrderState desc,SortID");
                        #endregion
                    }
                    else
                    {
                        #region[工单搜索]
                        strSql.AppendLine(" select t1.id,t1.WorkOrderNo,convert(varchar(20),FormDate,23) FormDate,t1.LineID,t1.ProductNo,FormulaGUID,OrderBatchNum,(t3.MaterialTotalWeight*t1.TargetBatchNum) OrderWeight,TargetBatchNum,FinishBatchNum ");
                        strSql.AppendLine(" ,SUM(ISNULL(WeighingValue,0)) FinishWeight,convert(varchar(20),t1.StartTime,120) StartTime, convert(varchar(20),FinishTime,120) FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID");
                        strSql.AppendLine(" from AMMWS.dbo.t_MFG_WorkOrder t1 left join [PMS].[dbo].[t_MFG_ZWeighingRecord] t2 on t1.WorkOrderNo=t2.WorkOrderNo and t2.IsValid=1");
                        strSql.AppendLine(" left join AMMWS.dbo.t_MFG_Formula t3 on t3.[GUID]=t1.FormulaGUID");
                        // Besides ProductNo, the search is limited to the given Corp (compared
                        // with BU_Code) and MachineID.
                        strSql.AppendFormat(" where t1.BU_Code='{0}' and t1.MachineID={1} and t1.ProductNo like '%{2}%'", SqlEscape(Corp), MachineID, SqlEscape(ProductNo));
                        if (From.HasValue)
                            strSql.AppendFormat(" and FormDate>='{0}' and FormDate<='{1}' ", FromTime, ToTime);
                        if (ltState != null && ltState.Count > 0)
                            strSql.AppendFormat(" and OrderState in ({0}) ", State);
                        strSql.AppendLine(" group by t1.id,t1.WorkOrderNo,FormDate,t1.LineID,t1.ProductNo,FormulaGUID,OrderBatchNum,t3.MaterialTotalWeight,TargetBatchNum,FinishBatchNum");
                        strSql.AppendLine(" ,t1.StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID order by OrderState desc,SortID");
                        #endregion
                    }
                }
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单BOM
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetWorkOrderFormula(string WorkOrderNo)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" select ScaleNo,StepNo,MaterialNo,MaterialWeight,Speed1,Speed2,DropDiff,Tolerance");
                strSql.AppendLine(string.Format(" from AMMWS.dbo.t_MFG_WorkOrderFormula where WorkOrderNo='{0}'", SqlEscape(WorkOrderNo)));
                // A formula line is excluded when its AreaNo-BucketNo key appears in
                // t_BAS_MultiTankChoice; AreaNo 2 with BucketNo A3 gives '2-A3'. If either part is
                // NULL the concatenation is NULL, and ISNULL turns the key into '0'.
                strSql.AppendLine(" and ISNULL(CAST(AreaNo as varchar)+'-'+BucketNo,'0') not in (select CAST(AreaNo as varchar)+'-'+BucketNo from AMMWS.dbo.t_BAS_MultiTankChoice)");
                // Rows come back grouped by scale, then step, then weighing sequence.
                strSql.AppendLine(" order by ScaleNo,StepNo,WeighingSequenceNo");
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 能否删除工单
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public bool CanBeDeleteWorkOrder(string WorkOrderNo)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" select COUNT(id) from AMMWS.dbo.t_MFG_WorkOrder");
                // An order can be deleted only while OrderState is below 2 and no batch has
                // finished, with a NULL FinishBatchNum counted as 0. An unknown WorkOrderNo gives
                // a count of 0 and so false.
                strSql.AppendLine(" where OrderState<2 and ISNULL(FinishBatchNum,0)=0 ");
                strSql.AppendLine(string.Format(" and WorkOrderNo='{0}'", SqlEscape(WorkOrderNo)));
                // The scalar is turned into text and parsed as int, and any count above zero
                // becomes true.
                return int.Parse(db.ExecuteScalar(strSql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除工单
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public bool DeleteWorkOrder(string WorkOrderNo)
        {
            try
            {
                ArrayList ht = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                // Escaped once and reused in all seven statements.
                string safeWorkOrderNo = SqlEscape(WorkOrderNo);
                // The four DELETEs always target AMMWS tables in either mode. Only the record
                // invalidation below depends on Mtd.IntegratedDbMode.
                strSql.AppendFormat("DELETE FROM AMMWS.dbo.t_MFG_WorkOrder WHERE WorkOrderNo='{0}'", safeWorkOrderNo);
                ht.Add(strSql.ToString());
                // Clear resets the builder, so each statement is added to the list as its own
                // string.
                strSql.Clear();
                strSql.AppendFormat("DELETE FROM AMMWS.dbo.t_MFG_WorkOrderFormula WHERE WorkOrderNo='{0}'", safeWorkOrderNo);
                ht.Add(strSql.ToString());
                strSql.Clear();
                strSql.AppendFormat("DELETE FROM AMMWS.dbo.t_MFG_WorkOrderBlowdownRouting WHERE WorkOrderNo='{0}'", safeWorkOrderNo);
                ht.Add(strSql.ToString());
                strSql.Clear();
                strSql.AppendFormat("DELETE FROM AMMWS.dbo.t_MFG_WorkOrderProcess WHERE WorkOrderNo='{0}'", safeWorkOrderNo);
                ht.Add(strSql.ToString());
                if (!Mtd.IntegratedDbMode)
                {
                    strSql.Clear();
                    // Weighing and barcode records are not deleted but flagged IsValid=0, which
                    // removes them from the IsValid=1 joins in GetWorkOrder.
                    strSql.AppendFormat("update t_MFG_WeighingRecord set IsValid=0 where WorkOrderNo='{0}'", safeWorkOrderNo);
                    ht.Add(strSql.ToString());
                    strSql.Clear();
                    strSql.AppendFormat("update t_MFG_WeighingRecordBarcode set IsValid=0 where WorkOrderNo='{0}'", safeWorkOrderNo);
                    ht.Add(strSql.ToString());
                    strSql.Clear();
                    strSql.AppendFormat("update t_MFG_WorkOrderCompletionBarcode set IsValid=0 where WorkOrderNo='{0}'", safeWorkOrderNo);
                    ht.Add(strSql.ToString());
                }
                else
                {
                    strSql.Clear();
                    strSql.AppendFormat("update [PMS].[dbo].[t_MFG_ZWeighingRecord] set IsValid=0 where WorkOrderNo='{0}'", safeWorkOrderNo);
                    ht.Add(strSql.ToString());
                    strSql.Clear();
                    strSql.AppendFormat("update [PMS].[dbo].[t_MFG_ZWeighingRecordBarcode] set IsValid=0 where WorkOrderNo='{0}'", safeWorkOrderNo);
                    ht.Add(strSql.ToString());
                    strSql.Clear();
                    strSql.AppendFormat("update [PMS].[dbo].[t_MFG_ZWorkOrderCompletionBarcode] set IsValid=0 where WorkOrderNo='{0}'", safeWorkOrderNo);
                    ht.Add(strSql.ToString());
                }
                // Statements are passed in the order added: the work order, then its formula,
                // routing and process rows, then the record updates. The method returns whatever
                // ExecuteSqlTran_1 returns.
                return db.ExecuteSqlTran_1(ht);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单是否可以修改组批数
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <returns></returns>
        public int CanBeModifyTargetBatchNum(string WorkOrderID)
        {
            // Stays -1 when no row has this id. Otherwise it holds the first row's OrderState
            // parsed as an int.
            int State = -1;
            try
            {
                DataTable dt = db.ExecuteDataTable("select OrderState from AMMWS.dbo.t_MFG_WorkOrder WHERE id='" + SqlEscape(WorkOrderID) + "'");
                if (dt.Rows.Count > 0)
                    State = int.Parse(dt.Rows[0]["OrderState"].ToString());
            }
            catch
            {
                throw;
            }
            return State;
        }

        /// <summary>
        /// 完成组批数量是否小于新组批数
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        public bool isTargetBatchNumOK(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" select COUNT(id) from AMMWS.dbo.t_MFG_WorkOrder");
                // True only when the finished batch count is strictly below the new target: with
                // FinishBatchNum 5, a target of 5 gives false and 6 gives true. A NULL
                // FinishBatchNum makes the comparison unknown, so the count is 0.
                strSql.AppendLine(string.Format("  WHERE id='{0}' and FinishBatchNum<{1}", SqlEscape(WorkOrderID), TargetBatchNum));
                return int.Parse(db.ExecuteScalar(strSql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 修改工单组批数
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <param name="TargetBatchNum"></param>
        /// <returns></returns>
        public bool UpdateWorkOrder(string WorkOrderID, int TargetBatchNum)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // UpdateTime is taken from the server clock. This method does not check OrderState
                // or FinishBatchNum itself; CanBeModifyTargetBatchNum and isTargetBatchNumOK are
                // separate calls.
                strSql.AppendFormat("UPDATE AMMWS.dbo.t_MFG_WorkOrder SET TargetBatchNum={0},UpdateTime=getdate() WHERE id='{1}'", TargetBatchNum, SqlEscape(WorkOrderID));
                int iResult = db.ExecuteNonQuery(strSql.ToString());
                // True when at least one row was updated. An unknown id updates 0 rows and gives
                // false.
                if (iResult > 0)
                    return true;
                else
                    return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查当前配方所引用的物料在称上是否缺失
        /// </summary>
        /// <param name="wom"></param>
        /// <returns></returns>
        public bool CheckBucketMaterial(WorkOrderModel wom)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // Counts formula entries on scales 1 to 9 whose material has no enabled
                    // channel on the machine. The left join pairs ScaleNo with ChannelType and
                    // MaterialNo with the bucket's material, and tb.MaterialNo is null keeps only
                    // entries with no such pair.
                    strSql.AppendLine("select COUNT(*) from t_MFG_FormulaEntry t1 ");
                    strSql.AppendLine(" left join (select t1.ChannelType,t1.ChannelNo,t2.MaterialNo from dbo.t_BAS_MachineChannels t1 ");
                    // wom.MachineID.Value throws InvalidOperationException when MachineID is null,
                    // before any query runs.
                    strSql.AppendLine(string.Format(" left join dbo.t_BAS_Buckets t2 on t1.BucketID=t2.id where t1.MachineID={0} and t1.IsEnabled=1) tb ", wom.MachineID.Value));
                    strSql.AppendLine(" on t1.ScaleNo=tb.ChannelType and t1.MaterialNo=tb.MaterialNo ");
                    strSql.AppendLine(string.Format(" where MFormulaGUID='{0}' and ScaleNo>0 and ScaleNo<10 and tb.MaterialNo is null", SqlEscape(wom.FormulaGUID)));
                }
                else//一体称
                {
                    strSql.AppendLine(" select COUNT(*) from AMMWS.dbo.t_MFG_FormulaEntry t1 ");
                    // Channel and bucket tables are read unqualified in both modes. This branch
                    // also limits channels to Corp equal to wom.BU_Code.
                    strSql.AppendLine(" left join (select t1.ChannelType,t1.ChannelNo,t2.MaterialNo from dbo.t_BAS_MachineChannels t1 ");
                    strSql.AppendLine(" left join dbo.t_BAS_Buckets t2 on t1.BucketID=t2.id");
                    strSql.AppendLine(string.Format(" where t1.MachineID={0} and t1.IsEnabled=1 and t1.Corp='{1}') tb ", wom.MachineID.Value, SqlEscape(wom.BU_Code)));
                    strSql.AppendLine(" on t1.ScaleNo=tb.ChannelType and t1.MaterialNo=tb.MaterialNo ");
                    strSql.AppendLine(string.Format(" where MFormulaGUID='{0}' and ScaleNo>0 and ScaleNo<10 and tb.MaterialNo is null", SqlEscape(wom.FormulaGUID)));
                }
                // True means at least one material is missing. For example, an entry for material
                // M on scale 2 with no enabled channel of type 2 holding M gives a count of 1.
                return int.Parse(db.ExecuteScalar(strSql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新增工单
        /// </summary>
        /// <param name="wom"></param>
        /// <returns></returns>
        public bool AddWorkOrder(WorkOrderModel wom)
        {
            try
            {
                ArrayList ht = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                // The "N" format gives 32 hex digits with no hyphens. The value is written into
                // WOGUID and passed to the procedure call below.
                string WOGUID = Guid.NewGuid().ToString("N");
                if (!Mtd.IntegratedDbMode)
                {
                    // TargetBatchNum is filled with OrderBatchNum in both modes, so a new order's
                    // target starts equal to its ordered batch count.
                    strSql.Append("insert into t_MFG_WorkOrder(BU_Code,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,MachineID,TargetBatchNum,WOGUID,LineID) VALUES(");
                    // In this mode MachineID comes from the session, not from wom, and FormDate2
                    // is reformatted through Convert.ToDateTime with Mtd.DBDateTimeFormat.
                    strSql.AppendFormat("'{0}','{1}','{2}','{3}',{4},{5},'{6}',{7},'{8}','{9}')",
                        SqlEscape(wom.BU_Code),
                        Convert.ToDateTime(wom.FormDate2).ToString(Mtd.DBDateTimeFormat),
                        SqlEscape(wom.ProductNo),
                        SqlEscape(wom.FormulaGUID),
                        wom.OrderBatchNum,
                        wom.OrderWeight,
                        SqlEscape(HttpContext.Current.Session["MachineID"]),
                        wom.OrderBatchNum,
                        WOGUID,
                        SqlEscape(wom.LineID));
                    ht.Add(strSql.ToString());
                    strSql.Clear();
                    strSql.AppendFormat("exec p_CreateWorkOrderNo '{0}'", WOGUID);
                    ht.Add(strSql.ToString());
                }
                else
                {
                    strSql.AppendLine("insert into AMMWS.dbo.t_MFG_WorkOrder(BU_Code,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,MachineID,TargetBatchNum,WOGUID,LineID) VALUES(");
                    // In this mode FormDate2 is inserted as escaped text without reformatting, and
                    // MachineID comes from wom.MachineID.Value.
                    strSql.AppendLine(string.Format("'{0}','{1}','{2}','{3}',{4},{5},'{6}',{7},'{8}','{9}')",
                        SqlEscape(wom.BU_Code),
                        SqlEscape(wom.FormDate2),
                        SqlEscape(wom.ProductNo),
                        SqlEscape(wom.FormulaGUID),
                        wom.OrderBatchNum,
                        wom.OrderWeight,
                        wom.MachineID.Value,
                        wom.OrderBatchNum,
                        WOGUID,
                        SqlEscape(wom.LineID)));
                    ht.Add(strSql.ToString());
                    strSql.Clear();
                    strSql.AppendFormat("exec AMMWS.dbo.p_ICreateWorkOrderNo '{0}'", WOGUID);
                    ht.Add(strSql.ToString());
                }
                // The insert is listed before the procedure call, and the method returns whatever
                // ExecuteSqlTran_1 returns.
                return db.ExecuteSqlTran_1(ht);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单排序
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <param name="SortID1"></param>
        /// <param name="SortID2"></param>
        /// <returns></returns>
        public bool UpdateWorkOrderSort(int id1, int id2, int SortID1, int SortID2)
        {
            try
            {
                ArrayList ht = new ArrayList();
                // Swaps the two orders' positions: with id1=5 at SortID 3 and id2=8 at SortID 4,
                // order 5 gets 4 and order 8 gets 3. The ids are ints, so they are concatenated
                // without quotes.
                ht.Add("UPDATE AMMWS.dbo.t_MFG_WorkOrder SET SortID=" + SortID2 + ",UpdateTime=getdate() WHERE id=" + id1);
                ht.Add("UPDATE AMMWS.dbo.t_MFG_WorkOrder SET SortID=" + SortID1 + ",UpdateTime=getdate() WHERE id=" + id2);
                return db.ExecuteSqlTran_1(ht);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单能否结单
        /// </summary>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool CanBeEndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine(" select COUNT(id) from AMMWS.dbo.t_MFG_WorkOrder");
                strSql.AppendLine(string.Format(" where WorkOrderNo='{0}'", SqlEscape(strWorkOrderNo)));
                // An order can be closed when OrderState is 2, or when it is below 2 and at least
                // one batch has finished. A NULL FinishBatchNum counts as 0.
                strSql.AppendLine("  and (OrderState=2 or (ISNULL(FinishBatchNum,0)>0 and OrderState<2))");
                return int.Parse(db.ExecuteScalar(strSql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 结单
        /// </summary>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public bool EndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // 3 is also the cut-off in GetWorkOrder's default list, so a closed order from an
                // earlier date stops appearing there, while one dated today still appears.
                strSql.AppendLine(" Update AMMWS.dbo.t_MFG_WorkOrder set OrderState=3");
                strSql.AppendLine(string.Format(" where WorkOrderNo='{0}'", SqlEscape(strWorkOrderNo)));
                // The affected row count is parsed back to int, giving true when any row matched
                // the WorkOrderNo.
                return int.Parse(db.ExecuteNonQuery(strSql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取工单工艺
        /// </summary>
        /// <param name="strWorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetProcessEntryByFormula(string strWorkOrderNo)
        {
            try
            {
                string sLanguage = HttpContext.Current.Session["language"].ToString();
                StringBuilder strSql = new StringBuilder();
                // The CTE exposes t_MFG_ProcessConfig with LanguageWordCode renamed LanguageText,
                // so it can be joined four times: r for the action, r1 for the closing condition,
                // r2 for the platform, and r3 for the group 'B' entry sharing r1's ConfigSN.
                strSql.AppendLine("with ProcessConfig as  ");
                strSql.AppendLine(" (SELECT l.[id] ,l.[ConfigSN] ,l.[ConfigGroup] ,l.[ConfigCode] ,l.LanguageWordCode LanguageText   ");
                strSql.AppendLine("FROM  AMMWS.dbo.[t_MFG_ProcessConfig] l    ) ");
                strSql.AppendLine("SELECT l.[WorkOrderNo]   ,l.[SN]   ,l.[StepNo]   ,l.[ConfigCode]   ");
                strSql.AppendLine(",ISNULL(r.ConfigSN,0) as [Type]   ");
                strSql.AppendLine(",ISNULL(l.[MixingTime],0) as [MixingTime]   ");
                strSql.AppendLine(",ISNULL(l.MixingTemp,0) as MixingTemp   ");
                strSql.AppendLine(",ISNULL(l.RotateSpeed,0) as RotateSpeed   ");
                strSql.AppendLine(",ISNULL(l.Pressure,0) as Pressure   ");
                strSql.AppendLine(",ISNULL(r1.ConfigSN,0) as ConditionID  ");
                strSql.AppendLine(",r3.LanguageText as ClosingConditionID  ");
                strSql.AppendLine(",ISNULL(l.[TurningTimes],0) as TurningTimes   ");
                strSql.AppendLine(",ISNULL(l.[FallingTime],0) as FallingTime   ");
                strSql.AppendLine(",ISNULL(l.[RisingTime],0) as RisingTime   ");
                // ActionID is the action word code, followed by '_' and the platform word code
                // when a platform matches, so codes MIX and P1 give MIX_P1. The loop below
                // translates these codes.
                strSql.AppendLine(",r.LanguageText+(case when r2.LanguageText is null then '' else '_'+r2.LanguageText end ) as ActionID   ");
                strSql.AppendLine("FROM AMMWS.dbo.[t_MFG_WorkOrderProcess] l    ");
                strSql.AppendLine("left join ProcessConfig r   ");
                strSql.AppendLine("on l.ActionID=r.id    ");
                strSql.AppendLine("left join ProcessConfig r1    ");
                strSql.AppendLine("on l.ClosingConditionID=r1.id   ");
                strSql.AppendLine("left join ProcessConfig r2   ");
                strSql.AppendLine("on l.PlatformID=r2.id  ");
                strSql.AppendLine("left join ProcessConfig r3    ");
                strSql.AppendLine("on (r1.ConfigSN=r3.ConfigSN and r3.ConfigGroup='B')  ");
                strSql.AppendFormat("where WorkOrderNo in ('{0}')   ", SqlEscape(strWorkOrderNo));
                strSql.AppendLine("order by SN    ");
                DataTable dtProcess = db.ExecuteDataTable(strSql.ToString());
                // dtLang is read before the load call, so when the word bank is still null the
                // local stays null and this call returns the codes untranslated.
                DataTable dtLang = Mtd.dtWordBank_MWS;
                if (dtLang == null)
                {
                    Mtd.LoadMultiLanguageWordBankData_MWS();
                }
                if (dtProcess != null && dtLang != null)
                {
                    DataRow[] drr;
                    string sWord;
                    string[] sWords;
                    foreach (DataRow dr in dtProcess.Rows)
                    {
                        // Each code is looked up by WordCode and the session language. When no row
                        // matches, the code itself is kept.
                        drr = dtLang.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", dr["ClosingConditionID"].ToString(), HttpContext.Current.Session["language"].ToString()));
                        dr["ClosingConditionID"] = drr.Length > 0 ? drr[0]["LanguageText"] : dr["ClosingConditionID"].ToString();
                        if (dr["ActionID"] != null)
                        {
                            // A combined action is split on '_' and each half is translated
                            // separately, so MIX_P1 becomes the texts for MIX and P1 joined by
                            // '_'. If the split does not give exactly two parts, the value is
                            // written back unchanged.
                            if (dr["ActionID"].ToString().Contains("_"))
                            {
                                sWord = dr["ActionID"].ToString();
                                sWords = dr["ActionID"].ToString().Split('_');
                                if (sWords != null && sWords.Length == 2)
                                {
                                    drr = dtLang.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", sWords[0], HttpContext.Current.Session["language"].ToString()));
                                    sWord = drr.Length > 0 ? drr[0]["LanguageText"].ToString() : sWords[0];
                                    sWord += "_";
                                    drr = dtLang.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", sWords[1], HttpContext.Current.Session["language"].ToString()));
                                    sWord += drr.Length > 0 ? drr[0]["LanguageText"].ToString() : sWords[1];
                                }
                                dr["ActionID"] = sWord;
                            }
                            else
                            {
                                drr = dtLang.Select(string.Format("WordCode='{0}' and LanguageCode='{1}'", dr["ActionID"].ToString(), HttpContext.Current.Session["language"].ToString()));
                                dr["ActionID"] = drr.Length > 0 ? drr[0]["LanguageText"].ToString() : dr["ActionID"].ToString();
                            }
                        }
                    }
                }
                return dtProcess;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检测工单是否为执行中且排序最后的工单
        /// </summary>
        /// <param name="WorkOrderID"></param>
        /// <returns></returns>
        public bool isMWorkOrderEid(string WorkOrderID)
        {
            try
            {
                StringBuilder strsql = new StringBuilder();
                strsql.AppendLine(" select COUNT(*)  from t_MFG_WorkOrder");
                strsql.AppendLine(string.Format("where id='{0}'", SqlEscape(WorkOrderID)));
                // True only when the order is in state '2' and holds the highest SortID among all
                // state-'2' orders in the table. There is no Corp or machine filter, and the table
                // name is unqualified.
                strsql.AppendLine("  and OrderState='2' and SortID=(select MAX(SortID) from t_MFG_WorkOrder where OrderState='2')");
                return int.Parse(db.ExecuteScalar(strsql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }
    }
}
