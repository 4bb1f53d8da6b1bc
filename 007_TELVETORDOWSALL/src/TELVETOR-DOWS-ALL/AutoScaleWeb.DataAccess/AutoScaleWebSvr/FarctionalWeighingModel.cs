/*
 * Holds one material line of a fractional weighing step: its number, its name and the weighed
 * value. It is the element type of the FarctionalWeighingStepModel.FarctionalWeighing list.
 */
namespace AutoScaleWeb.Model
{
    public class FarctionalWeighingModel
    {
        private string _materialno;
        private string _materialname;
        /// <summary>
        /// Decimal, so an unset value reads 0.
        /// </summary>
        private decimal _weighingvalue;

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
