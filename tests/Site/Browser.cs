/*
 * Drives the site the way a browser does, keeping the session cookie, following redirects and
 * posting a page's form back with its hidden fields. Every request goes through Send. Send follows
 * up to ten redirects by hand and then stores the final Url, Html and Headers. Fields, Name, Text,
 * Checked and Value scrape that stored Html with regular expressions. Post builds its body from
 * Fields and resolves the form's action against the stored Url, so a page must be loaded with Get
 * or an earlier Post before anything else is called. Soap posts a SOAP 1.1 envelope through the
 * same Send.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace AutoScaleWeb.Tests.Site
{
    /// <summary>
    /// Drives the site as a browser does: keeps the session cookie, follows redirects, and posts
    /// a page's form back with its hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...).
    /// </summary>
    public class Browser
    {
        private readonly string baseUrl;
        /// <summary>
        /// A single container is shared by every request and redirect hop, so the session cookie
        /// set at login is sent on each later page.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();
        /// <summary>
        /// Url, Html and Headers are set only by Send, from the last response that was not a
        /// redirect; Post and every scraping helper read them.
        /// </summary>
        public string Url { get; private set; }
        public string Html { get; private set; }
        public WebHeaderCollection Headers { get; private set; }

        public Browser(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        public string Get(string path)
        {
            // Strings starting with "http" are used as they are; anything else is appended to
            // baseUrl, so relative paths must begin with "/". A null body makes Send issue a GET.
            return Send(path.StartsWith("http") ? path : baseUrl + path, null);
        }

        /// <summary>Posts the current page's form, pressing a button (its name) or raising __doPostBack(target); a null value leaves a field out, as an unticked box.</summary>
        public string Post(Dictionary<string, string> fields, string button = null, string eventTarget = null, string eventArgument = "")
        {
            // The body starts from what the page itself would submit, including __VIEWSTATE and
            // __EVENTVALIDATION, and the caller's fields are then laid over it.
            var form = Fields();
            foreach (var f in fields ?? new Dictionary<string, string>())
            {
                if (f.Value == null) form.Remove(f.Key);
                else form[f.Key] = f.Value;
            }
            // Fields leaves submit buttons out, so the clicked button is added here under its
            // name. Its value comes from the input's value attribute, or the name is used when the
            // page has no such input.
            if (button != null) form[button] = Value(button) ?? button;
            if (eventTarget != null)
            {
                // These are the two fields a __doPostBack call fills in before submitting;
                // eventArgument defaults to "", and the page's own values are replaced only when a
                // target is given.
                form["__EVENTTARGET"] = eventTarget;
                form["__EVENTARGUMENT"] = eventArgument;
            }
            var body = new StringBuilder();
            foreach (var f in form)
            {
                if (body.Length > 0) body.Append('&');
                // Pairs are written in dictionary enumeration order, and a null value is sent as
                // an empty string.
                body.Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value ?? ""));
            }
            // Only the first form tag is read. If it has no action, the group is empty, and
            // resolving "" against Url posts back to the current page.
            Match action = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            string target = new Uri(new Uri(Url), HttpUtility.HtmlDecode(action.Groups[1].Value)).ToString();
            return Send(target, body.ToString());
        }

        /// <summary>The form's fields as the browser would send them: inputs (no buttons), checked boxes, selected options.</summary>
        public Dictionary<string, string> Fields()
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                // An input with no type attribute is treated as "text".
                string tag = m.Value, name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLower();
                if (name == null || type == "submit" || type == "button" || type == "image") continue;
                // Unticked check boxes and radio buttons are left out as a browser would; of a
                // radio group, only the checked member ends up in the dictionary.
                if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(tag, "checked", RegexOptions.IgnoreCase)) continue;
                // A ticked check box with no value attribute sends "on".
                form[name] = HttpUtility.HtmlDecode(Attr(tag, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                // The two alternatives accept "selected" written either before or after "value";
                // which capture group is filled depends on the alternative that matched.
                Match selected = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected", RegexOptions.IgnoreCase);
                // With no selected option, the first option that has a value is used. A select
                // without any valued option is left out.
                if (!selected.Success) selected = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                if (selected.Success) form[HttpUtility.HtmlDecode(m.Groups[1].Value)] = HttpUtility.HtmlDecode(selected.Groups[1].Success ? selected.Groups[1].Value : selected.Groups[2].Value);
            }
            foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                form[HttpUtility.HtmlDecode(m.Groups[1].Value)] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            return form;
        }

        /// <summary>The name attribute of the element whose id ends with the given control id.</summary>
        public string Name(string id)
        {
            // The id may carry any prefix that ends in "_", so "ddlMachine" also finds
            // "ctl00_Main_ddlMachine". Only input, select, textarea and a tags are searched.
            Match m = Regex.Match(Html, "<(?:input|select|textarea|a)[^>]*id=\"([^\"]*_)?" + Regex.Escape(id) + "\"[^>]*>", RegexOptions.IgnoreCase);
            if (!m.Success) throw new Exception("No control " + id + " on " + Url);
            // Without a name attribute, the name is built from the full id with every "_" turned
            // into "$", so "ctl00_Main_btnX" gives "ctl00$Main$btnX".
            return Attr(m.Value, "name") ?? (m.Groups[1].Value + id).Replace('_', '$');
        }

        /// <summary>Text of the element with the given id (ends with), tags stripped.</summary>
        public string Text(string id)
        {
            // The backreference closes on the first end tag of the same element name, because the
            // match is non-greedy. Null is returned when no element matches.
            Match m = Regex.Match(Html, "<(\\w+)[^>]*id=\"([^\"]*_)?" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return m.Success ? HttpUtility.HtmlDecode(Regex.Replace(m.Groups[3].Value, "<[^>]*>", "")).Trim() : null;
        }

        /// <summary>Chooses a machine in the index page's drop-down (desktop or mobile), which posts back.</summary>
        public void ChooseMachine(string machine)
        {
            // The drop-down posts back on change, so its own name serves both as the field
            // carrying the new value and as __EVENTTARGET.
            Post(new Dictionary<string, string> { { Name("ddlMachine"), machine } }, eventTarget: Name("ddlMachine"));
        }

        /// <summary>Clicks row <paramref name="row"/> of a grid (the end of its name) as the row's onclick does: __doPostBack(grid, 'Select$n').</summary>
        public void SelectRow(string grid, int row, Dictionary<string, string> fields = null)
        {
            // Only the first postback call on the page is used, to learn the grid's full target
            // name; the row index itself comes from the caller.
            Match m = RowTarget(Html, grid);
            if (!m.Success) throw new Exception("No rows in " + grid + " on " + Url);
            Post(fields, eventTarget: m.Groups[1].Value, eventArgument: "Select$" + row);
        }

        /// <summary>Clicks the first row of a grid that shows the text in a cell.</summary>
        public void SelectRow(string grid, string text)
        {
            // Splitting on "<tr" gives one chunk per table row. Each chunk is then searched on its
            // own for the grid's postback call and for a cell whose whole text equals the given
            // text.
            foreach (string row in Html.Split(new[] { "<tr" }, StringSplitOptions.None))
            {
                Match m = RowTarget(row, grid);
                if (m.Success && row.Contains(">" + text + "<"))
                {
                    // The row's own "Select$n" argument is posted, so the index never has to be
                    // counted.
                    Post(null, eventTarget: m.Groups[1].Value, eventArgument: m.Groups[2].Value);
                    return;
                }
            }
            throw new Exception("No row " + text + " in " + grid + " on " + Url);
        }

        private static Match RowTarget(string html, string grid)
        {
            // Quotes may be literal or encoded as &#39;, as they appear inside an onclick
            // attribute. Group 1 is the target, which must end with the grid name, and group 2 is
            // "Select$" plus the row number.
            return Regex.Match(html, "__doPostBack\\((?:'|&#39;)([^'&]*" + Regex.Escape(grid) + ")(?:'|&#39;),(?:'|&#39;)(Select\\$\\d+)");
        }

        /// <summary>The page shows no caught exception: the pages alert it with Com_Alert (desktop) or Com_PoPAlert_s (mobile), the report viewer with rv-error.</summary>
        public void NoError()
        {
            Assert.DoesNotContain("Com_Alert(", Html);
            Assert.DoesNotContain("Com_PoPAlert_s(", Html);
            Assert.DoesNotContain("rv-error", Html);
        }

        /// <summary>Calls a method of the web service with SOAP 1.1 and returns its result.</summary>
        public string Soap(string method, string args)
        {
            string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + method + " xmlns=\"http://tempuri.org/\">" + args + "</" + method + "></soap:Body></soap:Envelope>";
            // The SOAPAction header is the quoted namespace plus the method. The args are placed
            // in the envelope as they are, so the caller supplies ready-made XML. A fault returned
            // with a 4xx or 5xx status makes Send throw.
            Send(baseUrl + "/WebService/WebManageService.asmx", body, "text/xml; charset=utf-8", "\"http://tempuri.org/" + method + "\"");
            // The result element's text is entity-decoded; when no result element is found, the
            // empty group yields "".
            return WebUtility.HtmlDecode(Regex.Match(Html, "<" + method + "Result>(.*?)</" + method + "Result>", RegexOptions.Singleline).Groups[1].Value);
        }

        /// <summary>Whether the check box whose id ends with the given control id is ticked.</summary>
        public bool Checked(string id)
        {
            Match m = Regex.Match(Html, "<input[^>]*id=\"([^\"]*_)?" + Regex.Escape(id) + "\"[^>]*>", RegexOptions.IgnoreCase);
            if (!m.Success) throw new Exception("No control " + id + " on " + Url);
            // Only a "checked" that follows whitespace counts, so the word appearing inside an id
            // or name does not.
            return Regex.IsMatch(m.Value, "\\schecked", RegexOptions.IgnoreCase);
        }

        private string Value(string name)
        {
            // The name is matched exactly after escaping, and the first such input wins.
            Match m = Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>", RegexOptions.IgnoreCase);
            return m.Success ? HttpUtility.HtmlDecode(Attr(m.Value, "value")) : null;
        }

        private static string Attr(string tag, string attr)
        {
            // Only double-quoted attributes preceded by whitespace are found, and the attribute
            // name is put into the pattern unescaped.
            Match m = Regex.Match(tag, "\\s" + attr + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        private string Send(string url, string body, string contentType = "application/x-www-form-urlencoded", string soapAction = null)
        {
            // Redirects are followed by hand, at most ten hops, so that Url ends up as the final
            // address that Post later resolves form actions against.
            for (int hop = 0; hop < 10; hop++)
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.CookieContainer = cookies;
                request.AllowAutoRedirect = false;
                // The timeout is in milliseconds: 180000 is three minutes per request.
                request.Timeout = 180000;
                if (body != null)
                {
                    request.Method = "POST";
                    request.ContentType = contentType;
                    if (soapAction != null) request.Headers["SOAPAction"] = soapAction;
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response;
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
                using (response)
                {
                    int code = (int)response.StatusCode;
                    if (code >= 300 && code < 400)
                    {
                        url = new Uri(new Uri(url), response.Headers["Location"]).ToString();
                        // After a redirect the next hop is a GET, as a browser does after a
                        // postback answered with a redirect.
                        body = null;
                        continue;
                    }
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                        Html = reader.ReadToEnd();
                    Url = url;
                    Headers = response.Headers;
                    // Html, Url and Headers are stored before this throw, and the page text is
                    // included in the message.
                    if (code >= 400) throw new Exception("HTTP " + code + " on " + url + "\n" + Html);
                    return Html;
                }
            }
            throw new Exception("Too many redirects: " + url);
        }
    }
}
