// Stand-in for Microsoft's ReportViewer WebForms control (Microsoft.Reporting.WebForms.ReportViewer),
// rendering only what this project uses: a local report read from an embedded .rdlc resource, written
// as plain HTML (its tables filled with the rows of the supplied DataTables, its parameters as text).
// No toolbar, paging, export, server reports or client script.
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>The report viewer control, usable in markup as &lt;rsweb:ReportViewer ID="..." runat="server" /&gt;
    /// (optionally with an inner &lt;LocalReport ReportEmbeddedResource="..." /&gt;).</summary>
    [ParseChildren(true), PersistChildren(false)]
    public class ReportViewer : WebControl
    {
        private const string HtmlKey = "ReportViewer.Html";
        private readonly LocalReport localReport = new LocalReport();

        public ReportViewer() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LocalReport LocalReport { get { return localReport; } }

        // The report is drawn before view state is saved, so that a later postback that does not touch the
        // report (another button, an UpdatePanel refresh) shows it again, as the real viewer does.
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!localReport.Changed) return;
            string html;
            try
            {
                html = RdlcRenderer.Render(localReport);
            }
            catch (Exception ex)
            {
                html = "<div class=\"rv-error\">" + HttpUtility.HtmlEncode(ex.Message) + "</div>";
            }
            ViewState[HtmlKey] = html;
            localReport.Changed = false;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "auto");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(ViewState[HtmlKey] as string ?? "");
        }
    }
}
