/*
 * A work-order entry panel that lets the user choose a process group and a formula, see that
 * formula's materials, and enter a date, batch and, on some machines, a line. The control holds no
 * data logic of its own: the host fills the grids and dropdowns through the write-only DataTable
 * and DataView properties and handles the four events. The host reads the entered values back
 * through the getters. Picking a formula row posts back, copies that row's code, GUID and total
 * weight into the form, and only then raises FormulaEntry so the host can load the material list.
 * Save raises WoAddSave and then clears the batch and formula-code boxes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace AutoScaleWeb.ucControls
{
    public class ucMwsWorkOrderAdd : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblWOAddTitle;
        protected UpdatePanel UpdatePanelAdd;
        protected LinkButton lbtnFormulaCode;
        protected Label lblFormulaGroup;
        protected DropDownList ddlFormulaGroup;
        protected Label lblFormulaCode;
        protected TextBox txtFormulaCode;
        protected GridView gvFormula;
        protected Label lblOrderDate;
        protected TextBox txtOrderDate;
        protected Label lblFormulaCode2;
        protected TextBox txtFormualCode2;
        protected HiddenField hidFormulaGUID;
        protected HiddenField hidMaterialTotalWeight;
        protected Label lblBatchs;
        protected TextBox txtBatch;
        protected Label lblLine;
        protected DropDownList ddlLine;
        protected GridView gvFormulaEntry;
        protected Button btnSave;

        /// <summary>
        /// Backing value for BeginDate; it starts as null on each request because the control
        /// instance is rebuilt every time.
        /// </summary>
        DateTime? _BeginDate = null;
        public string Title
        {
            set { lblWOAddTitle.Text = value; }
        }
        public string FCode
        {
            // 配方码
            get { return txtFormualCode2.Text.Trim(); }
            set { txtFormualCode2.Text = value; }
        }
        public string Batch
        {
            get { return txtBatch.Text.Trim(); }
            set { txtBatch.Text = value; }
        }
        public string batchName
        {
            get { return lblBatchs.Text; }
        }
        public string WeightTotal
        {
            get { return hidMaterialTotalWeight.Value; }
            set { hidMaterialTotalWeight.Value = value; }
        }
        public DateTime? BeginDate //操作日期
        {
            get
            {
                // An empty date box keeps the previous value, which is null unless an earlier read
                // in this request parsed a date. Text that DateTime.Parse cannot read, such as
                // "2024-13-40", throws here.
                if (!string.IsNullOrEmpty(txtOrderDate.Text)) _BeginDate = DateTime.Parse(txtOrderDate.Text);
                return _BeginDate;
            }

        }

        public string FormulaCode
        {
            get { return txtFormulaCode.Text.Trim(); }
            set { txtFormulaCode.Text = value; }
        }

        /// <summary>
        /// Returns the grid's rendered client id rather than any data, so client script can locate
        /// the formula grid in the page.
        /// </summary>
        public string formula
        {
            get { return gvFormula.ClientID; }
        }

        public string GUID
        {
            set { hidFormulaGUID.Value = value; }
            get { return hidFormulaGUID.Value; }
        }
        public string Line
        {
            set { ddlLine.SelectedValue = value; }
            get { return ddlLine.SelectedValue.ToString(); }
        }
        // 工序
        public string FormulaGroup
        {
            get { return ddlFormulaGroup.SelectedValue; }
            set { ddlFormulaGroup.SelectedValue = value; }
        }
        public DataTable dtGroup
        {
            set
            {
                // Group numbers serve as both the shown text and the selected value, so the
                // FormulaGroup getter and setter work with group numbers directly.
                ddlFormulaGroup.DataTextField = "GroupNo";
                ddlFormulaGroup.DataValueField = "GroupNo";
                ddlFormulaGroup.DataSource = value;
                ddlFormulaGroup.DataBind();
            }
        }
        public DataTable dtFormula
        {
            set
            {
                this.gvFormula.DataSource = value;
                // The GUID key must be set here because gvFormula_SelectedIndexChanged reads
                // DataKeys[..]["GUID"] for the chosen row.
                gvFormula.DataKeyNames = new string[] { "GUID" };
                this.gvFormula.DataBind();
            }
        }
        //排序
        public DataView dvFormula
        {
            set
            {
                // Binds the same way as dtFormula, but takes a DataView, so a sorted or filtered
                // view can be shown with the same GUID key.
                this.gvFormula.DataSource = value;
                gvFormula.DataKeyNames = new string[] { "GUID" };
                this.gvFormula.DataBind();
            }
        }
        public DataTable dtFormulaEntry
        {
            set
            {
                gvFormulaEntry.DataSource = value;
                // Rows are keyed by MaterialNo.
                gvFormulaEntry.DataKeyNames = new string[] { "MaterialNo" };
                gvFormulaEntry.DataBind();
            }
        }

        public event ParamEventArgs WoAddSave;
        public event ParamEventArgs FormulaEntry;
        // 选择配方
        public event ParamEventArgs FormulaCodeSelect;
        // 配方工序
        public event ParamEventArgs WoFormulaGroup;

        /// <summary>
        /// Initial state is set only on the first request; on postbacks the date, ViewState entries
        /// and line list are left as the user and view state hold them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Uses the yyyy-MM-dd format, which BeginDate later parses back into a date.
                    txtOrderDate.Text = (DateTime.Now).ToString("yyyy-MM-dd");
                    ViewState["FGUID"] = "";
                    ViewState["FormulaCode"] = "";
                    ViewState["FormulaSelectedIndex"] = -1;
                    lblLine.Visible = false;
                    ddlLine.Visible = false;
                    // The two line options are bound even when the selector stays hidden, so Line
                    // always has a value to return.
                    BindLine();
                    // Convert.ToInt32 turns a missing session value into 0, so without MachineType
                    // set to 1 the line label and dropdown stay hidden.
                    if (Convert.ToInt32(Session["MachineType"]) == 1)
                    {
                        lblLine.Visible = true;
                        ddlLine.Visible = true;
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
        // 切换配方
        protected void lbtnFormulaCode_Click(object sender, EventArgs e)
        {
            try
            {
                // The event carries no arguments; the host reads whatever it needs through this
                // control's properties.
                if (FormulaCodeSelect != null) FormulaCodeSelect();
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }

        }
        protected void gvFormula_PreRender(object sender, EventArgs e)
        {

            try
            {
                pb.CreateHeaderRow(gvFormula);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
            
        }
        protected void gvFormula_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    string guid = gvFormula.DataKeys[e.Row.DataItemIndex]["GUID"].ToString();

                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions options = new PostBackOptions(this);
                    options.AutoPostBack = false; options.PerformValidation = false; options.RequiresJavaScriptProtocol = true;
                    // Clicking anywhere on a row posts back the "Select$n" command to the grid.
                    // The grid treats this as selecting row n and raises
                    // gvFormula_SelectedIndexChanged.
                    string eventTarget = this.Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex);
                    e.Row.Attributes.Add("onclick", eventTarget);
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
        protected void gvFormula_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The method returns without changes when no row ended up selected.
                if (gvFormula.SelectedRow == null)
                {
                    return;
                }
                GridViewRow row = this.gvFormula.SelectedRow;
                int index = this.gvFormula.SelectedIndex;
                ViewState["FormulaSelectedIndex"] = index;
                string guid = gvFormula.DataKeys[gvFormula.SelectedIndex]["GUID"].ToString();
                ViewState["FGUID"] = guid;
                // Reads the code from column 0 and the total weight from column 2 of the rendered
                // row, so these reads depend on the grid's column order.
                string fCode = gvFormula.Rows[index].Cells[0].Text;
                ViewState["FormulaCode"] = fCode;
                string weightTotal = gvFormula.Rows[index].Cells[2].Text;
                txtFormualCode2.Text = fCode;
                hidFormulaGUID.Value = guid;
                hidMaterialTotalWeight.Value = weightTotal;
                // FormulaEntry is raised after FCode, GUID and WeightTotal are filled, so a
                // handler reading those properties sees the newly chosen formula.
                if (FormulaEntry != null) FormulaEntry();
                // Each call uses a new Guid as the script key, so the scroll script is never
                // dropped as a duplicate registration.
                ScriptManager.RegisterStartupScript(this.UpdatePanelAdd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormula');", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
        protected void gvFormulaEntry_PreRender(object sender, EventArgs e)
        {

            try
            {
                pb.CreateHeaderRow(gvFormulaEntry);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
            
        }
        protected void gvFormulaEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";

                    // A material row click runs only client script; it causes no postback.
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
           
        }
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // If the save handler throws, the catch skips the clearing below, so the user's
                // batch and formula code stay in place.
                if (WoAddSave != null) WoAddSave();
                txtBatch.Text = "";
                txtFormulaCode.Text = "";
                ScriptManager.RegisterStartupScript(this.UpdatePanelAdd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormula');", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }
        // 绑定分线的线体
        public void BindLine()
        {
            // Builds an in-memory table with the two fixed lines A and B, each used as both text
            // and value.
            try
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("LineCode", typeof(string));
                DataRow dr = dt.NewRow();
                dr["LineCode"] = "A";
                dt.Rows.Add(dr);
                dr = dt.NewRow();
                dr["LineCode"] = "B";
                dt.Rows.Add(dr);
                ddlLine.DataTextField = "LineCode"; ;
                ddlLine.DataValueField = "LineCode";
                ddlLine.DataSource = dt; ;
                ddlLine.DataBind();
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }

        protected void UpdatePanelAdd_PreRender(object sender, EventArgs e)
        {
            // The key is a fixed empty string, so the focus script is registered at most once per
            // request even if PreRender runs again.
            try {ScriptManager.RegisterStartupScript(this.UpdatePanelAdd, this.Page.GetType(), "", "setFormulaCodeTextFocus();", true); }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd, "");
            }
        }

        // 配方工序
        protected void ddlFormulaGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unlike the other handlers here, exceptions are rethrown to the page instead of being
            // shown in the panel.
            try
            {
                if (WoFormulaGroup != null) WoFormulaGroup();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
