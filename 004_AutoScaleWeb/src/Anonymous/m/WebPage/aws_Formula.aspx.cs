/*
 * Lists the formulas of the machine held in session, narrowed by an optional formula group and an
 * optional text filter, and lets the user open, add or delete a formula. The first request clears
 * the stored group and binds both repeaters. Choosing a group or pressing Go rebinds the formula
 * list from the group in ViewState and the current filter text. Deleting takes two steps:
 * btnDelete_Click saves the formula's GUID, code and the clicked button's client ID in ViewState,
 * and then shows either the confirm dialog or a refusal message. wucDeleteConfirm_OKCompleted
 * reads those ViewState values back to delete the formula and rebind. Opening a formula hands it
 * to the next page through the Session keys FormulaGUID and FormulaCode.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using System.Data;
using AutoScaleWeb.m.uc;
using AutoScaleWeb.Common;
using Newtonsoft.Json;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_Formula : AutoScaleWeb.page_template.mBasePage
    {
        #region -Event-
        /// <summary>
        /// 畫面讀取事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // bindFormula reads this key, so it must be set before the first bind; on
                    // first load the service therefore receives an empty group string.
                    this.ViewState["FormulaGroup"] = string.Empty;
                    BindFormulaGroup();
                    bindFormula();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// 設定RptFormula
        /// </summary>
        private void bindFormula()
        {
            try
            {
                // Convert.ToInt32 turns a missing (null) session entry into 0 rather than
                // throwing. If ViewState holds no group, the empty string is passed instead.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormula(Mtd.BU_Code, Convert.ToInt32(System.Web.HttpContext.Current.Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), this.ViewState["FormulaGroup"] == null ? string.Empty : this.ViewState["FormulaGroup"].ToString()));
                string filter = txtFormulaFilter.Text.Trim();

                if (!string.IsNullOrEmpty(filter))
                {
                    DataView dv = new DataView(dt);
                    // The filter is applied in memory to the returned table and matches a
                    // substring of either column. For example, typing 50% becomes "FormulaCode
                    // like '%50[%]%' or FormulaName like '%50[%]%'", so the percent sign is
                    // matched literally.
                    dv.RowFilter = string.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", EscapeLikeValue(filter));
                    RptFormula.DataSource = dv;
                    RptFormula.DataBind();
                }
                else
                {
                    RptFormula.DataSource = dt;
                    RptFormula.DataBind();
                }
                // Each call registers the script under a new GUID key, so ScriptManager never
                // drops it as a duplicate of an earlier registration.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "SetTitleClick();", true);
                SetRepeaterLang(RptFormula);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 連結功能的事件 RptFormula
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnGotoURL(Object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                // CommandArgument is packed as url|guid|code, for example "page.aspx|G1|F01". That
                // sets Session FormulaGUID to G1 and FormulaCode to F01, then sends the browser to
                // page.aspx. With fewer than three parts nothing happens.
                string[] args = btn.CommandArgument.Split('|');
                if (args.Length >= 3)
                {
                    Session["FormulaGUID"] = args[1];
                    Session["FormulaCode"] = args[2];
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), DateTime.Now.Ticks.ToString(), "window.location.href='" + args[0] + "'", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// 刪除。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                Button btn = (Button)sender;
                string[] args = btn.CommandArgument.Split('|');
                // The button's client ID is kept so the later dialog callbacks can pass it to
                // ExpandTitleBySaveBtn.
                this.ViewState["sender"] = btn.ClientID;
                // The argument is expected as guid|code. With fewer than two parts, the values
                // stored by an earlier click are reused; if there are none, the ToString calls
                // below throw and the catch shows the error.
                if (args.Length >= 2)
                {
                    this.ViewState["FormulaGUID"] = args[0]; this.ViewState["FormulaCode"] = args[1];
                }

                FormulaModel model = new FormulaModel();
                model.Corp = Mtd.BU_Code;
                model.MachineID = Convert.ToInt32(Session["MachineID"]);
                model.GUID = this.ViewState["FormulaGUID"].ToString();
                model.FormulaCode = this.ViewState["FormulaCode"].ToString();
                // Deletion is offered when the service reports the formula deletable or when
                // Mtd.AllowDeleteFormula is true. Otherwise message A0025 is shown and nothing is
                // deleted.
                if (webManageService.awsCanBeDeleteFormula(JsonConvert.SerializeObject(model)) || Mtd.AllowDeleteFormula)
                {
                    //呼叫公用刪除Div
                    wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0053;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','');", true);
                }
                else
                {
                    string strmsg = SysMsg.A0025;
                    wucMessageInfo.lblMessageInfo = strmsg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','');", true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region -METHOD-
        /// <summary>
        /// 取處方群組
        /// </summary>
        /// <returns></returns>
        public DataTable GetFormulaGroupData()
        {
            // Returns the groups for the current corp and session machine, deserialised from the
            // service's JSON.
            return JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
        }
        /// <summary>
        /// 設定RptFormulaGroup
        /// </summary>
        public void BindFormulaGroup()
        {
            try
            {
                DataTable dt = GetFormulaGroupData();
                // Rows whose id column reads "0" are removed before the group repeater is bound.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["id"].ToString() == "0")
                    {
                        dt.Rows.RemoveAt(i);
                    }
                }
                RptFormulaGroup.DataSource = dt;
                RptFormulaGroup.DataBind();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 將字串轉為 RowFilter LIKE 可用的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeLikeValue(string value)
        {
            // Builds a value for a DataView LIKE pattern. Wildcards and brackets are wrapped in
            // brackets so they match literally, and single quotes are doubled so they cannot end
            // the quoted literal.
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                // For example, O'Brien* becomes O''Brien[*].
                if (c == '*' || c == '%' || c == '[' || c == ']') sb.Append('[').Append(c).Append(']');
                else if (c == '\'') sb.Append("''");
                else sb.Append(c);
            }
            return sb.ToString();
        }
        #endregion

        #region -EVENT-RptFormulaGroup
        /// <summary>
        /// 選擇處方群組 RptFormulaGroup
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbFormulaGroupItem_Click(object sender, EventArgs e)
        {
            try
            {
                LinkButton btn = (LinkButton)sender;
                // The clicked item's CommandArgument becomes the group for every later bindFormula
                // call, including the rebind after a delete. The label shows the item's text.
                this.ViewState["FormulaGroup"] = btn.CommandArgument;
                lblFormulaGroup.Text = btn.Text;
                bindFormula();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// 點選Go查詢按鈕事件 FormulaGUID
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnGo_Click(object sender, EventArgs e)
        {
            try
            {
                // Rebinding picks up the current filter text together with the stored group.
                bindFormula();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// 新增處方
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("aws_FormulaAddNew.aspx");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region -uc.wucMessageInfo-
        /// <summary>
        /// wucMessageInfo Cancel事件
        /// </summary>
        protected void wucMessageInfo_CancelCompleted()
        {
            try
            {
                // Closes the message popup, re-expands the section of the button that started the
                // delete, and re-runs SetTitleClick.
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('MessagePopX');ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','');SetTitleClick();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region -uc.DeconfirmDialog-
        /// <summary>
        /// DeconfirmDialog 確定按鈕事件
        /// </summary>
        protected void wucDeleteConfirm_OKCompleted()
        {
            // Rebuilds the model from the GUID and code that btnDelete_Click stored. This handler
            // has no try/catch, so any failure propagates.
            FormulaModel model = new FormulaModel();
            model.Corp = Mtd.BU_Code;
            model.MachineID = Convert.ToInt32(Session["MachineID"]);
            model.GUID = this.ViewState["FormulaGUID"].ToString();
            model.FormulaCode = this.ViewState["FormulaCode"].ToString();

            // The list is rebound only after the delete call, so the rebound repeater is read from
            // the service again.
            webManageService.awsDeleteFormula(JsonConvert.SerializeObject(model));
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);
            bindFormula();
        }
        /// <summary>
        /// DeconfirmDialog 取消按鈕事件
        /// </summary>
        protected void wucDeleteConfirm_CancelCompleted()
        {
            // Cancelling makes no service call; it only closes the dialog and restores the
            // expanded section.
            ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');ExpandTitleBySaveBtn('" + this.ViewState["sender"].ToString() + "','');SetTitleClick();", true);
        }
        #endregion
    }
}
