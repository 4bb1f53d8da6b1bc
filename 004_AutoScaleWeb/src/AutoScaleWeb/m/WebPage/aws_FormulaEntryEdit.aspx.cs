/*
 * Shows Session["FormulaCode"] in lblFormula, then removes FormulaGUID and FormulaCode from
 * Session; any error is shown through ShowMsgbox.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.m.WebPage
{
    public partial class aws_FormulaEntryEdit : AutoScaleWeb.page_template.mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                lblFormula.Text = string.Format("{0}({1})",
                    Session["FormulaCode"], "fdsfsafdsa");

                // The keys are removed only after the read, so later requests see neither key
                // until some page sets it again.
                Session.Remove("FormulaGUID");
                Session.Remove("FormulaCode");
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, null, "");
            }
        }
    }
}
