/*
 * Lists the effective shifts and their time entries as rows for a shift selector, with a blank
 * first row. In integrated mode, only the shifts of the given Corp and MachineID are listed.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using AutoScaleWeb.Common;
using AutoScaleWeb.dbHelper;

namespace AutoScaleWeb.DAL.MWS
{
    public class D_Shifts
    {
        private DB db = new DB();

        public DataTable GetShiftEntryByDate(string Corp, int MachineID)
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(" select * from ");
                sbSql.AppendLine(" (");
                // The blank row is unioned in with zero ids, so sorting by ShiftID and id puts it
                // ahead of shifts with positive ids; union also drops duplicate rows.
                sbSql.AppendLine("\t select '' ShiftGuid,0 ShiftID,'' ShiftNo, 0 id,'' ShiftName,'' StartTime,'' EndTime,0 StartTimeMinutes,0 EndTimeMinutes");
                sbSql.AppendLine("\t union");
                // Each entry is labelled ShiftNo-ShiftName; the left join keeps shifts with no
                // entries, and their entry columns come back null.
                sbSql.AppendLine("\t select t2.ShiftGuid,t1.id ShiftID,t1.ShiftNo,t2.id, (t1.ShiftNo + '-' + t2.ShiftName) ShiftName,t2.StartTime,t2.EndTime,t2.StartTimeMinutes,t2.EndTimeMinutes ");
                sbSql.AppendLine("\t from AMMWS.dbo.t_BAS_Shifts t1");
                sbSql.AppendLine("\t left join AMMWS.dbo.t_BAS_ShiftsEntry t2");
                sbSql.AppendLine("\t on t2.ShiftGuid=t1.[Guid]");
                sbSql.AppendLine("\t where t1.IsEffect=1");
                if (Mtd.IntegratedDbMode)
                    sbSql.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Corp == null ? null : Corp.Replace("'", "''"), MachineID));
                sbSql.AppendLine(" ) a");
                sbSql.AppendLine(" order by ShiftID, id");
                return db.ExecuteDataTable(sbSql.ToString());
            }
            catch { throw; }
        }
    }
}
