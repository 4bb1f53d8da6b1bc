/*
 * Backs a form for editing one formula line's weight and dosing parameters. The host puts the line
 * and parameter ids into hidden fields through EntryID and ParamID, fills the text boxes, and
 * reads everything back in its EditCompleted handler. The hidden ids come back with the postback,
 * so the handler gets them along with the edited values. Values travel as trimmed strings, so
 * numeric checks are left to the handler, and nothing is cleared after saving.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace AutoScaleWeb.ucControls
{
    /// <summary>
    /// 配方修改UC
    /// </summary>
    public class ucAwsFormulaEntryEdit : page_template.ucControlBasePage
    {
        #region 控件
        protected Label lblEntryEditTitle;
        protected UpdatePanel UpdatePanelAdd;
        protected HiddenField hidEntryID;
        protected HiddenField hidParamID;
        protected Label lblWeight;
        protected TextBox txtWeight;
        protected Label lblSpeed2;
        protected TextBox txtSpeed2;
        protected Label lblSpeed3;
        protected TextBox txtSpeed3;
        protected Label lblInch;
        protected TextBox txtInch;
        protected Label lblFall;
        protected TextBox txtFall;
        protected Label lblTolerance;
        protected TextBox txtTolerance;
        protected Button btnSave;
        #endregion

        #region 属性
        /// <summary>
        /// gv title
        /// </summary>
        public string Title
        {
            set { lblEntryEditTitle.Text = value; }
        }

        /// <summary>
        /// entry id
        /// </summary>
        public string EntryID
        {
            // Kept in a hidden field so the id returns with the postback without the user editing
            // it.
            get { return hidEntryID.Value; }
            set { hidEntryID.Value = value; }
        }

        /// <summary>
        /// param id
        /// </summary>
        public string ParamID
        {
            // Same round trip as EntryID for the parameter record's id.
            get { return hidParamID.Value; }
            set { hidParamID.Value = value; }
        }

        /// <summary>
        /// weight
        /// </summary>
        public string Weight
        {
            get { return txtWeight.Text.Trim(); }
            set
            {
                txtWeight.Text = value;
                // Assigning a weight moves focus to the weight box.
                txtWeight.Focus();
            }
        }

        /// <summary>
        /// inch
        /// </summary>
        public string Inch
        {
            get { return txtInch.Text.Trim(); }
            set { txtInch.Text = value; }
        }

        /// <summary>
        /// speed02
        /// </summary>
        public string Speed2
        {
            get { return txtSpeed2.Text.Trim(); }
            set { txtSpeed2.Text = value; }
        }

        /// <summary>
        /// speed03
        /// </summary>
        public string Speed3
        {
            get { return txtSpeed3.Text.Trim(); }
            set { txtSpeed3.Text = value; }
        }

        /// <summary>
        /// dropdiff
        /// </summary>
        public string DropDiff
        {
            // DropDiff is stored in the box named txtFall.
            get { return txtFall.Text.Trim(); }
            set { txtFall.Text = value; }
        }

        /// <summary>
        /// tolerance
        /// </summary>
        public string Tolerance
        {
            get { return txtTolerance.Text.Trim(); }
            set { txtTolerance.Text = value; }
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
                // The subscriber reads the boxes; no reset follows, so the form keeps the
                // submitted values.
                if (EditCompleted != null)
                {
                    EditCompleted();
                }
            }
            catch (Exception ex)
            {
                // Errors from the handler are caught, and their message goes to pb.ShowPOPMsg with
                // UpdatePanelAdd.
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd);
            }
        }
        #endregion

        #region 委托
        /// <summary>
        /// 窗体完成后
        /// </summary>
        public event ParamEventArgs EditCompleted;
        #endregion
    }
}
