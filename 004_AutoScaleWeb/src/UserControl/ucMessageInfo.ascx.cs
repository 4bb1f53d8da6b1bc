/*
 * A message box with a title, a message text and a dismiss button that raises CancelCompleted. On
 * every load, postbacks included, it registers client calls through UpdatePanelEnd. These run
 * scrollback on six list and editor divs and scrollbacks on one.
 */
using System;
using System.Web.UI;

namespace AutoScaleWeb.ucControls
{
    public partial class ucMessageInfo : AutoScaleWeb.page_template.ucControlBasePage
    {
        public event ParamEventArgs CancelCompleted;

        public string Title
        {
            set { lblMessageTit.Text = value; }
        }

        public string lblMessageInfo
        {
            // The getter trims the text, while the setter stores it unchanged.
            get { return lblMessage.Text.Trim(); }
            set { lblMessage.Text = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Each registration uses a new Guid key, so all seven scripts are emitted; with a
            // shared key and type, only the first would be.
            try
            {
                //工单配方
                ScriptManager.RegisterStartupScript(UpdatePanelEnd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
                //配方属性
                ScriptManager.RegisterStartupScript(UpdatePanelEnd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormulaEntry2');", true);

                //工单列表
                ScriptManager.RegisterStartupScript(UpdatePanelEnd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divWorkOrder');", true);

                //工序编辑
                ScriptManager.RegisterStartupScript(UpdatePanelEnd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divProcessEntry');", true);

                //配方编辑
                ScriptManager.RegisterStartupScript(UpdatePanelEnd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormulaEntry');", true);

                //用户编辑
                ScriptManager.RegisterStartupScript(UpdatePanelEnd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divUser');", true);

                //角色编辑
                ScriptManager.RegisterStartupScript(UpdatePanelEnd, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divRoleManage');", true);
            }
            catch (Exception)
            {             
                // Rethrown unchanged, so a failure here propagates to the page instead of showing
                // a popup.
                throw;
            }
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Without a subscriber the click has no effect.
            if (CancelCompleted != null)
            {
                CancelCompleted();
            }

        }

    }
}
