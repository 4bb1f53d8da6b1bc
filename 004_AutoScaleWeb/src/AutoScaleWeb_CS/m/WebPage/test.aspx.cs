/*
 * Page with a filter label and a form, whose load handler does nothing.
 */
namespace AutoScaleWeb.m.WebPage
{
    using AutoScaleWeb.BLL;
    using AutoScaleWeb.Common;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class test : Page
    {
        protected Label lblFilter;
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
