/*
 * Describes one entry of a formula: the formula GUID it carries, its type, the scale and material
 * it uses, the target weight, its step, dosing parameters and the order it is weighed in. Several
 * fields start with non-default values. A freshly created entry is already scale 0, step 1,
 * sequence "01" and valid, while the dosing parameters and timestamps start null. Code that builds
 * an entry and sets only some members gets these starting values for the rest.
 */
using System;

namespace AutoScaleWeb.Model
{
    public class FormulaEntryModel
    {
        private int _id;

        private string _mformulaguid;

        private string _formulatype;

        /// <summary>
        /// Nullable but initialised to 0, so ScaleNo reads 0 rather than null on a new entry; it
        /// becomes null only when null is assigned.
        /// </summary>
        private int? _scaleno = 0;

        private string _materialno;

        private decimal _materialweight;

        /// <summary>
        /// Starts at 1, so an entry whose step is never set falls into the first step.
        /// </summary>
        private int _stepno = 1;

        /// <summary>
        /// This and the other dosing values stay null until assigned, which lets a reader tell "not
        /// given" apart from zero.
        /// </summary>
        private decimal? _speed1;

        private decimal? _dropdiff;

        private decimal? _tolerance;

        private decimal? _inch;

        /// <summary>
        /// Kept as two-character text, so "01" and "1" are different values. They also sort as
        /// strings, with "10" coming before "2".
        /// </summary>
        private string _weighingsequenceno = "01";

        /// <summary>
        /// New entries start as valid; an entry becomes invalid only when ValidFlag is set to
        /// false.
        /// </summary>
        private bool _validflag = true;

        /// <summary>
        /// Both timestamps start null, and nothing in this class fills them in.
        /// </summary>
        private DateTime? _createtime;

        private DateTime? _updatetime;

        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string MFormulaGUID
        {
            get
            {
                return _mformulaguid;
            }
            set
            {
                _mformulaguid = value;
            }
        }

        public string FormulaType
        {
            get
            {
                return _formulatype;
            }
            set 
            {
                _formulatype = value;
            }
        }

        public int? ScaleNo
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

        public string MaterialNo
        {
            get
            {
                return _materialno;
            }
            set
            {
                _materialno = value;
            }
        }

        public decimal MaterialWeight
        {
            get
            {
                return _materialweight;
            }
            set
            {
                _materialweight = value;
            }
        }

        public int StepNo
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

        public decimal? Speed1
        {
            get
            {
                return _speed1;
            }
            set
            {
                _speed1 = value;
            }
        }

        public decimal? DropDiff
        {
            get
            {
                return _dropdiff;
            }
            set
            {
                _dropdiff = value;
            }
        }

        public decimal? Tolerance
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

        public decimal? Inch
        {
            get
            {
                return _inch;
            }
            set
            {
                _inch = value;
            }
        }

        public string WeighingSequenceNo
        {
            get
            {
                return _weighingsequenceno;
            }
            set
            {
                _weighingsequenceno = value;
            }
        }

        public bool ValidFlag
        {
            get
            {
                return _validflag;
            }
            set
            {
                _validflag = value;
            }
        }

        public DateTime? CreateTime
        {
            get
            {
                return _createtime;
            }
            set
            {
                _createtime = value;
            }
        }

        public DateTime? UpdateTime
        {
            get
            {
                return _updatetime;
            }
            set
            {
                _updatetime = value;
            }
        }        
    }    
}
