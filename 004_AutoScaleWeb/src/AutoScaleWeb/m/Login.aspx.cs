/*
 * Signs a user in and switches the interface language. Page_Load runs on every request, postbacks
 * included. It reads localized placeholder texts for the account and password boxes from dtLang,
 * keeps English defaults when no row exists, and passes the same texts to the client-side chk call
 * on the login button. btnLogin_Click fetches the account through the service and compares the
 * stored password with the MD5 of the entered one. On a match it fills Session UserID, UserName
 * and IsAuthorized and redirects to the index page. SwitchLanguage sets Session language, calls
 * SetLanguage and reruns Page_Load so the placeholders follow the new language.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using System.Data;
using Newtonsoft.Json;

namespace AutoScaleWeb.m
{
    public partial class Login : AutoScaleWeb.page_template.mBasePage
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
                string AccountPlaceHolder = "Please enter your account";
                string PasswordPlaceHolder = "Please enter your password";
                // Rows are keyed by ControlName, and only the first matching row is used.
                DataRow[] dr = dtLang.Select("ControlName='txtUserID'");
                if (dr.Length > 0)
                {
                    StringBuilder sb = new StringBuilder(dr[0]["ControlText"].ToString());
                    // Stored texts contain literal backslash-r-backslash-n sequences; these are
                    // turned into real line breaks.
                    sb.Replace("\\r\\n", "\r\n");
                    AccountPlaceHolder = sb.ToString();
                    txtUserID.Attributes.Add("PlaceHolder", AccountPlaceHolder);
                }
                dr = dtLang.Select("ControlName='txtPwd'");
                if (dr.Length > 0)
                {
                    StringBuilder sb = new StringBuilder(dr[0]["ControlText"].ToString());
                    sb.Replace("\\r\\n", "\r\n");
                    PasswordPlaceHolder = sb.ToString();
                    txtPwd.Attributes.Add("PlaceHolder", PasswordPlaceHolder);
                }
                // The placeholders go to chk even when no localized row was found, in which case
                // the English defaults are sent.
                btnLogin.Attributes.Add("onclick", string.Format("return chk('{0}','{1}');", AccountPlaceHolder, PasswordPlaceHolder));
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// 使用者登入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                string Account = txtUserID.Text.Trim();
                string Pwd = txtPwd.Text.Trim(); 
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.sysGetUserInfo(Account));
                // An unknown account and a wrong password show the same message, A0052. They
                // differ only in which box receives focus.
                if (dt.Rows.Count <= 0)
                {
                    ShowMsgbox(SysMsg.A0052, UpdatePanel1, string.Format("$('#{0}').focus();", txtUserID.ClientID));
                    return;
                }
                else if (dt.Rows[0]["Password"].ToString() != new Mtd().MD5(Pwd.Trim()))
                {
                    ShowMsgbox(SysMsg.A0052, UpdatePanel1, string.Format("$('#{0}').focus();", txtPwd.ClientID));
                    return;
                }
                //驗證通過
                Session["UserID"] = Account;
                Session["UserName"] = dt.Rows[0]["UserName"].ToString();
                Session["IsAuthorized"] = true;
                // Passing false lets the response finish normally instead of ending it with an
                // exception inside this try block.
                Response.Redirect("WebPage/Index.aspx", false);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        /// <summary>
        /// 動態切換語言(Triggers)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void SwitchLanguage(object sender, EventArgs e)
        {
            try
            {
                // The button's ID selects the culture. An unmatched ID leaves Session language
                // unchanged, but SetLanguage still runs.
                switch (((LinkButton)sender).ID)
                {
                    case "lbCN":
                        Session["language"] = "zh-CN";
                        break;
                    case "lbTW":
                        Session["language"] = "zh-TW";
                        break;
                    case "lbUS":
                        Session["language"] = "en-US";
                        break;
                    case "lbID":
                        Session["language"] = "id-ID";
                        break;
                    case "lbVN":
                        Session["language"] = "vi-VN";
                        break;
                    case "lbTH":
                        Session["language"] = "th-TH";
                        break;
                }
                SetLanguage();
                // Page_Load does not use its arguments, so calling it with nulls simply rereads
                // the placeholder texts after SetLanguage.
                Page_Load(null, null);
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "SetBtnLoginWidth();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion
    }
}
