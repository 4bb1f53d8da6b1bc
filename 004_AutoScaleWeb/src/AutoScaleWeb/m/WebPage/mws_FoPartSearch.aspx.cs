/*
 * Lists materials for the current machine and part class so the user can pick one for a formula
 * step. The part class, channel-type list and formula code and name come from Session on first
 * load and are copied into ViewState for later postbacks. bindPart fetches the materials and keeps
 * only those whose ChannelType is in the JSON list. It then narrows them by the search text in the
 * box and binds the result; the Go button runs it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;
using AutoScaleWeb.Common;

namespace AutoScaleWeb.m.WebPage
{
    /// <summary>
    /// 人工生产模式，物料查询
    /// </summary>
    public class mws_FoPartSearch : page_template.mBasePage
    {
        protected Label lblHome;
        protected Label lblFormulaManagement;
        protected Label lblProcess;
        protected Label lbAdd;
        protected Label lbMaterial;
        protected Label lblSelectMaterial;
        protected UpdatePanel UpdatePanel1;
        protected TextBox txtMaterialNo;
        protected Button btnGo;
        protected Label lbPart;
        protected Repeater RptPart;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // Copying these values into ViewState keeps them fixed for this page even if
                    // Session changes during later postbacks.
                    ViewState["partclass"] = Session["partclass"].ToString();
                    ViewState["listchanneltype"] = Session["listchanneltype"].ToString();
                    ViewState["FormulaCode"] = Session["FormulaCode"].ToString();
                    ViewState["FormulaName"] = Session["FormulaName"].ToString();

                    lblSelectMaterial.Text = ViewState["FormulaCode"].ToString() + "(" + ViewState["FormulaName"].ToString() + ")";

                    bindPart();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        private void bindPart()
        {
            try
            {
                string channeltypejson = ViewState["listchanneltype"] != null ? ViewState["listchanneltype"].ToString() : "";
                string partclass = ViewState["partclass"] != null ? ViewState["partclass"].ToString() : "";
                //获得物料
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetMaterials(Mtd.BU_Code,Convert.ToInt32(HttpContext.Current.Session["MachineID"]), partclass));

                //过滤通道中的物料类型
                if (!string.IsNullOrWhiteSpace(channeltypejson))
                {
                    List<string> ChannelTypes = JsonConvert.DeserializeObject<List<string>>(channeltypejson);

                    //筛选工单通道中的物料
                    if (ChannelTypes != null && ChannelTypes.Count > 0)
                    {
                        // Builds the IN list for the filter. For example, ["X","Y"] gives
                        // ChannelType in ('X','Y').
                        string msg = string.Join("','", ChannelTypes);
                        DataView dvselect = dt.AsDataView();
                        dvselect.RowFilter = "ChannelType in ('" + msg + "')";
                        dt = dvselect.ToTable();
                    }

                }

                // With no rows the repeater is not bound again, so it keeps the items it showed
                // before.
                if (dt.Rows.Count > 0)
                {
                    string toselect = txtMaterialNo.Text;
                    //查询过滤
                    if (!String.IsNullOrEmpty(toselect))
                    {
                        DataView dv = new DataView(dt);
                        // Single quotes are doubled so the text stays a valid filter literal. The
                        // % on both sides matches the text anywhere in PartNo or PartName; for
                        // example, ab'c becomes '%ab''c%'.
                        dv.RowFilter = "PartNo like '%" + toselect.Replace("'", "''") + "%' or PartName like '%" + toselect.Replace("'", "''") + "%'";
                        RptPart.DataSource = dv;
                        RptPart.DataBind();
                    }
                    else
                    {
                        RptPart.DataSource = dt;
                        RptPart.DataBind();
                    }
                }

                SetRepeaterLang(RptPart);
            }
            catch (Exception ex)
            {
                // Errors are caught here, so btnGo_Click and Page_Load only show errors raised
                // outside this method.
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }

        protected void btnGo_Click(object sender, EventArgs e)
        {
            try
            {
                bindPart();

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1);
            }
        }
    }
}
