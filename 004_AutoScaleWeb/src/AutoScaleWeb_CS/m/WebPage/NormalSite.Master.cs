/*
 * Master page for the mobile pages that checks session state on each load and offers home and
 * logout links. Page_Load sends the browser to the login page unless session holds a UserID and a
 * non-blank MachineName, and otherwise shows the stored UserName. The click handlers redirect, and
 * any exception they catch is shown in the browser through ShowMsgbox.
 */
namespace AutoScaleWeb.m.WebPage
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class NormalSite : MasterPage
    {
        protected ContentPlaceHolder cphPageBody;
        protected ContentPlaceHolder head;
        protected Label lbFunction;
        protected LinkButton lbHome;
        protected Label lbReports;
        protected LinkButton lbtnCurMachineName;
        protected LinkButton btnLoginOut;
        protected Label lblCurMachine;
        protected Label lblHello;
        protected Label lblUserName;
        protected HtmlForm form1;
        protected Repeater rpt1;
        protected Repeater rpt2;
        protected ScriptManager sm1;

        protected void lbHome_Click(object sender, EventArgs e)
        {
            try
            {
                this.Response.Redirect("index.aspx");
            }
            catch (Exception exception)
            {
                this.ShowMsgbox(exception.Message);
            }
        }

        protected void lbLogout_Click(object sender, EventArgs e)
        {
            try
            {
                // Only UserID is removed; the other session keys stay, but a missing UserID on its
                // own is enough for Page_Load to send the user to login.
                this.Session.Remove("UserID");
                this.Response.Redirect("../login.aspx");
            }
            catch (Exception exception)
            {
                this.ShowMsgbox(exception.Message);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Convert.ToString turns a missing MachineName into an empty string, so an absent
                // value and a blank one both lead to the login page.
                if ((this.Session["UserID"] == null) || string.IsNullOrWhiteSpace(Convert.ToString(this.Session["MachineName"])))
                {
                    this.Response.Redirect("../login.aspx");
                }
                else if (this.Session["UserName"] != null)
                {
                    this.lblUserName.Text = this.Session["UserName"].ToString();
                }
            }
            catch (Exception exception)
            {
                this.ShowMsgbox(exception.Message);
            }
        }

        public void ShowMsgbox(string Msg)
        {
            // The message is JavaScript-string encoded before it goes into the Com_Alert call, so
            // quotes in it cannot end the literal. Every call uses the same type and an empty key,
            // so within one request only the first registered message is emitted.
            this.Page.ClientScript.RegisterStartupScript(this.Page.ClientScript.GetType(), "", string.Format("<script> Com_Alert('{0}');</script>", HttpUtility.JavaScriptStringEncode(Msg)));
        }
    }
}
