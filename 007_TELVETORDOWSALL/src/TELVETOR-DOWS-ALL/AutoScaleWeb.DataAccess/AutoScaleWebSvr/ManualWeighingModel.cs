/*
 * Records one manual weighing: the work order, bucket, formula code, batch, step, tolerance, the
 * time it was weighed and the weight. It has no constructor, so each value comes from property
 * assignment. Anything left unset keeps its default: null strings, batch 0, WeighTime at
 * DateTime.MinValue and a weight of 0.
 */
using System;

namespace AutoScaleWeb.Model
{
    public class ManualWeighingModel
    {
        /// <summary>
        /// 工单
        /// </summary>
        private string _workorderno;

        /// <summary>
        /// 料桶ID
        /// </summary>
        private string _scaleno;

        /// <summary>
        /// 配方编码
        /// </summary>
        private string _formulacode;

        /// <summary>
        /// 批次
        /// </summary>
        private int _batch;

        /// <summary>
        /// 步骤
        /// </summary>
        private string _stepno;

        /// <summary>
        /// 规定偏差
        /// </summary>
        private string _tolerance;

        /// <summary>
        /// 称量时间
        /// </summary>
        private DateTime _weighTime;

        /// <summary>
        /// 实重
        /// </summary>
        private decimal _weighingvalue;

        public string WorkOrderNo
        {
            get
            {
                return _workorderno;
            }
            set
            {
                _workorderno = value;
            }
        }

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

        public string FormulaCode
        {
            get
            {
                return _formulacode;
            }
            set
            {
                _formulacode = value;
            }
        }

        public int Batch
        {
            get
            {
                return _batch;
            }
            set
            {
                _batch = value;
            }
        }

        /// <summary>
        /// Tolerance is stored as text, so any numeric comparison with WeighingValue must parse it
        /// first. A value that is not a number cannot be compared.
        /// </summary>
        public string Tolerance
        {
            get
            {
                return _tolerance;
            }
            set
            {
                _tolerance = value;
            }
        }

        /// <summary>
        /// StepNo is text here, while FormulaEntryModel.StepNo is an int, so comparing steps across
        /// the two needs a conversion.
        /// </summary>
        public string StepNo
        {
            get
            {
                return _stepno;
            }
            set
            {
                _stepno = value;
            }
        }

        /// <summary>
        /// Non-nullable, so a record with no recorded time reads DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime WeighTime
        {
            get
            {
                return _weighTime;
            }
            set
            {
                _weighTime = value;
            }
        }

        public decimal WeighingValue
        {
            get
            {
                return _weighingvalue;
            }
            set
            {
                _weighingvalue = value;
            }
        }
    }
}
