/*
 * Backs a formula edit form. The host binds the group list, fills code, name and group, and on
 * save reads them back inside its EditCompleted handler. After the handler returns, the name and
 * group are reset, but the code box keeps its text.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
namespace AutoScaleWeb.ucControls
{
    /// <summary>
    /// 配方修改UC
    /// </summary> 
    public class ucAwsFormulaEdit : page_template.ucControlBasePage
    {
        #region 控件
        protected Label lblEditTitle;
        protected UpdatePanel UpdatePanelAdd;
        protected Label lblFormulaGroup;
        protected DropDownList ddlFormulaGroup;
        protected Label lblFormulaCode0;
        protected TextBox txtFormulaCode;
        protected Label lblFormulaName;
        protected TextBox txtFormulaName;
        protected Button btnSave;
        #endregion

        #region 属性
        /// <summary>
        /// 配方修改GV标题
        /// </summary>
        public string Title
        {
            set { lblEditTitle.Text = value; }
        }

        /// <summary>
        /// 配方修改窗体配方编码
        /// </summary>
        public string FormulaCode
        {
            get { return txtFormulaCode.Text.Trim(); }
            set { txtFormulaCode.Text = value; }
        }

        /// <summary>
        /// 配方修改窗体配方名称
        /// </summary>
        public string FormulaName
        {
            get { return txtFormulaName.Text.Trim(); }
            set
            {
                txtFormulaName.Text = value;
                // Assigning a name puts focus on the name box, so the user lands on it first.
                txtFormulaName.Focus();
            }
        }
        /// <summary>
        /// 配方修改窗体配方分组
        /// </summary>
        public string FormulaGroup
        {
            get { return ddlFormulaGroup.SelectedValue; }
            // Once groups are bound, a value not among them makes the setter throw, so set dtGroup
            // before FormulaGroup.
            set { ddlFormulaGroup.SelectedValue = value; }
        }
        /// <summary>
        /// 配方修改窗体配方分组DataSource
        /// </summary>
        public DataTable dtGroup
        {
            set
            {
                // GroupNo is both text and value, so FormulaGroup returns the group number itself;
                // the table must supply that column.
                ddlFormulaGroup.DataTextField = "GroupNo";
                ddlFormulaGroup.DataValueField = "GroupNo";
                ddlFormulaGroup.DataSource = value;
                ddlFormulaGroup.DataBind();
            }
        }
        #endregion

        #region event
        /// <summary>
        /// 保存点击
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // The subscriber sees the form before the reset below; with none, the click only
                // clears the fields.
                if (EditCompleted != null)
                {
                    EditCompleted();
                }
                // Only name and group are cleared; the code text survives into the next postback.
                txtFormulaName.Text = "";
                ddlFormulaGroup.ClearSelection();
            }
            catch (Exception ex)
            {
                // Errors from the handler or the reset are caught, and their message goes to
                // pb.ShowPOPMsg with UpdatePanelAdd.
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }

        #endregion

        #region 委托
        /// <summary>
        /// 窗体完成事件
        /// </summary>
        public event ParamEventArgs EditCompleted;
        #endregion
    }
}
