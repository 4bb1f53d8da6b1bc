/*
 * A read-only process list: the host binds a DataTable through dtProcess, and the grid gets a
 * header row at PreRender plus client-side row highlighting.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace AutoScaleWeb.ucControls
{
    public class ucMwsWorkOrderProcess : AutoScaleWeb.page_template.ucControlBasePage
    {
        protected Label lblWOProcessTitle;
        protected UpdatePanel UpdatePanelProcess;
        protected GridView gvProcessEntry;

        public string Title
        {
            set { lblWOProcessTitle.Text = value; }
        }
        public DataTable dtProcess
        {
            set
            {
                // No DataKeyNames are set, because this grid has no selection postback that would
                // read keys.
                gvProcessEntry.DataSource = value;
                gvProcessEntry.DataBind();
            }
        }

        protected void gvProcessEntry_PreRender(object sender, EventArgs e)
        {
            try
            {
                pb.CreateHeaderRow(gvProcessEntry);
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelProcess, "");
            }
        }
        protected void gvProcessEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    // Row clicks run only client script; nothing posts back.
                    e.Row.Attributes.Add("onclick", "rowSelect(this);");
                }
            }
            catch (Exception ex)
            {
                pb.ShowPOPMsg(ex.Message, UpdatePanelProcess, "");
            }
        }
    }
}
