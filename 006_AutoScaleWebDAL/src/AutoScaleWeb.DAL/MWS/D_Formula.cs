/*
 * Builds SQL text for formula headers, their material entries, process steps and blowdown routing,
 * and runs it through the DB object held in the db field. Many methods branch on
 * Mtd.IntegratedDbMode: in that mode queries name OBVOVEX.dbo tables and filter by Corp and
 * machine, otherwise they use bare table names without those filters. Caller values become SQL
 * literals through SqlStr, which doubles quotes, and SqlNum, which parses to long and reformats.
 * Changes that take several statements are collected into an ArrayList in a fixed order and passed
 * together to ExecuteSqlTran_1. Adding or deleting an entry also reruns
 * p_CreateFormulaBlowdownRouting and adjusts the header MaterialTotalWeight by the entry weight,
 * so the header total follows its entries.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;

using AutoScaleWeb.dbHelper;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using System.Data.SqlClient;

namespace AutoScaleWeb.DAL.MWS
{
    /// <summary>
    /// The only instance state is the db field; every call builds its SQL from scratch, so nothing
    /// about one call carries over to the next.
    /// </summary>
    public class D_Formula
    {
        /// <summary>
        /// Used by every method except CheckFormulaProcess and VerifyFormula, which each create
        /// their own DB.
        /// </summary>
        private DB db = new DB();

        /// <summary>
        /// 將值中的單引號轉義，供拼入SQL字串常量
        /// </summary>
        private static string SqlStr(object value)
        {
            // Example: ab'c becomes ab''c. A null value stays null, and both string interpolation
            // and AppendFormat insert nothing for it, so a quoted slot ends up as ''.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 將整數字串轉為SQL數字常量
        /// </summary>
        private static string SqlNum(string value)
        {
            // long.Parse throws FormatException for non-integer text, OverflowException beyond the
            // long range and ArgumentNullException for null, so a bad id stops the method before
            // any SQL runs. Integer style allows surrounding spaces and a leading sign: " -7 "
            // becomes -7.
            return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 獲取所有配方清單
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula(string Corp, int MachineID, string formulaGroupNo = "")
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                // Outside integrated mode Corp and MachineID are ignored and every ValidFlag=1 row
                // comes back. In integrated mode rows are limited to that Corp and MachineCode.
                if (!Mtd.IntegratedDbMode)
                {
                    sbstr.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion,MaterialTotalWeight,MachineCode,ProcCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo");
                    sbstr.AppendLine(" from t_MFG_Formula where ValidFlag=1");
                    // A null, empty or whitespace-only group number adds no filter, so the default
                    // "" returns every group.
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        sbstr.AppendLine($" and FormulaGroupNo = '{SqlStr(formulaGroupNo)}' ");
                    }
                }
                else
                {
                    sbstr.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion,MaterialTotalWeight,MachineCode,ProcCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo");
                    sbstr.AppendLine(" from OBVOVEX.dbo.t_MFG_Formula where ValidFlag=1");
                    sbstr.AppendLine($" and Corp='{SqlStr(Corp)}' and MachineCode={MachineID}");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        sbstr.AppendLine($" and FormulaGroupNo = '{SqlStr(formulaGroupNo)}' ");
                    }
                }
                return db.ExecuteDataTable(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取所有配方清單
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula2(string Corp, int MachineID, int RowNum)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // RowNum is an int, so it goes into TOP unquoted. The derived table f only
                    // wraps the inner select, and no ORDER BY is given, so the rows chosen do not
                    // follow any column order.
                    sbstr.AppendLine($"select top {RowNum} * from (");
                    sbstr.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion,MaterialTotalWeight,MachineCode,ProcCode,CreateTime,UpdateTime,ReviewState,ReviewTime");
                    sbstr.AppendLine(" from t_MFG_Formula where ValidFlag=1");
                    sbstr.AppendLine(")f");
                }
                else
                {
                    sbstr.AppendLine($"select top {RowNum} * from (");
                    sbstr.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion,MaterialTotalWeight,MachineCode,ProcCode,CreateTime,UpdateTime,ReviewState,ReviewTime");
                    sbstr.AppendLine(" from OBVOVEX.dbo.t_MFG_Formula where ValidFlag=1");
                    sbstr.AppendLine($" and Corp='{SqlStr(Corp)}' and MachineCode={MachineID}");
                    sbstr.AppendLine(")f");
                }
                return db.ExecuteDataTable(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取所有配方清單
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula2(string Corp, int MachineID, string formulaGroupNo = "")
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                // Differs from GetFormula only by the extra ReviewState=1 filter and by leaving
                // ReviewState and ReviewTime out of the columns.
                if (!Mtd.IntegratedDbMode)
                {
                    sbstr.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion,MaterialTotalWeight,MachineCode,ProcCode,CreateTime,UpdateTime,FormulaGroupNo");
                    sbstr.AppendLine(" from t_MFG_Formula where ValidFlag=1 and ReviewState=1");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        sbstr.AppendLine($" and FormulaGroupNo = '{SqlStr(formulaGroupNo)}' ");
                    }
                }
                else
                {
                    sbstr.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion,MaterialTotalWeight,MachineCode,ProcCode,CreateTime,UpdateTime,FormulaGroupNo ");
                    sbstr.AppendLine(" from OBVOVEX.dbo.t_MFG_Formula where ValidFlag=1 and ReviewState=1");
                    sbstr.AppendLine($" and Corp='{SqlStr(Corp)}' and MachineCode={MachineID} ");
                    if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    {
                        sbstr.AppendLine($" and FormulaGroupNo = '{SqlStr(formulaGroupNo)}' ");
                    }
                }
                return db.ExecuteDataTable(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根據主鍵獲取配方單頭
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormula3(string GUID)
        {
            try
            {
                StringBuilder  sbstr = new StringBuilder();
                // Uses the bare t_MFG_Formula name in both modes. It also returns ProductNo, which
                // AddFormula and CopyFormula fill with the formula code. An unknown GUID, or a row
                // with ValidFlag other than 1, gives an empty table.
                sbstr.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion,MaterialTotalWeight,MachineCode,ProcCode,CreateTime,UpdateTime,ReviewState,ReviewTime,ProductNo,FormulaGroupNo");
                sbstr.AppendLine($" from t_MFG_Formula where ValidFlag=1 and GUID='{SqlStr(GUID)}'");
                return db.ExecuteDataTable(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根據配方單GUID獲取其配方明細記錄
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormulaEntryParam(FormulaEntryModel fepm)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                // t1.id is returned as EntryID and StepNo is cast to varchar, so the step comes
                // back as text.
                sbstr.AppendLine(" select t1.id EntryID,MFormulaGUID,MaterialNo,PartName,ScaleNo,MaterialWeight");
                sbstr.AppendLine(" ,CAST(StepNo as varchar) StepNo,Speed1,DropDiff,Tolerance,Inch,WeighingSequenceNo,t1.UpdateTime,t1.CreateTime");
                sbstr.AppendLine(" from OBVOVEX.dbo.t_MFG_FormulaEntry t1");
                // The left join keeps entries whose MaterialNo has no t_BAS_Parts row; their
                // PartName is null.
                sbstr.AppendLine($" left join dbo.t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo");
                sbstr.AppendFormat(" where MFormulaGUID='{0}'", SqlStr(fepm.MFormulaGUID));
                return db.ExecuteDataTable(sbstr.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 根據主鍵獲取對應配方工序流程記錄
        /// </summary>
        /// <returns></returns>
        public DataTable GetProcessEntry(string strGUID)
        {
            try
            {
                StringBuilder  sbstr = new StringBuilder();
                sbstr.AppendLine(" select id,MFormulaGUID,SN,StepNo,ConfigCode,ActionID,MixingTime,MixingTemp,RotateSpeed,Pressure");
                sbstr.AppendLine(" ,PlatformID,ClosingConditionID,TurningTimes,RisingTime,FallingTime");
                sbstr.AppendLine(" from OBVOVEX.dbo.t_MFG_FormulaProcess");
                sbstr.AppendLine(" where MFormulaGUID='" + SqlStr(strGUID) + "' ");
                // SN is the step order that AddFormulaProcess, DeleteFormulaProcess and
                // SortingFormulaProcess renumber.
                sbstr.AppendLine(" order by SN");
                return db.ExecuteDataTable(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存配方信息
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool SaveFormula(FormulaModel fm)
        {
            try
            {
                StringBuilder  sbstr = new StringBuilder();
                sbstr.AppendLine(" update OBVOVEX.dbo.t_MFG_Formula");
                // Only the name and group number are written.
                sbstr.AppendLine($" set FormulaName='{SqlStr(fm.FormulaName)}' , FormulaGroupNo='{SqlStr(fm.FormulaGroupNo)}'");
                sbstr.AppendLine($" where [GUID]='{SqlStr(fm.GUID)}'");
                // The affected-row count is converted to text and parsed back to int. The method
                // returns true when at least one row matched the GUID, and false for an unknown
                // GUID.
                return (int.Parse(db.ExecuteNonQuery(sbstr.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 是否存在生產工單，若存在則不可刪除
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool CanBeDeleteFormula(FormulaModel fm)
        {
            try
            {
                // Returns true only when the count of work orders referencing this GUID is 0.
                // DeleteFormula does not call this check, so callers run it first.
                return (int.Parse(db.ExecuteScalar("select COUNT(id) from OBVOVEX.dbo.t_MFG_WorkOrder where FormulaGUID='" + SqlStr(fm.GUID) + "'").ToString()) <= 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刪除配方
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool DeleteFormula(FormulaModel fm)
        {
            try
            {
                // Rows that hang off the formula (blowdown routing, entries, process steps) are
                // deleted before the header row, all keyed by the same GUID, and the four
                // statements are passed over in that order.
                ArrayList arr = new ArrayList();
                StringBuilder sbstr = new StringBuilder();
                sbstr.AppendFormat("DELETE FROM OBVOVEX.dbo.t_MFG_FormulaBlowdownRouting WHERE MFormulaGUID='{0}'", SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());
                sbstr.Clear();

                sbstr.AppendFormat("DELETE FROM OBVOVEX.dbo.t_MFG_FormulaEntry WHERE MFormulaGUID='{0}'", SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());
                sbstr.Clear();

                sbstr.AppendFormat("DELETE FROM OBVOVEX.dbo.t_MFG_FormulaProcess WHERE MFormulaGUID='{0}'", SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());
                sbstr.Clear();

                sbstr.AppendFormat("DELETE FROM OBVOVEX.dbo.t_MFG_Formula WHERE [GUID]='{0}'", SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 複製配方
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool CopyFormula(FormulaModel fm)
        {
            try
            {
                ArrayList arr = new ArrayList();
                StringBuilder sbstr = new StringBuilder();
                // The copy gets a new GUID in N format: 32 hex digits with no hyphens.
                string strGUID = Guid.NewGuid().ToString("N");
                // Only integrated mode writes Corp, and it takes Corp from Mtd.BU_Code rather than
                // from fm. ProductNo is set to the formula code in both modes, as in AddFormula.
                // Every statement here uses bare table names.
                if (!Mtd.IntegratedDbMode)
                {
                    sbstr.AppendFormat("INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}')",
                        strGUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), SqlStr(fm.MachineCode), SqlStr(fm.FormulaGroupNo));
                }
                else
                {
                    sbstr.AppendFormat("INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,Corp,FormulaGroupNo) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')",
                        strGUID, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), SqlStr(fm.MachineCode), SqlStr(Mtd.BU_Code), SqlStr(fm.FormulaGroupNo));
                }
                arr.Add(sbstr.ToString());
                sbstr.Clear();

                // Copies the source header's MaterialTotalWeight onto the new row through a
                // one-row derived table. If the source GUID matches nothing, the derived table is
                // empty and no row is updated.
                sbstr.AppendFormat("update t_MFG_Formula set MaterialTotalWeight=mtwt from (select MaterialTotalWeight mtwt from t_MFG_Formula where [GUID]='{0}') tb where [GUID]='{1}'",
                    SqlStr(fm.GUID),strGUID);
                arr.Add(sbstr.ToString());
                sbstr.Clear();
                
                // Entries and process steps are copied with INSERT…SELECT under the new GUID. The
                // copied rows get their own ids, and only the listed columns are carried over.
                sbstr.AppendFormat("insert into t_MFG_FormulaEntry(MFormulaGUID,FormulaType,ScaleNo,MaterialNo,MaterialWeight,StepNo,Speed1,Speed2,DropDiff,Tolerance,Inch,WeighingSequenceNo) select '{0}',FormulaType,ScaleNo,MaterialNo,MaterialWeight,StepNo,Speed1,Speed2,DropDiff,Tolerance,Inch,WeighingSequenceNo from t_MFG_FormulaEntry where MFormulaGUID='{1}'",
                    strGUID,SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());
                sbstr.Clear();
                

                sbstr.AppendFormat("insert into t_MFG_FormulaProcess(MFormulaGUID,SN,StepNo,ConfigCode,ActionID,MixingTime,MixingTemp,RotateSpeed,Pressure,PlatformID,ClosingConditionID,TurningTimes,RisingTime,FallingTime) select '{0}',SN,StepNo,ConfigCode,ActionID,MixingTime,MixingTemp,RotateSpeed,Pressure,PlatformID,ClosingConditionID,TurningTimes,RisingTime,FallingTime from t_MFG_FormulaProcess where MFormulaGUID='{1}'",
                    strGUID, SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());
                sbstr.Clear();

                // Copies the existing routing rows, then runs p_CreateFormulaBlowdownRouting for
                // the new GUID. AddFormulaEntry and DelFormulaEntry run the same procedure after
                // they change entries.
                sbstr.AppendFormat("insert into t_MFG_FormulaBlowdownRouting(MFormulaGUID,StepNo,ScaleNo,Interval) select '{0}',StepNo,ScaleNo,Interval from t_MFG_FormulaBlowdownRouting where MFormulaGUID='{1}'",
                   strGUID, SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());
                sbstr.Clear();


                sbstr.AppendLine($"exec p_CreateFormulaBlowdownRouting '{strGUID}'");
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 檢查配方工序是否符合設備掛勾配置、稱量方式
        /// </summary>
        /// <returns>0：符合配置，1：與掛勾製程不符，2：與稱量方式不符</returns>
        public int CheckFormulaProcess(FormulaModel fm)
        {
            try
            {
                DB db = new DB();
                StringBuilder strsql = new StringBuilder();
                // Takes the ConfigSN of the last process step, the one with the highest SN. When
                // Mtd.UseHighMixerControl is set, steps with IsLowMixer other than 0 are left out.
                strsql.AppendLine(" select top 1 t2.ConfigSN from t_MFG_FormulaProcess t1 left join t_MFG_ProcessConfig t2 on t1.ActionID=t2.id");
                strsql.AppendLine($" where MFormulaGUID='{SqlStr(fm.GUID)}'");
                if(Mtd.UseHighMixerControl) strsql.AppendLine(" and t1.IsLowMixer = 0");
                strsql.AppendLine(" order by SN desc");
                object objPlatform = db.ExecuteScalar(strsql.ToString());
                // A null result skips this check. Any other value whose text differs from "10", or
                // from "25" under high-mixer control, returns 1. That includes a value whose text
                // is empty.
                if (objPlatform != null)
                {
                    if (!Mtd.UseHighMixerControl)
                    {
                        if (objPlatform.ToString() != "10") return 1;
                    }
                    else
                    {
                        if (objPlatform.ToString() != "25") return 1;
                    }
                }

                strsql.Clear();
                // Gathers the distinct ScaleNo of entries linked by ProcessID to steps whose
                // ConfigCode is IN2.
                strsql.AppendFormat("select distinct t2.ScaleNo from t_MFG_FormulaProcess t1 left join t_MFG_FormulaEntry t2 on t1.id=t2.ProcessID where t1.MFormulaGUID='{0}' and ConfigCode='IN2'", SqlStr(fm.GUID));
                DataTable dtIn2 = db.ExecuteDataTable(strsql.ToString());
                if (dtIn2.Rows.Count > 0)
                {
                    // Mtd.ScaleType is read one character per scale, and any missing position
                    // defaults to P. Example: "AP" gives {A,P,P}, so an IN2 entry on scale 2 or 3
                    // returns 2 while scale 1 passes.
                    string sType = Mtd.ScaleType;
                    string[] konw = {"P","P","P"};
                    if (sType.Length > 0) konw[0] = sType.Substring(0, 1);
                    if (sType.Length > 1) konw[1] = sType.Substring(1, 1);
                    if (sType.Length > 2) konw[2] = sType.Substring(2, 1);
                    foreach (DataRow dr in dtIn2.Rows)
                    {
                        // ScaleNo values other than 1, 2 and 3 are not checked. That includes an
                        // empty value from the left join.
                        switch (dr["ScaleNo"].ToString())
                        {
                            case "1":
                                if (konw[0] == "P") return 2;
                                break;
                            case "2":
                                if (konw[1] == "P") return 2;
                                break;
                            case "3":
                                if (konw[2] == "P") return 2;
                                break;
                        }
                    }
                }
                // The step check runs first, so 1 is returned when both checks fail, and 0 only
                // when both pass.
                return 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 審核或取消審核配方
        /// </summary>
        /// <param name="fm"></param>
        public void VerifyFormula(FormulaModel fm )
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                // Toggles the state: 1 becomes 0, and any other value, null included, becomes 1.
                // ReviewTime is stamped either way, so calling this twice restores the state. The
                // table name is bare in both modes.
                sbstr.AppendFormat("update t_MFG_Formula set ReviewState=CASE ReviewState WHEN 1 THEN 0 ELSE 1 END,ReviewTime=getdate() where [GUID]='{0}'", SqlStr(fm.GUID));
                new DB().ExecuteNonQuery(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存配方明細
        /// </summary>
        /// <param name="femList"></param>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool SaveFormulaEntry(List<FormulaEntryModel> femList,FormulaModel fm)
        {
            try
            {
                ArrayList arr = new ArrayList();
                StringBuilder sbstr = new StringBuilder();
                // One UPDATE is built per entry, keyed by id. An empty list produces only the
                // header update.
                foreach (FormulaEntryModel fem in femList)
                {
                    sbstr.Clear();
                    sbstr.AppendLine(" UPDATE OBVOVEX.dbo.t_MFG_FormulaEntry");
                    sbstr.AppendLine($" SET MaterialWeight={fem.MaterialWeight}");
                    sbstr.AppendLine($" ,Speed1={fem.Speed1}");
                    sbstr.AppendLine($" ,DropDiff={fem.DropDiff}");
                    sbstr.AppendLine($" ,Tolerance={fem.Tolerance}");
                    // Inch is written only when it is not null, so a null keeps the stored value.
                    // The other numeric columns are always overwritten.
                    if (fem.Inch != null) sbstr.AppendLine($" ,Inch={fem.Inch}");
                    sbstr.AppendLine($" ,WeighingSequenceNo='{SqlStr(fem.WeighingSequenceNo)}'");
                    sbstr.AppendLine($" ,UpdateTime=getdate() WHERE id={fem.id}");
                    arr.Add(sbstr.ToString());
                }
                sbstr.Clear();
                // The header total is set to fm.MaterialTotalWeight exactly as passed and is not
                // recomputed from the entries here, so the caller supplies the new total.
                sbstr.AppendFormat("UPDATE OBVOVEX.dbo.t_MFG_Formula SET MaterialTotalWeight={0} WHERE [GUID]='{1}'", fm.MaterialTotalWeight, SqlStr(fm.GUID));
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刪除配方材料
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool DelFormulaEntry(FormulaEntryModel fem)
        {
            try
            {
                ArrayList arr = new ArrayList();
                StringBuilder sbstr = new StringBuilder();

                // Reads the entry's formula GUID, scale and step before deleting it. If the id is
                // missing, the defaults are ScaleNo -1, StepNo 0 and an empty GUID.
                DataTable dtOld = db.ExecuteDataTable("select MFormulaGUID,ScaleNo,StepNo from OBVOVEX.dbo.t_MFG_FormulaEntry where id=" + fem.id);
                int ScaleNo = dtOld.Rows.Count > 0 ? int.Parse(dtOld.Rows[0]["ScaleNo"].ToString()) : -1;
                int StepNo = dtOld.Rows.Count > 0 ? int.Parse(dtOld.Rows[0]["StepNo"].ToString()) : 0;
                string sGuid = dtOld.Rows.Count > 0 ? dtOld.Rows[0]["MFormulaGUID"].ToString() : "";
                // Entries are split into two feed groups, ScaleNo 0 and ScaleNo above 0. Each
                // group counts its own steps and is matched by process rows with ConfigCode IN0 or
                // IN1 respectively.
                string sScale = ScaleNo == 0 ? "ScaleNo=0" : "ScaleNo>0";

                // Counts the entries in the same group and step while the entry still exists, so 1
                // means it is the only one.
                int num = int.Parse(db.ExecuteScalar("select count(id) from OBVOVEX.dbo.t_MFG_FormulaEntry where MFormulaGUID='" + SqlStr(sGuid) + "' and " + sScale + " and StepNo=" + StepNo).ToString());

                sbstr.Clear();
                sbstr.AppendFormat("DELETE FROM OBVOVEX.dbo.t_MFG_FormulaEntry WHERE id={0}", fem.id);
                arr.Add(sbstr.ToString());

                // Only when the deleted entry was alone at its step does the step close up: later
                // entries and later IN0 or IN1 process rows move down by one. Example: deleting
                // the sole step-2 entry turns steps 3 and 4 into 2 and 3.
                if (num == 1)
                {
                    string sIn = ScaleNo == 0 ? "IN0" : "IN1";

                    sbstr.Clear();
                    sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_FormulaEntry set StepNo=StepNo-1 where MFormulaGUID='{0}' and {1} and StepNo>{2}", SqlStr(sGuid),sScale,StepNo);
                    arr.Add(sbstr.ToString());

                    sbstr.Clear();
                    sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_FormulaProcess set StepNo=StepNo-1 where MFormulaGUID='{0}' and ConfigCode='{1}' and StepNo>{2}", SqlStr(sGuid), sIn, StepNo);
                    arr.Add(sbstr.ToString());

                    sbstr.Clear();
                    // After the shift, entries from the deleted step onward are relinked through
                    // ProcessID to the process row of their group that has the same StepNo.
                    if (ScaleNo == 0)
                    {
                        sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_FormulaEntry set ProcessID=t1.id from (select id,StepNo from OBVOVEX.dbo.t_MFG_FormulaProcess where MFormulaGUID='{0}' and ConfigCode='IN0') t1 where MFormulaGUID='{1}' and ScaleNo=0 and OBVOVEX.dbo.t_MFG_FormulaEntry.StepNo>={2} and OBVOVEX.dbo.t_MFG_FormulaEntry.StepNo=t1.StepNo", SqlStr(sGuid),SqlStr(sGuid),StepNo);
                    }
                    else
                    {
                        sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_FormulaEntry set ProcessID=t1.id from (select id,StepNo from OBVOVEX.dbo.t_MFG_FormulaProcess where MFormulaGUID='{0}' and ConfigCode='IN1') t1 where MFormulaGUID='{1}' and ScaleNo>0 and OBVOVEX.dbo.t_MFG_FormulaEntry.StepNo>={2} and OBVOVEX.dbo.t_MFG_FormulaEntry.StepNo=t1.StepNo", SqlStr(sGuid), SqlStr(sGuid), StepNo);
                    }
                    arr.Add(sbstr.ToString());
                }

                sbstr.Clear(); //重新生產放完點
                // This uses fem.MFormulaGUID from the caller, not the GUID read from the table
                // above.
                sbstr.AppendFormat("exec OBVOVEX.dbo.p_CreateFormulaBlowdownRouting '{0}'", SqlStr(fem.MFormulaGUID));
                arr.Add(sbstr.ToString());
                
                sbstr.Clear();
                sbstr.Clear();
                // Subtracts the caller's fem.MaterialWeight from the header total, treating a null
                // total as 0. Example: a total of 100 and a weight of 12.5 leave 87.5. The
                // statements run in order: delete, renumber, relink, routing, total.
                sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_Formula set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)-{0} where [GUID]='{1}'", fem.MaterialWeight, SqlStr(fem.MFormulaGUID));
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 根據id獲取工序標準流程的配置序列
        /// </summary>
        /// <param name="ConfigID"></param>
        /// <returns></returns>
        public int GetProcessConfigSnByID(string ConfigID)
        {
            try
            {
                // SqlNum rejects a non-integer id before the query. If no row matches, converting
                // the scalar result to int throws.
                return int.Parse(db.ExecuteScalar(string.Format("select ConfigSN from OBVOVEX.dbo.t_MFG_ProcessConfig where id={0}", SqlNum(ConfigID))).ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存工序參數
        /// </summary>
        /// <param name="fpm"></param>
        /// <returns></returns>
        public bool SaveFormulaProcess(FormulaProcessModel fpm)
        {
            try
            {
                ArrayList arr = new ArrayList();
                StringBuilder sbstr = new StringBuilder();
                sbstr.AppendLine(" update OBVOVEX.dbo.t_MFG_FormulaProcess");
                sbstr.AppendLine($" set SN={fpm.SN}");
                // SN and ClosingConditionID are always written. The other parameters are written
                // only when greater than 0, so 0 or a negative value leaves the stored value as it
                // was instead of clearing it.
                if (fpm.MixingTime > 0)
                    sbstr.AppendLine($" ,MixingTime={fpm.MixingTime}");
                if (fpm.MixingTemp > 0)
                    sbstr.AppendLine($" ,MixingTemp={fpm.MixingTemp}");
                if (fpm.RotateSpeed > 0)
                    sbstr.AppendLine($" ,RotateSpeed={fpm.RotateSpeed}");
                if (fpm.Pressure > 0)
                    sbstr.AppendLine($" ,Pressure={fpm.Pressure}");
                sbstr.AppendLine($" ,ClosingConditionID={fpm.ClosingConditionID}");
                if (fpm.TurningTimes > 0)
                    sbstr.AppendLine($" ,TurningTimes={fpm.TurningTimes}");
                if (fpm.RisingTime > 0)
                    sbstr.AppendLine($" ,RisingTime={fpm.RisingTime}");
                if (fpm.FallingTime > 0)
                    sbstr.AppendLine($" ,FallingTime={fpm.FallingTime}");
                sbstr.AppendLine($" where id={fpm.ID}");
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刪除配方工序
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="sn"></param>
        /// <param name="sGuid"></param>
        /// <returns></returns>
        public bool DeleteFormulaProcess(String sid, String sn, String sGuid)
        {
            try
            {
                ArrayList arr = new ArrayList();
                StringBuilder sbstr = new StringBuilder();
                // Deletes the step by id, then moves every later SN of the same formula down by
                // one. Example: deleting SN 3 from 1..5 leaves 1..4. The sn argument must be the
                // deleted row's SN, because it is not read back from the table.
                sbstr.AppendFormat("delete from OBVOVEX.dbo.t_MFG_FormulaProcess where id={0}", SqlNum(sid));
                arr.Add(sbstr.ToString());
                sbstr.Clear();
                // Both SqlNum calls run while the SQL is being built, so bad text for either id or
                // sn throws before anything is executed.
                sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_FormulaProcess set SN=SN-1 where SN>{0} and MFormulaGUID='{1}'", SqlNum(sn), SqlStr(sGuid));
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 檢查配方單是否已存在,修改不允許重複,新增要檢查
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool isFormulaExisting(FormulaModel fm)
        {
            try
            {
                StringBuilder strsql = new StringBuilder();
                // Outside integrated mode a code must be unique across the whole table. In
                // integrated mode it only has to be unique within fm.Corp and fm.MachineCode. Rows
                // are counted regardless of ValidFlag.
                if (!Mtd.IntegratedDbMode)
                {
                    strsql.AppendLine(" select COUNT(FormulaCode) from t_MFG_Formula");
                    strsql.AppendLine($" where FormulaCode='{SqlStr(fm.FormulaCode)}'");
                }
                else
                {
                    strsql.AppendLine(" select COUNT(FormulaCode) from OBVOVEX.dbo.t_MFG_Formula");
                    strsql.AppendLine($" where FormulaCode='{SqlStr(fm.FormulaCode)}'");
                    strsql.AppendLine($" and Corp='{SqlStr(fm.Corp)}' and  MachineCode={fm.MachineCode}");
                }
                return (int.Parse(db.ExecuteScalar(strsql.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 插入新的配方單
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool AddFormula(FormulaModel fm)
        {
            try
            {
                StringBuilder strsql = new StringBuilder();
                ArrayList arr = new ArrayList();

                // Each call creates a new N-format GUID, and ProductNo and FormulaCode both take
                // fm.FormulaCode. Integrated mode writes Corp from fm.Corp, whereas CopyFormula
                // uses Mtd.BU_Code. No duplicate check is made here; that is isFormulaExisting.
                if (!Mtd.IntegratedDbMode)
                {
                    strsql.AppendLine(" INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,ProcCode,FormulaGroupNo)");
                    strsql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')", Guid.NewGuid().ToString("N"),
                    SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), SqlStr(fm.MachineCode), SqlStr(fm.ProcCode), SqlStr(fm.FormulaGroupNo));
                }
                else
                {
                    strsql.AppendLine(" INSERT INTO OBVOVEX.dbo.t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,ProcCode,Corp,FormulaGroupNo)");
                    strsql.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}')", Guid.NewGuid().ToString("N"),
                    SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), SqlStr(fm.MachineCode), SqlStr(fm.ProcCode), SqlStr(fm.Corp), SqlStr(fm.FormulaGroupNo));
                }
                
                arr.Add(strsql.ToString());
                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取原材料設備通道可用稱量方式
        /// </summary>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetScaleType(string Corp, int MachineID ,string pn)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                // Returns the distinct ChannelType of machine channels attached to buckets that
                // hold the material on this machine.
                sbstr.AppendLine(string.Format(" select distinct ChannelType from dbo.t_BAS_Buckets t1 "));
                sbstr.AppendLine(string.Format(" left join dbo.t_BAS_MachineChannels t2 on t1.id=t2.BucketID"));
                sbstr.AppendFormat(" where MaterialNo='{0}' and MachineID={1}", SqlStr(pn), MachineID);
                if (Mtd.IntegratedDbMode) sbstr.AppendLine(string.Format(" and t2.Corp='{0}'", SqlStr(Corp)));
                DataTable dt = db.ExecuteDataTable(sbstr.ToString());
                // If nothing matches, a one-row table with ChannelType 0 replaces the result, so
                // callers always get at least one row.
                if (!(dt.Rows.Count > 0))
                {
                    dt = db.ExecuteDataTable("select 0 ChannelType");
                }
                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判斷配方中是否已存在該原材料
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool IsExistFormulaEntry(FormulaEntryModel fem)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                sbstr.AppendLine(" select COUNT(id) from OBVOVEX.dbo.t_MFG_FormulaEntry");
                // An entry counts as a duplicate only if formula, step, scale and material all
                // match among ValidFlag=1 entries. The same material at another step or scale is
                // allowed.
                sbstr.AppendLine($" where MFormulaGUID='{SqlStr(fem.MFormulaGUID)}' and StepNo={fem.StepNo} and ScaleNo={fem.ScaleNo} and MaterialNo='{SqlStr(fem.MaterialNo)}' and ValidFlag=1");
                return (int.Parse(db.ExecuteScalar(sbstr.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 判斷插入配方明細的流程號與前工序流程號是否一致（同進料方式）
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool IsSerialStepNo(FormulaEntryModel fem)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                // Checks that the same feed group (ScaleNo 0, or ScaleNo above 0) already has an
                // entry at StepNo-1. Example: adding step 3 on a scale above 0 needs a ScaleNo>0
                // entry at step 2. For StepNo 1 it checks step 0.
                if (fem.ScaleNo == 0)
                {
                    sbstr.AppendFormat("select COUNT(id) from OBVOVEX.dbo.t_MFG_FormulaEntry where MFormulaGUID='{0}' and ScaleNo=0 and StepNo={1}", SqlStr(fem.MFormulaGUID), fem.StepNo - 1);
                }
                else
                {
                    sbstr.AppendFormat("select COUNT(id) from OBVOVEX.dbo.t_MFG_FormulaEntry where MFormulaGUID='{0}' and ScaleNo>0 and StepNo={1}", SqlStr(fem.MFormulaGUID), fem.StepNo - 1);
                }
                return (int.Parse(db.ExecuteScalar(sbstr.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 插入新的配方明細
        /// </summary>
        /// <param name="fem"></param>
        /// <returns></returns>
        public bool AddFormulaEntry(string Corp, int MachineID, FormulaEntryModel fem)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                string sChannelNo = string.Empty;
                // For scale-weighed entries, looks up the enabled channel on this machine whose
                // ChannelType equals ScaleNo and whose bucket holds the material. If none is
                // found, sChannelNo stays empty.
                if (fem.ScaleNo > 0)///料桶稱量時
                {
                    sbstr.AppendLine(string.Format(" select t2.ChannelNo from  dbo.t_BAS_Buckets t1 "));
                    sbstr.AppendLine(string.Format(" left join dbo.t_BAS_MachineChannels t2 on t1.id=t2.BucketID and t2.IsEnabled=1 "));
                    sbstr.AppendFormat(" where t2.MachineID={0} and t2.ChannelType={1} and t1.MaterialNo='{2}'", MachineID, fem.ScaleNo, SqlStr(fem.MaterialNo));
                    if (Mtd.IntegratedDbMode) sbstr.AppendLine(string.Format(" and t2.Corp='{0}'", SqlStr(Corp)));
                    object objest = db.ExecuteScalar(sbstr.ToString());
                    if (objest != null) sChannelNo = objest.ToString();
                }

                ArrayList arr = new ArrayList();
                sbstr.Clear();
                // The insert sets only the key fields and weight. Speeds and tolerances are filled
                // in by the next statement.
                sbstr.AppendFormat("insert into OBVOVEX.dbo.t_MFG_FormulaEntry(MFormulaGUID,ScaleNo,MaterialNo,MaterialWeight,StepNo) values('{0}',{1},'{2}',{3},{4})",
                    SqlStr(fem.MFormulaGUID), fem.ScaleNo, SqlStr(fem.MaterialNo), fem.MaterialWeight, fem.StepNo);
                arr.Add(sbstr.ToString());

                //獲取原材料的參數流速
                if (!Mtd.IntegratedDbMode)
                {
                    sbstr.Clear();
                    sbstr.AppendLine(" update t_MFG_FormulaEntry set Speed1=t1.Speed1,Speed2=t1.Speed2,DropDiff=t1.DropDiff,Tolerance=t1.Tolerance");
                    sbstr.AppendLine(" from t_BAS_MachineParameter t1");
                    // Copies machine parameters into every entry of this formula whose Speed1 is
                    // still null. The parameter ScaleNo is matched against the entry's ScaleNo
                    // text plus "-" and the channel number when one was found. Example: ScaleNo 1
                    // with channel 3 matches "1-3", and ScaleNo 0 matches "0".
                    sbstr.AppendFormat(" where t1.ScaleNo=CAST(t_MFG_FormulaEntry.ScaleNo as varchar)+'{1}' and MFormulaGUID='{0}' and t_MFG_FormulaEntry.Speed1 is null", SqlStr(fem.MFormulaGUID), SqlStr(string.IsNullOrEmpty(sChannelNo) ? sChannelNo : string.Format("-{0}", sChannelNo)));
                }
                else
                {
                    sbstr.Clear();
                    sbstr.AppendLine(" update OBVOVEX.dbo.t_MFG_FormulaEntry set Speed1=t1.Speed1,Speed2=t1.Speed2,DropDiff=t1.DropDiff,Tolerance=t1.Tolerance");
                    sbstr.AppendLine(" from OBVOVEX.dbo.t_BAS_MachineParameter t1 ");
                    sbstr.AppendFormat(" where t1.ScaleNo=CAST(t_MFG_FormulaEntry.ScaleNo as varchar)+'{1}' and MFormulaGUID='{0}' and t_MFG_FormulaEntry.Speed1 is null", SqlStr(fem.MFormulaGUID), SqlStr(string.IsNullOrEmpty(sChannelNo) ? sChannelNo : string.Format("-{0}", sChannelNo)));
                    // Integrated mode also limits parameters to this Corp and MachineID.
                    sbstr.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1} ", SqlStr(Corp), MachineID));
                }
                arr.Add(sbstr.ToString());

                sbstr.Clear();
                // The routing procedure runs after the insert and the parameter fill, and the
                // header total is raised last.
                sbstr.AppendFormat("exec OBVOVEX.dbo.p_CreateFormulaBlowdownRouting '{0}'", SqlStr(fem.MFormulaGUID));
                arr.Add(sbstr.ToString());

                sbstr.Clear();
                // Adds the weight to the header total, treating null as 0. Example: 87.5 plus 12.5
                // gives 100.
                sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_Formula set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)+{0} where [GUID]='{1}'", fem.MaterialWeight, SqlStr(fem.MFormulaGUID));
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 插入配方工序流程
        /// </summary>
        /// <param name="strGUID"></param>
        public int AddFormulaProcess(string strGUID, string ActionID,string sn)
        {
            try
            {
                StringBuilder strsql = new StringBuilder();
                strsql.AppendLine("DECLARE @sn int;");
                strsql.AppendLine("DECLARE @id int;");
                strsql.AppendLine("DECLARE @sn2 int;");

                // An empty sn appends after the current highest SN, so the first step gets 1.
                // Otherwise the new step goes right after sn and every step from sn+1 shifts up.
                // Example: sn "2" over steps 1..4 gives the new step SN 3, and the old 3 and 4
                // become 4 and 5. Non-numeric sn throws in int.Parse.
                if (string.IsNullOrEmpty(sn))
                {
                    strsql.AppendLine(string.Format("select @sn=ISNULL(MAX(SN),0)+1 from OBVOVEX.dbo.t_MFG_FormulaProcess where MFormulaGUID='{0}';", SqlStr(strGUID)));
                }
                else
                {
                    strsql.AppendLine(string.Format("set @sn={0};", (int.Parse(sn) + 1) ));
                    strsql.AppendLine(string.Format("update OBVOVEX.dbo.t_MFG_FormulaProcess set SN=SN+1 where MFormulaGUID='{0}' and SN>=@sn;", SqlStr(strGUID)));
                }
                // ClosingConditionID is the id of the group B config with ConfigSN 4 when ActionID
                // is "24", and with ConfigSN 1 otherwise.
                strsql.AppendLine("select @id=id from OBVOVEX.dbo.t_MFG_ProcessConfig where ConfigGroup='B' and ConfigSN=" + (ActionID == "24" ? "4" : "1"));
                strsql.AppendLine(string.Format("select @sn2=ConfigSN from OBVOVEX.dbo.t_MFG_ProcessConfig where id={0};", SqlNum(ActionID)));
                // The columns seeded with 1 depend on the action's ConfigSN. 13 also sets
                // MixingTemp. 6 sets TurningTimes, RisingTime and FallingTime, and so does a
                // missing config, because a null @sn2 fails both tests. Any other value sets only
                // MixingTime.
                strsql.AppendLine("if @sn2=13");
                strsql.AppendLine(string.Format("insert into OBVOVEX.dbo.t_MFG_FormulaProcess(MFormulaGUID,SN,ActionID,ClosingConditionID,MixingTime,MixingTemp) values('{0}',@sn,{1},@id,1,1)", SqlStr(strGUID), SqlNum(ActionID)));
                strsql.AppendLine("else if @sn2<>6");
                strsql.AppendLine(string.Format("insert into OBVOVEX.dbo.t_MFG_FormulaProcess(MFormulaGUID,SN,ActionID,ClosingConditionID,MixingTime) values('{0}',@sn,{1},@id,1)", SqlStr(strGUID), SqlNum(ActionID)));
                strsql.AppendLine("else");
                strsql.AppendLine(string.Format("insert into OBVOVEX.dbo.t_MFG_FormulaProcess(MFormulaGUID,SN,ActionID,ClosingConditionID,MixingTime,TurningTimes,RisingTime,FallingTime) values('{0}',@sn,{1},@id,1,1,1,1)", SqlStr(strGUID), SqlNum(ActionID)));

                // The declarations, renumbering and insert go as one batch in a single
                // ExecuteNonQuery call, and its int result is passed back unchanged.
                return db.ExecuteNonQuery(strsql.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 配方流程排序
        /// </summary>
        ///  <param name="id1">第一条数据ID</param>
        ///  <param name="sn1">第一条数据SN</param>
        ///  <param name="id2">第二条数据ID</param>
        ///  <param name="sn2">第二条数据SN</param>
        /// <returns></returns>
        public bool SortingFormulaProcess(int id1, int sn1, int id2, int sn2)
        {
            try
            {
                ArrayList arr = new ArrayList();
                StringBuilder sbstr = new StringBuilder();
                // Swaps two SNs: id1 takes sn2 and id2 takes sn1. Example: rows at SN 2 and 3
                // trade places. The SN arguments are used as given and are not reread.
                sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_FormulaProcess set sn={0} where id={1}",sn2,id1);
                arr.Add(sbstr.ToString());

                sbstr.Clear();
                sbstr.AppendFormat("update OBVOVEX.dbo.t_MFG_FormulaProcess set sn={0} where id={1}",sn1,id2);
                arr.Add(sbstr.ToString());

                return db.ExecuteSqlTran_1(arr);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取平臺配置資訊
        /// </summary>
        /// <param name="PlatformID"></param>
        /// <returns></returns>
        public int GetPlatformConfigSN(int PlatformID)
        {
            try
            {
                // Same lookup as GetProcessConfigSnByID, but the id is already an int, so no
                // SqlNum parsing is needed.
                return int.Parse(db.ExecuteScalar(string.Format("select ConfigSN from OBVOVEX.dbo.t_MFG_ProcessConfig where id={0}", PlatformID)).ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 將配方工序的進料方式按型別切換（或都切換）
        /// </summary>
        /// <param name="ProcessID"></param>
        /// <param name="ConfigCode"></param>
        /// <returns></returns>
        public int SwitchFeedType(string ProcessID, string ConfigCode)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                sbstr.AppendLine(" update OBVOVEX.dbo.t_MFG_FormulaProcess");
                // Sets the step's ConfigCode and points ActionID at the group A config row with
                // that code. If no such config row exists, the UPDATE…FROM matches nothing and the
                // step is left unchanged.
                sbstr.AppendFormat(" set ConfigCode='{0}',ActionID=t1.id from OBVOVEX.dbo.t_MFG_ProcessConfig t1 where t1.ConfigGroup='A' and t1.ConfigCode='{1}' and OBVOVEX.dbo.t_MFG_FormulaProcess.id={2}", SqlStr(ConfigCode), SqlStr(ConfigCode), SqlNum(ProcessID));

                return db.ExecuteNonQuery(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 獲取配方產品分類列表
        /// </summary>
        /// <param name="Corp"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        public DataTable GetFormulaGroup(string Corp, int MachineID)
        {
            try
            {
                StringBuilder sbstr = new StringBuilder();
                // A leading row with id 0 and an empty GroupNo is unioned in, giving a blank
                // choice that GetFormula treats as no group filter. Ordering by id puts it first
                // when every real id is above 0.
                sbstr.AppendLine(" SELECT 0 id,'' GroupNo  union all ");
                sbstr.AppendLine(" SELECT [id],[GroupNo] ");
                sbstr.AppendLine(" FROM OBVOVEX.dbo.[t_SYS_FormulaGroup]");
                // The Corp and MachineID filter applies only to the table rows in integrated mode;
                // the blank row is added in both modes.
                if (Mtd.IntegratedDbMode)
                {
                    sbstr.AppendLine($" where Corp='{SqlStr(Corp)}'");
                    sbstr.AppendLine($" and MachineID={MachineID}");
                }
                sbstr.AppendLine(" order by id");

                return db.ExecuteDataTable(sbstr.ToString());
            }
            catch
            {
                throw;
            }
        }
    }


}
