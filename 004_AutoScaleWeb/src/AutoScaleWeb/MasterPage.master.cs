/*
 * Master page that wraps each page: on every load it sends the browser to the login page unless
 * the session holds a user ID and a non-blank machine name. When both are present it shows the
 * assembly version with the build file's date and the logged-in user's name. Its buttons either go
 * to the machine-selection page or clear the user ID and return to login. The menu stores the
 * chosen language in Session["language"] and reloads the page. Each handler except the menu
 * reports errors through ShowSysMsg, which queues a client-side Com_Alert.
 */
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using AutoScaleWeb.WebService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


namespace AutoScaleWeb.WebPage
{
    public partial class MasterPage : System.Web.UI.MasterPage
    {
        #region 参数定义
        DataTable dtMenu = new DataTable();
        #endregion

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Session["MachineName"] is filled when a machine is chosen (GetMachineInfo on the
                // index page), so a user with an ID but no machine is also sent to login.
                if ((Session["UserID"] == null) || string.IsNullOrWhiteSpace(Convert.ToString(Session["MachineName"])))
                {
                    Response.Redirect("~/login.aspx");
                    return;
                }

                #region 显示程序版本及发布日期
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                AssemblyCompanyAttribute companyAttrib = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(currentAssembly, typeof(AssemblyCompanyAttribute));
                lblSysVer.Text = string.Format("Ver{0}[{1}]", currentAssembly.GetName().Version.ToString(), File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd"));
                #endregion

                #region 显示当前登录人
                if (Session["UserName"] != null)
                {
                    lblCurrUser.Text = Session["UserName"].ToString();
                }
                #endregion
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
                return;
            }
        }

        /// <summary>
        /// 点击当前设备名称图标，跳转到切换设备页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbtnCurMachineName_Click(object sender, EventArgs e)
        {
            try
            {
                Response.Redirect("~/WebPage/index.aspx");
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
                return;
            }
        }

        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnLoginOut_Click(object sender, EventArgs e)
        {
            try
            {
                Session.Remove("UserID");//退出整个程序
                // Only UserID is removed; the other session values stay, and this marker lets the
                // login page tell a logout apart from a first visit.
                Session["login"] = "login"; //给登录页面赋值，用于区分是否退出
                Response.Redirect("~/login.aspx");//返回到登录页面
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message);
                return;
            }
        }

        public void ShowSysMsg(string Msg)
        {
            // JavaScriptStringEncode escapes quotes and line breaks so the message can sit inside
            // the single-quoted JS string. The key is always "", so only the first alert
            // registered in one request is emitted.
            this.Page.ClientScript.RegisterStartupScript(this.Page.ClientScript.GetType(), "", string.Format("<script> Com_Alert('{0}');</script>", HttpUtility.JavaScriptStringEncode(Msg)));
        }

        /// <summary>
        /// 切换语言
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Menu1_MenuItemClick(object sender, MenuEventArgs e)
        {
            string name = e.Item.Value;
            WebManageService _WebManageService = new WebManageService();

            // The menu item's Value is passed to the service as the language key.
            string strResult = _WebManageService.getlanguage(name);
            DataTable resultInfo = JsonConvert.DeserializeObject<DataTable>(strResult);
            // Only the first row's EventName is used. This handler has no catch, so a result with
            // no rows ends in an exception instead of a ShowSysMsg alert.
            Session["language"] = resultInfo.Rows[0]["EventName"].ToString();
            // Redirecting to the same URL makes the page render again with the new
            // Session["language"].
            Response.Redirect(Request.Url.ToString());
        }
    }
}
