/*
 * Lists formula entries in a grid. The host binds it by assigning dtEntry, which rebinds
 * immediately. Before rendering, the grid is passed to CreateHeaderRow. Each data row gets a
 * pointer cursor and a client-side rowSelect(this) click handler. Errors in either step go to
 * ShowPOPMsg with UpdatePanel111.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Model;
using Mtd = AutoScaleWeb.Common.Mtd;

namespace AutoScaleWeb.ucControls
{
    public partial class ucMwsFormulaGarameter : AutoScaleWeb.page_template.ucControlBasePage
    {
        #region 参数赋值
        public string Title
        {
            set
            {
                lblWOEntryTitle.Text = value;
            }
        }
        public DataTable dtEntry
        {

            set
            {
                this.gvFormulaEntry.DataSource = value;
                this.gvFormulaEntry.DataBind();
            }
        }
        #endregion
        #region 页面方法
        protected void gvFormulaEntry_PreRender(object sender, EventArgs e)
        {
            try
            {
                pb.CreateHeaderRow(gvFormulaEntry);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanel111, "");
            }
        }

        protected void gvFormulaEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                // The RowType test keeps the click handler and cursor off header, footer and pager
                // rows.
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanel111,"");
            }
        }
        #endregion
    }
}
