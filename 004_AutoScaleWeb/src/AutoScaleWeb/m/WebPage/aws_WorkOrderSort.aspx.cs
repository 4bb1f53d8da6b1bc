/*
 * Lists the current machine's work orders with OrderState 1 and lets the user move one up or down.
 * Each move swaps the SortID values of two neighbouring rows through awsUpdateWorkOrderSort, then
 * reloads the list from the service. The full result is kept in ViewState["dtWO"], and the click
 * handlers filter it again so that positions match the rows on screen.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    public class aws_WorkOrderSort : page_template.mBasePage
    {
        protected Label lblHome;
        protected Label lblWorkOrderManagement;
        protected Label lblWorkOrderSort;
        protected UpdatePanel UpdatePanel1;
        protected Repeater RptWorkOrder;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!Page.IsPostBack)
                {
                    ViewState["dtWO"] = null;
                    BindWorkOrder();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        public void BindWorkOrder()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]),Convert.ToInt32(Session["MachineType"]), "", null, null, "", true));
                // The repeater binds through DefaultView, so it shows only rows with OrderState 1.
                // The table kept in ViewState is not reduced by this filter, which is why the
                // handlers apply the filter again themselves.
                dt.DefaultView.RowFilter = "OrderState=1";

                ViewState["dtWO"] = dt;

                RptWorkOrder.DataSource = dt;
                RptWorkOrder.DataBind();
                SetRepeaterLang(RptWorkOrder);

                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();", true);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The clicked row's id comes from CommandArgument, and its neighbour is the row before it
        /// in the filtered order. For example, with A (SortID 10) above B (SortID 20), clicking up
        /// on B calls awsUpdateWorkOrderSort(B, A, 20, 10). The first row returns without
        /// rebinding. An id that is not found makes no update but still reloads.
        /// </summary>
        protected void lbUP_Click(object sender, EventArgs e)
        {
            try
            {
                int id = int.Parse(((LinkButton)sender).CommandArgument);

                //上一个工单序号
                int orderSortID1 = 0;

                int orderid2 = 0;
                int orderSortID2 = 0;

                DataTable dtorder = new DataView((DataTable)ViewState["dtWO"], "OrderState=1", "", DataViewRowState.CurrentRows).ToTable();

                for (int i = 0; i < dtorder.Rows.Count; i++)
                {
                    if (dtorder.Rows[i]["id"].ToString() == id.ToString())
                    {
                        orderSortID2 = int.Parse(dtorder.Rows[i]["SortID"].ToString());

                        if (i == 0)
                            return;

                        orderid2 = int.Parse(dtorder.Rows[i - 1]["id"].ToString());
                        orderSortID1 = int.Parse(dtorder.Rows[i - 1]["SortID"].ToString());

                        webManageService.awsUpdateWorkOrderSort(id, orderid2, orderSortID2, orderSortID1);
                        break;
                    }

                }

                BindWorkOrder();

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Mirrors lbUP_Click using the row after the clicked one. Clicking down on A in the
        /// example above calls awsUpdateWorkOrderSort(A, B, 10, 20). The last row returns without
        /// rebinding.
        /// </summary>
        protected void lbDn_Click(object sender, EventArgs e)
        {
            try
            {
                int id = int.Parse(((LinkButton)sender).CommandArgument);

                int orderSortID1 = 0;

                int orderid2 = 0;
                int orderSortID2 = 0;

                DataTable dtorder = new DataView((DataTable)ViewState["dtWO"], "OrderState=1", "", DataViewRowState.CurrentRows).ToTable();

                for (int i = 0; i < dtorder.Rows.Count; i++)
                {
                    if (dtorder.Rows[i]["id"].ToString() == id.ToString())
                    {
                        orderSortID2 = int.Parse(dtorder.Rows[i]["SortID"].ToString());

                        if (i == dtorder.Rows.Count - 1)
                            return;

                        orderid2 = int.Parse(dtorder.Rows[i + 1]["id"].ToString());
                        orderSortID1 = int.Parse(dtorder.Rows[i + 1]["SortID"].ToString());

                        webManageService.awsUpdateWorkOrderSort(id, orderid2, orderSortID2, orderSortID1);
                        break;
                    }

                }

                BindWorkOrder();

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
    }
}
