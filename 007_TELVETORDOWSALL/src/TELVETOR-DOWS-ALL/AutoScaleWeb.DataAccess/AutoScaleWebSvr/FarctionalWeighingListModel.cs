/*
 * Models fractional weighing results as a tree. A FarctionalWeighingListModel holds one work order
 * and formula code and a list of batches. Each FarctionalWeighingBatchModel holds a batch number
 * and its steps. Each FarctionalWeighingStepModel holds a step number, a weighing time and the
 * list of FarctionalWeighingModel entries weighed in that step. Every level is built through its
 * constructor, which stores the given list reference. A caller that keeps adding to a list after
 * construction therefore changes the model as well.
 */
using System;
using System.Collections.Generic;

namespace AutoScaleWeb.Model
{
    public class FarctionalWeighingListModel
    {
        /// <summary>
        /// 工单
        /// </summary>
        private string _workorderno;

        /// <summary>
        /// 配方
        /// </summary>
        private string _formulacode;

        private IList<FarctionalWeighingBatchModel> _farctionalbatch;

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

        public IList<FarctionalWeighingBatchModel> FarctionalBatch
        {
            get
            {
                return _farctionalbatch;
            }
            set
            {
                _farctionalbatch = value;
            }
        }

        /// <summary>
        /// No parameterless constructor exists, so the levels must be built bottom up: the step
        /// lists first, then the batches, then the outer model.
        /// </summary>
        public FarctionalWeighingListModel(string workorderno, string formulacode, IList<FarctionalWeighingBatchModel> farctionalbatch)
        {
            _workorderno = workorderno;
            _formulacode = formulacode;
            _farctionalbatch = farctionalbatch;
        }
    }

    /// <summary>
    /// One batch of a work order; Batch is an integer here, while StepNo in the step level is a
    /// string.
    /// </summary>
    public class FarctionalWeighingBatchModel
    {
        private int _batch;
        private IList<FarctionalWeighingStepModel> _farctionalstep;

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

        public IList<FarctionalWeighingStepModel> FarctionalStep
        {
            get
            {
                return _farctionalstep;
            }
            set
            {
                _farctionalstep = value;
            }
        }

        public FarctionalWeighingBatchModel(int batch, IList<FarctionalWeighingStepModel> farctionalstep)
        {
            _batch = batch;
            _farctionalstep = farctionalstep;
        }
    }

    public class FarctionalWeighingStepModel
    {
        private string _stepno;

        /// <summary>
        /// Backing field for WeighTime; the constructor's weightime argument lands here.
        /// </summary>
        private DateTime _weighingtime;

        private IList<FarctionalWeighingModel> _farctionalweighing;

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

        public DateTime WeighTime
        {
            get
            {
                return _weighingtime;
            }
            set
            {
                _weighingtime = value;
            }
        }

        public IList<FarctionalWeighingModel> FarctionalWeighing
        {
            get
            {
                return _farctionalweighing;
            }
            set
            {
                _farctionalweighing = value;
            }
        }

        /// <summary>
        /// The time is a non-nullable DateTime, so every step must be given some time value when it
        /// is constructed.
        /// </summary>
        public FarctionalWeighingStepModel(string stepno, DateTime weightime, IList<FarctionalWeighingModel> farctionalweighing)
        {
            _stepno = stepno;
            _weighingtime = weightime;
            _farctionalweighing = farctionalweighing;
        }
    }


}
