/*
 * Backs a work-order entry form in which the user picks a formula from a grid and enters a batch
 * count. The host fills the group list and the formula grid, and it handles group changes and the
 * formula-code button through WoFormulaGroup and FormulaCodeSelect. Clicking a formula row posts
 * back a grid Select command. The selection handler copies the row's GUID, code and total weight
 * into view state, hidden fields and the code box, then raises FormulaEntry. Saving raises
 * WoAddSave, then clears the batch and the search text but keeps the picked formula's values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.ucControls
{
    /// <summary>
    /// 任务单新增UC
    /// </summary>
    public class ucAwsWorkOrderAdd : page_template.ucControlBasePage
    {
        #region 控件
        protected Label lblAddTitle;
        protected UpdatePanel UpdatePanelAdd;
        protected LinkButton lbtnFormulaCode;
        protected HiddenField hidGUID;
        protected HiddenField hidFCode;
        protected Label lblFormulaGroup;
        protected DropDownList ddlFromulaGroup;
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
        protected GridView gvFormulaEntry;
        protected Button btnSave;
        #endregion

        #region 属性
        /// <summary>
        /// 任务单新增GV标题
        /// </summary>
        public string Title
        {
            set { lblAddTitle.Text = value; }
        }

        /// <summary>
        /// 任务单新增窗体配方编码
        /// </summary>
        public string FCode
        {
            // Shows the code of the formula picked in the grid; the selection handler writes it
            // here.
            get { return txtFormualCode2.Text.Trim(); }
            set { txtFormualCode2.Text = value; }
        }

        /// <summary>
        /// 预估批数文本
        /// </summary>
        public string Batch
        {
            get { return txtBatch.Text.Trim(); }
            set { txtBatch.Text = value; }
        }

        /// <summary>
        /// 预估批数文本文字显示
        /// </summary>
        public string lblBatch1
        {
            // Returns the caption of the batch label, not the entered batch count.
            get { return lblBatchs.Text.Trim(); }
        }

        /// <summary>
        /// 配方总重HID)
        /// </summary>
        public string WeightTotal
        {
            // Holds the picked formula's total weight as text, copied from the fourth grid cell
            // when a row is selected.
            get { return hidMaterialTotalWeight.Value; }
            set { hidMaterialTotalWeight.Value = value; }
        }

        /// <summary>
        /// 日期
        /// </summary>
        private DateTime? _BeginDate;
        /// <summary>
        /// 上线日期
        /// </summary>
        public DateTime? BeginDate
        {
            get
            {
                // An empty date box leaves the backing field unchanged, which is null unless an
                // earlier read in the same request parsed a date.
                if (!string.IsNullOrEmpty(txtOrderDate.Text))
                {
                    // DateTime.Parse uses the current culture and throws FormatException on text
                    // it can't read; the yyyy-MM-dd text written on first load parses.
                    _BeginDate = DateTime.Parse(txtOrderDate.Text);
                }
                return _BeginDate;
            }
        }

        /// <summary>
        /// 配方编码文本
        /// </summary>
        public string FormulaCode
        {
            get { return txtFormulaCode.Text.Trim(); }
            set { txtFormulaCode.Text = value; }
        }
        /// <summary>
        /// GV FormualID
        /// </summary>
        public string formula
        {
            // Returns the formula grid's rendered client id for page script, not any data.
            get { return gvFormula.ClientID; }
        }
        /// <summary>
        /// 配方窗体配方分组
        /// </summary>
        public string group
        {
            get { return ddlFromulaGroup.SelectedValue; }
            set { ddlFromulaGroup.SelectedValue = value; }
        }

        /// <summary>
        /// forma GUID
        /// </summary>
        public string GUID
        {
            get { return hidGUID.Value; }
            // The hidden GUID and HFCode fields carry the picked formula across postbacks; the
            // selection handler writes both, and saving does not clear them.
            set { hidGUID.Value = value; }
        }

        /// <summary>
        /// forma Code
        /// </summary>
        public string HFCode
        {
            get { return hidFCode.Value; }
            set { hidFCode.Value = value; }
        }


        /// <summary>
        /// 任务单窗体配方分组DataSource
        /// </summary>
        public DataTable dtGroup
        {
            set
            {
                // GroupNo is both value and text of each group item, so group returns the shown
                // number.
                ddlFromulaGroup.DataValueField = "GroupNo";
                ddlFromulaGroup.DataTextField = "GroupNo";
                ddlFromulaGroup.DataSource = value;
                ddlFromulaGroup.DataBind();
            }
        }

        /// <summary>
        /// Formula DataTable
        /// </summary>
        public DataTable dtFormula
        {
            set
            {
                gvFormula.DataSource = value;
                // Rows are keyed by GUID, so the source must have a GUID column; the selection
                // handler reads the picked formula's key from it.
                gvFormula.DataKeyNames = new string[] { "GUID" };
                gvFormula.DataBind();
            }
        }

        /// <summary>
        /// FormulaDataView
        /// </summary>
        public DataView dvFormula
        {
            set
            {
                gvFormula.DataSource = value;
                // Same binding as dtFormula but from a DataView; it must also carry the GUID
                // column used as key.
                gvFormula.DataKeyNames = new string[] { "GUID" };
                gvFormula.DataBind();
            }
        }
        /// <summary>
        /// FormulaEntry DataTable
        /// </summary>
        public DataTable dtFormulaEntry
        {
            set
            {
                gvFormulaEntry.DataSource = value;
                // Entry rows are keyed by MaterialNo, which the source must supply or DataBind
                // throws.
                gvFormulaEntry.DataKeyNames = new string[] { "MaterialNo" };
                gvFormulaEntry.DataBind();
            }
        }
        #endregion

        #region event
        /// <summary>
        /// page load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Runs only on the first request, so later postbacks keep the user's date and the
                // view-state values set on selection.
                if (!IsPostBack)
                {
                    // Prefills today's date as yyyy-MM-dd, which BeginDate later parses back.
                    txtOrderDate.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    // Seeds the view-state entries with empty strings, so reads before any
                    // selection get an empty string rather than null.
                    this.ViewState["FGUID"] = string.Empty;
                    this.ViewState["FormulaCode"] = string.Empty;
                    // A fresh Guid as the key keeps this registration from being dropped as a
                    // duplicate of an earlier script with the same type and key.
                    ScriptManager.RegisterStartupScript(UpdatePanelAdd, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookies();", true);
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message);
            }
        }

        /// <summary>
        /// 配方编码按钮单击事件
        /// </summary>
        protected void lbtnFormulaCode_Click(object sender, EventArgs e)
        {
            try
            {
                // Every event handler here checks for a subscriber first; with none, the click
                // does nothing.
                if (FormulaCodeSelect != null)
                {
                    FormulaCodeSelect();
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        /// <summary>
        /// 配方编码模糊查询选择事件
        /// </summary>
        protected void ddlFromulaGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Raised on every group change; the control itself changes no data and leaves any
                // reload to the subscriber.
                if (WoFormulaGroup != null)
                {
                    WoFormulaGroup();
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        /// <summary>
        /// 配方列表GV PreRender事件
        /// </summary>
        protected void gvFormula_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Runs on each render of the formula grid, after any rebinding the host did during
                // the postback.
                pb.CreateHeaderRow(gvFormula);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        /// <summary>
        /// 配方列表GV RowDataBound事件
        /// </summary>
        protected void gvFormula_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                // Only data rows get the click script; header, footer and pager rows stay plain.
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    string strGUID = gvFormula.DataKeys[e.Row.DataItemIndex][0].ToString();
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions options = new PostBackOptions(this);
                    options.AutoPostBack = false;     //是否执行自动回发复选框的状态 true 为自动回发
                    options.PerformValidation = false;
                    options.RequiresJavaScriptProtocol = true; //将请求类型设置为JavaScript 
                    // Builds a javascript postback link carrying "Select$" plus the row index, for
                    // example Select$2 for the third row. GridView treats it as a Select command,
                    // sets SelectedIndex and raises SelectedIndexChanged.
                    String NewS = Page.ClientScript.GetPostBackClientHyperlink((GridView)sender, "Select$" + e.Row.RowIndex);
                    e.Row.Attributes.Add("onclick", NewS);  //点击行时回发 Select 命令，触发 SelectedIndexChanged
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        /// <summary>
        /// 配方列表GVSelectedIndexChanged
        /// </summary>
        protected void gvFormula_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // A postback that leaves no row selected returns without touching any stored
                // value.
                if (gvFormula.SelectedRow == null)
                {
                    return;
                }
                GridViewRow gvn = gvFormula.SelectedRow;
                int intIndex = gvFormula.SelectedIndex;
                // The selected index is kept in view state, so later requests can tell which row
                // was picked.
                this.ViewState["FormulaSelectedIndex"] = intIndex;
                // The GUID comes from the row's data key, which exists only because the dtFormula
                // and dvFormula setters set DataKeyNames.
                string strGUID = gvFormula.SelectedDataKey.Values["GUID"].ToString();
                this.ViewState["FGUID"] = strGUID;

                // Code and total weight are read from rendered cells 0 and 3, so moving grid
                // columns changes which values are taken.
                string strFormulaCode = gvFormula.Rows[intIndex].Cells[0].Text;
                this.ViewState["FormulaCode"] = strFormulaCode;
                string strWeightTotal = gvFormula.Rows[intIndex].Cells[3].Text;
                txtFormualCode2.Text = strFormulaCode;
                // The same GUID and code are written to several hidden fields and to the code box,
                // and each is read back through its own property.
                hidFormulaGUID.Value = strGUID;
                hidMaterialTotalWeight.Value = strWeightTotal;
                hidGUID.Value = strGUID;
                hidFCode.Value = strFormulaCode;

                // Raised only after every value is stored, so the subscriber can read GUID, HFCode
                // and WeightTotal for the new pick.
                if (FormulaEntry != null)
                {
                    FormulaEntry();
                }
                // Queues a scrollbacks('divFormula') call to run after this partial update, using
                // a fresh key so it is not skipped.
                ScriptManager.RegisterStartupScript(UpdatePanelAdd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormula');", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        /// <summary>
        /// 配方明细GV PreRender事件
        /// </summary>
        protected void gvFormulaEntry_PreRender(object sender, EventArgs e)
        {
            try
            {
                pb.CreateHeaderRow(gvFormulaEntry);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        /// <summary>
        /// 配方明细GV RowDataBound事件
        /// </summary>
        protected void gvFormulaEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                // Entry rows get only the client-side rowSelect(this) call and no postback, unlike
                // formula rows.
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }       

        /// <summary>
        /// 保存按钮点击
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The subscriber runs while the batch and search text still hold the user's input;
                // the clearing follows.
                if (WoAddSave != null)
                {
                    WoAddSave();
                }
                // Only the batch and the formula search text are cleared; the picked formula, date
                // and hidden values stay for the next order.
                txtBatch.Text = "";
                txtFormulaCode.Text = string.Empty;
                ScriptManager.RegisterStartupScript(UpdatePanelAdd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormula');", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        /// <summary>
        /// Updatepanel prerender
        /// </summary>
        protected void UpdatePanelAdd_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Runs on every render of the panel, including partial updates, and queues a
                // setFormulaCodeTextFocus() call each time.
                ScriptManager.RegisterStartupScript(UpdatePanelAdd, this.Page.GetType(), Guid.NewGuid().ToString(), "setFormulaCodeTextFocus();", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }
        #endregion

        #region 委托
        /// <summary>
        /// 窗体保存完成
        /// </summary>
        public event ParamEventArgs WoAddSave;

        /// <summary>
        /// 窗体Formula gv分组
        /// </summary>
        public event ParamEventArgs WoFormulaGroup;

        /// <summary>
        /// 窗体gv formula selected index 完成后
        /// </summary>
        public event ParamEventArgs FormulaEntry;

        /// <summary>
        /// 窗体配方编码完成后
        /// </summary>
        public event ParamEventArgs FormulaCodeSelect;
        #endregion
    }
}
