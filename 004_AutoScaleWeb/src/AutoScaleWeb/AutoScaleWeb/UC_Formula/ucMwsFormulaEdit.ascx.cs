/*
 * Edits an existing formula's code, name and group, then raises FoEditSave for the host page to
 * persist them. The host sets the fields and binds dtGroup before assigning FormulaGroup, since an
 * unknown group value throws once items exist. Unlike the add control, nothing is cleared after
 * saving, so the values stay on screen. Handler exceptions are shown in UpdatePanelEdit.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaEdit : AutoScaleWeb.page_template.ucControlBasePage
    {
        #region label赋值
        public string FormulaCode
        {
            get
            {
                return txtFormulaCode.Text.Trim();
            }
            set
            {
                txtFormulaCode.Text = value;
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
                // Focus goes to the name rather than the code, making the name the first field the
                // user edits.
                txtFormulaName.Focus();
            }
        }
        public string Title
        {
            set
            {
                lblEditTitle.Text = value;
            }
        }
        public string FormulaGroup
        {
            get
            {
                return ddlFormulaGroup.SelectedValue;
            }
            set
            {
                ddlFormulaGroup.SelectedValue = value;
            }
        }
        public DataTable dtGroup
        {
            set
            {
                this.ddlFormulaGroup.DataTextField = "GroupNo";
                this.ddlFormulaGroup.DataValueField = "GroupNo";
                this.ddlFormulaGroup.DataSource = value;
                this.ddlFormulaGroup.DataBind();
            }
        }
        #endregion

        #region event
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs FoEditSave;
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
                pb.ShowPOPMsg(ex.Message, UpdatePanelEdit, "");
            }
        }
        #endregion
    }
}
