/*
 * Base class for user controls that gives each control a BasePage instance of its own and two
 * delegate types for callbacks, one with no argument and one with an object argument.
 */
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.page_template
{
    /// <summary>
    /// 在UC裏面調用
    /// </summary>
    public class ucControlBasePage : System.Web.UI.UserControl
    {
        public ucControlBasePage()
        {

        }

        /// <summary>
        /// Created with each control instance; it is not the page that hosts the control.
        /// </summary>
        protected BasePage pb = new BasePage();

        /// <summary>
        /// 不帶參數的委託方法
        /// </summary>
        public delegate void ParamEventArgs();

        /// <summary>
        /// 帶參數的委託方法
        /// </summary>
        public delegate void ParamEventArgs2(object obj);
    }
}
