/*
 * Lets the user pick a process action and raises FoAddSave for the host page to store it. The host
 * binds a DataView through dtAction, using ConfigName as the shown text and id as the value.
 * Action therefore returns the selected id as a string. Handler exceptions are shown in
 * UpdatePanelProcess.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaProcessAdd : AutoScaleWeb.page_template.ucControlBasePage
    {
        #region event
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs FoAddSave;
        #endregion

        #region label赋值
        public string Title
        {
            set
            {
                lblProcessAddTitle.Text = value;
            }
        }
        public string Action
        {
            get
            {
                return ddlAction.SelectedValue.ToString();
            }
            set
            {
                // Assign this after binding, because once items exist an id not in the list throws
                // ArgumentOutOfRangeException.
                ddlAction.SelectedValue = value;
            }
        }
         
        public DataView dtAction
        {
            set
            {
                this.ddlAction.DataTextField = "ConfigName";
                this.ddlAction.DataValueField = "id";
                this.ddlAction.DataSource = value;
                this.ddlAction.DataBind();
            }
        }

        #endregion

        #region 页面方法
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (FoAddSave != null)
                {
                    FoAddSave();
                    
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelProcess, "");
            }
        }
        #endregion
    }
}
