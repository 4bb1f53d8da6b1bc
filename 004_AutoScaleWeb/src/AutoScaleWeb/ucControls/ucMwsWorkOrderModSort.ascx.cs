/*
 * A reorder panel for a list of work orders. Each row is keyed by its id and SortID; the user
 * selects a row and presses Up or Down. The button handler writes the selected row's id and sort
 * into hidID and hidSort, and the neighbour's id and sort into hidID2 and hidSort2. It then raises
 * WoFormulaSort for Up or WoFormulaModSort for Down. The host does the actual reordering.
 * Afterwards the control reselects the moved order by its id, so the selection follows the order.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace AutoScaleWeb.ucControls
{
    public class ucMwsWorkOrderModSort : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblWOModSortTitle;
        protected UpdatePanel UpdatePanelModSort;
        protected GridView gvWorkOrder;
        protected HiddenField hidID;
        protected HiddenField hidSort;
        protected Button btnUp;
        protected HiddenField hidID2;
        protected HiddenField hidSort2;
        protected Button btnDown;

        public string Title
        {
            set { lblWOModSortTitle.Text = value; }
        }
        public DataTable dtWorkOrder
        {
            set
            {
                this.gvWorkOrder.DataSource = value;
                // Key order matters: Values[0] is read as the id and Values[1] as the sort value
                // in both move handlers.
                gvWorkOrder.DataKeyNames = new string[] { "id", "SortID" };
                this.gvWorkOrder.DataBind();
            }
        }


        public string ID
        {
            // The getter reads the hidden field, not the control's own ID.
            get { return hidID.Value; }
            //Mono在子控件建立前按标记设置ID: 那是控件自身的ID
            set { if (hidID == null) { base.ID = value; return; } hidID.Value = value; }
        }
        public string ID2
        {
            get { return hidID2.Value; }
            set { hidID2.Value = value; }
        }
        public string Sort
        {
            get { return hidSort.Value; }
            set { hidSort.Value = value; }
        }
        public string Sort2
        {
            get { return hidSort2.Value; }
            set { hidSort2.Value = value; }
        }

        public event ParamEventArgs WoFormulaSort;
        public event ParamEventArgs WoFormulaModSort;

        protected void Page_Load(object sender, EventArgs e)
{
            try
            {
                if (!IsPostBack)
                {
                    // Sets the initial ViewState entries only on the first request.
                    ViewState["isDefault"] = true;
                    ViewState["WOSelectedIndex"] = -1;
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort, "");
            }
}
        protected void gvWorkOrder_PreRender(object sender, EventArgs e)
        {
            try
            {
                pb.CreateHeaderRow(gvWorkOrder);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort, "");
            }
        }
        protected void gvWorkOrder_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions options = new PostBackOptions(this);
                    options.AutoPostBack = false; options.PerformValidation = false; options.RequiresJavaScriptProtocol = true;
                    string eventTarget = this.Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex);
                    // Only rows in the Normal, Alternate, Selected, or Alternate plus Selected
                    // states get the click-to-select postback; rows in other states such as edit
                    // get no handler.
                    if (e.Row.RowState == DataControlRowState.Normal || e.Row.RowState == DataControlRowState.Alternate || e.Row.RowState == DataControlRowState.Selected || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", eventTarget);
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort, "");
            }
        }
        protected void gvWorkOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvWorkOrder.SelectedRow == null)
                {
                    return;
                }
                GridViewRow row = this.gvWorkOrder.SelectedRow;
                int index = this.gvWorkOrder.SelectedIndex;
                // Remembers the chosen row index in ViewState.
                ViewState["WOSelectedIndex"] = index;
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort, "");
            }
        }
        protected void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                // Up moves the selected row toward index 0, so its partner is the row above.
                int index = gvWorkOrder.SelectedIndex;
                // A grid with one row is treated as row 0, which then returns because there is
                // nothing to swap with.
                if (gvWorkOrder.Rows.Count == 1)
                {
                    index = 0;
                }
                if (index == 0) return;
                // For example, with row 3 holding id 17 and sort 4 and row 2 holding id 9 and sort
                // 3, the hidden fields become hidID 17, hidSort 4, hidID2 9 and hidSort2 3.
                int sel_id = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[0].ToString());
                int sel_sort = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[1].ToString());
                if (index > 0)
                    index--;

                int id2 = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[0].ToString());
                int sort2 = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[1].ToString());
                hidID.Value = Convert.ToString(sel_id);
                hidID2.Value = Convert.ToString(id2);
                hidSort.Value = Convert.ToString(sel_sort);
                hidSort2.Value = Convert.ToString(sort2);
                if (WoFormulaSort != null) WoFormulaSort();
                // If the handler rebinds the grid in the new order, this loop finds the row whose
                // id equals the moved order's id and selects it there.
                for (int i = 0; i < gvWorkOrder.Rows.Count; ++i)
                {
                    if (gvWorkOrder.DataKeys[i].Values[0].ToString() == sel_id.ToString())
                    {
                        gvWorkOrder.SelectedIndex = gvWorkOrder.Rows[i].RowIndex;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort, "");
            }
        }
        protected void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                int index = gvWorkOrder.SelectedIndex;
                // The last row has no row below it, so Down ends here.
                if (index == gvWorkOrder.Rows.Count - 1) return;
                int sel_id = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[0].ToString());
                int sel_sort = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[1].ToString());
                // The partner is the next row, so the order at index n is paired with the one at
                // n+1.
                index++;

                int id2 = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[0].ToString());
                int sort2 = Convert.ToInt32(gvWorkOrder.DataKeys[index].Values[1].ToString());
                hidID.Value = Convert.ToString(sel_id);
                hidID2.Value = Convert.ToString(id2);
                hidSort.Value = Convert.ToString(sel_sort);
                hidSort2.Value = Convert.ToString(sort2);
                if (WoFormulaModSort != null) WoFormulaModSort();
                for (int i = 0; i < gvWorkOrder.Rows.Count; ++i)
                {
                    if (gvWorkOrder.DataKeys[i].Values[0].ToString() == sel_id.ToString())
                    {
                        gvWorkOrder.SelectedIndex = gvWorkOrder.Rows[i].RowIndex;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelModSort, "");
            }
        }
    }
}
