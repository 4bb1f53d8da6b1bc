/*
 * Holds the dosing parameters of one formula entry together with the formula code, version and
 * GUID it belongs to. Unlike the other models, its fields are set at declaration: numbers to zero
 * and strings to string.Empty, so an unset string reads "" rather than null. BucketNo, an
 * auto-property, is the exception and starts null.
 */
namespace AutoScaleWeb.Model
{
    public class FormulaEntryParamModel
    {
        /// <summary>
        /// `new int()` and `new decimal()` yield 0 and 0m, the same values these fields would have
        /// without an initialiser.
        /// </summary>
        private int _EntryID = new int();
        private int _ParamID = new int();
        private string _MaterialNo = string.Empty;
        private decimal _MaterialWeight = new decimal();
        /// <summary>
        /// There are three speed values here, while FormulaEntryModel has only Speed1 and keeps it
        /// nullable. These are plain decimals, so zero cannot be told apart from unset.
        /// </summary>
        private decimal _Speed1 = new decimal();
        private decimal _Speed2 = new decimal();
        private decimal _Speed3 = new decimal();
        private decimal _Tolerance = new decimal();
        private decimal _DropDiff = new decimal();
        private decimal _Inching = new decimal();
        /// <summary>
        /// Times are held as strings here, while FormulaEntryModel uses DateTime?, so moving values
        /// between the two needs a conversion.
        /// </summary>
        private string _UpdateTime = string.Empty;
        private string _CreateTime = string.Empty;
        private string _MFormulaGUID = string.Empty;
        private string _FormulaCode = string.Empty;
        private string _FormulaVersion = string.Empty;

        #region Properties

        public int EntryID
        {
            get { return _EntryID; }
            set { _EntryID = value; }
        }

        public int ParamID
        {
            get { return _ParamID; }
            set { _ParamID = value; }
        }

        public string MaterialNo
        {
            get { return _MaterialNo; }
            set { _MaterialNo = value; }
        }

        public string MFormulaGUID
        {
            get { return _MFormulaGUID; }
            set { _MFormulaGUID = value; }
        }

        public string FormulaCode
        {
            get { return _FormulaCode; }
            set { _FormulaCode = value; }
        }

        public string FormulaVersion
        {
            get { return _FormulaVersion; }
            set { _FormulaVersion = value; }
        }

        public string UpdateTime
        {
            get { return _UpdateTime; }
            set { _UpdateTime = value; }
        }

        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }

        public decimal MaterialWeight
        {
            get { return _MaterialWeight; }
            set { _MaterialWeight = value; }
        }
        
        public decimal Speed1
        {
            get { return _Speed1; }
            set { _Speed1 = value; }
        }
        
        public decimal Speed2
        {
            get { return _Speed2; }
            set { _Speed2 = value; }
        }

        public decimal Speed3
        {
            get { return _Speed3; }
            set { _Speed3 = value; }
        }

        public decimal Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }

        public decimal DropDiff
        {
            get { return _DropDiff; }
            set { _DropDiff = value; }
        }
       
        /// <summary>
        /// Named Inching here but Inch in FormulaEntryModel, so mapping by property name between
        /// the two will not pair them.
        /// </summary>
        public decimal Inching
        {
            get { return _Inching; }
            set { _Inching = value; }
        }

        public string BucketNo
        {
            get;
            set;
        }
        
        #endregion
    }
}
