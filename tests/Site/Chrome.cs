using System;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// Debian's headless Chromium, driven through its chromedriver, for what the pages' script does
    /// (gvRowSelect, ShowAuth, ...): Browser runs no script. Logs in on the desktop login page.
    /// </summary>
    public class Chrome : IDisposable
    {
        private readonly string baseUrl;
        public IWebDriver Driver { get; private set; }

        /// <summary>
        /// Logs in as soon as it is built, so every page this instance opens runs in that session.
        /// The default user and password are the site's seeded login.
        /// </summary>
        public Chrome(SiteFixture site, string user = "admin", string password = "123456")
        {
            baseUrl = site.BaseUrl;
            ChromeDriverService service = ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver");
            service.SuppressInitialDiagnosticInformation = true;
            var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
            // --no-sandbox lets Chromium start as root in a container, and --disable-dev-shm-usage
            // keeps it off a small /dev/shm. The --disable-* network flags stop background traffic
            // during a run.
            options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--disable-dev-shm-usage", "--no-first-run",
                "--disable-background-networking", "--disable-component-update", "--disable-sync");
            // The command timeout is 120 seconds, the same limit Idle waits for a page to settle.
            Driver = new ChromeDriver(service, options, TimeSpan.FromSeconds(120));
            Go("/Login.aspx");
            El("txtUserID").SendKeys(user);
            El("txtPwd").SendKeys(password);
            Click(El("btnLogin"));
        }

        public void Go(string path)
        {
            Driver.Navigate().GoToUrl(baseUrl + path);
            Idle();
        }

        /// <summary>The element whose id is, or ends with, the given control id.</summary>
        public IWebElement El(string id)
        {
            // Matches a control id as written or with ASP.NET's naming-container prefix, so
            // "btnSave" also finds "ucX_btnSave". When several match, FindElement returns the
            // first in document order.
            return Driver.FindElement(By.CssSelector("[id='" + id + "'], [id$='_" + id + "']"));
        }

        /// <summary>Clicks an element and waits for the post backs it starts.</summary>
        public void Click(IWebElement element)
        {
            element.Click();
            Idle();
        }

        /// <summary>The text of a cell of a grid's data row (the header row left out).</summary>
        public string Cell(string grid, int row, int column)
        {
            // tr[td] skips the header row, whose cells are th. Row and column are zero-based, and
            // an index past the end throws.
            return El(grid).FindElements(By.XPath("./tbody/tr[td]"))[row].FindElements(By.TagName("td"))[column].Text.Trim();
        }

        /// <summary>Waits until the page is loaded and no partial post back has run for a second.</summary>
        public void Idle()
        {
            DateTime quietSince = DateTime.Now;
            if (!SqlStandIn.WaitFor(() =>
            {
                // Sys.WebForms exists only on pages with a ScriptManager. On other pages only
                // readyState counts.
                object busy = ((IJavaScriptExecutor)Driver).ExecuteScript("return document.readyState != 'complete'"
                    + " || !!(window.Sys && Sys.WebForms && Sys.WebForms.PageRequestManager.getInstance().get_isInAsyncPostBack());");
                // ExecuteScript returns a boxed bool. true.Equals also copes with null or any
                // other type, which count as not busy.
                if (true.Equals(busy)) quietSince = DateTime.Now;
                // Each busy poll restarts the quiet second, so a chain of partial post backs is
                // waited out as a whole.
                return DateTime.Now - quietSince > TimeSpan.FromSeconds(1);
            }, 120))
                throw new TimeoutException("The page kept posting back: " + Driver.Url);
        }

        public void Dispose()
        {
            Driver.Quit();
        }
    }
}
