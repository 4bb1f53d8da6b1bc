/*
 * Builds one SQL query that lists parts of classes 2 and 5, each with the highest channel type its
 * buckets have on the given machine, and returns the rows as a DataTable.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace AutoScaleWeb.DAL.MWS
{
    public class D_MaterialAndTanks
    {
        dbHelper.DB db = new dbHelper.DB();

        public DataTable GetMaterials(string Corp, int MachineID, string PartClass)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("select t1.id,");
                sb.AppendLine("t1.PartNo,");
                sb.AppendLine("t1.PartName,");
                sb.AppendLine("t1.PartClass,");
                sb.AppendLine("t1.Units,");
                sb.AppendLine("t1.UnitBagWeight,");
                sb.AppendLine("t1.UnitBarcodeWeight,");
                sb.AppendLine("t1.BarcodeFormat,");
                sb.AppendLine("t1.UsefulLife,");
                sb.AppendLine("t1.Notes,");
                sb.AppendLine("t1.ValidFlag,");
                // Parts that have no bucket get no joined row, so the outer ISNULL reports them as
                // 0.
                sb.AppendLine("ISNULL(t2.ChannelType,0) ChannelType");
                sb.AppendLine(string.Format("from dbo.t_BAS_Parts t1"));
                sb.AppendLine("left join (select t1.MaterialNo,");
                // Several buckets can share a MaterialNo, so grouping keeps the largest channel
                // type and gives at most one joined row per part.
                sb.AppendLine("MAX(ISNULL(t2.ChannelType,0)) ChannelType");
                sb.AppendLine(string.Format(" from dbo.t_BAS_Buckets t1" ));
                sb.AppendLine(string.Format(" left join dbo.t_BAS_MachineChannels t2"));
                // The machine filter sits in the ON clause, so buckets without a channel on this
                // machine still appear, with channel type 0.
                sb.AppendLine(string.Format(" on t1.id=t2.BucketID and t2.MachineID={0} ", MachineID ));
                // Doubling single quotes keeps Corp inside its SQL string literal.
                if (Common.Mtd.IntegratedDbMode) sb.AppendLine(string.Format(" and t2.Corp='{0}'", (Corp ?? string.Empty).Replace("'", "''"))); //集成库模式
                sb.AppendLine("group by t1.MaterialNo) t2 on t1.PartNo=t2.MaterialNo");
                sb.AppendLine("where PartClass in (2,5) order by PartNo");
                return db.ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }

    }
}
