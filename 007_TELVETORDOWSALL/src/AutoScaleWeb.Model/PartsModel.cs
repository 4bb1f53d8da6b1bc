/*
 * Describes one part record as plain properties: number, name, class, units, per-bag and
 * per-barcode weights, barcode format, expiry and useful life, notes, a validity flag and an
 * optional machine. Each property only reads and writes its backing field; no setter checks or
 * converts a value.
 */
namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 配件信息实体类
    /// </summary>
    public class PartsModel
    {
        #region Model
        private int _id;
        private string _partno;
        private string _partname;
        private string _partclass;
        private string _units;
        /// <summary>
        /// Both weights start at 0 rather than being unset, so a new part reads 0 for each until it
        /// is set.
        /// </summary>
        private decimal _unitbagweight = 0;
        private decimal _unitbarcodeweight = 0;
        /// <summary>
        /// Starts as an empty string, so BarcodeFormat on a new instance is not null, while the
        /// other text fields start null.
        /// </summary>
        private string _barcodeformat = string.Empty;
        /// <summary>
        /// ExpirationDate is kept as text while UsefulLife is an int that starts at 0; nothing here
        /// derives one from the other.
        /// </summary>
        private string _expirationdate;
        private int _usefullife = 0;
        private string _notes;
        /// <summary>
        /// New parts start valid (true); a caller must set ValidFlag to false to mark one
        /// otherwise.
        /// </summary>
        private bool _validflag = true;
        /// <summary>
        /// Nullable, so a part may have no machine at all, and null is distinct from a machine ID
        /// of 0.
        /// </summary>
        private int? _MachineID;
        public int id
        {
            set { _id = value; }
            get { return _id; }
        }
        public string PartNo
        {
            set { _partno = value; }
            get { return _partno; }
        }
        public string PartName
        {
            set { _partname = value; }
            get { return _partname; }
        }
        public string PartClass
        {
            set { _partclass = value; }
            get { return _partclass; }
        }
        public string Units
        {
            set { _units = value; }
            get { return _units; }
        }
        public decimal UnitBagWeight
        {
            set { _unitbagweight = value; }
            get { return _unitbagweight; }
        }
        public decimal UnitBarcodeWeight
        {
            set { _unitbarcodeweight = value; }
            get { return _unitbarcodeweight; }
        }
        public string ExpirationDate
        {
            set { _expirationdate = value; }
            get { return _expirationdate; }
        }
        public int UsefulLife
        {
            set { _usefullife = value; }
            get { return _usefullife; }
        }
        public string BarcodeFormat
        {
            set { _barcodeformat = value; }
            get { return _barcodeformat; }
        }
        public string Notes
        {
            set { _notes = value; }
            get { return _notes; }
        }
        public bool ValidFlag
        {
            set { _validflag = value; }
            get { return _validflag; }
        }
        public int? MachineID
        {
            set { _MachineID = value; }
            get { return _MachineID; }
        }
        #endregion Model
    }
}
