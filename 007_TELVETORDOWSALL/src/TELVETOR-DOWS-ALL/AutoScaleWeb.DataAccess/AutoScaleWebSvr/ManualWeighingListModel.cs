/*
 * Groups manual weighing records under one material, keeping its name, number and formula code
 * alongside a list of ManualWeighingModel entries.
 */
using System.Collections.Generic;

namespace AutoScaleWeb.Model
{
    /// <summary>
    /// 人工关联物料记录表
    /// </summary>
    public class ManualWeighingListModel
    {
        /// <summary>
        /// 物料名
        /// </summary>
        private string _materialname;

        /// <summary>
        /// 配方编码
        /// </summary>
        private string _formulacode;

        /// <summary>
        /// 物料编码
        /// </summary>
        private string _materialno;

        private IList<ManualWeighingModel> _manualweighing;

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

        public IList<ManualWeighingModel> ManualWeighing
        {
            get
            {
                return _manualweighing;
            }
            set
            {
                _manualweighing = value;
            }
        }

        /// <summary>
        /// Sets the material name, the number and the list, and stores the list reference it
        /// receives. FormulaCode is not a parameter, so it stays null until assigned through its
        /// property. The name comes before the number here, the reverse of the assignment order
        /// inside.
        /// </summary>
        public ManualWeighingListModel(string materialname, string materialno, IList<ManualWeighingModel> manualweighing)
        {
            _materialno = materialno;
            _materialname = materialname;
            _manualweighing = manualweighing;
        }
    }
}
