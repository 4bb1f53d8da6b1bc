/*
 * Builds one formula entry (material, scale channel type, weight and step) and passes its three
 * buttons to the host page as events. Choosing a material first writes a part class and a JSON
 * list of channel types into hidden fields. It then raises MaterialSelect and asks the browser to
 * open the material search. The hidden fields survive postbacks, so the host reads them through
 * listchanneltype and partclass. Saving raises FoAddSave and then clears only the weight, leaving
 * material, scale and step for the next line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;


namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaEntryAdd : AutoScaleWeb.page_template.ucControlBasePage
    {
        #region label赋值
        public string Title
        {
            set
            {
                lblEntryAddTitle.Text = value;
            }
        }
        public string MaterialNo
        {
            get
            {
                return txtMaterialNo.Text.Trim();
            }
            set
            {
                txtMaterialNo.Text = value;
            }
        }
        public string lblMaterialNo1
        {
            get
            {
                return lblMaterialNo.Text.Trim();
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
            }
        }

        public string listchanneltype
        {
            // Backed by a hidden field, so the value round-trips through the browser and comes
            // back as the client posted it.
            get { return hidlistchanneltype.Value; }
            set { hidlistchanneltype.Value = value; }
        }
        public string partclass
        {
            get { return hidpartclass.Value; }
            set { hidpartclass.Value = value; }
        }

        public string Weight
        {
            get
            {
                return txtWt.Text.Trim();
            }
            set
            {
                txtWt.Text = value;
                // Setting the weight focuses its box, so the user can type the next amount
                // directly.
                txtWt.Focus();
            }
        }

        public string ScaleNo
        {
            get
            {
                return ddlScaleNo.SelectedValue;
            }
            set
            {
                ddlScaleNo.SelectedValue = value;
            }
        }
        public string StepNo
        {
            get
            {
                return ddlStepNo.SelectedValue;
            }
            set
            {
                ddlStepNo.SelectedValue = value;
            }
        }


        /// <summary>
        /// WordCode serves as both text and value, so StepNo yields the WordCode string. Each bind
        /// replaces the step list.
        /// </summary>
        public DataTable dtStepNo
        {
            set
            {
                this.ddlStepNo.DataTextField = "WordCode";
                this.ddlStepNo.DataValueField = "WordCode";
                this.ddlStepNo.DataSource = value;
                this.ddlStepNo.DataBind();
            }
        }
        /// <summary>
        /// ChannelType serves as both text and value, so ScaleNo returns the channel type itself.
        /// </summary>
        public DataTable dtScaleNo
        {
            set
            {
                this.ddlScaleNo.DataTextField = "ChannelType";
                this.ddlScaleNo.DataValueField = "ChannelType";
                this.ddlScaleNo.DataSource = value;
                this.ddlScaleNo.DataBind();
            }
        }

        #endregion
        #region event
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs FoAddSave;
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs SelectScaleNo;
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs MaterialSelect;
        #endregion

        #region 页面方法
        protected void Button1_Click(object sender, EventArgs e)
        {
            try
            {
                if (FoAddSave != null)
                {
                    FoAddSave();
                }
               
                // Only the weight is reset, and only when the handler did not throw.
                txtWt.Text = "";

            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
        #endregion

        protected void btnMaterialSelect_Click(object sender, EventArgs e)
        {
            try
            {
                // Both hidden fields are written before MaterialSelect fires, so its handler sees
                // the current values.
                hidpartclass.Value = "5";

                List<string> channeltypelist = new List<string>();
                // When RubberScaleExist is true the list stays empty and serializes to [].
                // Otherwise it serializes to ["1","2","3"].
                if (Common.Mtd.RubberScaleExist)
                {
                    channeltypelist = new List<string>();
                }
                else
                {
                    channeltypelist = new List<string>();
                    channeltypelist.Add("1");
                    channeltypelist.Add("2");
                    channeltypelist.Add("3");
                }
                string jsonString = JsonConvert.SerializeObject(channeltypelist);
                hidlistchanneltype.Value = jsonString;

                if (MaterialSelect != null)
                {
                    MaterialSelect();
                }


                // Registered on the update panel so the script runs after the partial postback. If
                // the MaterialSelect handler throws, this line is skipped and the search does not
                // open.
                ScriptManager.RegisterStartupScript(UpdatePanelAdd, this.Page.GetType(), "", "openMaterialSearch();", true);

            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
        protected void lbtnMaterialNo_Click(object sender, EventArgs e)
        {
            try
            {

                if (SelectScaleNo != null)
                {
                    // The control does nothing for this link except raise SelectScaleNo; any scale
                    // lookup belongs to the host's handler.
                    SelectScaleNo();
                }
                 
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
 
    }
}
