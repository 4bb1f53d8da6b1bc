/*
 * Work order parameter list: setting dtWorkOrderParams binds RptWoParams and raises
 * RptBindCompleted. In intelligent mode, each bound item hides its second-speed, third-speed,
 * drop-difference and inching controls.
 */
namespace AutoScaleWeb.m.uc
{
    using AutoScaleWeb.Common;
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class wucWorkOrderParams : UserControl
    {
        protected Label lblProdParams;
        protected Repeater RptWoParams;
        protected UpdatePanel ucUpdatePanel;

        public event ParamEventArgs RptBindCompleted;

        public DataTable dtWorkOrderParams
        {
            set
            {
                this.RptWoParams.DataSource = value;
                this.RptWoParams.DataBind();
                if (this.RptBindCompleted != null)
                {
                    this.RptBindCompleted(this.RptWoParams);
                }
            }
        }

        /// <summary>
        /// ItemDataBound runs only during DataBind, so the controls are hidden inside the
        /// dtWorkOrderParams setter before RptBindCompleted fires. Items rebuilt from view state on
        /// postback do not pass through here.
        /// </summary>
        protected void RptWoParams_ItemDataBound(object sender, RepeaterItemEventArgs e)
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
