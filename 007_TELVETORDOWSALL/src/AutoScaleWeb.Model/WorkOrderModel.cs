/*
 * Describes one production work order: identification, form dates, line, product and formula,
 * ordered and target batch counts and weight, machine, progress, timing, state codes, audit times
 * and a sort key. Nearly all numeric and time fields are nullable, so an unset value reads as
 * null; the exceptions are id, SortID and RejectsWeight, which read 0. The only initializer stamps
 * CreateTime when the object is made, and all other properties just store what they are given.
 */
using System;

namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 生产计划信息实体类
    /// </summary>
    public class WorkOrderModel
    {
        #region Model
        private long _id;
        private string _bu_code;
        private string _workorderno;
        /// <summary>
        /// FormDate (text) and FormDate2 (DateTime?) are separate fields; setting one does not
        /// update the other.
        /// </summary>
        private string _formdate;
        private DateTime? _formdate2;
        private string _lineid;        
        private string _productno;
        private string _formulacode;
        private string _formulaname;
        private string _formulaguid;
        private string _batch;
        /// <summary>
        /// OrderBatchNum, TargetBatchNum and FinishBatchNum are independent; nothing here keeps
        /// FinishBatchNum at or below TargetBatchNum, so 12 finished against a target of 10 can be
        /// stored.
        /// </summary>
        private int? _orderbatchnum;
        private decimal? _orderweight;
        /// <summary>
        /// MachineID is stored apart from MachineCode, and neither setter updates the other.
        /// </summary>
        private int? _machineid;
        private int? _targetbatchnum;
        private int? _finishbatchnum;
        private decimal? _finishweight;
        private DateTime? _starttime;
        private DateTime? _finishtime;
        /// <summary>
        /// OrderState accepts any int or null; the codes 0 to 9 listed on the property are not
        /// enforced, so a value such as 12 is stored unchanged.
        /// </summary>
        private int? _orderstate;
        /// <summary>
        /// Initialized with DateTime.Now, in local time, when the object is created, so a new work
        /// order carries its creation moment without a caller setting it. Any later set replaces
        /// that value, including with null.
        /// </summary>
        private DateTime? _createtime=DateTime.Now;        
        private DateTime? _updatetime; 
        private long _sortid;

        public long id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string BU_Code
        {
            set { _bu_code = value; }
            get { return _bu_code; }
        }

        /// <summary>
        /// 客户计划单号
        /// </summary>
        public string CusWorkOrderNo { get; set; }
        
        public string WorkOrderNo
        {
            set { _workorderno = value; }
            get { return _workorderno; }
        }
        public string FormDate
        {
            set { _formdate = value; }
            get { return _formdate; }
        }
        public DateTime? FormDate2
        {
            set { _formdate2 = value; }
            get { return _formdate2; }
        }
        public string LineID
        {
            set { _lineid = value; }
            get { return _lineid; }
        }
        
        public string ProductNo
        {
            set { _productno = value; }
            get { return _productno; }
        }
        public string FormulaCode
        {
            set { _formulacode = value; }
            get { return _formulacode; }
        }
        public string FormulaName
        {
            set { _formulaname = value; }
            get { return _formulaname; }
        }
        public string FormulaGUID
        {
            set { _formulaguid = value; }
            get { return _formulaguid; }
        }
        public string Batch
        {
            set { _batch = value; }
            get { return _batch; }
        }
        public int? OrderBatchNum
        {
            set { _orderbatchnum = value; }
            get { return _orderbatchnum; }
        }
        public decimal? OrderWeight
        {
            set { _orderweight = value; }
            get { return _orderweight; }
        }
        public int? MachineID
        {
            set { _machineid = value; }
            get { return _machineid; }
        }

        /// <summary>
        /// 订单准备的机台，经筛选后此机台为系统实际机台
        /// </summary>
        public int? MachineCode { get; set; }

        public int? TargetBatchNum
        {
            set { _targetbatchnum = value; }
            get { return _targetbatchnum; }
        }
        public int? FinishBatchNum
        {
            set { _finishbatchnum = value; }
            get { return _finishbatchnum; }
        }
        public decimal? FinishWeight
        {
            set { _finishweight = value; }
            get { return _finishweight; }
        }
        public DateTime? StartTime
        {
            set { _starttime = value; }
            get { return _starttime; }
        }
        public DateTime? FinishTime
        {
            set { _finishtime = value; }
            get { return _finishtime; }
        }
        /// <summary>
        /// 生产计划状态（0-待上线 1-上线运行 2-批次完成 3-超阈值暂停 4-配置变更 5-强制下线 6-强制暂停
        ///                 7-强制完成 8-强制取消 9-完成）
        /// </summary>
        public int? OrderState
        {
            set { _orderstate = value; }
            get { return _orderstate; }
        }

        public DateTime? CreateTime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }
        
        public DateTime? UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }
        public long SortID
        {
            set { _sortid = value; }
            get { return _sortid; }
        }
        /// <summary>
        /// RejectsWeight is a non-nullable decimal, so an unset value reads 0, unlike FinishWeight,
        /// which reads null.
        /// </summary>
        public decimal RejectsWeight { get; set; }
        /// <summary>
        /// WorkOrderStatus is a second nullable status field with no link to OrderState; setting
        /// one leaves the other unchanged.
        /// </summary>
        public int? WorkOrderStatus { get; set; }
        /// <summary>
        /// BatchBarcode and BatchWeightTime are plain strings with no format check.
        /// </summary>
        public string BatchBarcode { get; set; }
        /// <summary>
        /// 订单批次称量时间
        /// </summary>
        public string BatchWeightTime { get; set; }
        #endregion Model
    }
}
