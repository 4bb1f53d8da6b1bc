/*
 * Lets the user in session change their password. On first load the user ID comes from the
 * session. The save handler loads the stored user record, then checks in turn that the old
 * password is filled in and matches the stored hash, and that both new-password boxes are filled
 * in and equal. It then stores the hash of the new password, clears the session user and redirects
 * to the login page. Each failed check shows a message in the ucMessageInfo popup and sets
 * ViewState["Focus"]; when the popup is closed, that flag decides which box gets the cursor.
 */
using AutoScaleWeb.Common;
using AutoScaleWeb.page_template;
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using Newtonsoft.Json;

namespace AutoScaleWeb.WebPage
{
    /// <summary>
    /// 用户密码修改页面
    /// </summary>
    public partial class PwdModify : BasePage
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {                
                // Filled only on the first request, so postbacks keep whatever the box already
                // holds.
                if (!IsPostBack)
                {
                    this.txtUserID.Text = (string)Session["UserID"];
                    this.txtPwdOld.Focus();
                }
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, null); };
        }
        /// <summary>
        /// 保存密码修改事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnPwd_Click(object sender, EventArgs e)
        {
            try
            {
                // The user record is fetched before any input check, and the checks read its first
                // row. An empty result makes Rows[0] throw, and the catch shows the exception
                // text.
                string strJosnUserInfo = webManageService.sysGetUserInfo(this.txtUserID.Text);
                DataTable dtUserInfo = JsonConvert.DeserializeObject<DataTable>(strJosnUserInfo);

                if (string.IsNullOrWhiteSpace(txtPwdOld.Text.Trim()))
                {
                    string strMsgTips = string.Format(SysMsg.A0001, lblPwdOld.Text);
                    this.ucMessageInfo.lblMessageInfo = strMsgTips;
                    // A fresh GUID key makes each registration distinct, so ScriptManager does not
                    // drop the popup script as a duplicate within one request.
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    ViewState["Focus"] = "A";
                    return;
                }
                //验证输入的旧密码是否正确
                if (dtUserInfo.Rows[0]["Password"].ToString() != new Mtd().MD5(txtPwdOld.Text.Trim()))
                {
                    this.ucMessageInfo.lblMessageInfo = SysMsg.A0062;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    // Writing the value attribute directly sets what the box renders after this
                    // postback; here it is emptied so the wrong entry must be typed again.
                    txtPwdOld.Attributes["value"] = "";
                    ViewState["Focus"] = "A";
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtPwd1.Text.Trim()))
                {
                    string strMsgTips = string.Format(SysMsg.A0001, lblPwd1.Text);
                    this.ucMessageInfo.lblMessageInfo = strMsgTips;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    // Refills the old-password box with what was typed, so only the missing field
                    // needs entering.
                    txtPwdOld.Attributes["value"] = txtPwdOld.Text.Trim();
                    ViewState["Focus"] = "B";
                    return;
                }
                if (string.IsNullOrWhiteSpace(txtPwd2.Text.Trim()))
                {
                    string strMsgTips = string.Format(SysMsg.A0001, lblPwd2.Text);
                    this.ucMessageInfo.lblMessageInfo = strMsgTips;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    txtPwdOld.Attributes["value"] = txtPwdOld.Text.Trim();
                    txtPwd1.Attributes["value"] = txtPwd1.Text.Trim();
                    ViewState["Focus"] = "C";
                    return;
                }
                if (txtPwd1.Text.Trim() != txtPwd2.Text.Trim())
                {
                    this.ucMessageInfo.lblMessageInfo = SysMsg.A0063;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    txtPwdOld.Attributes["value"] = txtPwdOld.Text.Trim();
                    // On a mismatch the first new-password box is cleared and focus goes to it
                    // ("B"), while the old password is kept.
                    txtPwd1.Attributes["value"] = "";
                    ViewState["Focus"] = "B";
                    return;
                }
                // Both boxes are trimmed before hashing, so " abc " and "abc" store the same hash.
                webManageService.sysModifyPassword(txtUserID.Text.Trim(), new Mtd().MD5(txtPwd1.Text.Trim()));
                Session["UserID"] = null;
                // Passing false does not end the response, so no abort exception reaches the catch
                // block below.
                Response.Redirect("~/Login.aspx", false);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// 关闭提示信息窗体
        /// </summary>
        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
                // The flag is set only by a failed check in btnPwd_Click. Without it, ToString
                // throws and the catch shows the exception message instead.
                switch (this.ViewState["Focus"].ToString())
                {
                    case "A":
                        {
                            txtPwdOld.Focus();
                            break;
                        }
                    case "B":
                        {
                            txtPwd1.Focus();
                            break;
                        }
                    case "C":
                        {
                            txtPwd2.Focus();
                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Exception ex) { ShowSysMsg(ex.Message, UpdatePanel1); };
        }
    }
}
