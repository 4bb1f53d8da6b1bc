namespace AutoScaleWeb.Common
{
    /// <summary>
    /// 报表查询参数的字库分类（WordClassCode），ToString() 即分类代码
    /// </summary>
    public enum EnumRptPara
    {
        DateRange
    }

    public class EnumSet
    {
        /// <summary>
        /// 机台类型（Session["MachineType"]）：WeCS_III 以 kg 计重
        /// </summary>
        public enum MachineType
        {
            WeCS_III = 0
        }
    }
}
