/*
 * Records one adjustment of a bucket: which bucket, when it happened, and the quantity as a
 * decimal. There is no constructor, so each field starts at its default: BucketNo null, AdjustTime
 * DateTime.MinValue and Qty 0.
 */
using System;

namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 料桶校正信息
    /// </summary>
    public class BucketStockAdjustModel
    {
        private string _bucketno;

        /// <summary>
        /// Left unset, this stays DateTime.MinValue rather than null, because the type is not
        /// nullable.
        /// </summary>
        private DateTime _adjusttime;

        private decimal _qty;        

        /// <summary>
        /// 料桶编号
        /// </summary>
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

        /// <summary>
        /// 校正时间
        /// </summary>
        public DateTime AdjustTime
        {
            get 
            {
                return _adjusttime;
            }
            set
            {
                _adjusttime = value;
            }
        }

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Qty
        {
            get 
            {
                return _qty; 
            }
            set 
            {
                _qty = value;
            }
        }
    }
}
