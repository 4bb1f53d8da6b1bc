/*
 * A popup control for entering a new formula: group, code and name. The host page reads the
 * entries through the getters while handling AddCompleted. Once the handler returns, the fields
 * are cleared for the next entry, and any exception is shown in a popup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using AutoScaleWeb.Common;
using AutoScaleWeb.BLL;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;

namespace AutoScaleWeb.ucControls
{
    public partial class ucAwsFormulaAdd : ucControlBasePage
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        { set { lbladdTitle.Text = value; } }
        /// <summary>
        /// 配方编号
        /// </summary>
        public string FormulaCode
        {
            get { return txtFormulaCode.Text.Trim(); }
            // Setting the code also moves the cursor into the code box.
            set { txtFormulaCode.Text = value; txtFormulaCode.Focus(); }
        }
        public string lblFormualCode
        {
            get { return lblFormulaCode0.Text.Trim(); }
        }

        public string _lblFormulaName
        {
            get { return lblFormulaName.Text.Trim(); }
        }
        /// <summary>
        /// 配方编号栏ID
        /// </summary>
        public string FormulaCodeClientID
        {
            get { return txtFormulaCode.ClientID; }
        }
        /// <summary>
        /// 配方名称
        /// </summary>
        public string FormulaName
        {
            get { return txtFormulaName.Text.Trim(); }
            set { txtFormulaName.Text = value; }
        }

        public string FormulaGroup
        {
            get { return ddlFormulaGroup.SelectedValue; }
            // The value given must be one of the GroupNo values already bound through dtGroup.
            set { ddlFormulaGroup.SelectedValue = value; }
        }

        public DataTable dtGroup
        {
            // GroupNo serves as both the shown text and the value of each dropdown item.
            set
            {
                ddlFormulaGroup.DataTextField = "GroupNo";
                ddlFormulaGroup.DataValueField = "GroupNo";
                ddlFormulaGroup.DataSource = value;
                ddlFormulaGroup.DataBind();
            }
        }
        /// <summary>
        /// Raised with no arguments, so subscribers read the entered data through this control's
        /// properties.
        /// </summary>
        public event ParamEventArgs AddCompleted;

        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (AddCompleted != null)
                {
                    AddCompleted();
                }
                // The fields are cleared only after the handler has returned. A handler that
                // throws skips the clearing, so the user's input stays for correction.
                txtFormulaCode.Text = string.Empty;
                txtFormulaName.Text = string.Empty;
                ddlFormulaGroup.ClearSelection();
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd,"");
            }

        }
    }
}
