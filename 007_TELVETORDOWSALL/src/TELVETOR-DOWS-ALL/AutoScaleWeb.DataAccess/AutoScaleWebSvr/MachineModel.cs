/*
 * Holds machine-wide settings for the weighing system in static properties, so there is a single
 * set of values for the whole process rather than one per instance. Any code that writes them
 * changes what every other reader sees. They keep their defaults, 0 or null, until something
 * assigns them.
 */
namespace AutoScaleWeb.Model
{
    public class MachineModel
    {
        #region Attributes

        /// <summary>
        /// 搅拌线机台Id
        /// </summary>
        public static int MachineID
        {
            get;
            set;
        }

        /// <summary>
        /// 称量系统IP
        /// </summary>
        public static string IP
        {
            get;
            set;
        }

        /// <summary>
        /// 称量系统数据库连接
        /// </summary>
        public static string DBIP
        {
            get;
            set;
        }

        /// <summary>
        /// 公司编码
        /// </summary>
        public static string BU_Code
        {
            get;
            set;
        }

        /// <summary>
        /// 料桶类型 1:自动 2:人工 3 100%人工料桶
        /// </summary>
        public static int FunctionType
        {
            get;
            set;
        }

        /// <summary>
        /// 2: 开启半人工称量
        /// </summary>
        public static int OnLineManualScaleType
        {
            get;
            set;
        }

        public static string LineNo
        {
            get; set;
        }
        
        #endregion     
    }
}
