/*
 * Shows the home page for the selected machine: a machine drop-down and a short list of its work
 * orders. On first load the machine table is fetched as JSON, cached in ViewState and bound to the
 * drop-down, and the machine stored in Session is selected again. GetMachineInfo then copies the
 * selected machine's row into Session and the static Mtd settings, and later calls read those
 * values. The connection test and BindWorkOrder both depend on them. Session["EquipType"] decides
 * which service fills the list and which weight fields each row shows, and ViewState["RowNum"]
 * limits how many rows are shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Newtonsoft.Json;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    /// <summary>
    /// 手机端首页
    /// </summary>
    public class Index : page_template.mBasePage
    {
        protected DropDownList ddlMachine;
        protected UpdatePanel UpdatePanel1;
        protected Repeater RptWorkOrder;
        protected LinkButton lbReadMore;

        /// <summary>
        /// Runs its work only on the first request; postbacks go to the event handlers. The order
        /// matters: BindMachine fills ViewState["MachineInfo"], GetMachineInfo needs that table,
        /// and GetMachineInfo sets the Session["MachineIP"] that the connection test reads.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    BindMachine();

                    // With an empty drop-down GetMachineInfo is skipped, so Session keeps whatever
                    // machine values it already held.
                    if (ddlMachine.Items.Count > 0)
                    {
                        GetMachineInfo(ddlMachine.SelectedValue.ToString());
                    }

                    // When the connection test fails, EquipType is cleared and the method returns
                    // before RowNum is set and the work orders are bound.
                    if (!Mtd.IntegratedDbMode)
                    {
                        if (!Mtd.TestPCConn(Session["MachineIP"].ToString()))
                        {
                            Session["EquipType"] = string.Empty;
                            string msg = SysMsg.A0011;
                            ShowMsgbox(msg, UpdatePanel1);
                            return;
                        }
                    }

                    // RowNum is how many work orders are shown; it starts at 5 and
                    // lbReadMore_Click adds 5 per click.
                    ViewState["RowNum"] = 5;

                    BindWorkOrder();
                }
            }
            catch (Exception ex)
            {
                // BindMachine and BindWorkOrder rethrow, so their errors end up in this message
                // box inside the update panel.
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// The deserialized table is kept in ViewState so that GetMachineInfo can look up a
        /// machine's row on later postbacks without calling the service again.
        /// </summary>
        public void BindMachine()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.sysGetMachineInfo(Mtd.BU_Code));

                ViewState["MachineInfo"] = dt;

                ddlMachine.DataValueField = "EquipCode";
                ddlMachine.DataTextField = "MachineName";
                ddlMachine.DataSource = dt;
                ddlMachine.DataBind();

                // Restores the machine chosen earlier in this session, so returning to the page
                // keeps the same selection.
                if (!string.IsNullOrWhiteSpace(Session["EquipCode"].ToString()))
                {
                    DataRow[] dr = ((DataTable)ViewState["MachineInfo"]).Select(" EquipCode='" + Session["EquipCode"].ToString() + "'");
                    if (dr.Count() > 0)
                    {
                        // The index comes from the row's Num column minus one, so Num must be the
                        // 1-based position of the row in the bound table. For example, Num 3
                        // selects the third item (index 2).
                        ddlMachine.SelectedIndex = Convert.ToInt32(dr[0]["Num"].ToString()) - 1;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Finds the cached row whose EquipCode matches and copies its columns into Session and
        /// Mtd. If no row matches, or the cache is empty, nothing changes. The optional columns are
        /// only copied when they are not DBNull, so a null column keeps the value left by the
        /// previous machine.
        /// </summary>
        public void GetMachineInfo(string EquipCode)
        {
            try
            {
                if (ViewState["MachineInfo"] != null)
                {
                    DataRow[] dr = ((DataTable)ViewState["MachineInfo"]).Select(" EquipCode='" + EquipCode + "'");
                    if (dr.Count() > 0)
                    {
                        Session["EquipType"] = dr[0]["EquipType"].ToString();
                        Session["EquipCode"] = EquipCode;
                        Session["MachineID"] = Convert.ToInt32(dr[0]["MachineID"].ToString());
                        Session["MachineIP"] = dr[0]["MachineIP"].ToString();
                        Session["MachineDBIP"] = dr[0]["MachineDBIP"].ToString();
                        Session["MachineDBName"] = dr[0]["MachineDBName"].ToString();
                        Session["MachineType"] = Convert.ToInt32(dr[0]["MachineType"].ToString());
                        // The name comes from the drop-down's selected text rather than the row,
                        // so the selection must already point at this EquipCode. Both callers pass
                        // the selected value, so it does.
                        Session["MachineName"] = ddlMachine.SelectedItem.Text;

                        if (dr[0]["IsOnLineManualScale"] != DBNull.Value)
                        {
                            Session["IsOnLineManualScale"] = Convert.ToBoolean(dr[0]["IsOnLineManualScale"].ToString());
                        }

                        //是否允许覆盖在线配方

                        if (dr[0]["AllowDeleteFormula"] != DBNull.Value)
                        {
                            Mtd.AllowDeleteFormula = Convert.ToBoolean(dr[0]["AllowDeleteFormula"].ToString());
                        }

                        //密炼进胶温度

                        if (dr[0]["UseConstantTempMixing"] != DBNull.Value)
                        {
                            Mtd.UseConstantTempMixing = Convert.ToBoolean(dr[0]["UseConstantTempMixing"].ToString());
                        }

                        //开放炼胶称

                        if (dr[0]["RubberScaleExist"] != DBNull.Value)
                        {
                            Mtd.RubberScaleExist = Convert.ToBoolean(dr[0]["RubberScaleExist"].ToString());
                        }

                        if (dr[0]["UseAutomaticControl"] != DBNull.Value)
                        {
                            Mtd.UseAutomaticControl = Convert.ToBoolean(dr[0]["UseAutomaticControl"].ToString());
                        }

                        if (dr[0]["ScaleType"] != DBNull.Value)
                        {
                            // The first character gives the master scale type and the second the
                            // assistant type. For example, "AB" gives master "A" and assistant
                            // "B". A one-character value sets only the master type and leaves
                            // AssistantScaleType as it was. Characters after the second are
                            // ignored.
                            string st = dr[0]["ScaleType"].ToString();
                            if (st.Length == 1)
                            {
                                Mtd.MasterScaleType = st.Substring(0, 1).ToString();
                            }
                            else
                            {
                                Mtd.MasterScaleType = st.Substring(0, 1).ToString();
                                Mtd.AssistantScaleType = st.Substring(1, 1).ToString();
                            }
                        }


                        // Runs only after every Session and Mtd value for the machine has been
                        // stored, and only when a matching row was found.
                        MasterControlLoad();

                    }
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Unlike Page_Load, a failed connection does not stop the work-order rebind here. In
        /// non-integrated mode EquipType is kept. In integrated mode the test runs only when
        /// UseAutomaticControl is set, and then EquipType is cleared.
        /// </summary>
        protected void ddlMachine_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GetMachineInfo(ddlMachine.SelectedValue.ToString());

                if (!Mtd.IntegratedDbMode)
                {
                    if (!Mtd.TestPCConn(Session["MachineIP"].ToString()))
                    {
                        MasterControlLoad();
                        string msg = SysMsg.A0011;
                        ShowMsgbox(msg, UpdatePanel1);
                    }
                }
                else
                {
                    if (Mtd.UseAutomaticControl)
                    {
                        if (!Mtd.TestPCConn(Session["MachineIP"].ToString()))
                        {
                            Session["EquipType"] = string.Empty;
                            MasterControlLoad();
                            string msg = SysMsg.A0011;
                            ShowMsgbox(msg, UpdatePanel1);
                        }
                    }
                }

                // Resets the page size so that a newly chosen machine starts with its first 5 work
                // orders.
                ViewState["RowNum"] = 5;

                BindWorkOrder();

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Calls the AWS or MWS service depending on Session["EquipType"]. If EquipType matches
        /// neither, jsonDt stays empty and Json.NET returns null for it, so the null branch hides
        /// Read More and the repeater is bound to nothing.
        /// </summary>
        public void BindWorkOrder()
        {
            try
            {
                DateTime? date2 = DateTime.Now;
                DateTime? date1 = DateTime.Now;

                List<string> ls = new List<string>();
                string jsonDt = string.Empty;

                if (Session["EquipType"].ToString() == EquipType.AWS)//全自动生产模式
                {
                    jsonDt = webManageService.awsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]),  Convert.ToInt32(Session["MachineType"]), "", date2, date1, JsonConvert.SerializeObject(ls), true);
                }
                else if (Session["EquipType"].ToString() == EquipType.MWS)//人工生产模式
                {
                    jsonDt = webManageService.mwsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(HttpContext.Current.Session["MachineID"]), "", date2, date1, JsonConvert.SerializeObject(ls), true);
                }


                DataTable dtnew = JsonConvert.DeserializeObject<DataTable>(jsonDt);

                if (dtnew != null)
                {
                    int num = (int)ViewState["RowNum"];
                    if (dtnew.Rows.Count > num)
                    {
                        lbReadMore.Visible = true;
                        // The loop has no increment on purpose: each removal shifts the next row
                        // into index num, until exactly num rows are left. For example, with 12
                        // rows and num 5, seven removals leave rows 0 to 4 and Read More is shown.
                        // With exactly 5 rows, Read More is hidden.
                        for (int i = num; i < dtnew.Rows.Count; )
                        {
                            dtnew.Rows.RemoveAt(i);
                        }
                    }
                    else
                    {
                        lbReadMore.Visible = false;
                    }
                }
                else
                {
                    lbReadMore.Visible = false;
                }

                RptWorkOrder.DataSource = dtnew;
                RptWorkOrder.DataBind();
                SetRepeaterLang(RptWorkOrder);

                List<string> hIds = new List<string> { "divOrderWeight", "divMOrderWeight", "divFinishWeight", "divMFinishWeight" };
                SetRepeaterLangs(RptWorkOrder,hIds);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds 5 to the page size and fetches the whole list again, then trims it to the new size.
        /// </summary>
        protected void lbReadMore_Click(object sender, EventArgs e)
        {
            try
            {
                ViewState["RowNum"] = (int)ViewState["RowNum"] + 5;
                BindWorkOrder();

                // A key built from the current ticks makes each registration unique, so the client
                // functions run again after every partial postback.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "SetTitleClick();SetWoColor();GotoFooter();", true);

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// Each row has four weight elements, and the pair for the other equipment type is hidden.
        /// If EquipType matches neither type, all four stay visible.
        /// </summary>
        protected void RptWorkOrder_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (Session["EquipType"].ToString() == EquipType.AWS)
            {
                e.Item.FindControl("divMOrderWeight").Visible = false;
                e.Item.FindControl("divMFinishWeight").Visible = false;
            }
            else if (Session["EquipType"].ToString() == EquipType.MWS)
            {
                e.Item.FindControl("divOrderWeight").Visible = false;
                e.Item.FindControl("divFinishWeight").Visible = false;
            }
        }
    }
}
