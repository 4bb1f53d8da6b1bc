/*
 * Links a company and a machine to a formula group number, all as strings. MachineID is text here,
 * unlike the nullable integer MachineID in FormulaModel.
 */
namespace AutoScaleWeb.Model
{
    public class FormulaGroupModel
    {
        #region Attributes

        public string Corp
        {
            get;
            set;
        }

        public string MachineID
        {
            get;
            set;
        }

        public string GroupNo
        {
            get;
            set;
        }

        #endregion     
    }
}
