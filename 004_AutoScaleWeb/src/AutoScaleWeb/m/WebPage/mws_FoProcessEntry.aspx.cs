/*
 * Backs a page that lists the process steps of one formula and lets the user reorder, edit, save
 * and delete them inside UpdatePanel1. State passes between postbacks through ViewState: the
 * formula GUID and code copied from Session on first load, the bound step table that the move
 * handlers read, the process-config table used for name lookups, the clicked button's client ID,
 * and the keys of a pending delete. webManageService returns JSON that is deserialized into
 * DataTables, and saves send a serialized FormulaProcessModel. Deleting takes two postbacks:
 * btnDelete_Click records the target and opens a confirm dialog, then wucDeleteConfirm_OKCompleted
 * calls the service.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Newtonsoft.Json;
using System.Data;

namespace AutoScaleWeb.m.WebPage
{
    public partial class mws_FoProcessEntry : AutoScaleWeb.page_template.mBasePage
    {
        #region PageLoad
        //-----------------------------------------------------------------
        //程式名稱：Page Load
        //-----------------------------------------------------------------
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing Session value makes ToString throw a NullReferenceException, which the
            // catch turns into a message box instead of an error page.
            try
            {
                // Only the first GET copies Session into ViewState, so later postbacks keep the
                // formula they started with even if Session changes in between.
                if (!IsPostBack)
                {
                    ViewState["FormulaGUID"] = Session["FormulaGUID"].ToString();
                    ViewState["FormulaCode"] = Session["FormulaCode"].ToString();
                    // The formula lookup result is used only for its first row's FormulaName,
                    // which builds the page title.
                    System.Data.DataTable dsForm = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Data.DataTable>(webManageService.mwsGetFormula3(ViewState["FormulaGUID"].ToString()));

                    if (dsForm.Rows.Count > 0)
                    {
                        // Shows the code with the name in brackets; for example, code F01 and name
                        // Base give "F01(Base)". With no rows the label keeps its markup text.
                        lbFormulaProcess.Text = ViewState["FormulaCode"].ToString() + "(" + dsForm.Rows[0]["FormulaName"].ToString() + ")";
                    }
                    // Binding runs after the FormulaGUID is in ViewState, because BindProcessEntry
                    // reads the GUID from there.
                    BindProcessEntry();
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region 取得製程參數檔

        /// <summary>
        /// Fetches the whole process-config table, caches it in ViewState["ProcessConfig"] and
        /// returns it. BindProcessEntry later reads that cache when it fills the closing-condition
        /// drop-down.
        /// </summary>
        public DataTable GetProcessConfig()
        {
            try
            {
                DataTable dt = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(webManageService.mwsGetProcessConfig());
                ViewState["ProcessConfig"] = dt;
                return dt;
            }
            catch
            {
                // Rethrows unchanged, so service or JSON errors reach the caller's catch.
                throw;
            }
        }

        #endregion

        #region 取得製程設定名稱
        /// <summary>
        /// Maps a config id to its ConfigName and returns an empty string when the id is blank or
        /// has no match. It calls GetProcessConfig each time, so every lookup makes a fresh service
        /// call and refreshes the ViewState cache.
        /// </summary>
        public string GetProcessConfigName(string configID)
        {
            try
            {
                GetProcessConfig();
                string configName = string.Empty;
                if (ViewState["ProcessConfig"] != null)
                {
                    DataTable dt = (DataTable)ViewState["ProcessConfig"];

                    if (dt.Rows.Count > 0)
                    {
                        // A blank id skips Select, because an empty value would leave "id=" as an
                        // invalid filter expression. The id is placed in the filter unquoted, so
                        // it is compared as a number; "12" gives the filter id=12.
                        DataRow[] drConfig = string.IsNullOrWhiteSpace(configID) ? new DataRow[0] : dt.Select(string.Format("id={0}", configID));

                        if (drConfig.Length > 0)
                        {
                            // When several rows match, only the first one's name is used.
                            configName = drConfig[0]["ConfigName"].ToString();
                        }
                    }
                }

                return configName;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region 綁定廠區製程表
        /// <summary>
        /// Loads the formula's steps into RptProcessEntry and caches them in
        /// ViewState["ProcessEntry"]. It then fills each row's display names and the
        /// closing-condition drop-down from the config table. Move, delete-confirm and page-load
        /// all call it to redraw the list after the server data changes.
        /// </summary>
        public void BindProcessEntry()
        {
            try
            {

                // A missing GUID becomes an empty string, so the service is still called and the
                // result decides what gets bound.
                string strFormulaGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                System.Data.DataTable pe = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Data.DataTable>(webManageService.mwsGetProcessEntry(strFormulaGUID));

                RptProcessEntry.DataSource = pe;
                RptProcessEntry.DataBind();
                // lbUP_Click and lbDn_Click find neighbours by row position in this cached table,
                // so its row order must match the order shown in the repeater.
                ViewState["ProcessEntry"] = pe;

                foreach (RepeaterItem item in RptProcessEntry.Items)
                {
                    // Templates differ in which controls they contain, so each hidden field is
                    // null-checked before use.
                    HiddenField hidActionID = (HiddenField)item.FindControl("hidActionID");

                    if (hidActionID != null)
                    {
                        TextBox txtConfigCode = (TextBox)item.FindControl("txtAction");
                        // The action name goes into both the editable text box and the read-only
                        // label, so both views show the same text.
                        txtConfigCode.Text = GetProcessConfigName(hidActionID.Value);
                        ((Label)item.FindControl("lblAction")).Text = txtConfigCode.Text;
                    }

                    HiddenField hidClosingConditionID = (HiddenField)item.FindControl("hidClosingConditionID");

                    if (hidClosingConditionID != null)
                    {
                        ((Label)item.FindControl("lbClosingCondition")).Text = GetProcessConfigName(hidClosingConditionID.Value);
                    }

                    // This GetProcessConfigName call, like the earlier ones in the loop, refreshes
                    // ViewState["ProcessConfig"], which the drop-down code below reads.
                    DropDownList ddlClosingCondition = (DropDownList)item.FindControl("ddlClosingCondition");

                    //結束條件下拉
                    if (ddlClosingCondition != null)
                    {
                        //篩選排序用
                        DataView dv = new DataView((DataTable)ViewState["ProcessConfig"]);
                        // Only config rows in groups B and R are offered as closing conditions.
                        dv.RowFilter = string.Format("ConfigGroup in ('B','R')");
                        DataTable dtConfigGroup = dv.ToTable();

                        ddlClosingCondition.DataTextField = "ConfigName";
                        ddlClosingCondition.DataValueField = "id";
                        ddlClosingCondition.DataSource = dtConfigGroup;
                        ddlClosingCondition.DataBind();

                        // This reads hidClosingConditionID without its own null check, so a
                        // template that has the drop-down also needs that hidden field.
                        if (!string.IsNullOrWhiteSpace(hidClosingConditionID.Value))
                        {
                            // int.Parse rejects a non-numeric id before it reaches the filter. The
                            // parsed value is quoted here, while GetProcessConfigName uses the raw
                            // text unquoted.
                            string strConfigGroup = string.Format("id ='{0}'", int.Parse(hidClosingConditionID.Value));
                            // The selection uses ConfigSN as a list position. For example, a
                            // matching row with ConfigSN 2 selects the third item of the filtered
                            // list. ConfigSN values must therefore match the order of the filtered
                            // rows. If no row matches, indexing [0] throws and the catch shows the
                            // message.
                            int intConfigSN = int.Parse((dtConfigGroup.Select(strConfigGroup))[0]["ConfigSN"].ToString());
                            ddlClosingCondition.SelectedIndex = intConfigSN;
                        }
                    }

                    // The platform name is written only to the text box; no label is set for it.
                    HiddenField hidPlatformID = (HiddenField)item.FindControl("hidPlatformID");

                    if (hidPlatformID != null)
                    {
                        TextBox txtPlatform = (TextBox)item.FindControl("txtPlatform");
                        txtPlatform.Text = GetProcessConfigName(hidPlatformID.Value);
                    }
                }

                // Language captions are applied after the per-row text has been set.
                SetRepeaterLang(RptProcessEntry);

                //綁製程表:執行刪除功能
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, this.Page.GetType(),
                        DateTime.Now.Ticks.ToString(), "SetDeleteLink();", true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region 向上移動
        /// <summary>
        /// Swaps the clicked step with the row above it by passing both ids and their current SN
        /// values to the service, then rebinds. For example, rows (id 7, sn 1) and (id 9, sn 2)
        /// with Up clicked on id 9 give the call (9, 2, 7, 1).
        /// </summary>
        protected void lbUP_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            //程式名稱：上排序
            //-----------------------------------------------------------------
            try
            {
                // CommandArgument here holds only the numeric id, unlike the pipe-separated
                // argument used by save and delete.
                int intHeadID = int.Parse(((LinkButton)sender).CommandArgument);

                int intHeadSN = 0, intUnderID = 0, intUnderSN = 0;

                // The table cached by the last BindProcessEntry decides the neighbour, not a fresh
                // query.
                DataTable dt = (DataTable)ViewState["ProcessEntry"];

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Ids are compared as strings, so "07" in the table would not match a parsed
                    // 7.
                    if (dt.Rows[i]["id"].ToString() == intHeadID.ToString())
                    {
                        //被向上移動那筆的SN
                        intHeadSN = int.Parse(dt.Rows[i]["sn"].ToString());
                        // The first row has nothing above it, so the handler returns without
                        // calling the service or rebinding.
                        if (i == 0) { return; }

                        //向上移動後，被往下移動的那筆
                        intUnderID = int.Parse(dt.Rows[i - 1]["id"].ToString());
                        //向上移動後，被往下移動的那筆SN
                        intUnderSN = int.Parse(dt.Rows[i - 1]["sn"].ToString());
                        // The service gets both old SN values and does the swap itself; break
                        // stops the loop once a match has been handled.
                        webManageService.mwsSortingFormulaProcess(intHeadID, intHeadSN, intUnderID, intUnderSN);
                        //換SN，UP往前，DOWN往後
                        break;
                    }
                }

                //重新綁定列表
                BindProcessEntry();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region 向下移動
        /// <summary>
        /// Mirror of lbUP_Click that swaps the clicked step with the row below it.
        /// </summary>
        protected void lbDn_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            //程式名稱：下排序
            //-----------------------------------------------------------------
            try
            {
                int intHeadID = int.Parse(((LinkButton)sender).CommandArgument);
                int intHeadSN = 0, intUnderID = 0, intUnderSN = 0;

                DataTable dt = (DataTable)ViewState["ProcessEntry"];

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i]["id"].ToString() == intHeadID.ToString())
                    {
                        //被向下移動那筆的SN
                        intHeadSN = int.Parse(dt.Rows[i]["sn"].ToString());
                        // The last row has nothing below it, so the handler returns without a
                        // service call or rebind.
                        if (i == dt.Rows.Count - 1) { return; }

                        //向下移動後，被往上移動的那筆ID
                        intUnderID = int.Parse(dt.Rows[i + 1]["id"].ToString());
                        //被往上移動的那筆SN
                        intUnderSN = int.Parse(dt.Rows[i + 1]["sn"].ToString());
                        // For example, rows (id 9, sn 2) and (id 7, sn 3) with Down clicked on id
                        // 9 send (9, 2, 7, 3).
                        webManageService.mwsSortingFormulaProcess(intHeadID, intHeadSN, intUnderID, intUnderSN);
                        //換SN，UP往前，DOWN往後
                        break;
                    }
                }
                //重新綁定列表
                BindProcessEntry();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region 儲存
        /// <summary>
        /// Finds the repeater row whose Save button has the same CommandArgument as the clicked
        /// button, validates that row's numeric fields and required-by-rule inputs, and sends one
        /// FormulaProcessModel to the service. Only the matched row is saved. Every failure path
        /// shows a wucMessageInfo message through a startup script and returns before the service
        /// call.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                Mtd mtd = new Mtd();
                FormulaProcessModel m = new FormulaProcessModel();

                string strFormulaGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                m.MFormulaGUID = strFormulaGUID;

                string strConfigCode = string.Empty, strConfigCodeTrim = string.Empty, strClosingConditionID = string.Empty, sn = string.Empty;

                // Stored so the message-cancel handler can re-expand the same section after the
                // popup closes.
                ViewState["sender"] = ((LinkButton)sender).ClientID;

                // The action, config code and closing condition are read for every row until the
                // matching row, so the values used in the checks come from the matched row.
                foreach (RepeaterItem item in RptProcessEntry.Items)
                {
                    //帶入製程參數設定檔ID
                    strConfigCode = ((HiddenField)item.FindControl("hidActionID")).Value.ToString();

                    HiddenField hidConfigCode = (HiddenField)item.FindControl("hidConfigCode");
                    strConfigCodeTrim = hidConfigCode.Value.ToString();

                    //帶入結束條件ID
                    strClosingConditionID = ((HiddenField)item.FindControl("hidClosingConditionID")).Value.ToString();
                    if (!string.IsNullOrWhiteSpace(strClosingConditionID))
                    {
                        m.ClosingConditionID = Convert.ToInt32(strClosingConditionID);
                    }
                    else
                    {
                        // A blank closing condition takes the default from a new
                        // FormulaProcessModel, so the previous row's value is not carried over.
                        m.ClosingConditionID = new FormulaProcessModel().ClosingConditionID;
                    }

                    LinkButton btnSave = (LinkButton)sender;
                    // CommandArgument acts as the row key, so two rows with the same argument
                    // would make the first one win.
                    if (((LinkButton)item.FindControl("btnSave")).CommandArgument == btnSave.CommandArgument)
                    {
                        //驗證-搅拌時間
                        if (!mtd.isFloat(((TextBox)item.FindControl("txtMixingTime")).Text))
                        {
                            ((TextBox)item.FindControl("txtMixingTime")).Focus();
                            // The first invalid field stops the save. Its message code and client
                            // ID are kept so the cancel handler can expand the section again.
                            wucMessageInfo.lblMessageInfo = SysMsg.A0018;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtMixingTime")).ClientID;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','{1}','');", ((LinkButton)sender).ClientID, ((TextBox)item.FindControl("txtMixingTime")).ClientID), true);
                            // Each validation failure returns before any model field or service
                            // call is touched.
                            return;
                        }
                        //驗證-搅拌溫度
                        else if (!mtd.isFloat(((TextBox)item.FindControl("txtMixingTemp")).Text))
                        {
                            ((TextBox)item.FindControl("txtMixingTemp")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0019;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtMixingTemp")).ClientID;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','{1}');", ((LinkButton)sender).ClientID, ((TextBox)item.FindControl("txtMixingTemp")).ClientID), true);
                            return;
                        }
                        //驗證-轉速
                        else if (!mtd.isFloat(((TextBox)item.FindControl("txtRotateSpeed")).Text))
                        {
                            ((TextBox)item.FindControl("txtRotateSpeed")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0020;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtRotateSpeed")).ClientID;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','{1}');", ((LinkButton)sender).ClientID, ((TextBox)item.FindControl("txtRotateSpeed")).ClientID), true);
                            return;
                        }
                        //驗證-壓力
                        else if (!mtd.isFloat(((TextBox)item.FindControl("txtPressure")).Text))
                        {
                            ((TextBox)item.FindControl("txtPressure")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0021;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtPressure")).ClientID;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','{1}');", ((LinkButton)sender).ClientID, ((TextBox)item.FindControl("txtPressure")).ClientID), true);
                            return;
                        }
                        //驗證-旋轉次數
                        else if (!mtd.isFloat(((TextBox)item.FindControl("txtTurningTimes")).Text))
                        {
                            ((TextBox)item.FindControl("txtTurningTimes")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0022;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtTurningTimes")).ClientID;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','{1}');", ((LinkButton)sender).ClientID, ((TextBox)item.FindControl("txtTurningTimes")).ClientID), true);
                            return;
                        }
                        //驗證-上升時間
                        else if (!mtd.isFloat(((TextBox)item.FindControl("txtRisingTime")).Text))
                        {
                            ((TextBox)item.FindControl("txtRisingTime")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0023;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtRisingTime")).ClientID;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','{1}');", ((LinkButton)sender).ClientID, ((TextBox)item.FindControl("txtRisingTime")).ClientID), true);
                            return;
                        }
                        //驗證-下沉時間
                        else if (!mtd.isFloat(((TextBox)item.FindControl("txtFallingTime")).Text))
                        {
                            ((TextBox)item.FindControl("txtFallingTime")).Focus();
                            wucMessageInfo.lblMessageInfo = SysMsg.A0024;
                            wucMessageInfo.lblClientIDTxt = ((TextBox)item.FindControl("txtFallingTime")).ClientID;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','{1}');", ((LinkButton)sender).ClientID, ((TextBox)item.FindControl("txtFallingTime")).ClientID), true);
                            return;
                        }

                        //帶入傳遞CommandArg值
                        string[] strArg = (btnSave.CommandArgument).Split('|');
                        m.ID = int.Parse(strArg[0]);
                        m.SN = int.Parse(strArg[1]);

                        //搅拌時間
                        string txtMixingTime = ((TextBox)item.FindControl("txtMixingTime")).Text;
                        // A blank field leaves the model's default value, so it saves as "not
                        // entered" rather than zero.
                        if (!string.IsNullOrWhiteSpace(txtMixingTime)) {
                            m.MixingTime = Convert.ToDecimal(txtMixingTime);
                        }
                        
                        //搅拌溫度
                        string txtMixingTemp = ((TextBox)item.FindControl("txtMixingTemp")).Text;
                        if (!string.IsNullOrWhiteSpace(txtMixingTemp)) {
                            m.MixingTemp = Convert.ToDecimal(txtMixingTemp);
                        }
                       //轉速
                        string txtRotateSpeed = ((TextBox)item.FindControl("txtRotateSpeed")).Text;
                        if (!string.IsNullOrWhiteSpace(txtRotateSpeed)) {
                            m.RotateSpeed = Convert.ToDecimal(txtRotateSpeed);
                        }
                        //壓力
                        string txtPressure = ((TextBox)item.FindControl("txtPressure")).Text;
                        if (!string.IsNullOrWhiteSpace(txtPressure)) {
                            m.Pressure = Convert.ToDecimal(txtPressure);
                        }
                       //旋轉次數
                        string txtTurningTimes = ((TextBox)item.FindControl("txtTurningTimes")).Text;
                        if (!string.IsNullOrWhiteSpace(txtTurningTimes)) {
                            // TurningTimes is parsed as an integer, so text such as "2.5" throws
                            // FormatException here and is reported by the outer catch.
                            m.TurningTimes = Convert.ToInt32(txtTurningTimes);
                        }
                       //上升時間
                        string txtRisingTime = ((TextBox)item.FindControl("txtRisingTime")).Text;
                        if (!string.IsNullOrWhiteSpace(txtRisingTime)) {
                            m.RisingTime = Convert.ToDecimal(txtRisingTime);
                        }
                       //下沉時間
                        string txtFallingTime = ((TextBox)item.FindControl("txtFallingTime")).Text;
                        if (!string.IsNullOrWhiteSpace(txtFallingTime)) {
                            m.FallingTime = Convert.ToDecimal(txtFallingTime);
                        }

                        

                        // itemId and itemClosingConditionId are SN values of config rows returned
                        // by the service, not the row ids themselves.
                        int itemId = 0, itemClosingConditionId = 0;
                        bool mustInput = false;
                        string itemSN = string.Empty;
                        sn = Convert.ToString(m.SN);

                        //ActionID沒有值，開始驗證
                        if (string.IsNullOrEmpty(strConfigCodeTrim))
                        {
                            //第一筆資料，strConfigCode:IN0,IN1,IN2
                            if (strClosingConditionID == "0")
                            {
                                // Closing condition "0" always requires input. itemSN takes the
                                // hidden config code, which is empty in this branch unless a later
                                // rule replaces it with the SN.
                                mustInput = true;
                                itemSN = hidConfigCode.Value.ToString();
                            }
                            //取得配置檔的ID
                            itemId = webManageService.mwsGetProcessConfigSnByID(strConfigCode);
                            itemClosingConditionId = webManageService.mwsGetProcessConfigSnByID(strClosingConditionID);
                            //選擇的結束條件是在選擇何種配置注入後執行
                            switch (itemClosingConditionId)
                            {
                                case 1://搅拌時間
                                    if (!mtd.isFloatGreaterThanZero(txtMixingTime))
                                    {
                                        mustInput = true;
                                        itemSN = sn;
                                    }
                                    break;
                                case 2://搅拌溫度
                                    if (!mtd.isFloatGreaterThanZero(txtMixingTemp))
                                    {
                                        mustInput = true;
                                        itemSN = sn;
                                    }
                                    break;
                                // Case 3 fails only when neither time nor temperature is positive.
                                // For example, time "5" with an empty temperature passes.
                                case 3://搅拌時間+溫度
                                    if ((!mtd.isFloatGreaterThanZero(txtMixingTime)) && (!mtd.isFloatGreaterThanZero(txtMixingTemp)))
                                    {
                                        mustInput = true;
                                        itemSN = sn;
                                    }
                                    break;
                                // Case 4 fails when either value is not positive. The same time
                                // "5" with an empty temperature fails here.
                                case 4://搅拌時間+溫度
                                    if ((!mtd.isFloatGreaterThanZero(txtMixingTime)) || (!mtd.isFloatGreaterThanZero(txtMixingTemp)))
                                    {
                                        mustInput = true;
                                        itemSN = sn;
                                    }
                                    break;
                            }

                            //依是否為回轉類別額外帶ID來判斷
                            if (itemId == 6)
                            {
                                if (!mtd.isFloatGreaterThanZero(txtRisingTime) || !mtd.isFloatGreaterThanZero(txtFallingTime) //上升 / 下沉
                                    || !mtd.isPosNum(txtTurningTimes)) //迴轉
                                {
                                    mustInput = true;
                                    itemSN = sn;
                                }
                            }

                            // Config SNs 7 to 10 are accepted only with closing condition 1 or 4.
                            // For example, itemId 8 with closing condition 2 fails.
                            if (itemId > 6 && itemId <= 10 && itemClosingConditionId != 1 && itemClosingConditionId != 4)
                            {
                                mustInput = true;
                                itemSN = sn;
                            }
                        }

                        if (mustInput)
                        {
                            // A0042 is formatted with the step's SN, so the message points at the
                            // step that is missing input.
                            string message = string.Format(SysMsg.A0042, itemSN);
                            wucMessageInfo.lblMessageInfo = message;
                            wucMessageInfo.lblClientIDTxt = string.Empty;
                            //保存儲失敗:開啟TitleBar收合功能
                            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','');", ((LinkButton)sender).ClientID), true);
                            return;
                        }
                        // Only one row can match, so the loop stops here and the matched model is
                        // saved.
                        break;
                    }
                }

                // After a save the list is not rebound, so the edited values stay on screen
                // exactly as the user typed them.
                webManageService.mwsSaveFormulaProcess(JsonConvert.SerializeObject(m));
                wucMessageInfo.lblMessageInfo = SysMsg.A0054;
                wucMessageInfo.lblClientIDTxt = string.Empty;

                //保存成功訊息
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                                string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}','');", ((LinkButton)sender).ClientID), true);

            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region 刪除
        /// <summary>
        /// Records which row is to be deleted and either refuses (for IN0, IN1 and IN2 steps) or
        /// opens the confirm dialog. The actual delete happens in wucDeleteConfirm_OKCompleted on a
        /// later postback.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            //--------------------------------------
            //程式名稱 : 刪除
            //程式功能 : 刪除
            //--------------------------------------
            try
            {
                // The loop does not break, so every row is checked; only the matching one writes
                // the delete keys into ViewState.
                foreach (RepeaterItem item in RptProcessEntry.Items)
                {
                    LinkButton btnDelete = (LinkButton)sender;

                    ViewState["sender"] = ((LinkButton)sender).ClientID;
                    if (((LinkButton)item.FindControl("btnDelete")).CommandArgument == btnDelete.CommandArgument)
                    {
                        // The delete argument is "id|SN|ConfigCode"; for example, "15|3|IN1"
                        // stores id 15, SN 3 and ConfigCode IN1.
                        string[] strCommondArg = (btnDelete.CommandArgument).Split('|');
                        ViewState["id"] = strCommondArg[0];
                        ViewState["SN"] = strCommondArg[1];
                        ViewState["ConfigCode"] = strCommondArg[2];
                    }
                }

                // If no row matched, this reads a ConfigCode left from an earlier delete or throws
                // on null, which the catch shows as a message.
                string ConfigCode = ViewState["ConfigCode"].ToString();
                // Steps coded IN0, IN1 and IN2 cannot be deleted; message A0041 is shown instead
                // of the confirm dialog.
                if (ConfigCode=="IN1"|| ConfigCode  == "IN0" || ConfigCode == "IN2")
                {
                    string Msg = SysMsg.A0041;
                    wucMessageInfo.lblMessageInfo = Msg;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                        string.Format("ShowMessageInfo();ExpandTitleBySaveBtn('{0}');", ((LinkButton)sender).ClientID), true);
                    return;
                }
                else
                {
                    // The confirm dialog only collects the user's answer. The OK and Cancel
                    // handlers below act on the ViewState keys stored above.
                    wucDeleteConfirm.lblDelConfirmMsgText = SysMsg.A0053;
                    ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                        string.Format("ShowFormulaDele();ExpandTitleBySaveBtn('{0}','');", ((LinkButton)sender).ClientID), true);
                }
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        #region 返回
        /// <summary>
        /// Setting ISBACK before redirecting lets the list page tell a return visit from a fresh
        /// entry. This handler has no try/catch, so a redirect error is not shown through
        /// ShowMsgbox.
        /// </summary>
        protected void lblBack_Click(object sender, EventArgs e)
        {
            //-----------------------------------------------------------------
            //程式名稱：返回
            //程式功能：返回列表頁
            //-----------------------------------------------------------------
            Session["ISBACK"] = "T";
            // The list page is addressed relative to the current page folder.
            Response.Redirect("mws_Formula.aspx");
        }
        #endregion

        #region 訊息提示框取消
        //-----------------------------------------------------
        //功能說明 : 訊息提示框取消按鈕
        //-----------------------------------------------------
        protected void wucMessageInfo_CancelCompleted()
        {
            // Closes the message popup and re-expands the section of the button that raised it,
            // focusing the stored field ID if there is one. If no button has stored
            // ViewState["sender"] yet, ToString throws and the catch reports it.
            try
            {
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                            string.Format("CloseEditDiv('MessagePopX');ExpandTitleBySaveBtn('{0}','{1}');SetTitleClick();",
                            ViewState["sender"].ToString(), wucMessageInfo.lblClientIDTxt), true);
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }
        #endregion

        /// <summary>
        /// Runs after the user confirms a delete. It relies on ViewState id and SN set by
        /// btnDelete_Click in an earlier postback.
        /// </summary>
        protected void wucDeleteConfirm_OKCompleted()
        {
            try
            {
                // A missing id from a confirm without a prior delete click throws here and is
                // reported by the catch.
                string id = ViewState["id"].ToString();
                string formulaGUID = ViewState["FormulaGUID"] != null ? ViewState["FormulaGUID"].ToString() : "";
                string SN = ViewState["SN"].ToString();
                // The SN and formula GUID go with the id so the service can target the step in
                // this formula.
                webManageService.mwsDeleteFormulaProcess(id, SN, formulaGUID);

                //關閉刪除確認框
                ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(), "CloseEditDiv('DelConfirmPopX');", true);
                // Rebinding also refreshes ViewState["ProcessEntry"], so later move clicks see the
                // order without the deleted step.
                BindProcessEntry();
            }
            catch (Exception ex)
            {
                ShowMsgbox(ex.Message, UpdatePanel1, "");
            }
        }

        #region DeleteConfirm_CancelCompleted刪除確認框取消
        //-----------------------------------------------------
        //功能說明 : 刪除確認框取消按鈕
        //-----------------------------------------------------
        protected void wucDeleteConfirm_CancelCompleted()
        {
            // Closes the confirm dialog and re-expands the section of the delete button. Because
            // it passes wucMessageInfo.lblClientIDTxt, a field ID left by an earlier validation
            // message may still be focused. This handler has no try/catch, so a null
            // ViewState["sender"] is not routed to ShowMsgbox.
            ScriptManager.RegisterStartupScript(this.UpdatePanel1, typeof(UpdatePanel), Guid.NewGuid().ToString(),
                            string.Format("CloseEditDiv('DelConfirmPopX');ExpandTitleBySaveBtn('{0}','{1}');SetTitleClick();",
                            ViewState["sender"].ToString(), wucMessageInfo.lblClientIDTxt), true);
        }
        #endregion
    }
}
