/*
 * Backs a form for adding one material line to a formula. The host binds the material and bucket
 * lists, sets the formula code and handles three events. Changing either list first raises that
 * list's event, so the subscriber can set the matching value in the other list. The control then
 * re-resolves that other list's selection by value. Saving raises AddCompleted, whose handler can
 * read MaterialNo, MaterialTank and Weight, and afterwards only the weight is cleared.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
namespace AutoScaleWeb.ucControls
{
    /// <summary>
    /// 配方明细新增UC
    /// </summary> 
    public class ucAwsFormulaEntryAdd : page_template.ucControlBasePage
    {
        #region 控件
        protected Label lblEntryAddTitle;
        protected UpdatePanel UpdatePanelAdd2;
        protected Label lblFormulaCode0;
        protected TextBox txtFormulaCode0;
        protected Label lbMaterialNo;
        protected DropDownList ddlMaterialNo;
        protected Label lbBucket;
        protected DropDownList ddlBucket;
        protected Label lblWeight;
        protected TextBox txtWeight;
        protected Button Button1;
        #endregion

        #region 属性

        /// <summary>
        /// 配方Add GV标题
        /// </summary>
        public string Title
        {
            set { lblEntryAddTitle.Text = value; }
        }
        /// <summary>
        /// 配方Add窗体配方编码
        /// </summary>
        public string FormulaCode
        {
            get { return txtFormulaCode0.Text.Trim(); }
            set { txtFormulaCode0.Text = value; }
        }

        /// <summary>
        /// 配方Add窗体 原材料编码
        /// </summary>
        public string lblMaterialNo
        {
            // Returns the caption of the material label, not the selected material.
            get { return lbMaterialNo.Text.Trim(); }
        }

        /// <summary>
        /// 配方Add窗体 原材料编码ID
        /// </summary>
        public string MaterialNoID
        {
            // Gives page script the rendered client id of the material list.
            get { return ddlMaterialNo.ClientID; }
        }

        /// <summary>
        /// 配方Add窗体 重量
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
        /// 配方Add窗体 原材料编码
        /// </summary>
        public string MaterialNo
        {
            get { return ddlMaterialNo.SelectedValue; }
            set { ddlMaterialNo.SelectedValue = value; }
        }

        /// <summary>
        /// 配方Add窗体 原材料料仓
        /// </summary>
        public string MaterialTank
        {
            get { return ddlBucket.SelectedValue; }
            set { ddlBucket.SelectedValue = value; }
        }

        /// <summary>
        /// 配方Add窗体 原材料编码 DataSource
        /// </summary>
        public DataTable dtMaterial
        {
            set
            {
                // PartNo is the value and PartName the text, so MaterialNo returns the part number
                // while the user sees the name.
                ddlMaterialNo.DataValueField = "PartNo";
                ddlMaterialNo.DataTextField = "PartName";
                ddlMaterialNo.DataSource = value;
                ddlMaterialNo.DataBind();
            }
        }
        /// <summary>
        /// 配方Add窗体 料仓 DataSource
        /// </summary>
        public DataTable dtMaterialBucket
        {
            set
            {
                // BucketNo is both value and text, so MaterialTank returns the shown bucket
                // number.
                ddlBucket.DataValueField = "BucketNo";
                ddlBucket.DataTextField = "BucketNo";
                ddlBucket.DataSource = value;
                ddlBucket.DataBind();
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
                // The handler runs before the weight is cleared, so it sees the entered weight;
                // both list selections are left as they are.
                if (AddCompleted != null)
                {
                    AddCompleted();
                }
                txtWeight.Text = "";
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd2);
            }
        }
        /// <summary>
        /// 原材料编码Changed
        /// </summary>
        protected void ddlMaterialNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The subscriber runs first, so a bucket it assigns through MaterialTank is the
                // one the lookup below resolves.
                if (MaterialSelectCompleted != null)
                {
                    MaterialSelectCompleted();
                }
                if (MaterialNo != null)
                {
                    // If no bucket has that value, FindByValue gives null and IndexOf gives -1.
                    // Setting SelectedIndex to -1 then leaves the bucket list with nothing
                    // selected.
                    ddlBucket.SelectedIndex = ddlBucket.Items.IndexOf(ddlBucket.Items.FindByValue(MaterialTank));
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd2);
            }
        }

        /// <summary>
        /// 料仓Changed
        /// </summary>
        protected void ddlBucket_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (BucketSelectCompleted != null)
                {
                    // Mirrors the material handler: the subscriber may set MaterialNo before the
                    // material list is re-resolved by value.
                    BucketSelectCompleted();
                }
                if (MaterialTank != null)
                {
                    // A value that matches no material gives index -1, which leaves the material
                    // list with no selection.
                    ddlMaterialNo.SelectedIndex = ddlMaterialNo.Items.IndexOf(ddlMaterialNo.Items.FindByValue(MaterialNo));
                }
            }
            catch (Exception ex)
            {
                // Errors from the subscriber or the lookup are caught, and their message goes to
                // pb.ShowPOPMsg with UpdatePanelAdd2.
                pb.ShowPOPMsg(ex.Message, UpdatePanelAdd2);
            }
        }
        #endregion

        #region 委托
        /// <summary>
        /// 窗体完成后
        /// </summary>
        public event ParamEventArgs AddCompleted;
        /// <summary>
        /// 窗体完成后
        /// </summary>
        public event ParamEventArgs MaterialSelectCompleted;
        /// <summary>
        /// 窗体完成后
        /// </summary>
        public event ParamEventArgs BucketSelectCompleted;
        #endregion
    }
}
