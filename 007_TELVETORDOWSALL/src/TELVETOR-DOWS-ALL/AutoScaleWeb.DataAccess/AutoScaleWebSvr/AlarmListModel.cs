/*
 * Shapes alarm data as a three-level tree. An AlarmListModel carries a tolerance and an end time
 * plus a list of AlarmScaleNoModel entries, and each of those groups AlarmModel records under one
 * integer scale number. Both classes are filled only through their constructors, which store the
 * list references they receive. Later changes to a passed list therefore show through the model.
 */
using System.Collections.Generic;

namespace AutoScaleWeb.Model
{
    public class AlarmListModel
    {
        /// <summary>
        /// 规定偏差
        /// </summary>
        private string _tolerance;

        /// <summary>
        /// 结束时间
        /// </summary>
        private string _endtime;

        /// <summary>
        /// Null until the constructor sets it, and the constructor accepts null, so readers of
        /// BucketScaleNo should allow for it.
        /// </summary>
        private IList<AlarmScaleNoModel> _bucketsacleno;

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

        public string EndTime
        {
            get
            {
                return _endtime;
            }
            set
            {
                _endtime = value;
            }
        }

        public IList<AlarmScaleNoModel> BucketScaleNo
        {
            get
            {
                return _bucketsacleno;
            }
            set
            {
                _bucketsacleno = value;
            }
        }

        /// <summary>
        /// This is the only constructor, so every instance must be built with all three values;
        /// there is no parameterless form.
        /// </summary>
        public AlarmListModel(string tolerance
            , string endtime
            , IList<AlarmScaleNoModel> bucketsacleno
            )
        {
            _tolerance = tolerance;
            _endtime = endtime;
            _bucketsacleno = bucketsacleno;
        }
    }

    public class AlarmScaleNoModel
    {
        /// <summary>
        /// 料桶ID
        /// </summary>
        private int _scaleno;

        private IList<AlarmModel> _entrybucket;

        /// <summary>
        /// Typed int here, while AlarmModel.ScaleNo is a string, so matching the two needs a
        /// conversion.
        /// </summary>
        public int ScaleNo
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

        public IList<AlarmModel> EntryBucket
        {
            get
            {
                return _entrybucket;
            }
            set
            {
                _entrybucket = value;
            }
        }

        public AlarmScaleNoModel(int scaleno, IList<AlarmModel> entrybucket)
        {
            _scaleno = scaleno;
            _entrybucket = entrybucket;
        }
    }
}
