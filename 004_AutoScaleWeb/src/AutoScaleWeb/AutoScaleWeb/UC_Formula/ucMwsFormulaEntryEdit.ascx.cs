/*
 * Shows one formula entry's settings in text boxes: scale, step, weight, speed, drop difference,
 * tolerance, inch and weighing sequence. It raises FoEditSave when the user saves. Every value
 * passes through as a trimmed string, so numeric parsing and range checks fall to the event
 * handler. The host sets the fields and reads them back inside its handler. Nothing is cleared
 * after saving, and handler exceptions are shown in UpdatePanelEdit.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaEntryEdit : AutoScaleWeb.page_template.ucControlBasePage
    {
        #region event
        public event AutoScaleWeb.page_template.ucControlBasePage.ParamEventArgs FoEditSave;
        #endregion
        #region label 赋值
        public string ScaleNo
        {
            get
            {
                return txtScaleNo.Text.Trim();
            }
            set
            {
                txtScaleNo.Text = value;
            }
        }
        public string StepNo
        {
            get
            {
                return txtStepNo.Text.Trim();
            }
            set
            {
                txtStepNo.Text = value;
            }
        }
        public string Weight
        {
            get
            {
                return txtWeight.Text.Trim();
            }
            set
            {
                txtWeight.Text = value;
                // Setting the weight also focuses its box, so the user lands on the weight when
                // the entry loads.
                txtWeight.Focus();
            }
        }
      
        public string Speed1
        {
            get
            {
                return txtSpeed1.Text.Trim();
            }
            set
            {
                txtSpeed1.Text = value;
            }
        }
        public string WeighingSequenceNo
        {
            get
            {
                return txtWeighingSequenceNo.Text.Trim();
            }
            set
            {
                txtWeighingSequenceNo.Text = value;
            }
        }

        /// <summary>
        /// Unlike the other captions, this label can be set, so the host can change the sequence
        /// caption text.
        /// </summary>
        public string _lblWeighingSequenceNo
        {
            get
            {
                return lblWeighingSequenceNo.Text.Trim();
            }
            set
            {
                lblWeighingSequenceNo.Text = value;
            }
        }

        public string DropDiff
        {
            get
            {
                return txtDropDiff.Text.Trim();
            }
            set
            {
                txtDropDiff.Text = value;
            }
        }
        public string Tolerance
        {
            get
            {
                return txtTolerance.Text.Trim();
            }
            set
            {
                txtTolerance.Text = value;
            }
        }
        public string Inch
        {
            get
            {
                return txtInch.Text.Trim();
            }
            set
            {
                txtInch.Text = value;
            }
        }

        public string Title
        {
            set
            {
                lblEntyEditTitle.Text = value;
            }
        }
        #endregion

        #region 页面方法
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                AutoScaleWeb.Common.Mtd mtd =new Common.Mtd();

                // The handler runs inside the try, so any exception it throws goes to ShowPOPMsg
                // instead of the page.
                if (FoEditSave != null)
                {
                    FoEditSave();
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelEdit, "");
            }
        }
        #endregion
    }
}
