/*
 * Builds a four-level tree for rechecking weighings. WeighingRecheckListModel holds a work order
 * and formula with its batches, each WeighingRecheckModel3 holds one batch number with its steps,
 * each WeighingRecheckStepModel holds one step number with its readings, and each
 * WeighingRecheckModel holds one reading's tolerance, weighed value and set value. The three upper
 * levels have only constructors that take all their values, so a tree is built from the leaves up.
 * Lists are stored as passed, not copied.
 */
using System.Collections.Generic;

namespace AutoScaleWeb.Model
{
    public class WeighingRecheckModel
    {
        #region Model
        /// <summary>
        /// Tolerance is text while both weights are decimals, and nothing here compares
        /// WeighingValue with SettingValue: a reading of 10.2 against 10.0 is simply stored, with
        /// no in-tolerance result.
        /// </summary>
        private string _tolerance;
        /// <summary>
        /// 公差
        /// </summary>
        public string Tolerance
        {
            set { _tolerance = value; }
            get { return _tolerance; }
        }
        private decimal _weighingvalue;
        /// <summary>
        /// 计量值
        /// </summary>
        public decimal WeighingValue
        {
            set { _weighingvalue = value; }
            get { return _weighingvalue; }
        }
        private decimal _settingvalue;
        /// <summary>
        /// 设定值
        /// </summary>
        public decimal SettingValue
        {
            set { _settingvalue = value; }
            get { return _settingvalue; }
        }
        #endregion Model
    }

    /// <summary>
    /// Root of the tree, with no parameterless constructor; for a work order with 2 batches of 3
    /// steps each, WeighingRecheck holds 2 entries and each of those holds 3 step entries.
    /// </summary>
    public class WeighingRecheckListModel
    {
        #region Model
        private string _workorderno;
        /// <summary>
        /// 计划号
        /// </summary>
        public string WorkOrderNo
        {
            set { _workorderno = value; }
            get { return _workorderno; }
        }

        private string _formulacode;
        /// <summary>
        /// 配方编码
        /// </summary>
        public string FormulaCode
        {
            set { _formulacode = value; }
            get { return _formulacode; }
        }

        private IList<WeighingRecheckModel3> _weighingrecheck;
        /// <summary>
        /// 批次复核明细
        /// </summary>
        public IList<WeighingRecheckModel3> WeighingRecheck
        {
            set { _weighingrecheck = value; }
            get { return _weighingrecheck; }
        }

        public WeighingRecheckListModel(string workorderno, string formulacode, IList<WeighingRecheckModel3> weighingrecheck)
        {
            _workorderno = workorderno;
            _formulacode = formulacode;
            _weighingrecheck = weighingrecheck;
        }
        #endregion Model
    }

    public class WeighingRecheckModel3
    {
        #region Model
        /// <summary>
        /// Batch is an int here, whereas the report parameter models keep Batch as a string.
        /// </summary>
        private int _batch;
        /// <summary>
        /// batch
        /// </summary>
        public int Batch
        {
            set { _batch = value; }
            get { return _batch; }
        }
        private IList<WeighingRecheckStepModel> _Weighingbatch;
        /// <summary>
        /// Weighingbatch
        /// </summary>
        public IList<WeighingRecheckStepModel> WeighingBatch
        {
            set { _Weighingbatch = value; }
            get { return _Weighingbatch; }
        }

        public WeighingRecheckModel3(int batch, IList<WeighingRecheckStepModel> Weighingbatch)
        {
            _batch = batch;
            _Weighingbatch = Weighingbatch;
        }
        #endregion Model
    }

    /// <summary>
    /// StepNo is text; the list keeps steps in the order they were added, and nothing here sorts
    /// them by number.
    /// </summary>
    public class WeighingRecheckStepModel
    {
        #region Model
        private string _stepno;
        /// <summary>
        /// stepno
        /// </summary>
        public string StepNo
        {
            set { _stepno = value; }
            get { return _stepno; }
        }
        private IList<WeighingRecheckModel> _Weighingstep;
        /// <summary>
        /// Weighingstep
        /// </summary>
        public IList<WeighingRecheckModel> WeighingStep
        {
            set { _Weighingstep = value; }
            get { return _Weighingstep; }
        }

        /// <summary>
        /// Keeps the passed list itself; a null list is accepted, and WeighingStep then reads null.
        /// </summary>
        public WeighingRecheckStepModel(string stepno, IList<WeighingRecheckModel> Weighingstep)
        {
            _stepno = stepno;
            _Weighingstep = Weighingstep;
        }
        #endregion Model
    }
}
