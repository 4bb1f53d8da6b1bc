/*
 * Shows a work order's formula lines in a grid keyed by ChannelNo. On the first request it hides
 * grid columns 3 to 6 when Mtd.IntelligentMode is set or the session's MachineType is 99. The host
 * binds rows through dtFormulaEntry, and each data row gets a client-side click script.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.ucControls
{
    /// <summary>
    /// 任务单配方详细UC
    /// </summary>
    public class ucAwsWorkOrderFormula : page_template.ucControlBasePage
    {
        #region 控件
        protected Label lblFormulaTitle;
        protected UpdatePanel UpdatePanelProcess;
        protected HiddenField hidWorkOrderNo;
        protected GridView gvFormulaEntry;
        #endregion

        #region 属性
        /// <summary>
        /// 配方Add GV标题
        /// </summary>
        public string Title
        {
            set { lblFormulaTitle.Text = value; }
        }

        /// <summary>
        /// FormulaEntry DataTable
        /// </summary>
        public DataTable dtFormulaEntry
        {
            set
            {
                gvFormulaEntry.DataSource = value;
                // The source must have a ChannelNo column, which becomes each row's data key.
                gvFormulaEntry.DataKeyNames = new string[] { "ChannelNo" };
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
            // Column visibility is kept in the grid's view state, so it needs setting only on the
            // first request.
            if (!IsPostBack)
            {
                if (Mtd.IntelligentMode)
                {
                    // Columns are hidden by position, so adding or moving columns in the markup
                    // changes which ones disappear.
                    gvFormulaEntry.Columns[3].Visible = false;
                    gvFormulaEntry.Columns[4].Visible = false;
                    gvFormulaEntry.Columns[5].Visible = false;
                    gvFormulaEntry.Columns[6].Visible = false;
                }
                // Convert.ToInt32 turns a missing session value into 0, so the columns stay
                // visible; text that is not a number throws here, and this method has no catch.
                if (Convert.ToInt32(Session["MachineType"]) == 99)
                {
                    gvFormulaEntry.Columns[3].Visible = false;
                    gvFormulaEntry.Columns[4].Visible = false;
                    gvFormulaEntry.Columns[5].Visible = false;
                    gvFormulaEntry.Columns[6].Visible = false;
                }
            }
        }

        /// <summary>
        /// 配方明细GV PreRender事件
        /// </summary>
        protected void gvFormulaEntry_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Runs on each render of the grid, after the host's binding.
                pb.CreateHeaderRow(gvFormulaEntry);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelProcess);
            }
        }

        /// <summary>
        /// 配方明细GV RowDataBound事件
        /// </summary>
        protected void gvFormulaEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    // Clicking a row runs rowSelect(this) in the browser only, and no postback
                    // follows.
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelProcess);
            }
        }

        #endregion
    }
}
