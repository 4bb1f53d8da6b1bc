/*
 * Runs the login page: on the first request it stamps the build version, sets up session defaults
 * and asks B_Common to send a work-order refresh, and on the login button it checks the user ID
 * and password and stores the user in session. Both handlers catch every exception and show its
 * message through ShowSysMsg instead of letting it reach the user. SysMsg reads localized message
 * text by key. Its A0001, A0002 and A0009 templates are filled with a field's label text to build
 * the messages shown beside the inputs.
 */
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data;
using System.Reflection;
using System.Web.UI;

namespace AutoScaleWeb
{
    public partial class Login : page_template.BasePage
    {
        /// <summary>
        /// Holds the last formatted validation message. A new page instance is created for each
        /// request, so it starts empty on every postback.
        /// </summary>
        private string Msg = string.Empty;

        /// <summary>
        /// Runs on every request, postbacks included. Any failure, such as a missing appSettings
        /// key whose ToString throws, is caught and shown instead of breaking the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Sets the default focus. The click handler's own Focus calls run later in the
                // page lifecycle and replace this one.
                txtUserID.Focus();

                Assembly aTemp = Assembly.GetExecutingAssembly();

                AssemblyCompanyAttribute AssemblyCompanyAttr = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(aTemp, typeof(AssemblyCompanyAttribute));
                lblSysVer.Text = string.Format("Ver.{0}[{1}]", aTemp.GetName().Version.ToString(), System.IO.File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd"));

                // The setup below runs only on a plain request, so clicking the login button does
                // not reset the session or send another refresh.
                if (!IsPostBack)
                {
                    MasterPage oMasterPage = new MasterPage();

                    // With no "login" key, the language is reset from configuration and the
                    // equipment and machine values are cleared. When the key is present, the
                    // existing values are kept.
                    if (Session["login"] == null)
                    {
                        Session["language"] = Session["language"] = ConfigurationManager.AppSettings["Language"].ToString();
                        Session["EquipCode"] = string.Empty;
                        Session["MachineName"] = string.Empty;
                        // Runs only after the language key has been written, so it follows the
                        // value just taken from configuration.
                        SetLanguage();
                    }

                    // The key is removed after the check, so only the request that finds it keeps
                    // the old session values. The next plain load of this page resets them.
                    Session.Remove("login");
                    // Refreshed from configuration on every plain load, whatever branch ran above.
                    Session["MachineIP"] = ConfigurationManager.AppSettings["MachineIP"].ToString();

                    B_Common bl = new B_Common();
                    // Sent on every plain load of the login page, before any user has logged in.
                    bl.SendRefreshWorkOrder();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }

        /// <summary>
        /// Checks in a fixed order: empty user ID, empty password, unknown user, then wrong
        /// password. Each failure writes a message under its own field, moves focus there and
        /// returns without touching the session.
        /// </summary>
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears messages left from an earlier postback, since label text is kept in view
                // state across postbacks.
                lblUserMsg.Text = "";
                lblPwdMsg.Text = "";

                // Trimming makes input that is only spaces count as empty in the checks below.
                string sUserID = txtUserID.Text.Trim();
                string sPwd = txtPwd.Text.Trim();

                if (string.IsNullOrWhiteSpace(sUserID))
                {
                    txtUserID.Focus();
                    // A0001 is a template, and the field label is put into its {0}. If the
                    // template holds a placeholder beyond {0}, string.Format throws and the catch
                    // shows that error instead.
                    Msg = string.Format(SysMsg.A0001, lblUserID.Text);
                    lblUserMsg.Text = Msg;
                    return;
                }

                if (string.IsNullOrWhiteSpace(sPwd))
                {
                    txtPwd.Focus();
                    Msg = string.Format(SysMsg.A0001, lblPwd.Text);
                    lblPwdMsg.Text = Msg;
                    return;
                }

                // The service returns the user as JSON, which is turned into a DataTable. No rows
                // means no such user. Errors from the service or from parsing end in the catch.
                DataTable dt_User = JsonConvert.DeserializeObject<DataTable>(webManageService.sysGetUserInfo(sUserID));
                if (dt_User.Rows.Count <= 0)
                {
                    txtUserID.Focus();
                    // Makes the browser select the whole field when it gains focus, so the user
                    // can type over the wrong value.
                    txtUserID.Attributes.Add("onfocus", "this.select();");
                    Msg = string.Format(SysMsg.A0002, lblUserID.Text);
                    lblUserMsg.Text = Msg;
                    return;
                }

                // Only the first row is used. Its stored Password value is compared, as an exact
                // case-sensitive string, with what Mtd().MD5 returns for the entered password.
                if (dt_User.Rows[0]["Password"].ToString() != new Mtd().MD5(sPwd.Trim()))
                {
                    txtPwd.Focus();
                    txtPwd.Attributes.Add("onfocus", "this.select();");
                    Msg = string.Format(SysMsg.A0009, lblPwd.Text);
                    lblPwdMsg.Text = Msg;
                    return;
                }


                // These session values are written before the redirect, so they are already set
                // when index.aspx runs.
                Session["UserID"] = sUserID;
                Session["UserName"] = dt_User.Rows[0]["UserName"].ToString();
                Session["IsAuthorized"] = true;
                // Passing false stops the response from ending in a ThreadAbortException, so the
                // catch below is not entered. The rest of the page lifecycle still runs before the
                // redirect is sent.
                Response.Redirect("~/WebPage/index.aspx", false);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }
    }

    /// <summary>
    /// Each property looks up the text for the key that matches its own name on every read. This
    /// class keeps no copy, so the text follows whatever B_MultiLanguage returns at that moment.
    /// </summary>
    public class SysMsg
    {
        /// <summary>
        /// Used by the login page as the template for an empty required field, with the field's
        /// label as its argument.
        /// </summary>
        public static string A0001
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0001"); }
        }

        /// <summary>
        /// Used by the login page when the user lookup returns no rows, with the user ID label as
        /// its argument.
        /// </summary>
        public static string A0002
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0002"); }
        }

        public static string A0003
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0003"); }
        }

        public static string A0004
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0004"); }
        }

        public static string A0005
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0005"); }
        }

        public static string A0006
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0006"); }
        }

        public static string A0007
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0007"); }
        }

        public static string A0008
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0008"); }
        }

        /// <summary>
        /// Used by the login page when the password does not match the stored value, with the
        /// password label as its argument.
        /// </summary>
        public static string A0009
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0009"); }
        }

        public static string A0010
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0010"); }
        }

        public static string A0011
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0011"); }
        }

        public static string A0012
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0012"); }
        }

        public static string A0013
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0013"); }
        }

        public static string A0014
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0014"); }
        }

        public static string A0015
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0015"); }
        }

        public static string A0016
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0016"); }
        }

        public static string A0017
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0017"); }
        }

        public static string A0018
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0018"); }
        }

        public static string A0019
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0019"); }
        }

        public static string A0020
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0020"); }
        }

        public static string A0021
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0021"); }
        }

        public static string A0022
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0022"); }
        }

        public static string A0023
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0023"); }
        }

        public static string A0024
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0024"); }
        }

        public static string A0025
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0025"); }
        }

        public static string A0026
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0026"); }
        }

        public static string A0027
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0027"); }
        }

        public static string A0028
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0028"); }
        }

        public static string A0029
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0029"); }
        }

        public static string A0031
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0031"); }
        }

        public static string A0032
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0032"); }
        }

        public static string A0033
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0033"); }
        }

        public static string A0034
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0034"); }
        }

        public static string A0035
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0035"); }
        }

        public static string A0036
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0036"); }
        }

        public static string A0037
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0037"); }
        }

        public static string A0038
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0038"); }
        }

        public static string A0039
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0039"); }
        }

        public static string A0040
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0040"); }
        }

        public static string A0041
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0041"); }
        }

        public static string A0042
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0042"); }
        }

        public static string A0043
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0043"); }
        }

        public static string A0044
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0044"); }
        }

        public static string A0045
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0045"); }
        }

        public static string A0046
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0046"); }
        }

        public static string A0047
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0047"); }
        }

        public static string A0048
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0048"); }
        }

        public static string A0049
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0049"); }
        }

        public static string A0050
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0050"); }
        }

        public static string A0051
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0051"); }
        }

        public static string A0052
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0052"); }
        }

        public static string A0053
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0053"); }
        }

        public static string A0054
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0054"); }
        }

        public static string A0055
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0055"); }
        }

        public static string A0056
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0056"); }
        }

        public static string A0057
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0057"); }
        }

        public static string A0058
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0058"); }
        }

        public static string A0059
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0059"); }
        }

        public static string A0060
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0060"); }
        }

        public static string A0061
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0061"); }
        }

        public static string A0062
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0062"); }
        }

        public static string A0063
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0063"); }
        }

        public static string A0064
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0064"); }
        }

        public static string A0065
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0065"); }
        }

        public static string A0066
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0066"); }
        }

        public static string A0067
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0067"); }
        }

        public static string A0068
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0068"); }
        }

        public static string A0069
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0069"); }
        }

        public static string A0070
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0070"); }
        }

        /// <summary>
        /// A new message key is added by copying this pattern, with the property name equal to the
        /// key string passed to GetLanguageMessageText.
        /// </summary>
        public static string A0071
        {
            get { return B_MultiLanguage.GetLanguageMessageText("A0071"); }
        }
    }
}
