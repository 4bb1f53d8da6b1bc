/*
 * Carries one alarm reading for a bucket: its scale number as text and the standard and actual
 * weights as decimals. Nothing compares the two weights here; any deviation check belongs to the
 * code that reads them. Both decimals default to 0, so a weight that was never set cannot be told
 * apart from a real zero.
 */
namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 料桶报警信息
    /// </summary>
    public class AlarmModel
    {
        /// <summary>
        /// 料桶ID
        /// </summary>
        private string _scaleno;

        /// <summary>
        /// 标准值
        /// </summary>
        private decimal _standardvalue;

        /// <summary>
        /// 实重
        /// </summary>
        private decimal _realvalue;

        /// <summary>
        /// 料桶ID
        /// </summary>
        public string ScaleNo
        {
            get
            {
                return _scaleno;
            }
            set
            {
                _scaleno = value;
            }
        }

        /// <summary>
        /// 实重
        /// </summary>
        public decimal RealValue
        {
            get
            {
                return _realvalue;
            }
            set
            {
                _realvalue = value;
            }
        }

        /// <summary>
        /// 标准值
        /// </summary>
        public decimal StandardValue
        {
            get
            {
                return _standardvalue;
            }
            set
            {
                _standardvalue = value;
            }
        }
    }
}
