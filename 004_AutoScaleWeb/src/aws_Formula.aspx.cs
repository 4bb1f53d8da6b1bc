/*
 * Maintains formulas and their material entries for one machine. The machine ID, machine type and
 * mode flags come from Session, and every read and write goes through webManageService as JSON:
 * results are deserialized into DataTables, and requests are serialized from FormulaModel or
 * FormulaEntryParamModel. Selecting a row in gvFormula stores its GUID, code, name and group in
 * ViewState; these values then drive the gvFormulaEntry binding and fill the add, copy and edit
 * popups. Each popup raises a completion event whose handler here validates the input, calls the
 * service, shows a message through ucMessageInfo and rebinds. Deletes take two steps: a button
 * opens ucDeleteConfirm with a tag, and the OK handler routes by that tag.
 */
using System;
using System.Collections.Generic;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using AutoScaleWeb.page_template;
using Newtonsoft.Json;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace AutoScaleWeb.WebPage
{
    public partial class aws_Formula : BasePage
    {
        /// <summary>
        /// Setup runs only on the first request; postbacks rely on the ViewState keys and control
        /// state kept from it. Any exception from the bind calls, including those rethrown by
        /// BindFormulaGroup and BindFormula, reaches the catch at the end and is shown through
        /// ShowSysMsg.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack)
                {
                    // These keys must exist before BindFormula runs, because it calls ToString on
                    // OperateFlag and casts FormulaSelectedIndex to int. The value -1 means no
                    // formula row is selected yet.
                    ViewState["FGUID"] = "";
                    ViewState["FormulaCode"] = "";
                    ViewState["FormulaSelectedIndex"] = -1;
                    ViewState["OperateFlag"] = "";
                    // When IsMachineStart returns false, the search box is locked, message A0011
                    // is shown and the method returns before any data is bound, so both grids stay
                    // empty. Page_LoadComplete makes the same check and then skips the focus
                    // script.
                    if (!IsMachineStart())
                    {
                        txtFormulaCode.ReadOnly = true;
                        string sMsg = SysMsg.A0011;
                        ucMessageInfo.lblMessageInfo = sMsg;
                        // A fresh Guid as the script key keeps this registration distinct from the
                        // other startup scripts registered in the same response.
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageBtn();", true);
            
                        return;
                    }
                    // Intelligent mode or machine type 99 hides entry grid columns 3 to 6. These
                    // are the cells read as Speed2, Speed3, Inch and DropDiff on entry selection,
                    // and the same condition later picks the weight-and-tolerance edit popup.
                    // Convert.ToInt32 turns a missing session value into 0, so a missing value
                    // never matches 99.
                    if (Mtd.IntelligentMode || Convert.ToInt32(Session["MachineType"]) == 99)
                     {
                       gvFormulaEntry.Columns[3].Visible = false;
                       gvFormulaEntry.Columns[4].Visible = false;
                       gvFormulaEntry.Columns[5].Visible = false;
                       gvFormulaEntry.Columns[6].Visible = false;
                    }
                    // Order matters here. BindFormulaGroup fills ddlFromulaGroup, whose
                    // SelectedValue BindFormula sends to awsGetFormula as the group filter.
                    // BindFormulaEntryTankMaterial then loads the lookup table used by the entry
                    // add popups, and BindFormulaPopInfo copies the still-empty selection values
                    // into the popups.
                    BindFormulaGroup();
                    BindFormula();
                    BindFormulaEntryTankMaterial();
                    BindFormulaPopInfo();
                    // Convert.ToBoolean gives false for a missing session value, so the
                    // IsOnLineManualScale() script also runs when the flag was never set.
                    if (!Convert.ToBoolean(Session["IsOnLineManualScale"]))
                    {
                         ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "IsOnLineManualScale();", true);
                    }
                    // Every user except one fixed user ID gets the ShowAuth() script on first
                    // load.
                    if (Session["UserID"].ToString() != "lantebex")
                    {
                        RunJSContent(UpdatePanel1, "ShowAuth();");
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookie();", true);
                    //唯独常用工艺编辑，添加，复制页面会话存储仓位信息时，不会清除仓位和称量值，所以添加这些cookie在每次载入时清除
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "delCookies();", true);
                }

            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }

        /// <summary>
        /// Runs after the load handlers so the focus script is registered late. When the machine is
        /// not started, Page_Load has already made the search box read-only and this returns
        /// without registering focus.
        /// </summary>
        private void Page_LoadComplete(object sender, EventArgs e)
        {
            if (!IsMachineStart())
            {
                return;
            }
            ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "setFormulaCodeTextFocus();", true);
        }

        /// <summary>
        /// CreateHeaderRow is applied to the formula grid before each render;
        /// gvFormulaEntry_PreRender does the same for the entry grid.
        /// </summary>
        protected void gvFormula_PreRender(object sender, EventArgs e)
        {
            try
            {
                CreateHeaderRow(gvFormula);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Handles both the built-in pager and a go-to-page box, clamps the target page into the
        /// grid's range, and rebinds.
        /// </summary>
        protected void gvFormula_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            try
            {
                GridView gv = sender as GridView;
                int page = 0;
                // When NewPageIndex is -3, the target page comes from the txtNewPageIndex box
                // inside the bottom pager's ucGridViewPage control, taken as its text minus one.
                // If the pager or the box is absent, page stays 0. Non-numeric text makes
                // int.Parse throw, and the catch below reports it.
                if (e.NewPageIndex == -3)
                {
                    TextBox txtPage = null;
                    GridViewRow pager = gv.BottomPagerRow;
                    if (pager != null)
                    {
                        txtPage = pager.FindControl("ucGridViewPage").FindControl("txtNewPageIndex") as TextBox;
                    }
                    if (txtPage != null)
                    {
                        page = int.Parse(txtPage.Text) - 1;
                    }
                }
                else
                {
                    page = e.NewPageIndex;
                }
                // Clamps the page into range: with PageCount 5, a request for index 7 becomes 4
                // and a request for -2 becomes 0.
                page = page < 0 ? 0 : page;
                page = page >= gv.PageCount ? gv.PageCount - 1 : page;
                gv.PageIndex = page;
                // Resetting the stored selection to 0 makes BindFormula emit gvRowSelect for the
                // first row of the new page. Without it, the row index kept from the previous page
                // would be used.
                ViewState["FormulaSelectedIndex"] = 0;
                BindFormula();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Makes each data row clickable by attaching the grid's own Select$rowIndex postback link.
        /// Clicking a row therefore raises gvFormula_SelectedIndexChanged without a visible Select
        /// button.
        /// </summary>
        protected void gvFormula_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions options = new PostBackOptions(this)
                    {
                        AutoPostBack = false,
                        PerformValidation = false,
                        RequiresJavaScriptProtocol = true
                    };
                    string sRef = Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex.ToString());

                    // Only rows in the Normal, Alternate, Selected or Alternate-plus-Selected
                    // state get the handlers; a row in any other state, such as edit, is left
                    // without them. The single | operators evaluate every comparison but give the
                    // same result as ||.
                    if (e.Row.RowState == DataControlRowState.Normal | e.Row.RowState == DataControlRowState.Alternate
                        | e.Row.RowState == DataControlRowState.Selected | e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", sRef);
                        // On mouse down, the client rowMouseDown function runs first, followed by
                        // the same postback link used for onclick.
                        e.Row.Attributes.Add("onmousedown", string.Format("rowMouseDown(event,this);{0}", sRef));
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Stores the selected row in ViewState and reloads the entries and popup fields for it.
        /// The GUID comes from the data key; code, name and group come from cells 0 to 2. The
        /// handler ignores sender and e, so other methods here call it with nulls after rebinding
        /// the grid.
        /// </summary>
        protected void gvFormula_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With no selected row, for example after rebinding an empty list, the stored
                // selection and the entry grid are left as they were.
                if (gvFormula.SelectedRow == null)
                {
                    return;
                }
                GridViewRow row = gvFormula.SelectedRow;
                int rowIndex = gvFormula.SelectedIndex;
                ViewState["FormulaSelectedIndex"] = rowIndex;
                // GUID is the only data key set on gvFormula, in BindFormula, so this lookup
                // depends on that DataKeyNames assignment.
                string strGuid = gvFormula.SelectedDataKey.Values["GUID"].ToString();
                ViewState["FGUID"] = strGuid;
                // The code cell text is stored as rendered, while the name and group cells pass
                // through Mtd.ChangeTxT before being stored.
                string formulaCode = gvFormula.Rows[rowIndex].Cells[0].Text;
                ViewState["FormulaCode"] = formulaCode;
                string formulaName = Mtd.ChangeTxT(gvFormula.Rows[rowIndex].Cells[1].Text);
                ViewState["FormulaName"] = formulaName;
                string formulaGroup = Mtd.ChangeTxT(gvFormula.Rows[rowIndex].Cells[2].Text);
                ViewState["FormulaGroup"] = formulaGroup;
                // Both calls also read FGUID and FormulaCode stored a few lines above, so moving
                // them earlier would load the previously selected formula.
                BindFormulaEntry(); //这个要放在ViewState["FormulaName"]后面，因为与Save时用到一起种了cookie
                BindFormulaPopInfo();//这个要放在ViewState["FormulaName"]后面，因为与编辑时用到一起种了cookie
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
                //清除cookie记录，为了从投料页面过来直接选择有用记录后，切地其他页面再回到投料页面，这时还从cookie里取值显示之前的记录
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "delCookies();", true);
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormulaEntry2');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Changing the group only rebinds the formula list; BindFormula reads
        /// ddlFromulaGroup.SelectedValue itself and also empties the entry grid.
        /// </summary>
        protected void ddlFromulaGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                BindFormula();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Search action: BindFormula applies the text in txtFormulaCode as a contains-filter on
        /// code and name. The selection handler then reloads entries for whatever row the rebind
        /// left selected.
        /// </summary>
        protected void lbtnFormulaCode_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "setFormulaCodeTextFocus();", true);
                BindFormula();
                // Called with nulls because the handler reads only gvFormula state; if the rebind
                // left no selected row, it returns without changes.
                gvFormula_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }


        //+++AddFormula+++
        protected void ucAwsFormulaAdd_OnAddCompleted()
        {
            try
            {
                // Builds the new formula from the add popup plus Mtd.BU_Code and the session
                // machine ID. The ID is stored both as an int in MachineID and as a string in
                // MachineCode.
                FormulaModel Model = new FormulaModel();
                Model.Corp = Mtd.BU_Code;
                Model.MachineID = Convert.ToInt32(Session["MachineID"]);
                Model.FormulaGroupNo = ucAwsFormulaAdd.FormulaGroup;
                Model.FormulaCode = ucAwsFormulaAdd.FormulaCode;
                Model.FormulaName = ucAwsFormulaAdd.FormulaName;
                Model.MachineCode = Convert.ToInt32(Session["MachineID"]).ToString();
                string formulaNo = ucAwsFormulaAdd.FormulaCode;
                // Checks run in this order: empty code, code rejected by isRegularWords, existing
                // code reported by awsIsFormulaExisting, and name rejected by isSafeSqlStr. Each
                // failure shows its own message in ucMessageInfo and returns before awsAddFormula,
                // so nothing is written.
                if (string.IsNullOrEmpty(formulaNo))
                {
                    string msg = string.Format(SysMsg.A0001, ucAwsFormulaAdd.lblFormualCode);//{0}不能为空！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new Mtd().isRegularWords(formulaNo))
                {
                    string msg = string.Format(SysMsg.A0005, ucAwsFormulaAdd.lblFormualCode);//{0}含有非法字符
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (webManageService.awsIsFormulaExisting(JsonConvert.SerializeObject(Model)))
                {
                    string msg = string.Format(SysMsg.A0026, ucAwsFormulaAdd.lblFormualCode);    //{0}已存在！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new Mtd().isSafeSqlStr(ucAwsFormulaAdd.FormulaName))
                {
                    string msg = string.Format(SysMsg.A0028, ucAwsFormulaAdd._lblFormulaName, Mtd.UnSafeStr);//{0}，不支持字符{1}，请重新输入！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // After the insert, the list is rebound so the new formula can be listed; that
                // rebind also clears the entry grid.
                webManageService.awsAddFormula(JsonConvert.SerializeObject(Model));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                BindFormula();
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, null);
            }
        }

        //+++CopyFormula+++
        protected void ucAwsFormulaCopy_OnCopyCompleted()
        {
            try
            {
                FormulaModel Model = new FormulaModel();
                // The source formula is the one whose GUID was stored on the last row selection;
                // with nothing selected, the GUID is an empty string. Code, name and group for the
                // copy come from the copy popup.
                Model.GUID = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                Model.FormulaCode = ucAwsFormulaCopy.FormulaCode;
                Model.FormulaName = ucAwsFormulaCopy.FormulaName;
                Model.FormulaGroupNo = ucAwsFormulaCopy.FormulaGroup;
                Model.MachineCode = Convert.ToInt32(Session["MachineID"]).ToString();
                Model.Corp = Mtd.BU_Code;
                Model.MachineID = Convert.ToInt32(Session["MachineID"]);
                if (string.IsNullOrEmpty(Model.FormulaCode))
                {
                    string msg = string.Format(SysMsg.A0001, ucAwsFormulaCopy.lblFormualCode);//{0}不能为空！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new Mtd().isRegularWords(Model.FormulaCode))
                {
                    string msg = string.Format(SysMsg.A0005, ucAwsFormulaCopy.lblFormualCode);//{0}含有非法字符
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // The existence check sends the whole model, including the source GUID, and
                // reports message A0029 rather than the A0026 used by the add path.
                if (webManageService.awsIsFormulaExisting(JsonConvert.SerializeObject(Model)))
                {
                    string msg = string.Format(SysMsg.A0029, ucAwsFormulaCopy.lblFormualCode);    //{0}已存在！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (!new Mtd().isSafeSqlStr(ucAwsFormulaCopy.FormulaName))
                {
                    string msg = string.Format(SysMsg.A0028, ucAwsFormulaCopy.lblFormulaName, Mtd.UnSafeStr);//{0}，不支持字符{1}，请重新输入！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // awsCopyFormula2 receives the source GUID together with the new code, name and
                // group in one JSON model.
                webManageService.awsCopyFormula2(JsonConvert.SerializeObject(Model));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                BindFormula();
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }


        //+++EditFormula+++
        protected void ucAwsFormulaEdit_OnEditCompleted()
        {
            try
            {
                try
                {
                    // Only GUID, name and group are sent, so the formula code cannot be changed
                    // through this popup. The name must pass isSafeSqlStr before awsSaveFormula is
                    // called.
                    FormulaModel Model = new FormulaModel();
                    Model.GUID = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                    Model.FormulaName = ucAwsFormulaEdit.FormulaName;
                    Model.FormulaGroupNo = ucAwsFormulaEdit.FormulaGroup;
                    if (!new Mtd().isSafeSqlStr(ucAwsFormulaEdit.FormulaName))
                    {
                        string msg = string.Format(SysMsg.A0028, ucAwsFormulaAdd._lblFormulaName, Mtd.UnSafeStr);//{0}，不支持字符{1}，请重新输入！
                        ucMessageInfo.lblMessageInfo = msg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }
                    webManageService.awsSaveFormula(JsonConvert.SerializeObject(Model));
                    ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    // The list is rebound, but FormulaName and FormulaGroup in ViewState keep
                    // their earlier values until the row is selected again. EmptyBtn_Click
                    // restores the edit popup's name from that stored value.
                    BindFormula();

                }
                catch (Exception ex)
                {
                    ShowSysMsg(ex.Message, UpdatePanel1);
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //-----DelFormula-----
        //删除确认
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
                string fNo = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                // Nothing happens without a selected formula row. Otherwise the model carries the
                // stored GUID and code for the awsCanBeDeleteFormula check.
                if (gvFormula.SelectedRow == null)
                {
                    return;
                }
                else //提示
                {
                    FormulaModel m = new FormulaModel();
                    m.Corp = Mtd.BU_Code;
                    m.MachineID = Convert.ToInt32(Session["MachineID"]);
                    m.GUID = ViewState["FGUID"].ToString();
                    m.FormulaCode = ViewState["FormulaCode"].ToString();
                    // Deletion is offered when the service reports the formula as deletable or
                    // when Mtd.AllowDeleteFormula is set. Otherwise message A0025 is shown and no
                    // confirm dialog opens.
                    if (webManageService.awsCanBeDeleteFormula(JsonConvert.SerializeObject(m))|| Mtd.AllowDeleteFormula)
                    {
                        string msg = SysMsg.A0008;  //删除选定的{0}吗？
                        ucDeleteConfirm.lblDelConfirmMsgText = string.Format(msg, fNo);
                        // ucDeleteConfirm_OnOKCompleted switches on the tag FormulaDel to call
                        // btnDelete once the user confirms.
                        ucDeleteConfirm.lblFrmNameText = "FormulaDel";
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();", true);
                    }
                    else
                    {
                        string msg= SysMsg.A0025; //此配方正在被使用，无法删除！
                        ucMessageInfo.lblMessageInfo = msg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions here are rethrown instead of being shown through ShowSysMsg, so they
                // surface from the postback itself.
                throw;
            }
        }

        /// <summary>
        /// Second step of formula deletion, reached only from ucDeleteConfirm_OnOKCompleted. It
        /// sends the GUID stored at selection time and the code held in ucAwsFormulaCopy.FoCode,
        /// which BindFormulaPopInfo fills from the same selection.
        /// </summary>
        protected void btnDelete()
        {
            try
            {
                FormulaModel Model = new FormulaModel();
                Model.Corp = Mtd.BU_Code;
                Model.MachineID = Convert.ToInt32(Session["MachineID"]);
                Model.GUID = ViewState["FGUID"].ToString();
                Model.FormulaCode = ucAwsFormulaCopy.FoCode;
                webManageService.awsDeleteFormula(JsonConvert.SerializeObject(Model));
                // After the delete, the grid selection moves to row 0, the list is rebound, and
                // the selection handler reloads ViewState and entries for that row. If the list is
                // now empty, SelectedRow is null and the old values stay in ViewState.
                gvFormula.SelectedIndex = 0;
                BindFormula();
                gvFormula_SelectedIndexChanged(null, null);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //----------GridViewEntry----------

        protected void gvFormulaEntry_PreRender(object sender, EventArgs e)
        {
            try
            {
                CreateHeaderRow(gvFormulaEntry);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Same clickable-row setup as gvFormula_RowDataBound, except that onmousedown posts back
        /// directly without calling rowMouseDown first.
        /// </summary>
        protected void gvFormulaEntry_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            try
            {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    e.Row.Attributes["style"] = "Cursor:pointer";
                    PostBackOptions options = new PostBackOptions(this)
                    {
                        AutoPostBack = false,
                        PerformValidation = false,
                        RequiresJavaScriptProtocol = true
                    };
                    string sRef = Page.ClientScript.GetPostBackClientHyperlink(sender as GridView, "Select$" + e.Row.RowIndex.ToString());

                    if (e.Row.RowState == DataControlRowState.Normal | e.Row.RowState == DataControlRowState.Alternate
                        | e.Row.RowState == DataControlRowState.Selected | e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Selected))
                    {
                        e.Row.Attributes.Add("onclick", sRef);
                        e.Row.Attributes.Add("onmousedown", sRef);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Copies the selected entry into ViewState and both edit popups. DataKeys Values[0] and
        /// [1] are EntryID and ParamID, matching the DataKeyNames set in BindFormulaEntry. Cells
        /// are read by position: 0 material, 2 weight, 3 Speed2, 4 Speed3, 5 Inch, 6 DropDiff, 7
        /// Tolerance.
        /// </summary>
        protected void gvFormulaEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (gvFormulaEntry.SelectedRow == null)
                {
                    return;
                }
                GridViewRow row = gvFormulaEntry.SelectedRow;
                int rowIndex = gvFormulaEntry.SelectedIndex;
                ViewState["rowIndex"] = rowIndex;
                string materialNo = gvFormulaEntry.Rows[rowIndex].Cells[0].Text;
                ViewState["MaterialNo"] = materialNo;
                string entryID = gvFormulaEntry.DataKeys[rowIndex].Values[0].ToString();
                ViewState["EntryID"] = entryID;
                string paramID = gvFormulaEntry.DataKeys[rowIndex].Values[1].ToString();
                ViewState["ParamID"] = paramID;
                // GridView renders an empty cell as &nbsp;. Replacing it with a space lets the
                // edit checks trim it to empty and show the format message. The weight kept in
                // ViewState is also what EmptyBtn_Click restores into the edit popups.
                ViewState["Weight"] = gvFormulaEntry.Rows[rowIndex].Cells[2].Text.Replace("&nbsp;", " ");
                // The standard popup receives the weight even in intelligent mode, since
                // btnDeleteEntry parses ucAwsFormulaEntryEdit.Weight in either mode.
                ucAwsFormulaEntryEdit.Weight = ViewState["Weight"] != null ? ViewState["Weight"].ToString() : "";
                ucAwsFormulaEntryEditIntelligentMode.Weight = gvFormulaEntry.Rows[rowIndex].Cells[2].Text.Replace("&nbsp;", " ");
                ucAwsFormulaEntryEdit.Speed2 = gvFormulaEntry.Rows[rowIndex].Cells[3].Text.Replace("&nbsp;", " ");
                ucAwsFormulaEntryEdit.Speed3 = gvFormulaEntry.Rows[rowIndex].Cells[4].Text.Replace("&nbsp;", " ");
                ucAwsFormulaEntryEdit.DropDiff = gvFormulaEntry.Rows[rowIndex].Cells[6].Text.Replace("&nbsp;", " ");
                ucAwsFormulaEntryEdit.Tolerance = gvFormulaEntry.Rows[rowIndex].Cells[7].Text.Replace("&nbsp;", " ");
                ucAwsFormulaEntryEditIntelligentMode.Tolerance = gvFormulaEntry.Rows[rowIndex].Cells[7].Text.Replace("&nbsp;", " ");
                ucAwsFormulaEntryEdit.Inch = gvFormulaEntry.Rows[rowIndex].Cells[5].Text.Replace("&nbsp;", " ");
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollbacks('divFormulaEntry2');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        //+++AddEntry+++
        protected void ucAwsFormulaEntryAdd_OnMaterialSelectCompleted()
        {
            try
            {
                // Looks up the typed material in the TankAndMaterials table cached by
                // BindFormulaEntryTankMaterial. Quotes are doubled so a part number containing '
                // stays inside the Select string literal. On a match, the first row's part and
                // bucket replace the popup fields; with no match, both fields keep what was typed.
                DataRow[] drs = ((DataTable)ViewState["TankAndMaterials"]).Select(string.Format("PartNo='{0}'", (ucAwsFormulaEntryAdd.MaterialNo ?? "").Replace("'", "''")));
                if (drs.Count() > 0)
                {
                    ucAwsFormulaEntryAdd.MaterialNo = drs[0]["PartNo"].ToString();
                    ucAwsFormulaEntryAdd.MaterialTank = drs[0]["BucketNo"].ToString();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void ucAwsFormulaEntryAdd_OnBucketSelectCompleted()
        {
            try
            {
                // Reverse lookup: the chosen bucket selects its material from the same cached
                // table, with the first matching row used.
                DataRow[] drs = ((DataTable)ViewState["TankAndMaterials"]).Select(string.Format("BucketNo='{0}'", (ucAwsFormulaEntryAdd.MaterialTank ?? "").Replace("'", "''")));
                if (drs.Count() > 0)
                {
                    ucAwsFormulaEntryAdd.MaterialTank = drs[0]["BucketNo"].ToString();
                    ucAwsFormulaEntryAdd.MaterialNo = drs[0]["PartNo"].ToString();
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void ucAwsFormulaEntryAdd_OnAddCompleted()
        {
            try
            {
                FormulaEntryParamModel pm = new FormulaEntryParamModel();
                pm.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                pm.FormulaVersion = "";
                pm.MaterialNo = ucAwsFormulaEntryAdd.MaterialNo;
                pm.MFormulaGUID = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                string weightValue = ucAwsFormulaEntryAdd.Weight;
                // Weight is validated before the duplicate check, so an invalid weight is reported
                // even for a material already in the formula. The duplicate check sends code,
                // material and parent GUID.
                if (string.IsNullOrEmpty(weightValue) || !new Mtd().isFloat(weightValue))
                {
                    string msg = SysMsg.A0012;  //称量值格式不正确！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (webManageService.awsIsExistFormulaEntry(JsonConvert.SerializeObject(pm)))
                {
                    string msg = string.Format(SysMsg.A0026, ucAwsFormulaEntryAdd.lblMaterialNo);    //{0}已存在！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                // Entered values are divided by 1000 for every machine type except 0, where they
                // are stored as entered. For example, typing 2500 stores 2.5 on type 1 and 2500 on
                // type 0. A missing MachineType session value converts to 0. The entry edit and
                // entry delete handlers apply the same rule.
                decimal convertTimes = 1000;
                if (Convert.ToInt32(Session["MachineType"]) == 0)
                {
                    convertTimes = 1;
                }
                pm.MaterialWeight = decimal.Parse(ucAwsFormulaEntryAdd.Weight) / convertTimes;
                // The final false argument separates this add from the manual add below, which
                // passes true. Both also send the session machine type and the online manual scale
                // flag.
                webManageService.awsAddFormulaEntry(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), Convert.ToBoolean(Session["IsOnLineManualScale"]), JsonConvert.SerializeObject(pm), false);
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                BindFormulaEntry();
                BindFormula();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }


        /// <summary>
        /// Manual material add runs the same checks and duplicate test as the add above, with these
        /// differences: the weight is divided by 1000 whatever the machine type, the last service
        /// argument is true, the success message is A0056, and only the entry grid is rebound.
        /// </summary>
        protected void ucAwsFormulaEntryAddManual_OnAddCompleted()
        {
            try
            {
                FormulaEntryParamModel pm = new FormulaEntryParamModel();
                pm.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                pm.FormulaVersion = "";
                pm.MaterialNo = ucAwsFormulaEntryAddManual.MaterialNo;
                pm.MFormulaGUID = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                string weightValue = ucAwsFormulaEntryAddManual.Weight;

                if (string.IsNullOrEmpty(weightValue) || !new Mtd().isFloat(weightValue))
                {
                    string msg = SysMsg.A0012;  //称量值格式不正确！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                if (webManageService.awsIsExistFormulaEntry(JsonConvert.SerializeObject(pm)))
                {
                    string msg = string.Format(SysMsg.A0026, ucAwsFormulaEntryAddManual.lblMaterialNo);    //{0}已存在！
                    ucMessageInfo.lblMessageInfo = msg;
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                    return;
                }
                pm.MaterialWeight = decimal.Parse(ucAwsFormulaEntryAddManual.Weight) / 1000;
                webManageService.awsAddFormulaEntry(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), Convert.ToBoolean(Session["IsOnLineManualScale"]), JsonConvert.SerializeObject(pm), true);
                string msg1 = SysMsg.A0056;  //物料添加成功！
                ucMessageInfo.lblMessageInfo = msg1;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                BindFormulaEntry();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }




        //+++EditEntry+++
        protected void btnEntryEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // A popup opens only when an entry row is selected. Intelligent mode or machine
                // type 99 gets the weight-and-tolerance popup; otherwise the full edit popup with
                // speeds, inch and drop difference opens.
                if (gvFormulaEntry.SelectedRow != null)
                {
                    if (Mtd.IntelligentMode || Convert.ToInt32(Session["MachineType"]) == 99)
                    {
                         ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowEntryEditIntelligentMode();", true);
                    }
                    else
                    {
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowEntryEdit();", true);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }


        /// <summary>
        /// Saves an edited entry in five steps: validate the fields of whichever popup is in use,
        /// scale the values, clamp the speed chain, recompute the formula's total weight from the
        /// grid, and send both in one awsSaveFormulaEntryParam call.
        /// </summary>
        protected void ucAwsFormulaEntryEdit_OnEditCompleted()
        {
            try
            {
                if (Mtd.IntelligentMode || Convert.ToInt32(Session["MachineType"]) == 99)
                {
                    Mtd mm = new Mtd();
                    string strWeight = ucAwsFormulaEntryEditIntelligentMode.Weight;
                    string strTolerance = ucAwsFormulaEntryEditIntelligentMode.Tolerance;
                    // Intelligent mode checks only weight and tolerance here, each trimmed,
                    // non-blank and accepted by isFloat. The other mode delegates to FormatCheck,
                    // which covers all six fields.
                    if (string.IsNullOrWhiteSpace(strWeight.Trim()) || !(mm.isFloat(strWeight.Trim())))
                    {
                        string msg = SysMsg.A0012;  //称量值格式不正确！
                        ucMessageInfo.lblMessageInfo = msg;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(strTolerance.Trim()) || !(mm.isFloat(strTolerance.Trim())))
                    {
                        string msg1 = SysMsg.A0016;  //称量公差格式不正确！
                        ucMessageInfo.lblMessageInfo = msg1;
                        ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                        return;
                    }
                  }
                else
                {
                    if (FormatCheck() == false)
                    {
                        return;
                    }
                }
                Mtd mtd = new Mtd();
                int machineType = Convert.ToInt32(Session["MachineType"]);
                string guid = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                string formulaNo = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                decimal convertTimes = 1000;
                if (machineType == 0)
                {
                    convertTimes = 1;
                }

                List<FormulaEntryParamModel> Models = new List<FormulaEntryParamModel>();
                FormulaEntryParamModel pm = new FormulaEntryParamModel();
                // EntryID and ParamID must have been stored by
                // gvFormulaEntry_SelectedIndexChanged; a missing value makes this line throw, and
                // the catch reports it.
                pm.EntryID = int.Parse(ViewState["EntryID"].ToString());
                pm.ParamID = int.Parse(ViewState["ParamID"].ToString());
                pm.FormulaCode = formulaNo;
                pm.MaterialNo = (ViewState["MaterialNo"] != null) ? ViewState["MaterialNo"].ToString() : "";
                if (Mtd.IntelligentMode || Convert.ToInt32(Session["MachineType"]) == 99)
                {
                    pm.MaterialWeight = Convert.ToDecimal(ucAwsFormulaEntryEditIntelligentMode.Weight) / convertTimes;
                    pm.Tolerance = Convert.ToDecimal(ucAwsFormulaEntryEditIntelligentMode.Tolerance) / convertTimes;
                }
                else
                {
                    pm.MaterialWeight = Convert.ToDecimal(ucAwsFormulaEntryEdit.Weight) / convertTimes;
                    pm.Tolerance = Convert.ToDecimal(ucAwsFormulaEntryEdit.Tolerance) / convertTimes;
                }
                // For machine types other than 0 in standard mode, the four speed fields are
                // scaled like the weight; in intelligent mode or type 99 they are not set here.
                // Machine type 0 stores 1 for all four.
                if (machineType != 0)
                {
                    if (!Mtd.IntelligentMode && Convert.ToInt32(Session["MachineType"]) != 99)
                    {
                        pm.Speed2 = Convert.ToDecimal(ucAwsFormulaEntryEdit.Speed2) / convertTimes;
                        pm.Speed3 = Convert.ToDecimal(ucAwsFormulaEntryEdit.Speed3) / convertTimes;                    
                        pm.DropDiff = Convert.ToDecimal(ucAwsFormulaEntryEdit.DropDiff) / convertTimes;
                        pm.Inching = Convert.ToDecimal(ucAwsFormulaEntryEdit.Inch) / convertTimes;
                        // Clamps in sequence so that Speed2 >= Speed3 >= Inching >= DropDiff. For
                        // example, Speed2 5, Speed3 8, Inching 6 and DropDiff 7 all become 5. With
                        // Speed2 5, Speed3 3, Inching 4 and DropDiff 1, the result is 5, 3, 3, 1.
                        if (pm.Speed3 > pm.Speed2)
                        {
                            pm.Speed3 = pm.Speed2;
                        }
                        if (pm.Inching > pm.Speed3)
                        {
                            pm.Inching = pm.Speed3;
                        }
                        if (pm.DropDiff > pm.Inching)
                        {
                            pm.DropDiff = pm.Inching;
                        }
                    }
                }
                else
                {
                    pm.Speed2 = 1;
                    pm.Speed3 = 1;
                    pm.DropDiff = 1;
                    pm.Inching = 1;
                }
                Models.Add(pm);
                FormulaModel fm = new FormulaModel();
                fm.GUID = guid;
                // Total weight is rebuilt from the grid rows. Each row's weight cell is divided by
                // convertTimes, except the edited material, which contributes its new weight.
                // Example on machine type 1 with rows 1000, 2500 and 500, where the 2500 row is
                // edited to 3000: 1 + 3 + 0.5 = 4.5. Rows are matched by material number text.
                decimal totalWeight = 0;
                foreach (GridViewRow gri in gvFormulaEntry.Rows)
                {
                    if (gri.Cells[0].Text != pm.MaterialNo)
                    {
                        totalWeight += Convert.ToDecimal(gri.Cells[2].Text) / convertTimes;
                    }
                    else
                    {
                        totalWeight += pm.MaterialWeight;
                    }
                }
                fm.MaterialTotalWeight = totalWeight;
                // Entry parameters go as a JSON list holding one model; the formula goes as a
                // separate JSON model carrying only GUID and total weight.
                webManageService.awsSaveFormulaEntryParam(JsonConvert.SerializeObject(Models), JsonConvert.SerializeObject(fm));
                ucMessageInfo.lblMessageInfo = SysMsg.A0054;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                gvFormulaEntry.EditIndex = -1;
                // BindFormula clears gvFormulaEntry, so the entry grid is empty until
                // gvFormula_SelectedIndexChanged binds it again.
                BindFormula();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }


        /// <summary>
        /// Checks the six fields of the standard edit popup in a fixed order and stops at the first
        /// bad one with that field's message. Each value is trimmed and must be non-blank and
        /// accepted by isFloat; the method returns true only when all six pass. A null field throws
        /// on Trim, and the caller's catch reports it.
        /// </summary>
        public bool FormatCheck()
        {
            Mtd mtd = new Mtd();
            string strWeight = ucAwsFormulaEntryEdit.Weight;
            string strSpeed2 = ucAwsFormulaEntryEdit.Speed2;
            string strSpeed3 = ucAwsFormulaEntryEdit.Speed3;
            string strInch = ucAwsFormulaEntryEdit.Inch;
            string strDropDiff = ucAwsFormulaEntryEdit.DropDiff;//点动差
            string strTolerance = ucAwsFormulaEntryEdit.Tolerance;//上、下限
            if (string.IsNullOrWhiteSpace(strWeight.Trim()) || !(mtd.isFloat(strWeight.Trim())))
            {
                string msg = SysMsg.A0012;  //称量值格式不正确！
                ucMessageInfo.lblMessageInfo = msg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(strSpeed2.Trim()) || !(mtd.isFloat(strSpeed2.Trim())))
            {
                string msg = SysMsg.A0013;  //第二注料速度格式不正确！
                ucMessageInfo.lblMessageInfo = msg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(strSpeed3.Trim()) || !(mtd.isFloat(strSpeed3.Trim())))
            {
                string msg = SysMsg.A0014;  //第三次注料速度格式不正确！
                ucMessageInfo.lblMessageInfo = msg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(strInch.Trim()) || !(mtd.isFloat(strInch.Trim())))
            {
                string msg = SysMsg.A0017;  //寸动称料重量格式不正确！
                ucMessageInfo.lblMessageInfo = msg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(strDropDiff.Trim()) || !(mtd.isFloat(strDropDiff.Trim())))
            {
                string msg = SysMsg.A0015;  //两速称量提前量格式不正确！
                ucMessageInfo.lblMessageInfo = msg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(strTolerance.Trim()) || !(mtd.isFloat(strTolerance.Trim())))
            {
                string msg = SysMsg.A0016;  //称量公差格式不正确！
                ucMessageInfo.lblMessageInfo = msg;
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);
                return false;
            }
            
            return true;
        }

        //-----DeleteEntry-----
        protected void btnDeleteEntry_Click(object sender, EventArgs e)
        {
            // First step of entry deletion: with a selected entry, it opens the confirm dialog
            // tagged FormulaEntryDel and naming the material stored in ViewState. Without a
            // selection, nothing happens.
            try
            {
                string materialNo = (ViewState["MaterialNo"] != null) ? ViewState["MaterialNo"].ToString() : "";
                if (gvFormulaEntry.SelectedRow != null)
                {
                    string msg = SysMsg.A0008;  //删除选定的{0}吗？
                    ucDeleteConfirm.lblDelConfirmMsgText = string.Format(msg, materialNo);
                    ucDeleteConfirm.lblFrmNameText = "FormulaEntryDel";
                    ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowFormulaDele();", true);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Second step of entry deletion, reached from the confirm dialog. The weight sent along is
        /// parsed from ucAwsFormulaEntryEdit.Weight, which is filled on entry selection, and scaled
        /// like other weights. A blank weight makes decimal.Parse throw, and nothing is deleted.
        /// </summary>
        protected void btnDeleteEntry()
        {
            try
            {
                int machineType = Convert.ToInt32(Session["MachineType"]);
                string guid = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                string formulaNo = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                int entryID = int.Parse(ViewState["EntryID"].ToString());
                int paramID = int.Parse(ViewState["ParamID"].ToString());
                decimal convertTimes = 1000;
                if (machineType == 0)
                {
                    convertTimes = 1;
                }
                FormulaEntryParamModel pm = new FormulaEntryParamModel();
                pm.EntryID = entryID;
                pm.ParamID = paramID;
                pm.MaterialWeight = decimal.Parse(ucAwsFormulaEntryEdit.Weight) / convertTimes;
                pm.MFormulaGUID = guid;
                webManageService.awsDelFormulaEntry(JsonConvert.SerializeObject(pm));
                // Selection moves to row 0 and the formula list is rebound, which also empties the
                // entry grid.
                gvFormulaEntry.SelectedIndex = 0;
                BindFormula();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Loads the tank and material table on first load and hands the same DataTable to the
        /// three picker properties and to ViewState. The ViewState copy is what the material and
        /// bucket lookups read on later postbacks.
        /// </summary>
        public void BindFormulaEntryTankMaterial()
        {
            try
            {
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetTankAndMaterials(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"])));
                ViewState["TankAndMaterials"] = dt;
                ucAwsFormulaEntryAdd.dtMaterial = dt;
                ucAwsFormulaEntryAdd.dtMaterialBucket = dt;
                ucAwsFormulaEntryAddManual.dtMaterial = dt;
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        //删除确认
        protected void ucDeleteConfirm_OnOKCompleted()
        {
            try
            {

                // Routes by the tag set when the dialog opened: FormulaDel calls btnDelete and
                // FormulaEntryDel calls btnDeleteEntry. Any other tag deletes nothing, but the
                // scroll and close scripts still run.
                switch (ucDeleteConfirm.lblFrmNameText)
                {

                    case "FormulaDel"://常用工艺编辑
                        btnDelete();
                        break;
                    case "FormulaEntryDel"://常用工艺编辑
                        btnDeleteEntry();
                        break;
                }
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
                RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        protected void ucDeleteConfirm_OnCancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('DelConfirmPopX');");

                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        #region //公共方法

        /// <summary>
        /// Fetches the group list for the current company code and session machine, deserialized
        /// directly from the service's JSON.
        /// </summary>
        public DataTable GetFormulaGroupData()
        {
            return JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaGroup(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"])));
        }

        /// <summary>
        /// One group table feeds the add, copy and edit popups and the filter dropdown, where
        /// GroupNo serves as both text and value. BindFormula sends the selected GroupNo back to
        /// the service as the filter.
        /// </summary>
        public void BindFormulaGroup()
        {
            try
            {
                DataTable dtGroupNo = GetFormulaGroupData();
                ucAwsFormulaAdd.dtGroup = dtGroupNo;
                ucAwsFormulaCopy.dtGroup = dtGroupNo;
                ucAwsFormulaEdit.dtGroup = dtGroupNo;
                ddlFromulaGroup.DataValueField = "GroupNo";
                ddlFromulaGroup.DataTextField = "GroupNo";
                ddlFromulaGroup.DataSource = dtGroupNo;
                ddlFromulaGroup.DataBind();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rebinds the formula list and decides which row gvRowSelect marks on the client. It
        /// always empties gvFormulaEntry first, so a caller that needs entries shown must select a
        /// row or call BindFormulaEntry afterwards.
        /// </summary>
        public void BindFormula()
        {
            try
            {
                // When OperateFlag marks an add or a copy, the search text is cleared so the
                // unfiltered branch below runs and positions on the new row.
                if (ViewState["OperateFlag"].ToString() == "fAdd" || ViewState["OperateFlag"].ToString() == "fCopy")
                {
                    txtFormulaCode.Text = "";
                }
                gvFormulaEntry.DataSource = null;
                gvFormulaEntry.DataBind();
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormula(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), ddlFromulaGroup.SelectedValue.ToString()));
                int rowIndex = 0;
                // Starts from the stored selection index; a value of -1 or a missing key leaves
                // row 0.
                if (ViewState["FormulaSelectedIndex"] != null && (int)ViewState["FormulaSelectedIndex"] >= 0)
                {
                    rowIndex = (int)ViewState["FormulaSelectedIndex"];
                }
                string formulaNo = txtFormulaCode.Text.Trim().ToString();
                // With search text, a DataView shows only rows whose code or name contains it, and
                // quotes are doubled to keep the text inside the RowFilter literal. A single match
                // is selected as row 0; otherwise the stored index is kept.
                if (!string.IsNullOrEmpty(formulaNo))
                {
                    DataView dv = new DataView(dt);
                    dv.RowFilter = string.Format("FormulaCode like '%{0}%' or FormulaName like '%{0}%'", formulaNo.Replace("'", "''"));
                    gvFormula.DataSource = dv;
                    gvFormula.DataKeyNames = new string[] { "GUID" };
                    gvFormula.DataBind();
                    if (dv.Count == 1)
                    {
                        rowIndex = 0;
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", gvFormula.ClientID, rowIndex), true);
                }
                else
                {
                    if (ViewState["OperateFlag"].ToString() == "fAdd" || ViewState["OperateFlag"].ToString() == "fCopy")
                    {
                        ViewState["OperateFlag"] = "";
                        // Positions the grid after an add or copy. With 25 rows and PageSize 10,
                        // PageIndex is set to 3 and 25 % 10 = 5, so rowIndex becomes 4. With 30
                        // rows the remainder is 0, so rowIndex becomes 9.
                        int lastPageIndex = (int)Math.Ceiling((double)dt.Rows.Count / (double)gvFormula.PageSize);
                        gvFormula.PageIndex = lastPageIndex;
                        int newRowPage = dt.Rows.Count % gvFormula.PageSize;
                        if (newRowPage == 0)
                        {
                            rowIndex = gvFormula.PageSize - 1;
                        }
                        else
                        {
                            rowIndex = newRowPage - 1;
                        }
                    }
                    gvFormula.DataSource = dt;
                    gvFormula.DataKeyNames = new string[] { "GUID" };
                    gvFormula.DataBind();
                    if (dt.Rows.Count == 1)
                    {
                        rowIndex = 0;
                    }
                    // A non-negative stored selection overrides both the single-row rule and the
                    // row computed for an add or copy.
                    if (ViewState["FormulaSelectedIndex"] != null && (int)ViewState["FormulaSelectedIndex"] >= 0)
                    {
                        rowIndex = (int)ViewState["FormulaSelectedIndex"];
                    }
                    // Caps the index when it exceeds the row count; with 4 rows, a stored 6
                    // becomes 3.
                    if (rowIndex > 0 && rowIndex > dt.Rows.Count)
                    {
                        rowIndex = dt.Rows.Count - 1;
                    }
                    ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", string.Format("gvRowSelect('{0}',{1});", gvFormula.ClientID, rowIndex), true);
                }
                gv = gvFormula;
                // DataBound on gvFormula is forwarded to gvPageControlLang.
                this.gvFormula.DataBound += (s, a) => gvPageControlLang(s, a);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Loads the entries of the formula whose GUID and code are stored in ViewState; with
        /// nothing selected, both are empty strings. The entry selection is reset to none, and
        /// EntryID and ParamID become the data keys read on entry selection.
        /// </summary>
        public void BindFormulaEntry()
        {
            try
            {
                gvFormulaEntry.SelectedIndex = -1;
                string strguid = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                string formulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(webManageService.awsGetFormulaEntryParam(Mtd.BU_Code, Convert.ToInt32(Session["MachineID"]), Convert.ToInt32(Session["MachineType"]), strguid, formulaCode));
                gvFormulaEntry.DataSource =dt;
                gvFormulaEntry.DataKeyNames = new string[] { "EntryID","ParamID" };
                gvFormulaEntry.DataBind();
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Pushes the stored selection into the copy, edit and both entry add popups; any value
        /// never set, such as FormulaName on first load, becomes an empty string.
        /// ucAwsFormulaCopy.FoCode, filled here, is also the code btnDelete sends.
        /// </summary>
        private void BindFormulaPopInfo()
        {
            try
            {
                string strguid = (ViewState["FGUID"] != null) ? ViewState["FGUID"].ToString() : "";
                ucAwsFormulaCopy.FoCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                ucAwsFormulaCopy.FoName = (ViewState["FormulaName"] != null) ? ViewState["FormulaName"].ToString() : "";
                ucAwsFormulaEdit.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                ucAwsFormulaEdit.FormulaName = (ViewState["FormulaName"] != null) ? ViewState["FormulaName"].ToString() : "";
                ucAwsFormulaEdit.FormulaGroup = (ViewState["FormulaGroup"] != null) ? ViewState["FormulaGroup"].ToString() : string.Empty;
                ucAwsFormulaEntryAdd.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
                ucAwsFormulaEntryAddManual.FormulaCode = (ViewState["FormulaCode"] != null) ? ViewState["FormulaCode"].ToString() : "";
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        /// <summary>
        /// Runs before each render of UpdatePanel1, including partial postbacks, so
        /// setBtnAddNewEvent() is registered in every response that updates the panel.
        /// </summary>
        protected void UpdatePanel1_PreRender(object sender, EventArgs e)
        {
            try
            {
                RegAddNewScript();
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }

        private void RegAddNewScript()
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "setBtnAddNewEvent();", true);
            }
            catch
            {
                throw;
            }
        }



        #endregion //公共方法


        protected void ucMessageInfo_CancelCompleted()
        {
            try
            {
                RunJSContent(UpdatePanel1, "CloseEditDiv('MessagePopX');");
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch (Exception ex)
            {
                ShowSysMsg(ex.Message, UpdatePanel1);
            }
        }
        /// <summary>
        /// Registers ShowMessageInfo() to open the message dialog with whatever text ucMessageInfo
        /// already holds.
        /// </summary>
        protected void btnMessage_Click(object sender, EventArgs e)
        {
            try
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "ShowMessageInfo();", true);

                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), "scrollback('divFormula');", true);
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Resets one popup's inputs, chosen by hideValue. The add and copy popups are cleared, the
        /// edit popups get back the values stored in ViewState on selection, and the entry add
        /// popups lose only the weight. An unknown value changes nothing.
        /// </summary>
        protected void EmptyBtn_Click(object sender, EventArgs e)
        {
            try
            {
                switch (hideValue.Value)
                {
                    case "FormulaAdd":
                        ucAwsFormulaAdd.FormulaCode = "";
                        ucAwsFormulaAdd.FormulaGroup = "";
                        ucAwsFormulaAdd.FormulaName = "";
                        break;
                    case "FormulaCopy":
                        ucAwsFormulaCopy.FormulaCode = "";
                        ucAwsFormulaCopy.FormulaName = "";
                        ucAwsFormulaCopy.FormulaGroup = string.Empty;
                        break;
                    case "FormulaEdit":
                        ucAwsFormulaEdit.FormulaName = (ViewState["FormulaName"] != null) ? ViewState["FormulaName"].ToString() : "";
                        break;
                    case "FormulaEntryAdd":
                        ucAwsFormulaEntryAdd.Weight = "";
                        break;
                    case "FormulaManualMaterialAdd":
                        ucAwsFormulaEntryAddManual.Weight = "";
                        break;
                    case "FormulaEntryEdit":
                        if (Mtd.IntelligentMode || Convert.ToInt32(Session["MachineType"]) == 99)
                        {
                            ucAwsFormulaEntryEditIntelligentMode.Weight = (ViewState["Weight"] != null) ? ViewState["Weight"].ToString() : "";
                        }
                        else
                        {
                            ucAwsFormulaEntryEdit.Weight = (ViewState["Weight"] != null) ? ViewState["Weight"].ToString() : "";
                        }
                        break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
