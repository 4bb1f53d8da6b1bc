/*
 * A popup control for adding one material and weight line to a formula by hand. The host fills the
 * material list through dtMaterial and handles AddCompleted, reading FormulaCode, MaterialNo and
 * Weight while the event runs. After each save only the weight box is cleared, so several
 * materials can be entered for the same formula in a row.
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
using AutoScaleWeb.Model;
using Newtonsoft.Json;


namespace AutoScaleWeb.ucControls
{
    public partial class ucAwsFormulaEntryAddManual : ucControlBasePage
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        { set { lblAddManualTitle.Text = value; } }
        /// <summary>
        /// 配方编号
        /// </summary>
        public string FormulaCode
        {
            get { return txtFormulaCode0.Text.Trim(); }
            set { txtFormulaCode0.Text = value;  }
        }

        public string lblMaterialNo
        {
            get { return lblMaterial.Text.Trim(); }
        }
        
        public string MaterialNoID
        {
            get { return ddlMaterial.ClientID; }
        }

        public string Weight
        {
            get { return txtWt.Text.Trim(); }
            // Setting the weight also moves the cursor into the weight box.
            set { txtWt.Text = value; txtWt.Focus(); }
        }

        public string MaterialNo
        {
            get { return ddlMaterial.SelectedValue; }
            set { ddlMaterial.SelectedValue = value; }
        }
        
        public DataTable dtMaterial
        {
            // Binds PartNo as the value and PartName as the text, so MaterialNo returns the part
            // number of the chosen item.
            set
            { 
                ddlMaterial.DataValueField = "PartNo"; 
                ddlMaterial.DataTextField = "PartName";
                ddlMaterial.DataSource = value;
                ddlMaterial.DataBind();     
                               
            }
        }
       
        
        public event ParamEventArgs AddCompleted;
        
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (AddCompleted != null)
                {
                    AddCompleted();
                }
                // Only the weight is cleared. The formula code and chosen material stay for the
                // next entry, and a handler exception skips this step.
                txtWt.Text = "";


            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd,"");
            }

        }
    }
}
