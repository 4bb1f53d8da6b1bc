/*
 * Edits a mixing process step and raises FoEditSave for the host to persist it. The fields are
 * mixing time, temperature, speed, rising and falling time, pressure, turning count and closing
 * condition. Text fields pass through as trimmed strings. The closing condition dropdown is bound
 * from ConfigName/id rows and can be read or set either by id or by position. Nothing is cleared
 * after saving, and handler exceptions are shown in UpdatePanelPEdit.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaProcessEdit : AutoScaleWeb.page_template.ucControlBasePage
    {
        #region event
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs FoEditSave;
        #endregion

        #region label赋值
        public string MixingTime
        {
            get
            {
                return txtMixingTime.Text.Trim();
            }           
            set
            {
                txtMixingTime.Text=value;
                // Focus lands on mixing time whenever the host loads values.
                txtMixingTime.Focus();
            }
        }
        public string MixingTemp
        {
            get
            {
                return txtMixingTemp.Text.Trim();
            }
            set
            {
                txtMixingTemp.Text = value;
            }
        }
        public string RotateSpeed
        {
            get
            {
                return txtRotateSpeed.Text.Trim();
            }
            set
            {
                txtRotateSpeed.Text = value;
            }
        }
        public string RisingTime
        {
            get
            {
                return txtRisingTime.Text.Trim();
            }
            set
            {
                txtRisingTime.Text = value;
            }
        }
        public string FallingTime
        {
            get
            {
                return txtFallingTime.Text.Trim();
            }
            set
            {
                txtFallingTime.Text = value;
            }
        }
        public string Pressure
        {
            get
            {
                return txtPressure.Text.Trim();
            }
            set
            {
                txtPressure.Text = value;
            }
        }
        public string TurningTimes
        {
            get
            {
                return txtTurningTimes.Text.Trim();
            }
            set
            {
                txtTurningTimes.Text = value;
            }
        }

        /// <summary>
        /// Reads the dropdown by value: returns the id of the selected row as a string.
        /// </summary>
        public string ClosingCondition
        {
            get
            {
                return ddlClosingCondition.SelectedValue;
            }
            set
            {
                ddlClosingCondition.SelectedValue = value;
            }
        }

        /// <summary>
        /// Reads the same dropdown by position. For example, with rows id 7 and 9 and the second
        /// selected, this returns 1 while ClosingCondition returns "9". Once items are bound, an
        /// index below -1 or at or past the item count throws ArgumentOutOfRangeException.
        /// </summary>
        public int ClosingConditions
        {
            get
            {
                return ddlClosingCondition.SelectedIndex;
            }
            set
            {
                ddlClosingCondition.SelectedIndex= value;
            }
        }

        public string Title
        {
            set
            {
                lblProcessEditTitle.Text = value;
            }
        }
        public DataTable dtClosingCondition
        {
            set
            {
                // DataSource is set before the field names, which works because DataBind reads
                // them all together. The table must have ConfigName and id columns.
                this.ddlClosingCondition.DataSource = value;
                this.ddlClosingCondition.DataTextField = "ConfigName";
                this.ddlClosingCondition.DataValueField = "id";
                this.ddlClosingCondition.DataBind();
            }
        }
     
        #endregion

        #region 页面方法
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (FoEditSave != null)
                {
                    FoEditSave();
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelPEdit, "");
            }
        }
        #endregion
    }
}
