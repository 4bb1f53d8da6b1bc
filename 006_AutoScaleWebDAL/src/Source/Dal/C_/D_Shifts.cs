/*
 * Returns effective shifts with their entries, headed by a blank placeholder row, as a DataTable
 * read through the DB helper. The corp and machine filter is applied only in integrated database
 * mode.
 */
using System;
using System.Data;
using System.Text;
using AutoScaleWeb.dbHelper;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.DAL.AWS
{
     public class D_Shifts
     {
            private DB db = new DB();
            

            /// <summary>
            /// 获取班次信息
            /// </summary>
            public DataTable GetShiftEntryByDate(string Corp, int MachineID)
            {
                try
                { 
                    StringBuilder strSql = new StringBuilder();
                    strSql.AppendLine(" select * from ");
                    strSql.AppendLine(" (");
                    // Placeholder row with empty strings and zeros; UNION rather than UNION ALL
                    // also merges duplicate rows.
                    strSql.AppendLine("	 select '' ShiftGuid,0 ShiftID,'' ShiftNo, 0 id,'' ShiftName,'' StartTime,'' EndTime,0 StartTimeMinutes,0 EndTimeMinutes");
                    strSql.AppendLine("	 union");
                    strSql.AppendLine("	 select t2.ShiftGuid,t1.id ShiftID,t1.ShiftNo,t2.id, (t1.ShiftNo + '-' + t2.ShiftName) ShiftName,t2.StartTime,t2.EndTime,t2.StartTimeMinutes,t2.EndTimeMinutes ");
                    strSql.AppendLine("	 from AWS_V5.dbo.t_BAS_Shifts t1");
                    // Left join keeps a shift that has no entries, with null entry columns.
                    strSql.AppendLine("	 left join AWS_V5.dbo.t_BAS_ShiftsEntry t2");
                    strSql.AppendLine("	 on t2.ShiftGuid=t1.[Guid]");
                    strSql.AppendLine("	 where t1.IsEffect=1");
                    if (Mtd.IntegratedDbMode)
                        strSql.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", (Corp ?? string.Empty).Replace("'", "''"), MachineID));
                    strSql.AppendLine(" ) a");
                    // Sorting happens on the outer select, so it covers the placeholder and the
                    // real rows together.
                    strSql.AppendLine(" order by ShiftID, id");
                    return db.ExecuteDataTable(strSql.ToString());
                }
                catch
                {
                    throw;
                }
            }
     }
}
