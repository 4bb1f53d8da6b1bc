/*
 * All test classes marked Collection("Site") share one SiteFixture, so the site starts once for
 * the whole collection. The tests seed rows straight into the AWS_V5 and AMMWS catalogs, drive
 * pages through Browser gets and posts, and check the resulting URL and HTML. One test reads the
 * device stub's log to see what the site sent to the machine. All tests share one database, so the
 * rows they add carry distinct work order numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// xUnit creates the fixture once for every class in this collection, runs those classes one
    /// after another, and disposes the fixture after the last.
    /// </summary>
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

        [Fact]
        public void DesktopLoginOpensTheIndexWithTheMachinesAndTheirWorkOrders()
        {
            // CONVERT style 120 cut to varchar(10) keeps only the yyyy-mm-dd part of today's date.
            // MachineID 1 goes with the AWS catalog.
            site.Execute("AWS_V5", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormDate, ProductNo, MachineID, TargetBatchNum, OrderState, SortID)"
                + " VALUES ('AW-START-1', '1', CONVERT(varchar(10), GETDATE(), 120), 'P-START', 1, 5, 2, -1000)");
            Browser browser = site.LogIn();

            // A successful desktop login redirects to the index, which lists both machines.
            Assert.EndsWith("/WebPage/index.aspx", browser.Url);
            Assert.Contains("AWS01", browser.Html);
            Assert.Contains("MWS01", browser.Html);
            Assert.Contains("AW-START-1", browser.Html);
        }

        [Fact]
        public void ChoosingTheMwsMachineListsItsWorkOrdersAndMenu()
        {
            // The MWS order goes to the AMMWS catalog with MachineID 2.
            site.Execute("AMMWS", "INSERT INTO t_MFG_WorkOrder (WorkOrderNo, BU_Code, FormDate, ProductNo, MachineID, TargetBatchNum, OrderState, SortID)"
                + " VALUES ('MW-START-1', '1', CONVERT(varchar(10), GETDATE(), 120), 'P-START', 2, 5, 2, -1000)");
            Browser browser = site.LogIn();

            browser.ChooseMachine("MWS01");

            Assert.Contains("MW-START-1", browser.Html);
            // Holds whether or not the other test has already inserted AW-START-1 in the AWS
            // catalog.
            Assert.DoesNotContain("AW-START-1", browser.Html);
            // The menu links follow the kind of the chosen machine.
            Assert.Contains("mws_WorkOrder.aspx", browser.Html);
            Assert.DoesNotContain("aws_WorkOrder.aspx", browser.Html);
        }

        [Fact]
        public void LogoutOnDesktopAndMobileEndsTheSession()
        {
            Browser browser = site.LogIn();
            // Logout is a postback whose event target is the button's form name.
            browser.Post(null, eventTarget: browser.Name("btnLoginOut"));
            Assert.EndsWith("login.aspx", browser.Url.ToLower());
            browser.Get("/WebPage/index.aspx");
            // After logout the index no longer opens; the login form with its password field is
            // shown instead.
            Assert.Contains("txtPwd", browser.Html);

            browser = site.LogIn();
            browser.Get("/m/WebPage/Index.aspx");
            browser.Post(null, eventTarget: browser.Name("btnLoginOut"));
            browser.Get("/m/WebPage/Index.aspx");
            Assert.EndsWith("login.aspx", browser.Url.ToLower());
        }

        /// <summary>Every page with markup opens for a logged-in user on its kind of machine, without an error page.</summary>
        [Fact]
        public void EveryPageOpensForALoggedInUser()
        {
            Browser browser = site.LogIn();
            string web = Path.Combine(site.Root, "004_AutoScaleWeb/web");
            // Paths are taken relative to the web root, with forward slashes. OrderBy on a bool
            // puts every non-mws page before the mws_ ones (OrderBy is stable), so the machine is
            // switched only once.
            var pages = Directory.GetFiles(web, "*.aspx", SearchOption.AllDirectories)
                .Select(f => f.Substring(web.Length).Replace('\\', '/'))
                .Where(p => !p.Contains("node_modules")).OrderBy(p => p.Contains("mws_")).ToList();
            // Empty at first, so the first page always triggers a machine choice.
            string machine = "";
            var failed = new List<string>();
            foreach (string page in pages)
            {
                string wanted = page.Contains("mws_") ? "MWS01" : "AWS01";
                if (machine != wanted)
                {
                    // The machine is chosen on the index page, so the browser goes there before
                    // switching.
                    browser.Get("/WebPage/index.aspx");
                    browser.ChooseMachine(wanted);
                    machine = wanted;
                }
                try
                {
                    browser.Get(page);
                    // ASP.NET's error page contains "Server Error in", which marks a page that
                    // failed on the server without Get throwing.
                    if (browser.Html.Contains("Server Error in")) failed.Add(page);
                }
                catch (Exception ex)
                {
                    // Only the first line of the message is kept, so the failure list stays
                    // readable.
                    failed.Add(page + ": " + ex.Message.Split('\n')[0]);
                }
            }
            // Failures are gathered and asserted at the end, so one run names every broken page.
            Assert.Empty(failed);
        }

        [Fact]
        public void OpeningTheDesktopLoginPageSendsRefreshWorkOrderToTheMachine()
        {
            // No login: merely loading the desktop login page is what triggers the request to the
            // machine.
            new Browser(site.BaseUrl).Get("/Login.aspx");

            // station 1 (MachineStationNo), start point 1, length 1
            Assert.True(SqlStandIn.WaitFor(() => site.Log("device.log").Contains("served fc=41 RefreshWO station=1 data=00-01-00-01"), 10), site.Log("device.log"));
        }

        [Fact]
        public void LoginRefusesAnUnknownUserAWrongPasswordAndEmptyFields()
        {
            Browser browser = site.LogIn("nobody", "123456");
            // A refused login stays on Login.aspx and fills the label for the field at fault:
            // lblUserMsg for an unknown user, lblPwdMsg for a wrong password.
            Assert.EndsWith("/Login.aspx", browser.Url);
            Assert.False(string.IsNullOrEmpty(browser.Text("lblUserMsg")));

            browser = site.LogIn("admin", "654321");
            Assert.EndsWith("/Login.aspx", browser.Url);
            Assert.False(string.IsNullOrEmpty(browser.Text("lblPwdMsg")));

            // An empty password is refused through the same password label.
            browser = site.LogIn("admin", "");
            Assert.False(string.IsNullOrEmpty(browser.Text("lblPwdMsg")));
        }

        [Fact]
        public void PagesBehindTheMastersSendAVisitorWithoutLoginToTheLoginPage()
        {
            var browser = new Browser(site.BaseUrl);
            browser.Get("/WebPage/index.aspx");
            // A visitor with no session is redirected from the index to the login page.
            Assert.EndsWith("login.aspx", browser.Url.ToLower());
            Assert.Contains("txtPwd", browser.Html);
        }

        [Fact]
        public void MobileLoginSwitchesLanguageAndOpensTheMobileIndex()
        {
            var browser = new Browser(site.BaseUrl);
            browser.Get("/m/Login.aspx");
            // The lbCN postback switches the page language before login; the login post below is
            // then sent from that page.
            browser.Post(null, eventTarget: browser.Name("lbCN"));
            Assert.Contains("登录", browser.Html);

            browser.Post(new Dictionary<string, string> { { "txtUserID", "admin" }, { "txtPwd", "123456" } }, "btnLogin");
            // Mobile login lands on the mobile index, not the desktop one.
            Assert.EndsWith("/m/WebPage/Index.aspx", browser.Url);
            Assert.Contains("AWS01", browser.Html);
        }
    }
}
