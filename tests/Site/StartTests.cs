using System.Collections.Generic;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    /// <summary>
    /// The start of the program: log in on the desktop and mobile pages, choose a machine, see its work orders.
    /// </summary>
    [Collection("Site")]
    public class StartTests
    {
        private readonly SiteFixture site;

        public StartTests(SiteFixture site)
        {
            this.site = site;
        }

        public static Browser LogIn(SiteFixture site, string user = "admin", string password = "123456")
        {
            var browser = new Browser(site.BaseUrl);
            browser.Get("/Login.aspx");
            browser.Post(new Dictionary<string, string> { { "txtUserID", user }, { "txtPwd", password } }, "btnLogin");
            return browser;
        }

        [Fact]
        public void DesktopLoginOpensTheIndexWithTheMachinesAndTheirWorkOrders()
        {
            site.Execute("AWS_V5", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormDate, ProductNo, MachineID, TargetBatchNum, OrderState, SortID)"
                + " VALUES ('AW-START-1', '1', CONVERT(varchar(10), GETDATE(), 120), 'P-START', 1, 5, 2, -1000)");
            Browser browser = LogIn(site);

            Assert.EndsWith("/WebPage/index.aspx", browser.Url);
            Assert.Contains("AWS01", browser.Html);
            Assert.Contains("MWS01", browser.Html);
            Assert.Contains("AW-START-1", browser.Html);
        }

        [Fact]
        public void OpeningTheDesktopLoginPageSendsRefreshWorkOrderToTheMachine()
        {
            new Browser(site.BaseUrl).Get("/Login.aspx");

            for (int i = 0; i < 100 && !site.Log("device.log").Contains("served fc=41 RefreshWO"); i++) System.Threading.Thread.Sleep(100);
            Assert.Contains("served fc=41 RefreshWO", site.Log("device.log"));
        }

        [Fact]
        public void LoginRefusesAnUnknownUserAWrongPasswordAndEmptyFields()
        {
            Browser browser = LogIn(site, "nobody", "123456");
            Assert.EndsWith("/Login.aspx", browser.Url);
            Assert.False(string.IsNullOrEmpty(browser.Text("lblUserMsg")));

            browser = LogIn(site, "admin", "654321");
            Assert.EndsWith("/Login.aspx", browser.Url);
            Assert.False(string.IsNullOrEmpty(browser.Text("lblPwdMsg")));

            browser = LogIn(site, "admin", "");
            Assert.False(string.IsNullOrEmpty(browser.Text("lblPwdMsg")));
        }

        [Fact]
        public void PagesBehindTheMastersSendAVisitorWithoutLoginToTheLoginPage()
        {
            var browser = new Browser(site.BaseUrl);
            browser.Get("/WebPage/index.aspx");
            Assert.EndsWith("login.aspx", browser.Url.ToLower());
            Assert.Contains("txtPwd", browser.Html);
        }

        [Fact]
        public void MobileLoginSwitchesLanguageAndOpensTheMobileIndex()
        {
            var browser = new Browser(site.BaseUrl);
            browser.Get("/m/Login.aspx");
            browser.Post(null, eventTarget: browser.Name("lbCN"));
            Assert.Contains("登录", browser.Html);

            browser.Post(new Dictionary<string, string> { { "txtUserID", "admin" }, { "txtPwd", "123456" } }, "btnLogin");
            Assert.EndsWith("/m/WebPage/Index.aspx", browser.Url);
            Assert.Contains("AWS01", browser.Html);
        }
    }
}
