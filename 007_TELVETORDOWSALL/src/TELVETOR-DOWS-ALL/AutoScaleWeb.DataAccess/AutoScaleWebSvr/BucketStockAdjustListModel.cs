/*
 * Groups bucket stock adjustments under one material, bucket number and consumption time, holding
 * the individual BucketStockAdjustModel records in a list. The constructor stores the list
 * reference it is given, so later changes to that list show in the model.
 */
using System.Collections.Generic;

namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 料桶校正列表
    /// </summary>
    public class BucketStockAdjustListModel
    {
        private string _materialno;

        private string _bucketno;

        /// <summary>
        /// Consumption time is held as a string, so its format is whatever the caller supplies.
        /// </summary>
        private string _consumptiontime;

        private IList<BucketStockAdjustModel> _bucketstockadjust;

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

        public string ConsumptionTime
        {
            get
            {
                return _consumptiontime;
            }
            set
            {
                _consumptiontime = value;
            }
        }

        public string BucketNo
        {
            get
            {
                return _bucketno;
            }
            set
            {
                _bucketno = value;
            }
        }

        public IList<BucketStockAdjustModel> BucketStockAdjust
        {
            get
            {
                return _bucketstockadjust;
            }
            set 
            {
                _bucketstockadjust = value;            
            }
        }

        /// <summary>
        /// The first argument is the consumption time, not the material number as the field order
        /// might suggest. Swapping the first three string arguments still compiles and silently
        /// mislabels the group.
        /// </summary>
        public BucketStockAdjustListModel(string consumptiontime, string materialno, string bucketno, IList<BucketStockAdjustModel> bucketstockadjust)
        {
            _materialno = materialno;
            _bucketno = bucketno;
            _consumptiontime = consumptiontime;
            _bucketstockadjust = bucketstockadjust;
        }
    }
}
