/*
 * A user control that lists rows keyed by id and SortID and lets the user move the selected row up
 * or down. Clicking a row posts back a GridView select command, which records the selection. The
 * up and down buttons copy the id and sort value of the selected row and of its neighbour into
 * four hidden fields, then raise WoFormulaSort or WoFormulaModSort. A handler can read those
 * values through ID, ID2, Sort and Sort2 and can rebind through dtWorkOrder. Afterwards the
 * control reselects whichever row carries the moved id.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.ucControls
{
    public partial class ucAwsWorkOrderModSort : AutoScaleWeb.page_template.ucControlBasePage
    {
        public string Title
        {
            set { lblModSortTitle.Text = value; }
        }

        /// <summary>
        /// Once the child controls exist, this shadows the control's own ID: get and set go to the
        /// hidden field holding the moved row's id, which btnUp_Click and btnDown_Click fill before
        /// raising their events.
        /// </summary>
        public string ID
        {
            get
            {
                return hidID.Value;
            }
            set
            {
                //Mono在子控件建立前按标记设置ID: 那是控件自身的ID
                if (this.hidID == null) { base.ID = value; return; }
                this.hidID.Value = value;
            }
        }

        /// <summary>
        /// Id of the neighbouring row in the pending move: the row above for an up move, the row
        /// below for a down move.
        /// </summary>
        public string ID2
        {
            get
            {
                return hidID2.Value;
            }
            set
            {
                this.hidID2.Value = value;
            }
        }

        /// <summary>
        /// Sort value of the moved row, while Sort2 holds the neighbour's; hidden fields keep all
        /// four values across postbacks.
        /// </summary>
        public string Sort
        {
            get
            {
                return hidSort.Value;
            }
            set
            {
                this.hidSort.Value = value;
            }
        }

        public string Sort2
        {
            get
            {
                return hidSort2.Value;
            }
            set
            {
                this.hidSort2.Value = value;
            }
        }

        /// <summary>
        /// Write-only: binds the given table to the grid, replacing the rows shown, so the table
        /// needs id and SortID columns.
        /// </summary>
        public System.Data.DataTable dtWorkOrder
        {
            set
            {

                this.gvModSort.DataSource = value;
                // The order matters: the move handlers read Values[0] as the id and Values[1] as
                // the sort value, both parsed with Convert.ToInt32, so a non-numeric key throws
                // and ends in the popup message.
                this.gvModSort.DataKeyNames = new string[] { "id", "SortID" };
                this.gvModSort.DataBind();
            }
         }

        /// <summary>
        /// Raised with no arguments after the hidden fields are set: WoFormulaSort for an up move,
        /// WoFormulaModSort for a down move.
        /// </summary>
        public event ParamEventArgs WoFormulaSort;
        public event ParamEventArgs WoFormulaModSort;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Page.IsPostBack == false)
                {
                     // Set only on the first request; later postbacks keep these view state values
                     // until a selection overwrites WOSelectedIndex.
                     this.ViewState["isDefault"] = true;
                     this.ViewState["WOSelectedIndex"] = -1;
                     // Fixed table layout keeps long cell text from widening the columns.
                     this.gvModSort.Attributes.Add("style", "table-layout:fixed");
                }
            }
            catch (Exception ex)
            {
                // Errors are not rethrown; the message goes to ShowPOPMsg with no update panel
                // given.
                pb.ShowPOPMsg(ex.Message, null, "");
            }

        }

        //标题头转换
        protected void gvModSort_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Runs at PreRender, after the click handlers, so it works on the grid as last
                // bound.
                pb.CreateHeaderRow(gvModSort);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort,"");
            }
        }


        protected void gvModSort_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    //鼠标停留时光标变化
                    e.Row.Attributes["style"] = "Cursor:pointer";

                    //鼠标单击时选中行
                    PostBackOptions pbo = new PostBackOptions(this);
                    pbo.AutoPostBack = false;
                    pbo.PerformValidation = false;
                    pbo.RequiresJavaScriptProtocol = true;

                    // The Select$ argument makes a click on the row act as a select command, which
                    // sets SelectedIndex and raises gvModSort_SelectedIndexChanged; for example,
                    // row 2 posts Select$2.
                    string postBackRef = this.Page.ClientScript.GetPostBackClientHyperlink((sender as GridView),
                                                                                "Select$" + e.Row.RowIndex);
                    // Only rows in normal, alternate or selected state, or alternate combined with
                    // selected, become clickable; rows in edit or insert state get no click
                    // handler.
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate
                    || e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate
                    | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", postBackRef);
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort,"");
            }
        }

        /// <summary>
        /// gvModSort_SelectedIndexChanged
        /// 工单列表行点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvModSort_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.gvModSort.SelectedRow == null)
                {
                    return;
                }
                GridViewRow myGridViewRow = this.gvModSort.SelectedRow;
                
                int iSelected = gvModSort.SelectedIndex;
                // Kept in view state so the chosen index is available on later postbacks.
                this.ViewState["WOSelectedIndex"] = iSelected;

                // A fresh Guid key stops ScriptManager from dropping the script as a duplicate
                // within the request, so scrollback runs after every partial update of this panel.
                ScriptManager.RegisterStartupScript(UpdatePanelModSort, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divWorkOrderModList');", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort,  "");
            }
        }


        /// <summary>
        /// btnUp_Click
        /// 上移动按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                //step 1#: 获取当前行及其值, 并减一

                int selectedIndex = this.gvModSort.SelectedIndex;
                // With a single row the index is forced to 0, which the next check rejects, so the
                // button does nothing.
                if (this.gvModSort.Rows.Count == 1)
                {
                    selectedIndex = 0;
                }

                // Ends on the top row and when nothing is selected (-1).
                if (selectedIndex <= 0) //最上（或）之上结束
                {
                    return;
                }

                //1.1 获取主键本行，未行的值
                int iUpID = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[0].ToString());
                int iUpSort = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[1].ToString());

                // Example: with row 3 selected, row 3 supplies iUpID and iUpSort, and row 2, the
                // row above, supplies iDownID and iDownSort.
                selectedIndex = selectedIndex - 1;
                int iDownID = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[0].ToString());
                int iDownSort = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[1].ToString());

                //1.2 排序赋值
                this.hidID.Value = Convert.ToString(iUpID);
                // hidID and hidSort describe the row being moved; hidID2 and hidSort2 describe the
                // row it trades places with.
                this.hidID2.Value = Convert.ToString(iDownID);

                this.hidSort.Value = Convert.ToString(iUpSort);
                this.hidSort2.Value = Convert.ToString(iDownSort);
          
                //step 2# 执行交换事件
                if (WoFormulaSort != null)
                {
                    // Without a subscriber nothing is swapped, and the loop below reselects the
                    // same row.
                    WoFormulaSort();
                }

                //step 3#  选中对应行
                for (int index = 0; index < this.gvModSort.Rows.Count; index++)
                {
                    // Finds the row whose id matches the moved row, so the selection follows it
                    // after a handler rebinds in swapped order, for example from index 3 to 2; if
                    // no row matches, the selection stays as it was.
                    string hidValue = gvModSort.DataKeys[index].Values[0].ToString();
                    if (hidValue == iUpID.ToString())
                    {
                        this.gvModSort.SelectedIndex = gvModSort.Rows[index].RowIndex;
                        break;
                    }
                }

                ScriptManager.RegisterStartupScript(UpdatePanelModSort, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divWorkOrderModList');", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort,"");
            }
            
        }

        /// <summary>
        /// btnDown_Click
        /// 下移动按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                //step 1#: 获取当前行及其值, 并加一
                int selectedIndex = this.gvModSort.SelectedIndex;
                // Ends with no selection (-1), which also covers an empty grid, and on the last
                // row.
                if (selectedIndex < 0 || selectedIndex == this.gvModSort.Rows.Count - 1) //未选中或最下结束
                {
                    return;
                }

                 //1.1 获取主键本行，未行的值
                int iUpID = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[0].ToString());
                int iUpSort = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[1].ToString());

                // Example: with 5 rows and row 1 selected, row 1 is the moved row and row 2 its
                // neighbour; with row 4 selected the method would already have returned.
                selectedIndex = selectedIndex + 1;
                int iDownID = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[0].ToString());
                int iDownSort = Convert.ToInt32(gvModSort.DataKeys[selectedIndex].Values[1].ToString());

                //1.2 排序赋值
                this.hidID.Value = Convert.ToString(iUpID);
                this.hidID2.Value = Convert.ToString(iDownID);

                this.hidSort.Value = Convert.ToString(iUpSort);
                this.hidSort2.Value = Convert.ToString(iDownSort);
          
                //step 2# 执行交换事件
                if (WoFormulaModSort != null)
                {
                    // Direction is carried only by which event fires, since the hidden fields are
                    // filled the same way for both moves.
                    WoFormulaModSort();
                }

                //step 3#  选中对应行
                for (int index = 0; index < this.gvModSort.Rows.Count; index++)
                {
                    // Same reselection as in btnUp_Click, keyed on the moved row's id.
                    string hidValue = gvModSort.DataKeys[index].Values[0].ToString();
                    if (hidValue == iUpID.ToString())
                    {
                        this.gvModSort.SelectedIndex = gvModSort.Rows[index].RowIndex;
                        break;
                    }
                }

                ScriptManager.RegisterStartupScript(UpdatePanelModSort, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divWorkOrderModList');", true);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort,"");
            }
        }
    }
}
