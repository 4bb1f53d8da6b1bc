/*
 * Prompt with a message and two buttons. The host sets the text through lblOrderEndMsgtxt and
 * subscribes to OKCompleted and CancelCompleted, which the buttons raise. The control decides
 * nothing itself, and with no subscriber a click does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AutoScaleWeb.BLL;
using AutoScaleWeb.page_template;

namespace AutoScaleWeb.ucControls
{
    public partial class ucWorkOrderEnd : ucControlBasePage
    {
        #region 属性
        public string lblOrderEndMsgtxt
        {
            // The getter trims, so it can differ from the value that was set.
            get { return this.lblOrderEndMsg.Text.Trim();}
            set { this.lblOrderEndMsg.Text = value; }
        
        }
        

        #endregion

        #region 回发事件

        public event ParamEventArgs CancelCompleted;
        public event ParamEventArgs OKCompleted;

        /// <summary>
        /// Unlike the other forms, exceptions from handlers are not caught here.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            if (CancelCompleted != null)
            {
                CancelCompleted();
            }

        }


        protected void btnOK_Click(object sender, EventArgs e)
        {
            if (OKCompleted != null)
            {
                OKCompleted();
            
            }

        }



        #endregion
    }
}
