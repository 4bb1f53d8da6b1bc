/*
 * Holds the filter values for an alarm log search: machine, work order, batch segment, a time
 * range and a language code. Each field starts at its default, so an unset MachineID reads 0 and
 * an unset string reads null.
 */
namespace AutoScaleWeb.Model
{
    public class AlarmLogSearchModel
    {
        /// <summary>
        /// ID
        /// </summary>
        private int _machineId;

        /// <summary>
        /// 工单
        /// </summary>
        private string _workOrderNo;

        /// <summary>
        /// 段次
        /// </summary>
        private string _orderBatch;

        /// <summary>
        /// The time bounds are kept as text, not DateTime, so any parsing or format check happens
        /// wherever the range is applied.
        /// </summary>
        private string _alarmTimeFrom;

        private string _alarmTimeTo;

        private string _languageCode;

        public int MachineID
        {
            get { return _machineId; }
            set { _machineId = value; }
        }

        public string WorkOrderNo
        {
            get { return _workOrderNo; }
            set { _workOrderNo = value; }
        }

        public string OrderBatch
        {
            get { return _orderBatch; }
            set { _orderBatch = value; }
        }

        public string AlarmTimeFrom
        {
            get { return _alarmTimeFrom; }
            set { _alarmTimeFrom = value; }
        }

        public string AlarmTimeTo
        {
            get { return _alarmTimeTo; }
            set { _alarmTimeTo = value; }
        }

        public string LanguageCode
        {
            get { return _languageCode; }
            set { _languageCode = value; }
        }
    }
}
