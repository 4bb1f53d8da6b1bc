/*
 * Lists the current machine's work orders with OrderState 1 and lets the user move one of them up
 * or down. BindWorkOrder fetches the orders as JSON from the web service, saves the table in
 * ViewState and binds the repeater. The up and down handlers read that saved table, find the
 * neighbouring row, pass both rows' ids and SortID values to the service, and then rebind.
 * Page_Load binds only on the first request, so every later postback depends on ViewState["dtWO"]
 * from an earlier bind.
 */
namespace AutoScaleWeb.m.WebPage
{
    using AutoScaleWeb.BLL;
    using AutoScaleWeb.Common;
    using AutoScaleWeb.page_template;
    using Newtonsoft.Json;
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class mws_WorkOrderSort : mBasePage
    {
        protected Label lblHome;
        protected Label lblWorkOrderManagement;
        protected Label lblWorkOrderSort;
        protected Repeater RptWorkOrder;
        protected UpdatePanel UpdatePanel1;

        public void BindWorkOrder()
        {
            try
            {
                // The machine comes from Session["MachineID"]; Convert.ToInt32 turns a missing
                // value into 0.
                DataTable table = JsonConvert.DeserializeObject<DataTable>(this.webManageService.mwsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), "", null, null, "", true));
                // A DataTable bound to a Repeater is read through its DefaultView, so this filter
                // limits the list to OrderState 1 rows.
                table.DefaultView.RowFilter = "OrderState=1";
                this.ViewState["dtWO"] = table;
                this.RptWorkOrder.DataSource = table;
                this.RptWorkOrder.DataBind();
                base.SetRepeaterLang(this.RptWorkOrder);
                // The ticks-based key differs on each call, so SetTitleClick is queued again after
                // every bind in the partial update.
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, base.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();", true);
            }
            catch
            {
                throw;
            }
        }

        protected void lbDn_Click(object sender, EventArgs e)
        {
            try
            {
                int id = int.Parse(((LinkButton) sender).CommandArgument);
                int sortId = 0;
                int neighbourId = 0;
                int neighbourSortId = 0;
                DataTable table = (DataTable) this.ViewState["dtWO"];
                // Rebuilds the OrderState 1 view over the saved table with no sort, so row
                // positions match the list the user saw; position i+1 is the row shown directly
                // below.
                DataView rows = new DataView(table, "OrderState=1", "", DataViewRowState.CurrentRows);
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i]["id"].ToString() == id.ToString())
                    {
                        sortId = int.Parse(rows[i]["SortID"].ToString());
                        // The last row has nothing below it, so the method returns without calling
                        // the service or rebinding. If the id is not found at all, the loop ends
                        // and only a rebind happens.
                        if (i == (rows.Count - 1))
                        {
                            return;
                        }
                        neighbourId = int.Parse(rows[i + 1]["id"].ToString());
                        neighbourSortId = int.Parse(rows[i + 1]["SortID"].ToString());
                        this.webManageService.mwsUpdateWorkOrderSort(id, neighbourId, sortId, neighbourSortId);
                        break;
                    }
                }
                this.BindWorkOrder();
            }
            catch (Exception exception)
            {
                base.ShowMsgbox(exception.Message, this.UpdatePanel1, "");
            }
        }

        protected void lbUP_Click(object sender, EventArgs e)
        {
            try
            {
                int id = int.Parse(((LinkButton) sender).CommandArgument);
                int sortId = 0;
                int neighbourId = 0;
                int neighbourSortId = 0;
                DataTable table = (DataTable) this.ViewState["dtWO"];
                DataView rows = new DataView(table, "OrderState=1", "", DataViewRowState.CurrentRows);
                for (int i = 0; i < rows.Count; i++)
                {
                    if (rows[i]["id"].ToString() == id.ToString())
                    {
                        sortId = int.Parse(rows[i]["SortID"].ToString());
                        // Mirrors lbDn_Click: the first row has nothing above it and returns
                        // early, and otherwise the row at i-1 is the neighbour. Example: with rows
                        // A, B and C, clicking up on C passes C's and B's ids and SortIDs.
                        if (i == 0)
                        {
                            return;
                        }
                        neighbourId = int.Parse(rows[i - 1]["id"].ToString());
                        neighbourSortId = int.Parse(rows[i - 1]["SortID"].ToString());
                        this.webManageService.mwsUpdateWorkOrderSort(id, neighbourId, sortId, neighbourSortId);
                        break;
                    }
                }
                this.BindWorkOrder();
            }
            catch (Exception exception)
            {
                base.ShowMsgbox(exception.Message, this.UpdatePanel1, "");
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!base.IsPostBack)
                {
                    this.ViewState["dtWO"] = null;
                    this.BindWorkOrder();
                }
            }
            catch (Exception exception)
            {
                base.ShowMsgbox(exception.Message, this.UpdatePanel1, "");
            }
        }
    }
}
