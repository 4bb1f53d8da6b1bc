/*
 * Holds material consumption records: each MaterialConsumptionModel is one reading of a material
 * number, a time and a weight, and MaterialConsumptionListModel groups a list of them under one
 * material number and a time given as text. Neither class checks its values, and nothing ties an
 * item's MaterialNo to the list's MaterialNo.
 */
using System;
using System.Collections.Generic;

namespace AutoScaleWeb.Model
{
    public class MaterialConsumptionModel
    {
        #region Model
        private string _materialno;
        private DateTime _consumptiontime;
        private decimal _consumptionweight;

        public string MaterialNo
        {
            set { _materialno = value; }
            get { return _materialno; }
        }
        public DateTime ConsumptionTime
        {
            set { _consumptiontime = value; }
            get { return _consumptiontime; }
        }
        public decimal ConsumptionWeight
        {
            set { _consumptionweight = value; }
            get { return _consumptionweight; }
        }
        #endregion Model
    }

    /// <summary>
    /// The time is a string here, while each item carries a DateTime, so any formatting between the
    /// two happens outside these classes.
    /// </summary>
    public class MaterialConsumptionListModel
    {
        public MaterialConsumptionListModel() { }
        /// <summary>
        /// Stores the list reference passed in, not a copy, so adding to the caller's list
        /// afterwards also changes MaterialConsumption; a null list stays null.
        /// </summary>
        public MaterialConsumptionListModel(string materialno, string consumptiontime,
            IList<MaterialConsumptionModel> materialconsumption)
        {
            _materialno = materialno;
            _consumptiontime = consumptiontime;
            _materialconsumption = materialconsumption;
        }

        #region Model
        private string _materialno;
        private string _consumptiontime;
        private IList<MaterialConsumptionModel> _materialconsumption;

        public string MaterialNo
        {
            set { _materialno = value; }
            get { return _materialno; }
        }
        public string ConsumptionTime
        {
            set { _consumptiontime = value; }
            get { return _consumptiontime; }
        }
        public IList<MaterialConsumptionModel> MaterialConsumption
        {
            set { _materialconsumption = value; }
            get { return _materialconsumption; }
        }
        #endregion Model
    }

}
