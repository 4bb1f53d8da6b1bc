/*
 * Formula record list: setting dtWoFormula binds RptWoFormula and raises RptBindCompleted with it.
 * In intelligent mode, each created item hides its second-speed, third-speed, drop-difference and
 * inching controls.
 */
namespace AutoScaleWeb.m.uc
{
    using AutoScaleWeb.Common;
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWoFormulaRecord : UserControl
    {
        protected Label lblWoFormula;
        protected Repeater RptWoFormula;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public DataTable dtWoFormula
        {
            set
            {
                this.RptWoFormula.DataSource = value;
                this.RptWoFormula.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptWoFormula);
                }
            }
        }

        /// <summary>
        /// ItemCreated fires when DataBind builds the items and again when they are rebuilt from
        /// view state on postback. The controls therefore stay hidden either way while
        /// Mtd.IntelligentMode is true.
        /// </summary>
        protected void RptWoFormula_ItemCreated(object sender, RepeaterItemEventArgs e)
        {
            try
            {
                if (Mtd.IntelligentMode)
                {
                    e.Item.FindControl("divSpeed2").Visible = false;
                    e.Item.FindControl("divSpeed3").Visible = false;
                    e.Item.FindControl("divDropDiff").Visible = false;
                    e.Item.FindControl("divInching").Visible = false;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public delegate void ParamEventArgs(Repeater rpt);
    }
}
