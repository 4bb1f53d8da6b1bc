/*
 * Carries the parameter values for three report layouts: MWSProcessRptParamModel and
 * AWSWOBatchRptParamModel describe one batch of a work order, and AWSWORptParamModel describes a
 * whole work order with its batch and weight totals. Every field is a string, including times,
 * durations and weights, so the caller formats each value before setting it. No field has an
 * initializer, so any value left unset reads as null. The classes share no state and call nothing;
 * each is filled and read on its own.
 */
namespace AutoScaleWeb.Model
{
    /// <summary>
    /// Holds one batch record: the work order, line, batch and its set value, the formula, the
    /// batch start, finish and use times, the actual weight, and the machine, print time and
    /// logged-in user.
    /// </summary>
    public class MWSProcessRptParamModel
    {
        #region Model
        /// <summary>
        /// 小料机组批生产记录报表参数定义
        /// </summary>

        private string _WorkOrderNo; /**<生产计划号*/


        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set { _WorkOrderNo = value; }
        }
        private string _LineID;


        public string LineID
        {
            get { return _LineID; }
            set { _LineID = value; }
        }
        /// <summary>
        /// Batch is text here, so a batch number such as 3 is passed as "3".
        /// </summary>
        private string _Batch;


        public string Batch
        {
            get { return _Batch; }
            set { _Batch = value; }
        }
        private string _BatchSetValue;

        public string BatchSetValue
        {
            get { return _BatchSetValue; }
            set { _BatchSetValue = value; }
        }
        private string _FormulaNo;

        public string FormulaNo
        {
            get { return _FormulaNo; }
            set { _FormulaNo = value; }
        }
        private string _FormulaName;

        public string FormulaName
        {
            get { return _FormulaName; }
            set { _FormulaName = value; }
        }
        private string _BatchStartTime;

        public string BatchStartTime
        {
            get { return _BatchStartTime; }
            set { _BatchStartTime = value; }
        }
        private string _BatchFinishTime;

        public string BatchFinishTime
        {
            get { return _BatchFinishTime; }
            set { _BatchFinishTime = value; }
        }
        /// <summary>
        /// BatchUseTime is stored apart from the start and finish times; nothing here computes it
        /// from them, so the three can disagree if they are set independently.
        /// </summary>
        private string _BatchUseTime;

        public string BatchUseTime
        {
            get { return _BatchUseTime; }
            set { _BatchUseTime = value; }
        }
        /// <summary>
        /// The weight is text, so a value like 12.5 is formatted by the caller, which also decides
        /// the number of decimals and any unit.
        /// </summary>
        private string _ActualWeight;

        public string ActualWeight
        {
            get { return _ActualWeight; }
            set { _ActualWeight = value; }
        }
        private string _MachineID;

        public string MachineID
        {
            get { return _MachineID; }
            set { _MachineID = value; }
        }
        /// <summary>
        /// PrintTime and LoginUser describe the printing of the report rather than the batch
        /// itself; the same pair appears in the other two classes.
        /// </summary>
        private string _PrintTime;

        public string PrintTime
        {
            get { return _PrintTime; }
            set { _PrintTime = value; }
        }
        private string _LoginUser;
        /**<登录用户*/


        public string LoginUser
        {
            get { return _LoginUser; }
            set { _LoginUser = value; }
        }
        #endregion Model

    }

    /// <summary>
    /// Holds work-order-level report values: formula code, name, weight and creation time, the work
    /// order number, date, begin and finish times, and the batch and weight set values beside their
    /// completed counterparts.
    /// </summary>
    public class AWSWORptParamModel
    {
        #region Modal
        private string _MachineID;

        public string MachineID
        {
            get { return _MachineID; }
            set { _MachineID = value; }
        }
        private string _PrintTime;
        private string _LoginUser;
        private string _FormulaCode;
        

        public string PrintTime
        {
            get { return _PrintTime; }
            set { _PrintTime = value; }
        }
        public string LoginUser
        {
            get { return _LoginUser; }
            set { _LoginUser = value; }
        }

        public string FormulaCode
        {
            get { return _FormulaCode; }
            set { _FormulaCode = value; }
        }
        private string _FormulaName;

        public string FormulaName
        {
            get { return _FormulaName; }
            set { _FormulaName = value; }
        }
        private string _WorkOrderNo;

        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set { _WorkOrderNo = value; }
        }
        private string _WorkOrderDate;

        public string WorkOrderDate
        {
            get { return _WorkOrderDate; }
            set { _WorkOrderDate = value; }
        }
        private string _WOBeginTime;

        public string WOBeginTime
        {
            get { return _WOBeginTime; }
            set { _WOBeginTime = value; }
        }
        private string _WOFinishTime;

        public string WOFinishTime
        {
            get { return _WOFinishTime; }
            set { _WOFinishTime = value; }
        }
        /// <summary>
        /// BatchSetValue and BatchCompleted are separate strings and no progress or remainder is
        /// derived from them, so a report showing 10 set and 7 completed receives both texts
        /// exactly as set.
        /// </summary>
        private string _BatchSetValue;

        public string BatchSetValue
        {
            get { return _BatchSetValue; }
            set { _BatchSetValue = value; }
        }
        private string _BatchCompleted;

        public string BatchCompleted
        {
            get { return _BatchCompleted; }
            set { _BatchCompleted = value; }
        }
        private string _FormulaCreateTime;

        public string FormulaCreateTime
        {
            get { return _FormulaCreateTime; }
            set { _FormulaCreateTime = value; }
        }
        private string _FormulaWeight;

        public string FormulaWeight
        {
            get { return _FormulaWeight; }
            set { _FormulaWeight = value; }
        }
        /// <summary>
        /// The weight set value and completed weight pair up like the batch pair above, also with
        /// no check that the completed value stays within the set value.
        /// </summary>
        private string _WOWeightSetValue;

        public string WOWeightSetValue
        {
            get { return _WOWeightSetValue; }
            set { _WOWeightSetValue = value; }
        }
        private string _WOWeightCompleted;

        public string WOWeightCompleted
        {
            get { return _WOWeightCompleted; }
            set { _WOWeightCompleted = value; }
        }
        #endregion
    }

    /// <summary>
    /// Holds one batch for the batch-level report: like MWSProcessRptParamModel it has the batch,
    /// its times and the actual weight. It adds the formula code and weight, a barcode and an
    /// operator, and it has no line or batch set value.
    /// </summary>
    public class AWSWOBatchRptParamModel
    {
        #region Modal
        private string _MachineID;

        public string MachineID
        {
            get { return _MachineID; }
            set { _MachineID = value; }
        }
        private string _PrintTime;
        private string _LoginUser;
        private string _FormulaCode;

        public string PrintTime
        {
            get { return _PrintTime; }
            set { _PrintTime = value; }
        }
        public string LoginUser
        {
            get { return _LoginUser; }
            set { _LoginUser = value; }
        }

        public string FormulaCode
        {
            get { return _FormulaCode; }
            set { _FormulaCode = value; }
        }
        private string _FormulaName;

        public string FormulaName
        {
            get { return _FormulaName; }
            set { _FormulaName = value; }
        }
        private string _WorkOrderNo;

        public string WorkOrderNo
        {
            get { return _WorkOrderNo; }
            set { _WorkOrderNo = value; }
        }
        private string _Batch;

        public string Batch
        {
            get { return _Batch; }
            set { _Batch = value; }
        }
        /// <summary>
        /// FormulaWeight and ActualWeight sit side by side as text; no difference between them is
        /// computed here.
        /// </summary>
        private string _FormulaWeight;

        public string FormulaWeight
        {
            get { return _FormulaWeight; }
            set { _FormulaWeight = value; }
        }
        private string _ActualWeight;

        public string ActualWeight
        {
            get { return _ActualWeight; }
            set { _ActualWeight = value; }
        }
        private string _BatchStartTime;

        public string BatchStartTime
        {
            get { return _BatchStartTime; }
            set { _BatchStartTime = value; }
        }
        private string _BatchFinishTime;

        public string BatchFinishTime
        {
            get { return _BatchFinishTime; }
            set { _BatchFinishTime = value; }
        }
        private string _BatchUseTime;

        public string BatchUseTime
        {
            get { return _BatchUseTime; }
            set { _BatchUseTime = value; }
        }
        private string _Barcode;

        public string Barcode
        {
            get { return _Barcode; }
            set { _Barcode = value; }
        }
        /// <summary>
        /// Operator and LoginUser are separate fields and may hold different users.
        /// </summary>
        private string _Operator;

        public string Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }
        #endregion

    }
}
