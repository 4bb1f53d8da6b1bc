/*
 * Edit form for a weight and a tolerance. The host page fills it through the properties, and
 * clicking Save raises EditCompleted so the host can read the values back and act on them. EntryID
 * and ParamID live in hidden fields, so they survive the postback between filling the form and
 * saving it.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.page_template;
namespace AutoScaleWeb.ucControls
{
    public partial class WebUserControl1 : ucControlBasePage
    {
        #region 属性
        /// <summary>
        /// Write-only, because the heading is never read back.
        /// </summary>
        public string Title
        {
            set
            {
                this.lblEntryEditTitle.Text = value;
            }
        }

        public String EntryID
        {

            get { return this.hidEntryID.Value; }
            set { this.hidEntryID.Value = value; }
        }

        public String ParamID
        {
            get { return this.hidParamID.Value; }
            set { this.hidParamID.Value = value; }
        

        }

        /// <summary>
        /// Reads are trimmed, so " 12.5 " comes back as "12.5". Setting a value also moves focus to
        /// the box so the user can type at once.
        /// </summary>
        public string Weight
        {
            get { return this.txtWeight.Text.Trim(); }
            set
            {
                this.txtWeight.Text = value;
                this.txtWeight.Focus();

            }
        }


        public string Tolerance
        {
            get { return this.txtTolerance.Text.Trim(); }
            set
            {
                this.txtTolerance.Text = value;
            }
        }
        #endregion

        #region 回发事件

        public event ParamEventArgs EditCompleted;

        /// <summary>
        /// Does no saving itself, and with no subscriber a click does nothing. If a handler throws,
        /// its message is passed to pb.ShowPOPMsg with UpdatePanelAdd instead of failing the
        /// request.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (EditCompleted != null)
                {
                    EditCompleted();

                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, this.UpdatePanelAdd, "");

            }

        }

        #endregion
    }
}
