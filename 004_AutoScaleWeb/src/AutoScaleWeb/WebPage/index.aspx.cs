/*
 * Lets the user choose a machine and lists that machine's work orders. On first load the dropdown
 * is filled from the web service, and that table is kept in ViewState. The selected machine's row
 * is copied into Session and into settings on Mtd. If the machine cannot be reached, a message is
 * shown; otherwise column units are adjusted and work orders are bound. BindMachine must run
 * before GetMachineInfo, which reads ViewState["MachineInfo"]. GetMachineInfo must run before
 * BindWorkOrder, which reads Session["EquipType"], ["MachineID"] and ["MachineType"]. Grid
 * handlers colour rows by order state, build the extra header row and handle paging.
 */
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using AutoScaleWeb.page_template;
using AutoScaleWeb.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.WebPage
{
    /// <summary>
    /// 排程首页
    /// </summary>
    public partial class index : BasePage
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    BindMachine();
                    if (ddlMachine.Items.Count > 0)
                    {
                        // After BindMachine the selected value is either the machine already in
                        // Session["EquipCode"] or the first item.
                        GetMachineInfo(ddlMachine.SelectedValue.ToString());
                    }
                    #region 当前机台无法连接主机时弹信息框
                    // Outside integrated DB mode the machine must always answer; the IP tested is
                    // the one GetMachineInfo just stored in Session.
                    if ((!Mtd.IntegratedDbMode && !Mtd.TestPCConn(Session["MachineIP"].ToString())))//机台无法与主机连通
                    {
                        string sysMsgInfo = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = sysMsgInfo;
                        // A new GUID key each time keeps ScriptManager from treating this
                        // registration as a duplicate.
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "OnbtnMess();", true);
                        // Returning here skips the header units and work order binding, so the
                        // grid stays empty.
                        return;
                    }
                    #endregion
                    SetGVHeaderText();
                    BindWorkOrder();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }
        /// <summary>
        /// 下拉框值发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlMachine_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                GetMachineInfo(ddlMachine.SelectedValue.ToString());
                #region 当前机台无法连接主机时弹信息框
                // Non-integrated mode always tests the connection. Integrated mode tests it only
                // when UseAutomaticControl is set, a flag GetMachineInfo has just refreshed for
                // this machine.
                if ((!Mtd.IntegratedDbMode && !Mtd.TestPCConn(Session["MachineIP"].ToString())))//机台无法与主机连通
                {
                    MasterControlLoad();//刷新当前机台显示信息
                    string sysMsgInfo = SysMsg.A0011;
                    ucMessageInfo.lblMessageInfo = sysMsgInfo;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "OnbtnMess();", true);
                    // endResponse false means no ThreadAbortException is thrown, so the catch
                    // below is not triggered by the redirect.
                    Response.Redirect("~/WebPage/index.aspx", false);
                    return;
                }
                // Unlike the branch above, this failure does not redirect; the page stays and only
                // shows the message.
                if (Mtd.IntegratedDbMode && Mtd.UseAutomaticControl && (!Mtd.TestPCConn(Session["MachineIP"].ToString())))
                {
                    MasterControlLoad();//刷新当前机台显示信息
                    string sysMsgInfo = SysMsg.A0011;
                    ucMessageInfo.lblMessageInfo = sysMsgInfo;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "OnbtnMess();", true);
                    return;
                }
                #endregion
                BindWorkOrder();
                // The redirect turns the postback into a fresh GET. Page_Load then rebuilds
                // everything, and BindMachine positions the dropdown from the Session["EquipCode"]
                // just saved.
                Response.Redirect("~/WebPage/index.aspx", false);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }
        /// <summary>
        /// 监听GirdView的预呈现。
        /// 解决多层表头问题。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvWorkOrder_PreRender(object sender, EventArgs e)
        {
            try
            {
                // Runs at PreRender, after any binding in this request, so the extra header row is
                // added to the final set of rows.
                CreateHeaderRow(gvWorkOrder);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }
        /// <summary>
        /// 数据行绑定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvWorkOrder_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    // Clicking a row calls the client-side rowSelect function.
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");

                    // 这行的State是否未排程
                    string State = gvWorkOrder.DataKeys[e.Row.RowIndex].Values[2].ToString();
                    if (State == WorkOrderState.UnProd)
                    {
                        // Unscheduled orders are orange and orders in production are green; every
                        // other state keeps the default colour.
                        e.Row.ForeColor = Color.FromArgb(230, 146, 4);
                    }
                    else if (State == WorkOrderState.Proding)//正在生产中
                    {
                        e.Row.ForeColor = Color.FromArgb(18, 250, 177);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }
        /// <summary>
        /// 分页切换时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvWorkOrder_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gvTemp = sender as GridView;
                int pageIndex = 0;
                // A NewPageIndex of -3 is the case where the target page is read from the
                // txtNewPageIndex box inside the ucGridViewPage pager template.
                if (e.NewPageIndex == -3)
                {
                    TextBox txtNewPage = null;//定义新页的索引值
                    if (gvTemp.BottomPagerRow != null)
                    {
                        txtNewPage = gvTemp.BottomPagerRow.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox;
                    }
                    if (txtNewPage != null)
                    {
                        // The box holds a 1-based page number. Text that is not a number makes
                        // int.Parse throw, and the catch below shows that as an alert.
                        pageIndex = int.Parse(txtNewPage.Text) - 1;
                    }
                }
                else
                {
                    pageIndex = e.NewPageIndex;
                }
                // This clamps the index into range. With PageCount 5, typing 9 gives 8 and then 4;
                // typing 0 gives -1 and then 0.
                pageIndex = pageIndex < 0 ? 0 : pageIndex;
                //给予新页最大索引值的限制
                pageIndex = pageIndex >= gvTemp.PageCount ? gvTemp.PageCount - 1 : pageIndex;
                //设置GridView控件的索引值为用户选取的索引值。
                gvTemp.PageIndex = pageIndex;

                // The grid keeps no data source across postbacks, so it must be bound again after
                // PageIndex changes.
                BindWorkOrder();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
            }
        }

        /// <summary>
        /// 绑定机台信息
        /// </summary>
        public void BindMachine()
        {
            try
            {
                string strResult = webManageService.sysGetMachineInfo(Mtd.BU_Code);
                DataTable dtMachInfo = JsonConvert.DeserializeObject<DataTable>(strResult);
                // Kept in ViewState so later postbacks, such as a dropdown change, can find
                // machine rows without calling the service again.
                this.ViewState["MachineInfo"] = dtMachInfo;

                ddlMachine.DataValueField = "EquipCode";
                ddlMachine.DataTextField = "MachineName";
                ddlMachine.DataSource = dtMachInfo;
                ddlMachine.DataBind();

                #region 可切换的设备，点设备切换菜单的时候应该把下拉框的值定位到当前登录的设备
                if (!string.IsNullOrWhiteSpace(Session["EquipCode"].ToString()))
                {
                    // Single quotes are doubled so the code stays a valid string literal in the
                    // DataTable.Select filter.
                    DataRow[] drRow = ((DataTable)this.ViewState["MachineInfo"]).Select(string.Format(" EquipCode='{0}'", Session["EquipCode"].ToString().Replace("'", "''")));
                    if (drRow.Count() > 0)
                    {
                        // This relies on Num being the row's 1-based position in the dropdown; for
                        // example, Num 3 selects index 2.
                        ddlMachine.SelectedIndex = Convert.ToInt32(drRow[0]["Num"].ToString()) - 1;
                    }
                }
                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取当前机台信息
        /// </summary>
        /// <param name="EquipCode">设备编号</param>
        public void GetMachineInfo(string EquipCode)
        {
            try
            {
                if (this.ViewState["MachineInfo"] != null)
                {
                    // A null code becomes empty, which matches no row and leaves Session
                    // unchanged.
                    DataRow[] drRow = ((DataTable)this.ViewState["MachineInfo"]).Select(string.Format(" EquipCode='{0}'", (EquipCode ?? string.Empty).Replace("'", "''")));
                    if (drRow.Count() > 0)
                    {
                        Session["EquipType"] = drRow[0]["EquipType"].ToString();//设备类型
                        Session["EquipCode"] = EquipCode;
                        Session["MachineID"] = Convert.ToInt32(drRow[0]["MachineID"].ToString());
                        Session["MachineIP"] = drRow[0]["MachineIP"].ToString();
                        Session["MachineDBIP"] = drRow[0]["MachineDBIP"].ToString();
                        Session["MachineDBName"] = drRow[0]["MachineDBName"].ToString();
                        Session["MachineType"] = Convert.ToInt32(drRow[0]["MachineType"].ToString());//用于区分哪一家供应商的机台
                        // The display name comes from the dropdown's selected text, not from the
                        // table row.
                        Session["MachineName"] = ddlMachine.SelectedItem.Text;

                        //获取机台是否线上设备
                        if (!drRow[0].IsNull("IsOnLineManualScale"))
                        {
                            Session["IsOnLineManualScale"] = Convert.ToBoolean(drRow[0]["IsOnLineManualScale"].ToString());
                        }
                        //获取是否允许删除配方
                        if (!drRow[0].IsNull("AllowDeleteFormula"))
                        {
                            // These flags are stored on Mtd rather than in Session.
                            Mtd.AllowDeleteFormula = Convert.ToBoolean(drRow[0]["AllowDeleteFormula"].ToString());
                        }
                        //获取当前是否启用恒温加料单一温度
                        if (!drRow[0].IsNull("UseConstantTempMixing"))
                        {
                            Mtd.UseConstantTempMixing = Convert.ToBoolean(drRow[0]["UseConstantTempMixing"].ToString());
                        }
                        //获取是否存在胶片称；
                        if (!drRow[0].IsNull("RubberScaleExist"))
                        {
                            Mtd.RubberScaleExist = Convert.ToBoolean(drRow[0]["RubberScaleExist"].ToString());
                        }
                        //获取是否启用自动化管控；
                        if (!drRow[0].IsNull("UseAutomaticControl"))
                        {
                            Mtd.UseAutomaticControl = Convert.ToBoolean(drRow[0]["UseAutomaticControl"].ToString());
                        }
                        //获取有几个称聚合物称和填料称及称桶方式
                        if (!drRow[0].IsNull("ScaleType"))
                        {
                            Mtd.ScaleType = drRow[0]["ScaleType"].ToString();
                            //将一主称二辅称的类型分别赋值
                            string strScaleType = drRow[0]["ScaleType"].ToString();
                            // One character sets only the master type and leaves
                            // AssistantScaleType as it was. Otherwise the first two characters are
                            // used; for example, "AB" gives master "A" and assistant "B", and any
                            // further characters are ignored.
                            if (strScaleType.Length == 1)
                            {
                                Mtd.MasterScaleType = strScaleType.Substring(0, 1).ToString();
                            }
                            else
                            {
                                Mtd.MasterScaleType = strScaleType.Substring(0, 1).ToString();
                                Mtd.AssistantScaleType = strScaleType.Substring(1, 1).ToString();
                            }
                        }
                        MasterControlLoad();
                    }
                }

                #region 刷新数据;
                // The grid is cleared whenever this runs, even when no row matched, so stale
                // orders from the previous machine are not shown.
                gvWorkOrder.DataSource = null;
                gvWorkOrder.DataBind();
                #endregion
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 绑定工单
        /// </summary>
        public void BindWorkOrder()
        {
            try
            {
                DateTime? OrderLastProdTime = DateTime.Now;
                DateTime? OrderProdDate = DateTime.Now;
                // An empty list is sent, which serializes to "[]".
                List<string> lstParam = new List<string>();

                string strResult = string.Empty;
                // Only AWS and MWS machines query the service; for any other type strResult stays
                // empty before deserialization.
                if (Session["EquipType"].ToString() == EquipType.AWS)
                {
                    strResult = webManageService.awsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), "", OrderLastProdTime, OrderProdDate, JsonConvert.SerializeObject(lstParam), true);
                }
                else if (Session["EquipType"].ToString() == EquipType.MWS)
                {
                    strResult = webManageService.mwsGetWorkOrder(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), "", OrderLastProdTime, OrderProdDate, JsonConvert.SerializeObject(lstParam), true);
                }
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(strResult);

                gvWorkOrder.DataSource = dt;
                // The key order here is what gvWorkOrder_RowDataBound depends on when it reads
                // Values[2].
                gvWorkOrder.DataKeyNames = new string[] { "id", "WorkOrderNo", "OrderState" };
                gvWorkOrder.DataBind();

                // 配置gv显示多语言
                gv = gvWorkOrder;
                // gv must be set first because gvPageControlLang is called at once with null
                // arguments. Its return value is subscribed to DataBound, so it affects later
                // DataBind calls, not the one above. Each call adds another subscription within
                // this page instance.
                gvWorkOrder.DataBound += gvPageControlLang(null, null);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 表列标题，根据当前机台进行修改
        /// </summary>
        public void SetGVHeaderText()
        {
            try
            {
                // The dropdown value is the equipment code, and the units follow whichever type
                // marker it contains. AWS shows grams and MWS shows kilograms; for example, an AWS
                // machine turns "Weight(kg)" into "Weight(g)".
                if (ddlMachine.SelectedValue.ToString().Contains(EquipType.AWS))
                {
                    for (int i = 0; i < gvWorkOrder.Columns.Count; i++)
                    {
                        if (gvWorkOrder.Columns[i].HeaderText.Contains("(kg)"))
                        {
                            gvWorkOrder.Columns[i].HeaderText = gvWorkOrder.Columns[i].HeaderText.Replace("(kg)", "(g)");
                        }
                    }
                }
                else if (ddlMachine.SelectedValue.ToString().Contains(EquipType.MWS))
                {
                    for (int i = 0; i < gvWorkOrder.Columns.Count; i++)
                    {
                        if (gvWorkOrder.Columns[i].HeaderText.Contains("(g)"))
                        {
                            gvWorkOrder.Columns[i].HeaderText = gvWorkOrder.Columns[i].HeaderText.Replace("(g)", "(kg)");
                        }
                    }
                }
            }
            catch
            {
                throw;
            }

        }

        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                // Hides the MessagePopX popup inside the update panel once the message box is
                // cancelled.
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void btnMess_Click(object sender, EventArgs e)
        {
            // Queues the client-side showMessageInfo call with a fresh key, so every click emits
            // it again.
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "showMessageInfo();", true);
        }
    }
}
