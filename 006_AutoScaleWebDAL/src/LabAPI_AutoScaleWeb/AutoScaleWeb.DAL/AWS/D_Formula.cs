/*
 * Builds T-SQL text for weighing formulas and runs it through the db field. It covers formula
 * headers, their material entries and per-material machine parameters, plus formula groups,
 * buckets and manual materials. Most methods branch on Common.Mtd.IntegratedDbMode: when it is
 * set, tables carry database prefixes and rows are narrowed by Corp and MachineID, and when it is
 * not, several statements use bare table names with no such filter. Formula reads multiply weights
 * and tuning values by a gain of 1000 unless the mixer type is 0. Multi-statement writes collect
 * their SQL in an ArrayList in a fixed order and hand the whole list to ExecuteSqlTran_1 in one
 * call, returning its boolean.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data;

namespace AutoScaleWeb.DAL.AWS
{
    /// <summary>
    /// 称量配方
    /// </summary>
    /// 表变更：2017/3/22
    public class D_Formula
    {
        /// <summary>
        /// One helper instance is created with the object and shared by every method below for all
        /// reads, counts and writes.
        /// </summary>
        private AutoScaleWeb.dbHelper.DB db = new dbHelper.DB();

        /// <summary>
        /// SQL字符串值转义（单引号）
        /// </summary>
        private static string SqlStr(object value)
        {
            // Doubling each single quote lets the value sit inside a '...' literal, so O'Neil
            // becomes O''Neil. A null input stays null, and string.Format renders a null argument
            // as empty text, so it ends up as '' in the statement.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取配方分组
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetFormulaGroup(string Corp,int MachineID)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // An extra row with id 0 and an empty GroupNo is prepended through the union, and
                // the order by id puts it before any group with a larger id.
                strSql.AppendLine(" SELECT 0 id,'' GroupNo  union all ");
                strSql.AppendLine(" SELECT [id],[GroupNo] ");
                strSql.AppendLine(" FROM AWS_V5.dbo.[t_SYS_FormulaGroup]");
                // Only in integrated mode is the group list narrowed to the given Corp and
                // MachineID; otherwise every row of the group table is returned.
                if ( Common.Mtd.IntegratedDbMode )
                {
                    strSql.AppendLine( string.Format(" where Corp='{0}'" ,SqlStr(Corp) ));
                    strSql.AppendLine( string.Format(" and MachineID={0}" ,MachineID ));
                }
                strSql.AppendLine(" order by id");

                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方集合
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public DataTable GetFormula(string Corp, int MachineID, int MachineType ,string formulaGroupNo ="")
        {
            try
            {
                // Weights are scaled on the way out: with MachineType 1 a stored total of 2.5
                // comes back as 2500, while with MachineType 0 it comes back as 2.5.
                decimal gainValue = (decimal)1000;//增益值
                if (MachineType == 0) gainValue = (decimal)1;
                StringBuilder strSql = new StringBuilder();

                // The non-integrated query also returns the id column and reads the unprefixed
                // table, with no Corp or MachineID filter.
                if ( !Common.Mtd.IntegratedDbMode )
                {
                    strSql.AppendLine(" select id,[GUID],FormulaCode,FormulaName,FormulaVersion");
                    strSql.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", gainValue));
                    strSql.AppendLine(" ,MachineCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo ");
                    strSql.AppendLine(" from t_MFG_Formula");
                    strSql.AppendLine(" where ValidFlag=1");
                    // The group filter is added only when formulaGroupNo has visible text, so the
                    // default "", null or spaces all return every valid formula.
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo)) strSql.AppendLine( string.Format(" and FormulaGroupNo = '{0}' " , SqlStr(formulaGroupNo)));
                }
                else
                {
                    // The integrated query omits the id column, so callers that need id must not
                    // rely on it in this mode.
                    strSql.AppendLine(" select [GUID] ,FormulaCode,FormulaName,FormulaVersion");
                    strSql.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", gainValue));
                    strSql.AppendLine(" ,MachineCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo ");
                    strSql.AppendLine(" from AWS_V5.dbo.t_MFG_Formula");
                    strSql.AppendLine(" where ValidFlag=1");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo)) strSql.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", SqlStr(formulaGroupNo)));
                    // The Corp and MachineID scope comes last and is joined by AND to the
                    // ValidFlag and optional group conditions.
                    strSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlStr(Corp), MachineID));
                }

                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方集合（pms通用方法）
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public System.Data.DataTable GetFormula3( string GUID ,int MachineType )
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // Same gain rule as GetFormula: 1000 unless MachineType is 0.
                decimal gainValue = (decimal)1000;//增益值
                if (MachineType == 0) gainValue = (decimal)1;
                // The lookup is by GUID alone with no mode branch, and it returns ProductNo where
                // the other list queries return FormulaVersion.
                strSql.AppendLine(" select id,[GUID],FormulaCode,FormulaName,ProductNo");
                strSql.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", gainValue));
                strSql.AppendLine(" ,MachineCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo ");
                strSql.AppendLine(" from AWS_V5.dbo.t_MFG_Formula");
                // A GUID that matches no valid formula gives an empty table rather than an error.
                strSql.AppendLine(string.Format(" where ValidFlag=1 and GUID='{0}'" ,SqlStr(GUID) ));
               
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// 作业配方集合（新版称量入库）
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public DataTable GetFormula2(string Corp, int MachineID, int MachineType, string formulaGroupNo = "")
        {
            try
            {
                // Same gain rule as the other formula reads.
                decimal gainValue = (decimal)1000;//增益值
                if (MachineType == 0) gainValue = (decimal)1;
                StringBuilder strSql = new StringBuilder();

                if (!Common.Mtd.IntegratedDbMode)
                {
                    strSql.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion");
                    strSql.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", gainValue));
                    strSql.AppendLine(" ,MachineCode,CreateTime,UpdateTime,FormulaGroupNo");
                    strSql.AppendLine(" from t_MFG_Formula ");
                    // Compared with GetFormula, this list also requires ReviewState=1 and leaves
                    // out ReviewState, ReviewTime and id from the columns.
                    strSql.AppendLine(" where ValidFlag=1 and ReviewState=1 ");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo)) strSql.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", SqlStr(formulaGroupNo)));
                }
                else
                {
                    // The integrated variant additionally returns Corp and MachineID for each
                    // formula.
                    strSql.AppendLine(" select Corp,MachineID,[GUID],FormulaCode,FormulaName,FormulaVersion");
                    strSql.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", gainValue));
                    strSql.AppendLine(" ,MachineCode,CreateTime,UpdateTime,FormulaGroupNo");
                    strSql.AppendLine(" from AWS_V5.dbo.t_MFG_Formula ");
                    strSql.AppendLine(" where ValidFlag=1 and ReviewState=1 ");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo)) strSql.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", SqlStr(formulaGroupNo)));
                    // The scope filter follows the optional group filter, as in GetFormula.
                    strSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlStr(Corp), MachineID));
                }

                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方物料集合
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public DataTable GetFormulaEntryParam(Model.FormulaModel fm)
        {
            try
            {
                decimal gainValue = (decimal)1000;//增益值
                // A null MachineType on the model keeps the gain at 1000; only an explicit 0
                // switches it to 1.
                if (fm.MachineType.HasValue && fm.MachineType.Value == 0) gainValue = (decimal)1;
                StringBuilder strSql = new StringBuilder();

                if ( !Common.Mtd.IntegratedDbMode )
                {
                    // pn carries the raw part number, while MaterialNo is rebuilt as a display
                    // text "part-name". Under SQL Server's default null concatenation this display
                    // text is NULL when no part row matches.
                    strSql.AppendLine(string.Format(" select t1.id EntryID,FormulaType,t1.MaterialNo pn,t1.MaterialNo+'-'+t4.PartName MaterialNo,MaterialWeight*{0} MaterialWeight", gainValue));
                    // The left joins keep every entry: with no parameter row, ParamID is -1 and
                    // the speed and tolerance columns are NULL, and with no bucket, BucketNo is
                    // '0'. A stored Tolerance of 0.001 with gain 1000 is returned as 1.
                    strSql.AppendLine(string.Format(" ,isnull(t3.BucketNo,'0') BucketNo,ISNULL(t2.id,-1) ParamID,Speed2*{0} Speed2,Speed3*{0} Speed3,Tolerance*{0} Tolerance", gainValue));
                    strSql.AppendLine(string.Format(" ,DropDiff*{0} DropDiff,Inching*{0} Inching,t1.UpdateTime,t1.CreateTime,PartName", gainValue));
                    strSql.AppendLine(" from t_MFG_FormulaEntry t1 ");
                    strSql.AppendLine( " left join  AWS_V5.dbo.t_MFG_FormulaParameter t2");
                    // Parameter rows are tied to an entry by material number plus the formula's
                    // code and version, not by the formula GUID.
                    strSql.AppendLine(string.Format(" on t1.MaterialNo=t2.MaterialNo and t2.FormulaCode='{0}' and t2.FormulaVersion='{1}' ", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaVersion)));
                    strSql.AppendLine(" left join t_BAS_Buckets t3 on t1.MaterialNo=t3.PartNo");
                    // AppendFormat adds no line break, so the where clause continues the same line
                    // as the last join. The non-integrated query also returns PartName on its own.
                    strSql.AppendFormat(" left join t_BAS_Parts t4 on t1.MaterialNo=t4.PartNo where t1.MFormulaGUID='{0}'", SqlStr(fm.GUID));
                }
                else
                {
                    strSql.AppendLine(string.Format(" select t1.id EntryID,FormulaType,t1.MaterialNo pn,t1.MaterialNo+'-'+t4.PartName MaterialNo,MaterialWeight*{0} MaterialWeight", gainValue));
                    strSql.AppendLine(string.Format(" ,isnull(t3.BucketNo,'0') BucketNo,ISNULL(t2.id,-1) ParamID,Speed2*{0} Speed2,Speed3*{0} Speed3,Tolerance*{0} Tolerance", gainValue));
                    strSql.AppendLine(string.Format(" ,DropDiff*{0} DropDiff,Inching*{0} Inching,t1.UpdateTime,t1.CreateTime", gainValue));
                    // In integrated mode the entry table and buckets are read with explicit
                    // prefixes, and part names come from a separate database.
                    strSql.AppendLine(" from AWS_V5.dbo.t_MFG_FormulaEntry t1 ");
                    strSql.AppendLine( " left join AWS_V5.dbo.t_MFG_FormulaParameter t2");
                    strSql.AppendLine(string.Format(" on t1.MaterialNo=t2.MaterialNo and t2.FormulaCode='{0}' and t2.FormulaVersion='{1}' ", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaVersion)));
                    // The Corp and MachineID conditions sit in the ON clause, not in WHERE, so an
                    // entry with no parameter row for this machine is still returned, with ParamID
                    // -1.
                    strSql.AppendLine(string.Format(" and t2.Corp='{0}' and t2.MachineID={1}", SqlStr(fm.Corp), fm.MachineID));
                    strSql.AppendLine(" left join AWS_V5.dbo.t_BAS_Buckets t3 on t1.MaterialNo=t3.PartNo");
                    // Buckets are scoped through t2's Corp and MachineID. When no parameter row
                    // matched, those columns are NULL, the comparison never holds, and BucketNo
                    // falls back to '0' even if a bucket exists.
                    strSql.AppendLine(" and t3.Corp=t2.Corp and t3.MachineID=t2.MachineID");
                    strSql.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t4 on t1.MaterialNo=t4.PartNo");
                    // Entries are selected by the formula GUID only; Corp and MachineID narrow the
                    // joins, not the entry rows.
                    strSql.AppendFormat(" where t1.MFormulaGUID='{0}'", SqlStr(fm.GUID));
                }

                return db.ExecuteDataTable(strSql.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 保存作业配方参数的修改（重量、速度、增益等）
        /// </summary>
        /// <returns></returns>
        public bool SaveFormulaEntryParam(List<Model.FormulaEntryParamModel> ltUpd, Model.FormulaModel fm)
        {
            try
            {
                // For n edited entries the list holds 2n+1 statements: an entry update and a
                // parameter update per model, then one header update.
                ArrayList sList = new ArrayList();
                StringBuilder strSql = new StringBuilder();

                foreach (Model.FormulaEntryParamModel m in ltUpd)
                {
                    strSql.Clear();
                    // Weights are written exactly as they are held in the models; no gain factor
                    // is applied here, unlike the reads.
                    strSql.AppendFormat("UPDATE AWS_V5.dbo.t_MFG_FormulaEntry SET MaterialWeight={0},UpdateTime=getdate() WHERE id={1}", m.MaterialWeight, m.EntryID);
                    sList.Add(strSql.ToString());

                    strSql.Clear();
                    // The parameter row is addressed by ParamID. An entry read without a parameter
                    // row carries -1, so this update then targets id -1.
                    strSql.AppendFormat("UPDATE AWS_V5.dbo.t_MFG_FormulaParameter SET Speed2={0},Speed3={1},Tolerance={2},DropDiff={3},Inching={4},UpdateTime=getdate() WHERE id={5}", m.Speed2, m.Speed3, m.Tolerance, m.DropDiff, m.Inching, m.ParamID);
                    sList.Add(strSql.ToString());
                }
                strSql.Clear();
                // The header total is taken from the formula model as supplied, not summed from
                // the entry weights.
                strSql.AppendFormat("UPDATE AWS_V5.dbo.t_MFG_Formula SET MaterialTotalWeight={0} WHERE [GUID]='{1}'", fm.MaterialTotalWeight, SqlStr(fm.GUID));
                sList.Add(strSql.ToString());

                // The boolean from ExecuteSqlTran_1 is returned as the method's result.
                return db.ExecuteSqlTran_1(sList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除物料（包括相应参数）
        /// </summary>
        /// <param name="fepm">物料模型--对应配方明细表</param>
        /// <returns></returns>
        public bool DelFormulaEntry(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                ArrayList sList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                // The entry and its parameter row are removed by their own ids, so both EntryID
                // and ParamID must be set on the model.
                strSql.AppendFormat("DELETE FROM AWS_V5.dbo.t_MFG_FormulaEntry WHERE id={0}", fepm.EntryID);
                sList.Add(strSql.ToString());
                strSql.Clear();
                strSql.AppendFormat("DELETE FROM AWS_V5.dbo.t_MFG_FormulaParameter WHERE id={0}", fepm.ParamID);
                sList.Add(strSql.ToString());
                strSql.Clear();
                // The header total is reduced by the removed weight, with NULL counted as 0: a
                // total of 10 minus a weight of 3 leaves 7, and a NULL total minus 3 leaves -3.
                strSql.AppendFormat("update AWS_V5.dbo.t_MFG_Formula set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)-{0} where [GUID]='{1}'", fepm.MaterialWeight, SqlStr(fepm.MFormulaGUID));
                sList.Add(strSql.ToString());

                return db.ExecuteSqlTran_1(sList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取料仓集合
        /// </summary>
        /// <param name="MachineType">搅拌机类型：0——油搅拌机；1——水犁；</param>
        /// <returns></returns>
        public DataTable GetTankAndMaterials(string Corp, int MachineID, int MachineType)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // MachineType greater than 1 is used as an upper bound on bucket numbers, 1
                // selects buckets with a positive MachineCode, and 0 or below builds no query at
                // all.
                if (MachineType > 1)
                {
                    if ( !Common.Mtd.IntegratedDbMode )
                    {
                        strSql.AppendLine(" select BucketNo,t1.PartNo,t1.PartNo+'-'+t2.PartName PartName from t_BAS_Buckets t1 ");
                        strSql.AppendLine(" left join t_BAS_Parts t2 on t1.PartNo=t2.PartNo");
                        // Only the last two characters of BucketNo are compared as a number: with
                        // MachineType 8, bucket "B07" (7 ≤ 8) is listed and "B12" is not. A bucket
                        // whose last two characters are not digits makes the CAST fail.
                        strSql.AppendFormat(" where CAST(RIGHT(BucketNo,2) AS INT)<={0} and t1.PartNo<>'' and t1.PartNo is not null", MachineType);
                    }
                    else
                    {
                        strSql.AppendLine(" select BucketNo,t1.PartNo,t1.PartNo+'-'+t2.PartName PartName from AWS_V5.dbo.t_BAS_Buckets t1 ");
                        strSql.AppendLine(" left join LineInventory.dbo.t_BAS_Parts t2 on t1.PartNo=t2.PartNo");
                        strSql.AppendFormat(" where CAST(RIGHT(BucketNo,2) AS INT)<={0} and t1.PartNo<>'' and t1.PartNo is not null ", MachineType);
                        // The AppendFormat before this adds no line break; this call begins with a
                        // space, so the Corp and MachineID conditions still join the where clause.
                        strSql.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", SqlStr(Corp),MachineID));
                    }
                }
                else if (MachineType == 1)//水犁称量
                {
                    if ( !Common.Mtd.IntegratedDbMode )
                    {
                        // The result for MachineType 1 also includes MachineID, which the
                        // bucket-bound branch does not return.
                        strSql.AppendLine(" select MachineID,BucketNo,t1.PartNo,t1.PartNo+'-'+t2.PartName PartName from t_BAS_Buckets t1 ");
                        strSql.AppendLine(" left join t_BAS_Parts t2 on t1.PartNo=t2.PartNo");
                        // Rows are kept only when the bucket has a positive MachineCode and a
                        // non-empty part number.
                        strSql.AppendLine(" where MachineCode>0 and t1.PartNo<>'' and t1.PartNo is not null");
                    }
                    else
                    {
                        strSql.AppendLine(" select MachineID,BucketNo,t1.PartNo,t1.PartNo+'-'+t2.PartName PartName from AWS_V5.dbo.t_BAS_Buckets t1 ");
                        strSql.AppendLine(" left join  LineInventory.dbo.t_BAS_Parts t2 on t1.PartNo=t2.PartNo");
                        strSql.AppendLine(" where MachineCode>0 and t1.PartNo<>'' and t1.PartNo is not null");
                        strSql.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", SqlStr(Corp),MachineID));
                    }
                }

                // When MachineType is 0 or negative, no branch runs and an empty command text is
                // passed on.
                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方物料是否已录入
        /// </summary>
        /// <returns></returns>
        public bool IsExistFormulaEntry(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // Only rows with ValidFlag=1 count, so an entry with another flag value does not
                // block re-adding the same material.
                strSql.AppendLine(" select count(id) q from AWS_V5.dbo.t_MFG_FormulaEntry");
                strSql.AppendLine(string.Format(" where MFormulaGUID='{0}' and MaterialNo='{1}' and ValidFlag=1", SqlStr(fepm.MFormulaGUID), SqlStr(fepm.MaterialNo)));

                // The count is read back as text and parsed, and any count above zero means the
                // material is already on the formula.
                return int.Parse(db.ExecuteScalar(strSql.ToString()).ToString()) > 0 ;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加物料
        /// </summary>
        /// <param name="fepm">物料模型--对应配方明细表</param>
        /// <param name="IsManualMaterial">是否手工物料</param>
        /// <returns></returns>
        public bool AddFormulaEntry(string Corp,int MachineID,int MachineType,bool IsOnLineManualScale,Model.FormulaEntryParamModel fepm,bool IsManualMaterial=false)
        {
            try
            {
                ArrayList sList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                // Each new entry is stored with the fixed FormulaType 'formula_D' and the server's
                // current time.
                strSql.AppendLine(string.Format("insert into AWS_V5.dbo.t_MFG_FormulaEntry(MFormulaGUID,FormulaType,MaterialNo,MaterialWeight,CreateTime) values('{0}','formula_D','{1}',{2},getdate())", SqlStr(fepm.MFormulaGUID), SqlStr(fepm.MaterialNo), fepm.MaterialWeight));
                sList.Add(strSql.ToString());
                strSql.Clear();
                // The header total grows by the new weight, with NULL taken as 0: a total of 4
                // plus 1.5 gives 5.5.
                strSql.AppendFormat("update AWS_V5.dbo.t_MFG_Formula set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)+{0} where [GUID]='{1}'", fepm.MaterialWeight, SqlStr(fepm.MFormulaGUID));
                sList.Add(strSql.ToString());

                //注意此处新增加入MachineID和MachineCode参数
                if (MachineType == 1)//水型（水型肯定是非手工物料）
                {
                    if ( !Common.Mtd.IntegratedDbMode )
                    {
                        strSql.Clear();
                        strSql.AppendLine("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                        // Parameter values are copied from the machine parameters of each bucket
                        // holding the part, so one row is inserted per matching bucket, with
                        // MachineID and MachineCode taken from that bucket.
                        strSql.AppendLine(string.Format("select '{0}','{1}',t1.MachineID,t1.MachineCode,PartNo,Speed2,Speed3,Tolerance,DropDiff,Inching from t_BAS_Buckets t1 ", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion)));
                        // The left join keeps a bucket with no matching channel, inserting NULL
                        // speeds and tolerance for it.
                        strSql.AppendLine(string.Format(" left join t_BAS_MachineParameter t2 on t1.BucketNo=t2.ChannelNo where PartNo='{0}'", SqlStr(fepm.MaterialNo)));
                        sList.Add(strSql.ToString());
                    }
                    else
                    {
                        strSql.Clear();
                        strSql.AppendLine("insert into AWS_V5.dbo.t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching,Corp) ");
                        strSql.AppendLine(string.Format("select '{0}','{1}',t1.MachineID,t1.MachineCode,PartNo,Speed2,Speed3,Tolerance,DropDiff,Inching,t1.Corp ", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion)));
                        strSql.AppendLine(" from AWS_V5.dbo.t_BAS_Buckets t1 ");
                        strSql.AppendLine(" left join AWS_V5.dbo.t_BAS_MachineParameter t2 on t1.BucketNo=t2.ChannelNo");
                        strSql.AppendLine(" and t2.Corp=t1.Corp and t2.MachineID=t1.MachineID");
                        strSql.AppendLine( string.Format(" where PartNo='{0}'", SqlStr(fepm.MaterialNo)));
                        // In integrated mode only buckets of the given Corp and MachineID are
                        // copied, and the machine parameter join is scoped to the same pair.
                        strSql.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", SqlStr(Corp),MachineID));
                        sList.Add(strSql.ToString());
                    }
                }
                else if ((MachineType == 0 || IsOnLineManualScale) && IsManualMaterial)//油型或在线称量手工物料
                {
                    if ( !Common.Mtd.IntegratedDbMode )
                    {
                        strSql.Clear();
                        strSql.AppendLine("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                        // Placeholder {2} appears twice, so MachineID is stored as both MachineID
                        // and MachineCode; the speeds, drop difference and inching are 0 and the
                        // tolerance is 0.001.
                        strSql.AppendLine(string.Format(" values ('{0}','{1}',{2},{2},'{3}',0,0,0.001,0,0)", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion), MachineID, SqlStr(fepm.MaterialNo)));
                        sList.Add(strSql.ToString());
                    }
                    else
                    {
                        strSql.Clear();
                        strSql.AppendLine("insert into AWS_V5.dbo.t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching,Corp) ");
                        // The integrated variant appends Corp as the last column.
                        strSql.AppendLine(string.Format(" values ('{0}','{1}',{2},{2},'{3}',0,0,0.001,0,0,'{4}')", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion), MachineID, SqlStr(fepm.MaterialNo), SqlStr(Corp)));
                        sList.Add(strSql.ToString());
                    }
                }
                else//非水型称量（可选手工物料）
                {
                    if ( !Common.Mtd.IntegratedDbMode )
                    {
                        strSql.Clear();
                        strSql.AppendLine("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                        // MachineID from the argument fills both MachineID and MachineCode. If no
                        // bucket holds the part, the select yields no rows and the entry is left
                        // without a parameter row.
                        strSql.AppendLine(string.Format("select '{0}','{1}',{2},{2},PartNo,Speed2,Speed3,Tolerance,DropDiff,Inching from t_BAS_Buckets t1",
                            SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion), MachineID));
                        strSql.AppendLine(string.Format(" left join t_BAS_MachineParameter t2 on t1.BucketNo=t2.ChannelNo where PartNo='{0}'", SqlStr(fepm.MaterialNo)));
                        sList.Add(strSql.ToString());
                    }
                    else
                    {
                        strSql.Clear();
                        strSql.AppendLine("insert into AWS_V5.dbo.t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching,Corp) ");
                        // In integrated mode both MachineID and MachineCode are taken from the
                        // bucket's MachineID column, not from MachineCode.
                        strSql.AppendLine(string.Format("select '{0}','{1}',t1.MachineID,t1.MachineID,PartNo,Speed2,Speed3,Tolerance,DropDiff,Inching,t1.Corp ", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion)));
                        strSql.AppendLine(" from AWS_V5.dbo.t_BAS_Buckets t1");
                        strSql.AppendLine(" left join AWS_V5.dbo.t_BAS_MachineParameter t2 on t1.BucketNo=t2.ChannelNo");
                        strSql.AppendLine(" and t2.Corp=t1.Corp and t2.MachineID=t1.MachineID");
                        strSql.AppendLine(string.Format(" where PartNo='{0}'", SqlStr(fepm.MaterialNo)));
                        strSql.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", SqlStr(Corp),MachineID));
                        sList.Add(strSql.ToString());
                    }
                }

                // All statements added above go to ExecuteSqlTran_1 in one call: the entry insert,
                // the total update and one parameter insert.
                return db.ExecuteSqlTran_1(sList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取手工物料集合
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetManualMaterials(string Corp, int MachineID)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();

                if ( !Common.Mtd.IntegratedDbMode )
                {
                    // A part counts as a manual material when it has PartClass=5, a non-empty part
                    // number and no bucket at all; BucketNo is returned as the constant 0.
                    strSql.AppendLine(" select 0 BucketNo, t1.[PartNo],t1.[PartNo]+'-'+t1.[PartName] PartName from [AWS_V5].[dbo].[t_BAS_Parts] t1");
                    strSql.AppendLine(" left join [AWS_V5].[dbo].[t_BAS_Buckets] t2 on t1.PartNo=t2.PartNo  ");
                    strSql.AppendLine(" where t1.[PartClass]=5 and t1.[PartNo] is not null and t1.[PartNo]<>'' and t2.BucketNo is null");
                }
                else
                {
                    strSql.AppendLine(" select 0 BucketNo, t1.[PartNo],t1.[PartNo]+'-'+t1.[PartName] PartName from LineInventory.dbo.[t_BAS_Parts] t1");
                    strSql.AppendLine(" left join AWS_V5.dbo.[t_BAS_Buckets] t2 on t1.PartNo=t2.PartNo");
                    // The bucket scope sits in the ON clause, so a part that has a bucket only on
                    // another Corp or machine still counts as manual for this one.
                    strSql.AppendLine( string.Format(" and t2.Corp='{0}' and t2.MachineID={1} ",SqlStr(Corp),MachineID) );
                    strSql.AppendLine(" where t1.[PartClass]=5 and t1.[PartNo] is not null and t1.[PartNo]<>'' and t2.BucketNo is null");
                }

                return db.ExecuteDataTable(strSql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 作业配方是否已存在
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool isFormulaExisting(Model.FormulaModel fm)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                // A formula is identified by code plus version, and in integrated mode also by
                // Corp and MachineID taken from the model.
                strSql.AppendLine(" select COUNT(FormulaCode) from AWS_V5.dbo.t_MFG_Formula");
                strSql.AppendLine(string.Format(" where FormulaCode='{0}' and FormulaVersion='{1}'", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaVersion)));
                if (Common.Mtd.IntegratedDbMode)
                    strSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlStr(fm.Corp), fm.MachineID));
                return int.Parse(db.ExecuteScalar(strSql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool AddFormula(Model.FormulaModel fm)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                ArrayList sList = new ArrayList();

                // The new GUID is written back into the model, so after the call the caller can
                // read the identifier of the inserted header.
                fm.GUID = Guid.NewGuid().ToString("N");
                if ( !Common.Mtd.IntegratedDbMode )
                {
                    strSql.Clear();
                    strSql.AppendLine(" INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo) ");
                    // FormulaCode is used for both ProductNo and FormulaCode, and MachineCode is
                    // placed without quotes, so it must format as a number.
                    strSql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}')",
                        fm.GUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode,SqlStr(fm.FormulaGroupNo));
                    sList.Add(strSql.ToString());

                    // The part-existence check runs at once, outside the statement list, so its
                    // answer reflects the table before the list is run.
                    if (int.Parse(db.ExecuteScalar("select COUNT(id) from t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) <= 0)
                    {
                        strSql.Clear();
                        // A formula that is not yet a part is registered as one under its code and
                        // name, with PartClass '2' and unit 'kg'.
                        strSql.AppendFormat("INSERT INTO t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                        sList.Add(strSql.ToString());
                    }
                }
                else
                {
                    strSql.Clear();
                    // In integrated mode Corp and MachineID come from the model.
                    strSql.AppendLine(" INSERT INTO AWS_V5.dbo.t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo,Corp,MachineID) ");
                    strSql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}','{7}',{8})",
                        fm.GUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode, SqlStr(fm.FormulaGroupNo), SqlStr(fm.Corp), fm.MachineID);
                    sList.Add(strSql.ToString());

                    // The same part check runs against the part table with a database prefix.
                    if (int.Parse(db.ExecuteScalar("select COUNT(id) from LineInventory.dbo.t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) <= 0)
                    {
                        strSql.Clear();
                        strSql.AppendFormat("INSERT INTO LineInventory.dbo.t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                        sList.Add(strSql.ToString());
                    }
                }

                return db.ExecuteSqlTran_1(sList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool SaveFormula(Model.FormulaModel fm)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();

                strSql.AppendLine(" update AWS_V5.dbo.t_MFG_Formula");
                // Only the name and group change; code, version and weights are left as they are.
                strSql.AppendLine(string.Format(" set FormulaName='{0}' , FormulaGroupNo='{1}'",SqlStr(fm.FormulaName),SqlStr(fm.FormulaGroupNo)));
                strSql.AppendLine(string.Format(" where [GUID]='{0}'", SqlStr(fm.GUID)));

                // The count returned by ExecuteNonQuery is converted to text and parsed; any count
                // above zero means the GUID matched at least one row.
                return int.Parse(db.ExecuteNonQuery(strSql.ToString()).ToString()) > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检查是否可删除配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns>true——未被任务使用；false——已被任务使用；</returns>
        public bool CanBeDeleteFormula(Model.FormulaModel fm)
        {
            try
            {
                // Returns true only when no work order refers to the formula's GUID.
                return int.Parse(db.ExecuteScalar("select COUNT(id) from AWS_V5.dbo.t_MFG_WorkOrder where FormulaGUID='" + SqlStr(fm.GUID) + "'").ToString()) <= 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 删除配方
        /// </summary>
        /// <param name="fm">配方模型</param>
        /// <returns></returns>
        public bool DeleteFormula(Model.FormulaModel fm)
        {
            try
            {
                ArrayList sList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                // Parameter rows are keyed by code and version rather than GUID; in integrated
                // mode the AppendLine after this adds the Corp and MachineID scope.
                strSql.AppendFormat("DELETE FROM AWS_V5.dbo.t_MFG_FormulaParameter WHERE FormulaCode='{0}' AND FormulaVersion='{1}'", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaVersion));
                if (Common.Mtd.IntegratedDbMode)  strSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}" , SqlStr(fm.Corp), fm.MachineID));
                sList.Add(strSql.ToString());

                strSql.Clear();
                // Entries go by the formula GUID and the header row is deleted last among the
                // formula tables.
                strSql.AppendFormat("DELETE FROM AWS_V5.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID='{0}'" , SqlStr(fm.GUID));
                sList.Add(strSql.ToString());

                strSql.Clear();
                strSql.AppendFormat("DELETE FROM AWS_V5.dbo.t_MFG_Formula WHERE [GUID]='{0}'" , SqlStr(fm.GUID));
                sList.Add(strSql.ToString());

                //根据设置：是否允许删除已被订单使用的配方；订单是指工单、称量记录、盘点订单；
                //如果允许删除，会连带删除使用该配方的【订单】
                /*
                 * 删除配方时，默认同时删除订单指向的工单（记录订单指向的所有关联信息）；
                 * 然后再删除配方
                 */
                if (Common.Mtd.AllowDeleteFormula)
                {
                    if (!Common.Mtd.IntegratedDbMode)
                    {
                        strSql.Clear();
                        // The weighing and barcode deletions locate rows by a subquery on the work
                        // orders. They must come before the work-order delete added below, or the
                        // subqueries would find nothing.
                        strSql.AppendFormat("delete from t_MFG_WeighingRecord where WorkOrderNo in (select WorkOrderNo from t_MFG_WorkOrder where FormulaGUID='{0}')", SqlStr(fm.GUID));
                        sList.Add(strSql.ToString());
                        strSql.Clear();
                        strSql.AppendFormat("delete from t_MFG_WeighingRecordBarcode where WorkOrderNo in (select WorkOrderNo from t_MFG_WorkOrder where FormulaGUID='{0}')", SqlStr(fm.GUID));
                        sList.Add(strSql.ToString());
                        strSql.Clear();
                        strSql.AppendFormat("delete from t_MFG_WorkOrderCompletionBarcode where WorkOrderNo in (select WorkOrderNo from t_MFG_WorkOrder where FormulaGUID='{0}')", SqlStr(fm.GUID));
                        sList.Add(strSql.ToString());
                    }
                    else
                    {
                        strSql.Clear();
                        // In integrated mode these tables live in another database, and each
                        // delete is further limited by Corp and MachineID from the model.
                        strSql.AppendFormat("delete from PMS.dbo.t_MFG_WeighingRecord where WorkOrderNo in (select WorkOrderNo from t_MFG_WorkOrder where FormulaGUID='{0}')", SqlStr(fm.GUID));
                        strSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlStr(fm.Corp), fm.MachineID));
                        sList.Add(strSql.ToString());
                        strSql.Clear();
                        strSql.AppendFormat("delete from PMS.dbo.t_MFG_WeighingRecordBarcode where WorkOrderNo in (select WorkOrderNo from t_MFG_WorkOrder where FormulaGUID='{0}')", SqlStr(fm.GUID));
                        strSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlStr(fm.Corp), fm.MachineID));
                        sList.Add(strSql.ToString());
                        strSql.Clear();
                        strSql.AppendFormat("delete from PMS.dbo.t_MFG_WorkOrderCompletionBarcode where WorkOrderNo in (select WorkOrderNo from t_MFG_WorkOrder where FormulaGUID='{0}')", SqlStr(fm.GUID));
                        strSql.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", SqlStr(fm.Corp), fm.MachineID));
                        sList.Add(strSql.ToString());
                    }

                    


                    strSql.Clear();
                    // Work orders are deleted last so that the subqueries above can still see
                    // them.
                    strSql.AppendFormat("delete from t_MFG_WorkOrder where FormulaGUID='{0}'" , SqlStr(fm.GUID));
                    sList.Add(strSql.ToString());
                }

                // The full list, three statements or seven with AllowDeleteFormula, goes to
                // ExecuteSqlTran_1 in one call.
                return db.ExecuteSqlTran_1(sList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 复制配方（生成新的配方）
        /// </summary>
        /// <param name="fm">配方模型--旧的</param>
        /// <returns>是否成功</returns>
        public bool CopyFormula(Model.FormulaModel fm)
        {
            try
            {
                // The copy gets a fresh GUID that is kept in a local variable. Unlike AddFormula,
                // the model's GUID is left untouched, since it identifies the source formula
                // throughout.
                string GUID = Guid.NewGuid().ToString("N");
                ArrayList sList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                if ( !Common.Mtd.IntegratedDbMode )
                {
                    strSql.Clear();
                    // The new header takes code, name, version, machine code and group from the
                    // model, so the copy has the source's code and version unless the caller
                    // changed them first.
                    strSql.AppendLine(" INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo)");
                    strSql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}')",
                        GUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode, SqlStr(fm.FormulaGroupNo));
                    sList.Add(strSql.ToString());

                    if (int.Parse(db.ExecuteScalar("select COUNT(id) from t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) <= 0)
                    {
                        strSql.Clear();
                        strSql.AppendFormat("INSERT INTO t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                        sList.Add(strSql.ToString());
                    }
                }
                else
                {
                    strSql.Clear();
                    strSql.AppendLine(" INSERT INTO AWS_V5.dbo.t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo,Corp,MachineID)");
                    strSql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}','{7}',{8})",
                        GUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode, SqlStr(fm.FormulaGroupNo), SqlStr(Common.Mtd.BU_Code), System.Web.HttpContext.Current.Session["MachineID"]);
                    sList.Add(strSql.ToString());

                    if (int.Parse(db.ExecuteScalar("select COUNT(id) from LineInventory.dbo.t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) <= 0)
                    {
                        strSql.Clear();
                        strSql.AppendFormat("INSERT INTO LineInventory.dbo.t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                        sList.Add(strSql.ToString());
                    }
                }

                

                

                strSql.Clear();
                // The source total is copied into the new header by GUID, which depends on the
                // header insert being earlier in the list. A source with a NULL total leaves the
                // copy's total NULL.
                strSql.AppendFormat("update AWS_V5.dbo.t_MFG_Formula set MaterialTotalWeight=mtwt from (select MaterialTotalWeight mtwt from AWS_V5.dbo.t_MFG_Formula where [GUID]='{0}') tb where [GUID]='{1}'", SqlStr(fm.GUID), GUID);
                sList.Add(strSql.ToString());

                strSql.Clear();
                // Every entry of the source formula is duplicated under the new GUID with the
                // current time, keeping FormulaType, material and weight.
                strSql.AppendFormat("insert into AWS_V5.dbo.t_MFG_FormulaEntry(MFormulaGUID,FormulaType,MaterialNo,MaterialWeight,CreateTime) select '{0}',FormulaType,MaterialNo,MaterialWeight,getdate() from AWS_V5.dbo.t_MFG_FormulaEntry where MFormulaGUID='{1}'", GUID, SqlStr(fm.GUID));
                sList.Add(strSql.ToString());


                if ( !Common.Mtd.IntegratedDbMode )
                {
                    strSql.Clear();
                    // Parameters are copied by joining the source header to its parameter rows on
                    // code and version. The new header t3, found by GUID, supplies the code and
                    // version written into the copies.
                    strSql.AppendLine("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    strSql.AppendLine(" select t3.FormulaCode,t3.FormulaVersion,t2.MachineID,t2.MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching from t_MFG_Formula t1 ");
                    strSql.AppendLine(" left join AWS_V5.dbo.t_MFG_FormulaParameter t2 on t1.FormulaCode=t2.FormulaCode and t1.FormulaVersion=t2.FormulaVersion");
                    // t3 is joined on a constant GUID, so it contributes at most one row and only
                    // fills in the new code and version. The insert depends on the new header
                    // already existing.
                    strSql.AppendLine(string.Format(" left join t_MFG_Formula t3 on t3.[GUID]='{0}' where t1.[GUID]='{1}'", GUID, SqlStr(fm.GUID)));
                    sList.Add(strSql.ToString());
                }
                else
                {
                    strSql.Clear();
                    // In integrated mode Corp is taken from the source header, and the parameter
                    // rows copied are limited to the source's Corp and MachineID.
                    strSql.AppendLine("insert into AWS_V5.dbo.t_MFG_FormulaParameter(Corp,FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    strSql.AppendLine(" select t1.Corp,t3.FormulaCode,t3.FormulaVersion,t2.MachineID,t2.MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching  ");
                    strSql.AppendLine(" from AWS_V5.dbo.t_MFG_Formula t1");
                    strSql.AppendLine(" left join AWS_V5.dbo.t_MFG_FormulaParameter t2 on t1.FormulaCode=t2.FormulaCode and t1.FormulaVersion=t2.FormulaVersion");
                    strSql.AppendLine(" and t2.Corp=t1.Corp and t2.MachineID=t1.MachineID");
                    strSql.AppendLine(string.Format(" left join AWS_V5.dbo.t_MFG_Formula t3 on t3.[GUID]='{0}' where t1.[GUID]='{1}'", GUID, SqlStr(fm.GUID)));
                    sList.Add(strSql.ToString());
                }
                

                // The list goes to ExecuteSqlTran_1 in one call: header, optional part, total,
                // entries and parameters.
                return db.ExecuteSqlTran_1(sList);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 复制配方2（生成新的配方）
        /// </summary>
        /// <param name="fm">配方模型--旧的</param>
        /// <returns>是否成功</returns>
        public bool CopyFormula2(Model.FormulaModel fm)
        {
            try
            {
                // The statements built here follow the same sequence as CopyFormula: new header,
                // optional part record, total copy, entry copy and parameter copy under a fresh
                // GUID.
                string GUID = Guid.NewGuid().ToString("N");
                ArrayList sList = new ArrayList();
                StringBuilder strSql = new StringBuilder();
                if (!Common.Mtd.IntegratedDbMode)
                {
                    strSql.Clear();
                    strSql.AppendLine(" INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo)");
                    strSql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}')",
                        GUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode, SqlStr(fm.FormulaGroupNo));
                    sList.Add(strSql.ToString());

                    if (int.Parse(db.ExecuteScalar("select COUNT(id) from t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) <= 0)
                    {
                        strSql.Clear();
                        strSql.AppendFormat("INSERT INTO t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                        sList.Add(strSql.ToString());
                    }
                }
                else
                {
                    strSql.Clear();
                    strSql.AppendLine(" INSERT INTO AWS_V5.dbo.t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo,Corp,MachineID)");
                    // As in CopyFormula, Corp and MachineID in integrated mode come from
                    // Common.Mtd.BU_Code and the session, so a current HTTP request is required.
                    strSql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}','{7}',{8})",
                        GUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode, SqlStr(fm.FormulaGroupNo), SqlStr(Common.Mtd.BU_Code), System.Web.HttpContext.Current.Session["MachineID"]);
                    sList.Add(strSql.ToString());

                    if (int.Parse(db.ExecuteScalar("select COUNT(id) from LineInventory.dbo.t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) <= 0)
                    {
                        strSql.Clear();
                        strSql.AppendFormat("INSERT INTO LineInventory.dbo.t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                        sList.Add(strSql.ToString());
                    }
                }

                strSql.Clear();
                // The total is copied from the source by GUID after the new header has been
                // queued, as in CopyFormula.
                strSql.AppendFormat("update AWS_V5.dbo.t_MFG_Formula set MaterialTotalWeight=mtwt from (select MaterialTotalWeight mtwt from AWS_V5.dbo.t_MFG_Formula where [GUID]='{0}') tb where [GUID]='{1}'", SqlStr(fm.GUID), GUID);
                sList.Add(strSql.ToString());

                strSql.Clear();
                strSql.AppendFormat("insert into AWS_V5.dbo.t_MFG_FormulaEntry(MFormulaGUID,FormulaType,MaterialNo,MaterialWeight,CreateTime) select '{0}',FormulaType,MaterialNo,MaterialWeight,getdate() from AWS_V5.dbo.t_MFG_FormulaEntry where MFormulaGUID='{1}'", GUID, SqlStr(fm.GUID));
                sList.Add(strSql.ToString());


                // Parameter rows are copied by source code and version and re-stamped with the new
                // header's code and version.
                if (!Common.Mtd.IntegratedDbMode)
                {
                    strSql.Clear();
                    strSql.AppendLine("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    strSql.AppendLine(" select t3.FormulaCode,t3.FormulaVersion,t2.MachineID,t2.MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching from t_MFG_Formula t1 ");
                    strSql.AppendLine(" left join AWS_V5.dbo.t_MFG_FormulaParameter t2 on t1.FormulaCode=t2.FormulaCode and t1.FormulaVersion=t2.FormulaVersion");
                    strSql.AppendLine(string.Format(" left join t_MFG_Formula t3 on t3.[GUID]='{0}' where t1.[GUID]='{1}'", GUID, SqlStr(fm.GUID)));
                    sList.Add(strSql.ToString());
                }
                else
                {
                    strSql.Clear();
                    strSql.AppendLine("insert into AWS_V5.dbo.t_MFG_FormulaParameter(Corp,FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    strSql.AppendLine(" select t1.Corp,t3.FormulaCode,t3.FormulaVersion,t2.MachineID,t2.MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching  ");
                    strSql.AppendLine(" from AWS_V5.dbo.t_MFG_Formula t1");
                    strSql.AppendLine(" left join AWS_V5.dbo.t_MFG_FormulaParameter t2 on t1.FormulaCode=t2.FormulaCode and t1.FormulaVersion=t2.FormulaVersion");
                    strSql.AppendLine(" and t2.Corp=t1.Corp and t2.MachineID=t1.MachineID");
                    strSql.AppendLine(string.Format(" left join AWS_V5.dbo.t_MFG_Formula t3 on t3.[GUID]='{0}' where t1.[GUID]='{1}'", GUID, SqlStr(fm.GUID)));
                    sList.Add(strSql.ToString());
                }


                // The boolean from ExecuteSqlTran_1 tells the caller whether the copy succeeded.
                return db.ExecuteSqlTran_1(sList);
            }
            catch
            {
                throw;
            }
        }
    
    }
}
