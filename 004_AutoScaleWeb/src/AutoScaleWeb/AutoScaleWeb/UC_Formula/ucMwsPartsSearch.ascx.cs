/*
 * Searches and picks materials. The user types a code and clicks the link, which raises
 * SelectParts so the host can query and rebind the grid through dtMaterial or dvMaterial.
 * Double-clicking a grid row posts back a Select command. That selection copies the row's first
 * cell into hidMaterial, readable through MaterialNo, raises SelectParts again and then clears the
 * grid selection. Every handler sends exceptions to ShowPOPMsg with UpdatePanelAdd.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsPartsSearch : AutoScaleWeb.page_template.ucControlBasePage
    {
        #region CustomParam
        public string Title
        {
            set
            {
                lblPartsSearchTitle.Text = value;
            }
        }
        /// <summary>
        /// Returns the grid's client id, not a material number, so page script can locate the grid.
        /// </summary>
        public string materialno
        {
            get
            {
                return gvMaterial.ClientID;
            }
        }

        public string Material
        {
            get
            {
                return txtMaterialNo.Text.Trim();
            }
            set
            {
                txtMaterialNo.Text = value;
                 // Registers setMaterialCodeTextFocus() so the browser puts focus back on the code
                 // box after the update.
                 ScriptManager.RegisterStartupScript(UpdatePanelAdd, this.Page.GetType(), "", "setMaterialCodeTextFocus();", true);
            }
        }

        public string MaterialNo
        {
            get
            {
                return hidMaterial.Value;
            }
            set
            {
                hidMaterial.Value = value;
            }
        }

        public DataTable dtMaterial
        {
            set
            {
                this.gvMaterial.DataSource = value;
                // Rows are keyed by PartNo, so the source needs a PartNo column or binding fails.
                // The DataView setter below does the same for filtered or sorted data.
                this.gvMaterial.DataKeyNames = new string[] { "PartNo" };

                this.gvMaterial.DataBind();
            }
           
        }

        public DataView dvMaterial
        {
            set
            {
                this.gvMaterial.DataSource = value;
                this.gvMaterial.DataKeyNames = new string[] { "PartNo" };

                this.gvMaterial.DataBind();
            }
        }
        #endregion

        #region Event
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs SelectParts;
        #endregion

        #region 页面方法
        protected void lbtnMaterialNo_Click(object sender, EventArgs e)
        {
            try
            {
                // The focus script is queued before the event, so it still runs if the handler
                // then throws.
                ScriptManager.RegisterStartupScript(UpdatePanelAdd, this.Page.GetType(), "", "setMaterialCodeTextFocus();", true);

                string strMaterialCode = txtMaterialNo.Text.Trim().ToString();

                if (SelectParts != null)
                {
                    SelectParts();
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }

        protected void gvMaterial_PreRender(object sender, EventArgs e)
        {
            try
            {
                pb.CreateHeaderRow(gvMaterial);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }

        protected void gvMaterial_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
    

                // Only data rows get the cursor, the single-click rowSelect(this) and the
                // double-click postback. Header and pager rows stay inert.
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");


                    PostBackOptions options = new PostBackOptions(this);
                    options.AutoPostBack = false;
                    options.PerformValidation = false;
                    options.RequiresJavaScriptProtocol = true;
                    // Builds a __doPostBack call carrying Select$ plus the row index, for example
                    // Select$2 for the third row. The grid turns this into a selection and raises
                    // SelectedIndexChanged.
                    string js =
                   Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex.ToString());
                    // Only rows in normal, alternate or selected state get the double-click
                    // postback. Rows in edit or insert state do not.
                    if (e.Row.RowState == DataControlRowState.Normal ||
                        e.Row.RowState == DataControlRowState.Alternate ||
                        e.Row.RowState == DataControlRowState.Selected ||
                        e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("ondblclick", js);
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd,"");
            }
        }

        protected void UpdatePanelAdd_PreRender(object sender, EventArgs e)
        {
            
        }

        protected void gvMaterial_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvMaterial.SelectedRow == null)
                {
                    return;
                }
                GridViewRow row = gvMaterial.SelectedRow;
                int index = gvMaterial.SelectedIndex;
                // The first cell's text is stored as rendered. If that column is a bound field,
                // the text is HTML-encoded, so an empty value reads as &nbsp;.
                hidMaterial.Value = gvMaterial.Rows[index].Cells[0].Text;
                // hidMaterial is written before the event, so the handler reads the picked part
                // through MaterialNo.
                if (SelectParts != null)
                {
                    SelectParts();
                }
                // Resetting to -1 removes the selected-row state before the next render, after the
                // handler has already read the pick.
                gvMaterial.SelectedIndex = -1;
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd,"");
            }
        }
        #endregion
    }
}
