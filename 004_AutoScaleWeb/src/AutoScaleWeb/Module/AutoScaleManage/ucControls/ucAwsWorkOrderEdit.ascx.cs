/*
 * Backs a work-order edit form that shows order number, product and target batch and lets the user
 * change the batch count. The host fills the boxes through the properties and reads them back in
 * its WoBatchEditSave handler. Nothing is cleared after saving, so the values stay on the form.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;


namespace AutoScaleWeb.ucControls
{
    /// <summary>
    /// 任务单修改UC
    /// </summary>
    public class ucAwsWorkOrderEdit : page_template.ucControlBasePage
    {
        #region 控件
        protected Label lblBatchTitle;
        protected UpdatePanel UpdatePanelWOEdit;
        protected Label lblWorkOrderNo;
        protected TextBox txtWorkOrderNo;
        protected Label lblProductNo;
        protected TextBox txtProductNo;
        protected Label lblOrderBatchNum;
        protected TextBox txtOrderBatchNum;
        protected Label lblBatch;
        protected TextBox txtBatch;
        protected Button btnSave;
        #endregion

        #region 属性
        /// <summary>
        /// 任务单修改GV标题
        /// </summary>
        public string Title
        {
            set { lblBatchTitle.Text = value; }
        }

        /// <summary>
        /// 工单编码文本
        /// </summary>
        public string WorkOrderNo
        {
            // Each getter trims its box, so a value typed with surrounding spaces comes back
            // without them.
            get { return txtWorkOrderNo.Text.Trim(); }
            set { txtWorkOrderNo.Text = value; }
        }

        /// <summary>
        /// 产品编码文本
        /// </summary>
        public string ProductNo
        {
            get { return txtProductNo.Text.Trim(); }
            set { txtProductNo.Text = value; }
        }

        /// <summary>
        /// 目标批量文本
        /// </summary>
        public string TargetBatchNum
        {
            get { return txtOrderBatchNum.Text.Trim(); }
            set { txtOrderBatchNum.Text = value; }
        }

        /// <summary>
        /// 预估批数文本
        /// </summary>
        public string Batch
        {
            get { return txtBatch.Text.Trim(); }
            set
            {
                txtBatch.Text = value;
                // Assigning the batch count moves focus to the batch box, so the user lands on the
                // editable field.
                txtBatch.Focus();
            }
        }
        #endregion

        #region event
        /// <summary>
        /// 保存按钮点击
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // With no subscriber the click has no effect.
                if (WoBatchEditSave != null)
                {
                    WoBatchEditSave();
                }
            }
            catch (Exception ex)
            {
                // The message goes to the one-argument pb.ShowPOPMsg, with no update panel passed.
                pb.ShowPOPMsg(ex.Message);
            }
        }
        #endregion

        #region 委托
        /// <summary>
        /// 窗体保存完成后
        /// </summary>
        public event ParamEventArgs WoBatchEditSave;
        #endregion
    }
}
