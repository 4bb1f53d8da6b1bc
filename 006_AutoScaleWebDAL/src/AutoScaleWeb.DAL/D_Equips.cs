/*
 * Reads the valid equipment rows for one corporation together with their optional web
 * configuration, and returns them as a DataTable numbered and sorted by equipment code.
 */
using AutoScaleWeb.dbHelper;
using System.Data;
using System.Text;

namespace AutoScaleWeb.DAL.SYS
{
    public class D_Equips
    {
        DB db = new DB(true);

        /// <summary>
        /// 获取设备列表
        /// </summary>
        /// <param name="Corp"></param>
        /// <returns></returns>
        public DataTable GetEquips(string Corp)
        {
            try
            {
                StringBuilder strsql = new StringBuilder();
                // Num is a 1-based sequence in EquipCode order, so codes A1, A2 and B1 get 1, 2
                // and 3, matching the final order by.
                strsql.AppendLine(" select row_number() over(order by t1.EquipCode) as Num,t1.EquipType,t1.EquipCode,t1.EquipName MachineName ");
                strsql.AppendLine(" ,t1.MachineType,t1.MachineID,t1.MachineIP,t1.MachineDBIP,t1.MachineDBName");
                strsql.AppendLine(" ,ISNULL(t2.IsOnLineManualScale,0) IsOnLineManualScale,ISNULL(t2.AllowDeleteFormula,0) AllowDeleteFormula");
                strsql.AppendLine(" ,ISNULL(t2.UseConstantTempMixing,0) UseConstantTempMixing,ISNULL(t2.RubberScaleExist,0) RubberScaleExist");
                strsql.AppendLine(" ,ISNULL(t2.UseAutomaticControl,0) UseAutomaticControl");
                strsql.AppendLine(" ,ISNULL(t2.ScaleType,0) ScaleType");
                strsql.AppendLine(" from t_BAS_Equips_Web t1");
                // The left join keeps equipment that has no config row, and the ISNULL wrappers
                // then report 0 for each flag instead of NULL.
                strsql.AppendLine(" left join t_BAS_EquipsConfig_Web t2 on t2.EquipID =t1.id");
                strsql.AppendLine(" where t1.IsValid=1");

                // Single quotes in Corp are doubled before it goes into the literal, so a'b
                // becomes a''b.
                strsql.AppendLine(string.Format(" and t1.Corp='{0}'", Corp == null ? null : Corp.Replace("'", "''")));
                strsql.AppendLine(" order by t1.EquipCode");
                return db.ExecuteDataTable(strsql.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
