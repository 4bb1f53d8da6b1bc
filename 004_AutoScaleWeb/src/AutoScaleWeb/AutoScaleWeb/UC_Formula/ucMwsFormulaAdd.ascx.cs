/*
 * Collects a new formula's code, name and group and hands them to the host page through FoAddSave.
 * The host binds groups through dtGroup and reads the trimmed values through these properties
 * while handling the event. Only after the handler returns without throwing are the inputs cleared
 * for the next entry. Any exception is shown in UpdatePanelMAdd instead of reaching the page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaAdd : AutoScaleWeb.page_template.ucControlBasePage
    {
        private AutoScaleWeb.page_template.BasePage bp = new AutoScaleWeb.page_template.BasePage();
        #region label赋值
        public string Title
        {
            set
            {
                lblAddTitle.Text = value;
            }
        }

        public string FormulaCode
        {
            get
            {
                return txtFormulaCode.Text.Trim();
            }
            set
            {
                txtFormulaCode.Text = value;
                // Moves focus to the code box, so a value set by the host is ready to edit.
                txtFormulaCode.Focus();
            }
        }
        public string lblFormualCode
        {
            get
            {
                return lblFormulaCode0.Text.Trim();
            }
        }
        public string lblFormualName
        {
            get
            {
                return lblFormulaName0.Text.Trim();
            }
        }
        public string FormulaCodeID
        {
            get
            {
                // Exposes the rendered client id so page script can locate the code box.
                return txtFormulaCode.ClientID;
            }
        }
        public string FormulaName
        {
            get
            {
                return txtFormulaName.Text.Trim();
            }
            set
            {
                txtFormulaName.Text = value;
            }
        }

        public string FormulaGroup
        {
            get
            {
                return ddlFormulaGroup.SelectedValue;
            }
            // Once items are bound, a value not in the list throws ArgumentOutOfRangeException.
            // Assign this only after dtGroup.
            set
            {
                ddlFormulaGroup.SelectedValue = value;
            }
        }

        public DataTable dtGroup
        {
            set
            {
                // GroupNo serves as both the shown text and the value, so the table needs a
                // GroupNo column. Each bind replaces the previous items.
                this.ddlFormulaGroup.DataTextField = "GroupNo";
                this.ddlFormulaGroup.DataValueField = "GroupNo";
                this.ddlFormulaGroup.DataSource = value;
                this.ddlFormulaGroup.DataBind();
            }
        }
        #endregion

        #region event
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs FoAddSave;
        #endregion

        #region 页面方法
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The null check avoids invoking an event that has no subscribers, which would
                // throw.
                if (FoAddSave != null)
                {
                    FoAddSave();
                }
               
                 // Clearing must come after the event, because the handler reads these fields. If
                 // the handler throws, the catch skips this step and the user's input stays for
                 // correction.
                 txtFormulaCode.Text="";
                 txtFormulaName.Text="";
                 ddlFormulaGroup.ClearSelection();
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message,UpdatePanelMAdd,"");
            }
        }
        #endregion
    }
}
