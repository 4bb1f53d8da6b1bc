/*
 * Holds the inputs of a formula copy form and hands the save to whoever subscribes to
 * CopyCompleted. The host shows the source formula through FoCode and FoName, binds the group list
 * through dtGroup and may prefill the target code, name and group. Its CopyCompleted handler reads
 * them back through FormulaCode, FormulaName and FormulaGroup. After the handler returns, the
 * target inputs are reset, so the handler must read them before it returns.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
namespace AutoScaleWeb.ucControls
{
    /// <summary>
    /// 配方复制UC
    /// </summary> 
    public class ucAwsFormulaCopy : page_template.ucControlBasePage
    {
        #region 控件
        protected Label lblCopyTitle;
        protected UpdatePanel UpdatePanelCopy;
        protected Label lbFormulaGroup;
        protected DropDownList ddlFormulaGroup;
        protected Label lblFormulaCode0;
        protected TextBox txtFormulaCode0;
        protected Label lblFormulaName0;
        protected TextBox txtFormulaName0;
        protected Label lblFormulaCode1;
        protected TextBox txtFormulaCode;
        protected Label lblFormulaName1;
        protected TextBox txtFormulaName;
        protected Button Button1;
        #endregion

        #region 属性
        /// <summary>
        /// copy gv title
        /// </summary>
        public string Title
        {
            set { lblCopyTitle.Text = value; }
        }

        /// <summary>
        /// made out form formulacode
        /// </summary>
        public string FoCode
        {
            // Returns the trimmed source code, so a box holding only spaces yields an empty
            // string.
            get { return txtFormulaCode0.Text.Trim(); }
            set { txtFormulaCode0.Text = value; }
        }

        /// <summary>
        /// copy form formulacode
        /// </summary>
        public string lblFormualCode
        {
            // Exposes the caption of the target-code label, not anything the user typed.
            get { return lblFormulaCode1.Text.Trim(); }
        }

        /// <summary>
        /// copy form formulaname
        /// </summary>
        public string lblFormulaName
        {
            get { return lblFormulaName1.Text.Trim(); }
        }

        /// <summary>
        /// copy form CodeID
        /// </summary>
        public string FormulaCodeID
        {
            // Returns the rendered client id of the target-code box, not its text, so page script
            // can find the element.
            get { return txtFormulaCode.ClientID; }
        }

        /// <summary>
        /// made out form formulaname
        /// </summary>
        public string FoName
        {
            get { return txtFormulaName0.Text.Trim(); }
            set { txtFormulaName0.Text = value; }
        }

        /// <summary>
        /// copy form formulacode
        /// </summary>
        public string FormulaCode
        {
            get { return txtFormulaCode.Text.Trim(); }
            set
            {
                txtFormulaCode.Text = value;
                // Moves focus to the target-code box whenever the host assigns a code.
                txtFormulaCode.Focus();
            }
        }

        /// <summary>
        /// copy form formulaname
        /// </summary>
        public string FormulaName
        {
            get { return txtFormulaName.Text.Trim(); }
            set { txtFormulaName.Text = value; }
        }

        /// <summary>
        /// copy form formulagroup
        /// </summary>
        public string FormulaGroup
        {
            get { return ddlFormulaGroup.SelectedValue; }
            // Once items are bound, a value that matches none of them makes the setter throw, so
            // bind dtGroup before assigning a group.
            set { ddlFormulaGroup.SelectedValue = value; }
        }

        /// <summary>
        /// copy form formulagroup datasource
        /// </summary>
        public DataTable dtGroup
        {
            set
            {
                // GroupNo serves as both text and value, so the selected value is the shown group
                // number; the bound table must have that column or DataBind throws.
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
                // With no subscriber the click does nothing but still clears the inputs below.
                if (CopyCompleted != null)
                {
                    CopyCompleted();
                }
                // The reset runs only after the handler, so the handler still sees the entries; if
                // the handler throws, this is skipped and the entries stay for another try.
                txtFormulaCode.Text = "";
                txtFormulaName.Text = "";
                ddlFormulaGroup.ClearSelection();
            }
            catch (Exception ex)
            {
                // Any exception from the handler or the reset is caught here, and its message goes
                // to pb.ShowPOPMsg together with this control's update panel.
                pb.ShowPOPMsg(ex.Message, UpdatePanelCopy);
            }
        }

        #endregion

        #region 委托
        /// <summary>
        /// 窗体完成事件
        /// </summary>
        public event ParamEventArgs CopyCompleted;
        #endregion
    }
}
