/*
 * Describes one material barcode label: its material, weight per label, lot, expiry and whether it
 * has been used. It also carries the fields of a barcode search: date ranges, work order, material
 * issue number and display switches. The same class therefore serves both as a record and as a
 * query filter, and which members matter depends on how the caller uses it. Its defaults make a
 * new instance unused, stamped with the current time and with QueryByDate false.
 */
using System;

namespace AutoScaleWeb.Model
{
    public class MaterialBarcodeModel
    {
        private int _id;

        private string _barcode;

        private string _materialno;

        /// <summary>
        /// Nullable, so a label with no weight reads null rather than 0.
        /// </summary>
        private decimal? _unitbarcodeweight;

        private bool _beused = false;

        private string _lotNo;

        /// <summary>
        /// DateTime.Now is read once, when each instance is created, so CreateTime holds the local
        /// clock time of construction unless overwritten. Two objects built moments apart get
        /// different values.
        /// </summary>
        private DateTime _createtime = DateTime.Now;
        private int? _MachineID;
        private string _materialname;
        private DateTime? _datefrom2;
        private DateTime? _dateto2;
        private string _workorderno;
        private string _materialissueno;
        private bool _onlyshowused;
        /// <summary>
        /// Starts false. This class never reads the field itself, so its effect on a search lies
        /// with the caller.
        /// </summary>
        private bool _querybydate = false;

        public bool QueryByDate
        {
            get { return _querybydate; }
            set { _querybydate = value; }
        }
        private string _op1;

        /// <summary>
        /// 物料标签ID
        /// </summary>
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

        /// <summary>
        /// 物料标签
        /// </summary>
        public string Barcode
        {
            get
            {
                return _barcode;
            }
            set
            {
                _barcode = value;
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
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
        /// <summary>
        /// 物料标签重量
        /// </summary>
        public decimal? UnitBarcodeWeight
        {
            get
            {
                return _unitbarcodeweight;
            }
            set
            {
                _unitbarcodeweight = value;
            }
        }

        /// <summary>
        /// Non-nullable auto-property, so an unset expiry reads DateTime.MinValue. ExpDate holds a
        /// separate text form, and the two are not linked.
        /// </summary>
        public DateTime ExpirationDate
        {
            get;
            set;
        }

        public bool BeUsed
        {
            get
            {
                return _beused;
            }
            set
            {
                _beused = value;
            }
        }

        public DateTime CreateTime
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

        public string MaterialName
        {
            get
            {
                return _materialname;
            }
            set
            {
                _materialname = value;
            }
        }
        /// <summary>
        /// DateFrom and DateTo hold a range as text, while DateFrom2 and DateTo2 hold it as
        /// DateTime?. Nothing here converts one pair into the other, so a caller must fill
        /// whichever pair its reader expects.
        /// </summary>
        public string DateFrom
        {
            get;
            set;
        }
        public string DateTo
        {
            get;
            set;
        }
        public DateTime? DateFrom2
        {
            get
            {
                return _datefrom2;
            }
            set
            {
                _datefrom2 = value;
            }
        }
        public DateTime? DateTo2
        {
            get
            {
                return _dateto2;
            }
            set
            {
                _dateto2 = value;
            }
        }
        /// <summary>
        /// Reads and writes the _onlyshowused field, which starts false.
        /// </summary>
        public bool OnlyShowNoUsed
        {
            get
            {
                return _onlyshowused;
            }
            set
            {
                _onlyshowused = value;
            }
        }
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
        public string MaterialIssueNo
        {
            get
            {
                return _materialissueno;
            }
            set
            {
                _materialissueno = value;
            }
        }
        /// <summary>
        /// Plain string pass-through with no checks.
        /// </summary>
        public string op1
        {
            get
            {
                return _op1;
            }
            set
            {
                _op1 = value;
            }
        }

        /// <summary>
        /// Nullable, so null means no machine was given, as opposed to machine 0.
        /// </summary>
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

        public string ExpDate
        {
            get;
            set;
        }
        /// <summary>
        /// Backed by _lotNo, which starts null.
        /// </summary>
        public string LotNo
        {
            get
            {
                return _lotNo;
            }
            set
            {
                _lotNo = value;
            }
        }
    }



}
