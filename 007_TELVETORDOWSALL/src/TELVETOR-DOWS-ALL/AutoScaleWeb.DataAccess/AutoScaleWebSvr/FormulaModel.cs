/*
 * Describes a formula header: its id and GUID, product, code, version and name, total material
 * weight, machine and process codes, validity, timestamps and the machine it belongs to. It can
 * carry its entries in two forms: as text in FormulaEntrys and as a list of FormulaEntryModel in
 * FormulaEntryList. Nothing here keeps the two in step, so only the one a caller fills holds data.
 * New instances are valid by default, and every other member starts null or 0.
 */
using System;
using System.Collections.Generic;

namespace AutoScaleWeb.Model
{
    public class FormulaModel
    {
        private int _id;

        /// <summary>
        /// Held as a string, so no GUID format check is applied on assignment.
        /// </summary>
        private string _guid;

        private string _productno;

        private string _formulacode;

        private string _formulaversion;

        private string _formulaname;

        /// <summary>
        /// Nullable, so a formula with no total reads null, not 0; nothing here sums
        /// FormulaEntryList into it.
        /// </summary>
        private decimal? _materialtotalweight;

        private string _machinecode;

        private string _proccode;

        /// <summary>
        /// Starts true; an instance becomes invalid only when ValidFlag is set to false.
        /// </summary>
        private bool _validflag = true;

        private DateTime? _createtime;

        private DateTime? _updatetime;
        /// <summary>
        /// Nullable, unlike EquipsModel.MachineID, so null here means no machine was given.
        /// </summary>
        private int? _MachineID;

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

        public string GUID
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
            }
        }

        public string ProductNo
        {
            get
            {
                return _productno;
            }
            set
            {
                _productno = value;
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

        public string FormulaVersion
        {
            get
            {
                return _formulaversion;
            }
            set
            {
                _formulaversion = value;
            }
        }

        public string FormulaName
        {
            get
            {
                return _formulaname;
            }
            set
            {
                _formulaname = value;
            }
        }

        public decimal? MaterialTotalWeight
        {
            get
            {
                return _materialtotalweight;
            }
            set
            {
                _materialtotalweight = value;
            }
        }

        public string MachineCode
        {
            get
            {
                return _machinecode;
            }
            set
            {
                _machinecode = value;
            }
        }

        public string ProcCode
        {
            get
            {
                return _proccode;
            }
            set
            {
                _proccode = value;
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

        public int? MachineID
        {
            get
            {
                return _MachineID;
            }
            set
            {
                _MachineID = value;
            }
        }

        /// <summary>
        /// Text form of the entries; the format of its content is set by whoever writes it.
        /// </summary>
        public string FormulaEntrys
        {
            get;
            set;
        }

        /// <summary>
        /// Null until assigned, so code that adds entries must create the list first.
        /// </summary>
        public List<FormulaEntryModel> FormulaEntryList
        {
            get;
            set;
        }

        public string FormulaGroupNo
        {
            get;
            set;
        }

        public string Corp
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so an unset machine type reads null rather than 0.
        /// </summary>
        public int? MachineType
        {
            get;
            set;
        }
    }
}
