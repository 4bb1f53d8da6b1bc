/*
 * Supplies a shared base for the site's Web Forms pages: it seeds session defaults, builds the
 * master page menu, translates control text and loads toolbar permission codes. Page_PreLoad fills
 * any missing session keys and loads the master page word table. AfterLoad, attached in the
 * constructor, then builds the menu from the user's menu rows, translates master and page
 * controls, copies the title into the master header and fetches permission codes for the menu ID
 * in the query string. The word tables dtMasterLang and dtLang are shared state. LoadMenu and
 * MasterChgLang read the first, while ChgLang and gvTemplateControlLang read the second, so those
 * calls find text only after the tables are loaded. The remaining helpers register alert and
 * progress-bar scripts, rebuild grid headers and look up columns; apart from ShowSysMsg, the
 * lifecycle methods here do not call them.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

using AutoScaleWeb.WebService;
using AutoScaleWeb.BLL;
using AutoScaleWeb.Model;
using AutoScaleWeb.Common;
using AutoScaleWeb.ucControls;
using Microsoft.Reporting.WebForms;

namespace AutoScaleWeb.page_template
{
    public class BasePage : BasePage_MultiLanguage
    {
        /// <summary>
        /// Page key used for word lookups in SetLanguage, both for the page word table and for the
        /// title row; it stays empty for types whose name lacks "_aspx".
        /// </summary>
        protected string pageId = "";
        /// <summary>
        /// Permission codes filled by SetAuth for the menu ID in the query string; it stays null
        /// when no ID or no user is present.
        /// </summary>
        public string[] AuthNOs;
        /// <summary>
        /// Count of entries in AuthNOs, set together with it by SetAuth.
        /// </summary>
        public int lng_len;
        /// <summary>
        /// Service instance used by SetAuth for the role permission query.
        /// </summary>
        public WebManageService webManageService = new WebManageService();
        /// <summary>
        /// Menu rows for the current user, filled by CreateMenu and read recursively by LoadMenu.
        /// </summary>
        private DataTable dtMenu = new DataTable();
        private B_MultiLanguage bMultiLanguage = new B_MultiLanguage();

        //多语言翻译界面物件
        protected DataTable dtLang = new DataTable();
        //母版页多语言翻译界面物件
        protected DataTable dtMasterLang = new DataTable();
        /// <summary>
        /// Master page menu control, looked up in CreateMenu and filled by LoadMenu.
        /// </summary>
        private Menu Menu1;
        /// <summary>
        /// Body placeholder of the master page, looked up in SetLanguage; only controls inside it
        /// receive page-level translation.
        /// </summary>
        protected ContentPlaceHolder mpContentPlaceHolder;
        /// <summary>
        /// Grid whose bottom pager gvPageControlLang translates; nothing in this class assigns it,
        /// so it must be set before that call.
        /// </summary>
        protected GridView gv;

        public BasePage()
        {
            if (!IsPostBack)
            {
                // Only page types generated from .aspx markup carry "_aspx" in their name; any
                // other type leaves pageId empty.
                if(this.GetType().Name.IndexOf("_aspx") >= 0)
                {
                    // Example: webpage_userlist_aspx becomes userlist. Replace removes every
                    // occurrence of each text, not only a leading prefix or trailing suffix.
                    pageId = this.GetType().Name.Replace("webpage_", "").Replace("_aspx", "");
                }

                // AfterLoad runs in the Load phase, after Page_PreLoad has seeded the session and
                // loaded the master word table.
                this.Load += AfterLoad;
            }
        }

        #region ==控制加载事件==

        #region ==PreLoad==
        /// <summary>
        /// As a PreLoad handler it runs before Load, so session defaults and master words exist
        /// when AfterLoad builds the menu and translates controls. A failure here is shown as an
        /// alert instead of ending the request.
        /// </summary>
        private void Page_PreLoad(object sender, EventArgs e)
        {
            try
            {
                // Must come first: MachineAttribute gives defaults to session keys that
                // MasterControlLoad, CreateMenu and SetLanguage later call ToString or Convert on.
                MachineAttribute();

                //母版页多语言界面翻译
                dtMasterLang = B_MultiLanguage.GetFormLanguageWords("master");
            }
            catch (Exception ex)
            {
                // ShowSysMsg strips quotes and line breaks from the exception text so it fits
                // inside the alert script literal.
                ShowSysMsg(ex.Message);
            }
        }
        #endregion

        #region ==AfterLoad==
        private void AfterLoad(object sender, EventArgs e)
        {
            try
            {
                // The menu is built first; LoadMenu reads dtMasterLang, which Page_PreLoad has
                // already loaded.
                MasterControlLoad();

                // SetLanguage may replace Page.Title from the page word table, so it must run
                // before the title is copied into the master label below.
                SetLanguage();
                SetAuth();
                // The index page and pages whose master has no lblWebPageName label keep their
                // header as is; for other pages the label shows the title as " - [Title]".
                if (pageId != "index" && Master != null && Master.FindControl("lblWebPageName") != null)
                {
                    ((Label)Master.FindControl("lblWebPageName")).Text = string.Format(" - [{0}]", Title);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region ==MasterControlLoad==
        /// <summary>
        /// Fills the master's machine name link from the session, then builds the menu. The menu
        /// step needs a logged-in user because CreateMenu reads Session["UserID"] and
        /// Session["EquipType"].
        /// </summary>
        public void MasterControlLoad()
        {
            try
            {
                if (this.Page.Master != null)
                {
                    // Session["MachineName"] is not null here because MachineAttribute defaults it
                    // to an empty string.
                    if (this.Page.Master.FindControl("lbtnCurMachineName") != null)
                    {
                        ((LinkButton)this.Page.Master.FindControl("lbtnCurMachineName")).Text = Session["MachineName"].ToString();
                    }

                    // The menu is built only when the master has a Menu1 control and a user ID is
                    // in the session.
                    if (((Menu)this.Page.Master.FindControl("Menu1")) != null && Session["UserID"] != null)
                    {
                        CreateMenu();
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #endregion

        #region ==函数及过程==

        #region ==Menu建立==
        /// <summary>
        /// Fetches the menu rows as JSON for the session user and equipment type and prunes two
        /// entries for MWS equipment according to machine type. It then builds the tree from the
        /// top level. An empty result leaves the menu cleared.
        /// </summary>
        public void CreateMenu()
        {
            try
            {
                Menu1 = (Menu)this.Page.Master.FindControl("Menu1");
                // Clearing first makes each rebuild replace the items instead of appending
                // duplicates.
                Menu1.Items.Clear();
                string strDtMenu = new WebService.WebManageService().sysGetUserMenu(Session["UserID"].ToString(), Session["EquipType"].ToString());
                dtMenu = JsonConvert.DeserializeObject<DataTable>(strDtMenu);
                if (dtMenu.Rows.Count > 0)
                {
                    // Pruning cases: MachineType 3 keeps both M029 and M026; 2 removes M029 only;
                    // 1, 0 or the default -1 remove both. Other equipment types keep every row.
                    if (Session["EquipType"].ToString() == EquipType.MWS)
                    {
                        if (  Convert.ToInt32(Session["MachineType"]) != 3)
                        {
                            DataRow[] drp = dtMenu.Select("MenuCode='M029'");
                            if (drp.Length > 0)
                            {
                                // Only the first row carrying this code is removed.
                                dtMenu.Rows.Remove(drp[0]);
                                dtMenu.AcceptChanges();
                            }
                        }
                        if (Convert.ToInt32(Session["MachineType"]) <= 1)
                        {
                            DataRow[] drp2 = dtMenu.Select("MenuCode='M026'");
                            if (drp2.Length > 0)
                            {
                                dtMenu.Rows.Remove(drp2[0]);
                                dtMenu.AcceptChanges();
                            }
                        }
                    }
                    // Top-level rows are those whose FatherID is 0.
                    LoadMenu(null,0);
                }
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Adds a menu item for every row whose FatherID equals _FatherID. The item goes under the
        /// menu root when _FatherID is 0, otherwise under _mi. The method then recurses with the
        /// row's id. Example: row id 5 with FatherID 0 becomes a root item, and rows with FatherID
        /// 5 become its children. Rows whose FatherID matches no reachable id are never shown.
        /// </summary>
        private void LoadMenu(System.Web.UI.WebControls.MenuItem _mi ,int _FatherID)
        {
            try
            {
                DataView dv = new DataView(dtMenu);
                dv.RowFilter = "FatherID=" + _FatherID;
                foreach (DataRowView drv in dv)
                {
                    System.Web.UI.WebControls.MenuItem iMenuItem = new System.Web.UI.WebControls.MenuItem();
                    iMenuItem.Value = drv["MenuCode"].ToString();

                    iMenuItem.Text = drv["MenuText"].ToString();

                    // A master word row whose ControlName equals the menu code replaces MenuText;
                    // without such a row the database text stays.
                    DataRow[] drw = dtMasterLang.Select("ControlName='" + iMenuItem.Value + "'");

                    if (drw.Length>0)
                    {
                        StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                        // Turns the two-character sequences backslash-r and backslash-n stored in
                        // the word table into a real line break.
                        sb.Replace(@"\r\n", "\r\n");
                        iMenuItem.Text = sb.ToString();
                    }

                    iMenuItem.Target = drv["Target"].ToString();
                    iMenuItem.NavigateUrl = drv["MenuURL"].ToString();
                    // bool.Parse accepts only "True" or "False" (any letter case, surrounding
                    // spaces allowed). Any other Selectable value throws and aborts the menu
                    // build.
                    iMenuItem.Selectable = bool.Parse(drv["Selectable"].ToString());
                    
                    
                    iMenuItem.Enabled = true;

                    if (_FatherID == 0)
                    {
                        Menu1.Items.Add(iMenuItem);
                    }
                    else
                    {
                        _mi.ChildItems.Add(iMenuItem);
                    }

                    // int.Parse throws if the id column is empty or not numeric.
                    LoadMenu(iMenuItem,int.Parse(drv["id"].ToString()));
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region ==Grid标头==
        /// <summary>
        /// Grid标头建立
        /// </summary>
        /// <param name="grid"></param>
        public void CreateHeaderRow(GridView grid)
        {
            // Keeps an empty grid showing its header, and its EmptyDataText if set, by writing
            // rows directly into the grid's child table. With no child table yet, one is created
            // and styled like the grid. No rows, or a first row that is the empty-data row, leads
            // to a rebuilt header. A grid that already has data rows is left unchanged.
            try
            {
                Table tbl = null;
                // An unbound grid has no child controls, so a table is created and added to hold
                // the rows.
                if (grid.Controls.Count == 0)
                {
                    tbl = new Table();
                    tbl.ApplyStyle(grid.ControlStyle);
                    grid.Controls.Add(tbl);
                }
                else
                {
                    tbl = grid.Controls[0] as Table;
                }

                bool CountEqual0 = false;
                bool RowIsEmpty = false;
                if (tbl.Rows.Count == 0)
                {
                    CountEqual0 = true;
                    RowIsEmpty = true;
                }
                else if ((tbl.Rows[0] as GridViewRow).RowType == DataControlRowType.EmptyDataRow)
                {
                    // The default empty-data row is dropped so the header can go at index 0 with a
                    // new empty row after it.
                    tbl.Rows.Clear();
                    CountEqual0 = true;
                    RowIsEmpty = true;
                }
                else
                {
                    CountEqual0 = false;
                    RowIsEmpty = false;
                }

                int columnCount = 0;
                if (CountEqual0)
                {
                    GridViewRow r = new GridViewRow(0, 0, DataControlRowType.Header, DataControlRowState.Normal);
                    r.ApplyStyle(grid.HeaderStyle);
                    // Example: five columns, one with ShowHeader false, give four header cells and
                    // columnCount 4, which becomes the empty row's ColumnSpan.
                    for (int columnIndex = 0; columnIndex < grid.Columns.Count; columnIndex++)
                    {
                        DataControlField dcf = grid.Columns[columnIndex];
                        if (dcf.ShowHeader)
                        {
                            columnCount++;
                            DataControlFieldHeaderCell c = new DataControlFieldHeaderCell(dcf);
                            c.ApplyStyle(dcf.HeaderStyle);
                            // InitializeCell lets each field render its own header content into
                            // the cell.
                            dcf.InitializeCell(c, DataControlCellType.Header, DataControlRowState.Normal, 0);
                            r.Cells.Add(c);
                        }
                    }
                    tbl.Rows.AddAt(0, r);
                }
                // With an empty EmptyDataText only the header is added; a grid that had data rows
                // gets neither row.
                if (RowIsEmpty && grid.EmptyDataText != string.Empty)
                {
                    GridViewRow s = new GridViewRow(0, 0, DataControlRowType.EmptyDataRow, DataControlRowState.Normal);
                    s.ApplyStyle(grid.EmptyDataRowStyle);
                    TableCell c = new TableCell();
                    c.Text = grid.EmptyDataText;
                    c.ColumnSpan = columnCount;
                    s.Cells.Add(c);
                    tbl.Rows.Add(s);
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region ==ShowProgressBar==
        /// <summary>
        /// ShowProgressBar
        /// </summary>
        public void ShowProgressBar()
        {
            // The script carries its own script tags, so addScriptTags stays false.
            // ClientScriptManager keeps one script per type and key pair. This call shares its
            // type and empty key with CloseProgressBar and with the no-panel path of ShowSysMsg,
            // so within one request only the first of these to register is written.
            this.ClientScript.RegisterStartupScript(this.ClientScript.GetType(), "", "<script> startProgressBar();</script>");
        }
        #endregion

        #region ==CloseProgressBar==
        /// <summary>
        /// CloseProgressBar
        /// </summary>
        public void CloseProgressBar()
        {
            // Uses the same type and empty key as ShowProgressBar, so within one request only
            // whichever registers first is written.
            this.ClientScript.RegisterStartupScript(this.ClientScript.GetType(), "", "<script> closeProgressBar();</script>");
        }
        #endregion

        #region ==ShowSysMsg==
        /// <summary>
        /// 弹出访问窗口
        /// </summary>
        /// <param name="Msg"></param>
        public void ShowSysMsg(string Msg, UpdatePanel UpdatePanel1 = null)
        {
            // Removes line breaks and both quote kinds so the text can sit inside the
            // single-quoted Com_Alert argument; for example "Can't connect\r\n" becomes "Cant
            // connect".
            Msg = Msg.Replace("\n", "").Replace("\r", "").Replace("\"", "").Replace("'", "");

            // With an UpdatePanel the script goes through ScriptManager so it is sent with the
            // partial postback response; otherwise it is added to the full page output.
            if (UpdatePanel1 != null)
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), ""
                , string.Format("Com_Alert('{0}');", Msg), true);
            }
            else
            {
                this.ClientScript.RegisterStartupScript(this.ClientScript.GetType(), "", string.Format("Com_Alert('{0}');", Msg), true);
            }
        }
        #endregion

        #region ==ShowPOPMsg==

        /// <summary>
        /// Works like ShowSysMsg, but each call registers under a new GUID key, so several pop-ups
        /// in one request all run. CallbackScript is inserted unchanged as the body of the function
        /// passed to Com_PoPAlert.
        /// </summary>
        public void ShowPOPMsg(string Msg, UpdatePanel UpdatePanel1 = null, string CallbackScript = "")
        {
            Msg = Msg.Replace("\n", "").Replace("\r", "").Replace("\"", "").Replace("'", "");

            if (UpdatePanel1 != null)
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString()
                , "Com_PoPAlert('" + Msg + "',function(){" + CallbackScript + "});", true);
            }
            else
            {
                this.ClientScript.RegisterStartupScript(this.ClientScript.GetType(), Guid.NewGuid().ToString(),
                    "Com_PoPAlert('" + Msg + "',function(){" + CallbackScript + "});", true);
            }
        }

        #endregion

        #region ==GetColumnIndex==
        /// <summary>
        /// gridview header 的欄位名稱
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public int GetColumnIndex(GridView gridView, string fieldName)
        {
            // Matches only BoundField columns, by DataField; template and other fields are
            // skipped. The loop does not stop at a hit, so with duplicates the last match wins,
            // and -1 means none. Example: a template column followed by two BoundFields bound to
            // "Qty" gives 2.
            int index = -1;
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                BoundField field = gridView.Columns[i] as BoundField;
                if (field != null && field.DataField == fieldName)
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Matches any column type by HeaderText. ChgLang rewrites header texts to translated
        /// words, so after SetLanguage the name passed must be the translated text. The last match
        /// wins, and -1 means none.
        /// </summary>
        public int GetColumnIndex2(GridView gridview, string fieldName)
        {
            int index = -1;
            foreach (DataControlField Col in gridview.Columns)
            {
                if (Col.HeaderText == fieldName)
                    index = gridview.Columns.IndexOf(Col);
            }
            return index;
        }
        #endregion

        #region ==SetLanguage==
        /// <summary>
        /// 設定界面語言
        /// </summary>
        public void SetLanguage()
        {
            // Translates master controls from dtMasterLang and page controls from the page word
            // table, and sets the page title from the row keyed by pageId. Returns without changes
            // when Mtd.dtMapping or Mtd.dtWordBank is null or the session language is blank.
            try
            {
                // Session["language"] has a value here because MachineAttribute sets it in
                // Page_PreLoad.
                if ((Mtd.dtMapping == null || Mtd.dtWordBank == null) || string.IsNullOrWhiteSpace(Session["language"].ToString()))
                    return;

                dtLang = B_MultiLanguage.GetFormLanguageWords(pageId);

                Control ctl;
                // With a master page, master controls get master words and only controls inside
                // cphPageBody get page words; without a master, the whole page is walked.
                if (Master != null)
                {
                    if (dtMasterLang != null && dtMasterLang.Rows.Count > 0)
                    {
                        MasterChgLang(Master, dtMasterLang);
                    }

                    mpContentPlaceHolder = (ContentPlaceHolder)this.Master.FindControl("cphPageBody");
                    ctl = mpContentPlaceHolder;
                }
                else
                    ctl = this.Page;

                if (dtLang != null && dtLang.Rows.Count > 0)
                {
                    // The title row uses pageId itself as ControlName, for example a row named
                    // userlist for the userlist page.
                    DataRow[] drw = dtLang.Select("ControlName='" + pageId + "'");
                    if (drw.Length > 0)
                    {
                        this.Page.Title = drw[0]["ControlText"].ToString();
                    }

                    ChgLang(ctl, dtLang);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Walks every descendant of ctl depth-first and replaces text from the row whose
        /// ControlName equals the control ID. Panels get their GroupingText replaced. For grids,
        /// each column header is looked up by its current HeaderText. Type checks use exact types,
        /// so subclasses of Label, Button and the rest are passed over, though their children are
        /// still visited. Controls without a matching row keep their text.
        /// </summary>
        private void ChgLang(Control ctl, DataTable dt)
        {
            try
            {
                string CtlName = string.Empty;
                DataRow[] drw;
                foreach (Control tmpctl in ctl.Controls)
                {
                    if (tmpctl.GetType() == typeof(Label))
                    {
                        CtlName = ((Label)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((Label)tmpctl).Text = sb.ToString();
                        }
                    }
                    else if (tmpctl.GetType() == typeof(Button))
                    {
                        CtlName = ((Button)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((Button)tmpctl).Text = sb.ToString();
                        }
                    }
                    else if (tmpctl.GetType() == typeof(LinkButton))
                    {
                        CtlName = ((LinkButton)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((LinkButton)tmpctl).Text = sb.ToString();
                        }
                    }
                    else if (tmpctl.GetType() == typeof(Panel))
                    {
                        CtlName = ((Panel)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((Panel)tmpctl).GroupingText = sb.ToString();
                        }
                    }
                    else if (tmpctl.GetType() == typeof(Literal))
                    {
                        CtlName = ((Literal)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((Literal)tmpctl).Text = sb.ToString();
                        }
                    }
                    else if (tmpctl.GetType() == typeof(CheckBox))
                    {
                        CtlName = ((CheckBox)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((CheckBox)tmpctl).Text = sb.ToString();
                        }
                    }
                    else if (tmpctl.GetType().Name == "GridView")
                    {
                        // Headers are keyed by their own text, so once translated, a later pass
                        // looks them up under the translated text.
                        for (int i = 0, len = ((GridView)tmpctl).Columns.Count; i < len; i++)
                        {
                            CtlName = ((GridView)tmpctl).Columns[i].HeaderText;

                            drw = dt.Select("ControlName='" + CtlName + "'");
                            if (drw.Length > 0)
                            {
                                StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                                sb.Replace(@"\r\n", "\r\n");
                                ((GridView)tmpctl).Columns[i].HeaderText = sb.ToString();
                            }
                        }
                    }

                    // Recursion also enters matched controls, so controls nested inside panels and
                    // grids are translated too.
                    ChgLang(tmpctl, dt);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same depth-first walk over the master page, but only Label and LinkButton are
        /// translated, using dtMasterLang rows keyed by control ID.
        /// </summary>
        private void MasterChgLang(Control ctl, DataTable dt)
        {
            try
            {
                string CtlName = string.Empty;
                DataRow[] drw;
                foreach (Control tmpctl in ctl.Controls)
                {
                    if (tmpctl.GetType() == typeof(Label))
                    {
                        CtlName = ((Label)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((Label)tmpctl).Text = sb.ToString();
                        }
                    }
                    else if (tmpctl.GetType() == typeof(LinkButton))
                    {
                        CtlName = ((LinkButton)tmpctl).ID;
                        drw = dt.Select("ControlName='" + CtlName + "'");
                        if (drw.Length > 0)
                        {
                            StringBuilder sb = new StringBuilder(drw[0]["ControlText"].ToString());
                            sb.Replace(@"\r\n", "\r\n");
                            ((LinkButton)tmpctl).Text = sb.ToString();
                        }
                    }

                    MasterChgLang(tmpctl, dt);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the label and link texts inside a ucGridViewPage pager in gv's bottom pager row
        /// from fixed word bank codes; W0020 serves lblPageText, lblPageText2 and lblPageText3
        /// alike. Only the first cell of the pager row is searched, and a missing pager row or
        /// child control is skipped.
        /// </summary>
        protected EventHandler gvPageControlLang(object sender, EventArgs e)
        {
            try
            {
                // gv must be assigned before this runs; BottomPagerRow is null when the grid has
                // no bottom pager.
                GridViewRow iGridViewRow = gv.BottomPagerRow;
                if (iGridViewRow != null)
                {
                    foreach (Control ctrl in iGridViewRow.Cells[0].Controls)
                    {
                        // The name check ignores letter case and accepts any type whose name
                        // contains "ucgridviewpage"; the cast that follows needs ucGridViewPage or
                        // a subclass.
                        if (ctrl.GetType().Name.ToLower().Contains("ucgridviewpage"))
                        {
                            ucGridViewPage iGridViewPage = (ucGridViewPage)ctrl;

                            Label lblCurrentPageText = (Label)iGridViewPage.FindControl("lblCurrentPageText");
                            if (lblCurrentPageText != null)
                            { lblCurrentPageText.Text = B_MultiLanguage.GetLanguageWordBankText("W0019"); }

                            Label lblPageText = (Label)iGridViewPage.FindControl("lblPageText");
                            if (lblPageText != null)
                            { lblPageText.Text = B_MultiLanguage.GetLanguageWordBankText("W0020"); }

                            Label lblTPageText = (Label)iGridViewPage.FindControl("lblTPageText");
                            if (lblTPageText != null)
                            { lblTPageText.Text = B_MultiLanguage.GetLanguageWordBankText("W0021"); }

                            Label lblPageText2 = (Label)iGridViewPage.FindControl("lblPageText2");
                            if (lblPageText2 != null)
                            { lblPageText2.Text = B_MultiLanguage.GetLanguageWordBankText("W0020"); }


                            LinkButton lnkFirstPage = (LinkButton)iGridViewPage.FindControl("lnkFirstPage");
                            if (lnkFirstPage != null)
                            { lnkFirstPage.Text = B_MultiLanguage.GetLanguageWordBankText("W0022"); }

                            LinkButton lnkPrePage = (LinkButton)iGridViewPage.FindControl("lnkPrePage");
                            if (lnkPrePage != null)
                            { lnkPrePage.Text = B_MultiLanguage.GetLanguageWordBankText("W0023"); }

                            LinkButton lnkNextPage = (LinkButton)iGridViewPage.FindControl("lnkNextPage");
                            if (lnkNextPage != null)
                            { lnkNextPage.Text = B_MultiLanguage.GetLanguageWordBankText("W0024"); }

                            LinkButton lnkLastPage = (LinkButton)iGridViewPage.FindControl("lnkLastPage");
                            if (lnkLastPage != null)
                            { lnkLastPage.Text = B_MultiLanguage.GetLanguageWordBankText("W0025"); }

                            Label lblJumpPageText = (Label)iGridViewPage.FindControl("lblJumpPageText");
                            if (lblJumpPageText != null)
                            { lblJumpPageText.Text = B_MultiLanguage.GetLanguageWordBankText("W0026"); }

                            Label lblPageText3 = (Label)iGridViewPage.FindControl("lblPageText3");
                            if (lblPageText3 != null)
                            { lblPageText3.Text = B_MultiLanguage.GetLanguageWordBankText("W0020"); }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            return null;
        }

        /// <summary>
        /// Looks up each listed LinkButton ID in the row and sets its text from dtLang; IDs missing
        /// from the row or the table are skipped. dtLang is filled by SetLanguage, so before that
        /// it is empty and nothing changes. Unlike ChgLang, the stored text is used without
        /// line-break conversion.
        /// </summary>
        protected void gvTemplateControlLang(GridViewRowEventArgs e, List<string> lnkNameList)
        {
            try
            {
                foreach (string name in lnkNameList)
                {
                    LinkButton lnk = (LinkButton)e.Row.FindControl(name);
                    if (lnk != null)
                    {
                        DataRow[] drw = dtLang.Select(string.Format("ControlName='{0}'", name));
                        if (drw.Length > 0)
                        {
                            lnk.Text = drw[0]["ControlText"].ToString();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 設定報表界面語言
        /// </summary>
        public void SetReportLang(ReportViewer ReportViewer1, string rdlcName)
        {
            // Each word row becomes a report parameter named by ControlName with ControlText as
            // its value, set with one call per row.
            DataTable dt = B_MultiLanguage.GetFormLanguageWords(rdlcName);
            if (dt != null)
            {
                foreach (DataRow drw in dt.Rows)
                {
                    ReportParameter param = new ReportParameter(drw["ControlName"].ToString(), drw["ControlText"].ToString());
                    ReportViewer1.LocalReport.SetParameters(param);
                }
            }
        }
        #endregion

        #region ==RunJSContent==
        /// <summary>
        ///Runtime JS Event 
        /// </summary>
        /// <param name="UpdatePanel1"></param>
        /// <param name="CallbackScript"></param>
        public void RunJSContent(UpdatePanel UpdatePanel1 = null, string CallbackScript = "")
        {
            // addScriptTags is true, so CallbackScript must be bare script without its own tags. A
            // new GUID key per call lets repeated calls in one request all run.
            if (UpdatePanel1 != null)
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), CallbackScript, true);
            }
            else
            {
                this.ClientScript.RegisterStartupScript(this.ClientScript.GetType(), Guid.NewGuid().ToString(), CallbackScript, true);
            }
        }
        #endregion

        #region ==SetAuth==
        /// <summary>
        /// 設定畫面按鈕顯示狀態
        /// </summary>
        public void SetAuth()
        {
            //MenuID
            string szMenuID = string.Empty;
            // Reads the menu ID from the query string; without an ID or a logged-in user, AuthNOs
            // and lng_len keep their earlier values.
            if (Request.QueryString["ID"] != null)
            {
                szMenuID = Request.QueryString["ID"].ToString();
            }
            if (!string.IsNullOrWhiteSpace(szMenuID))
            {
                ArrayList arrAuthNO = new ArrayList();
                if (Session["UserID"] != null)
                {
                    string strUserID = Session["UserID"].ToString();

                    // int.Parse throws for a non-numeric ID such as "abc", and nothing here
                    // catches it.
                    int MenuID = int.Parse(szMenuID);

                    string strDtRoleAuth = webManageService.RoleMenuAuth(strUserID, MenuID);

                    DataTable dtRoleAuth = JsonConvert.DeserializeObject<DataTable>(strDtRoleAuth);

                    // Collects one ToolbarAuth code per row, and appends "V" when
                    // Mtd.UseAutomaticControl is set. Example: rows "X" and "Y" with the flag set
                    // give ["X","Y","V"] and lng_len 3.
                    for (int i = 0; i < dtRoleAuth.Rows.Count; i++)
                    {
                        arrAuthNO.Add(dtRoleAuth.Rows[i]["ToolbarAuth"].ToString());
                    }
                    if (Mtd.UseAutomaticControl)
                    {
                        arrAuthNO.Add("V");
                    }
                    AuthNOs = (string[])arrAuthNO.ToArray(typeof(string));
                    lng_len = arrAuthNO.Count;
                }
            }
        }
        #endregion

        #region ==MachineIsStart==
        public bool IsMachineStart()
        {
            // In integrated database mode the connection test is skipped and true is returned.
            // Otherwise the result is the test against the session MachineIP, which is empty if no
            // machine has been chosen.
            if (Mtd.IntegratedDbMode == false && Mtd.TestPCConn(Session["MachineIP"].ToString()) == false)
            {
                return false;
            }
            return true;
        }

        #endregion


        #region ==MachineAttribute==
        /// <summary>
        /// Gives each missing session key a default so later ToString and Convert calls do not meet
        /// null; existing values are never overwritten. Numeric keys default to -1 and the flag to
        /// false.
        /// </summary>
        public void MachineAttribute()
        {
            if (Session["language"] == null)
            {
                // The Language app setting must exist; if it is absent, ToString is called on null
                // and throws.
                Session["language"] = ConfigurationManager.AppSettings["Language"].ToString();
            }
            if (Session["MachineName"] == null)
            {
                Session["MachineName"] = string.Empty;
            }
            if (Session["EquipType"] == null)
            {
                Session["EquipType"] = string.Empty;
            }
            if (Session["EquipCode"] == null)
            {
                Session["EquipCode"] = string.Empty;
            }
            if (Session["MachineID"] == null)
            {
                Session["MachineID"] = -1;
            }
            if (Session["MachineIP"] == null)
            {
                Session["MachineIP"] = string.Empty;
            }
            if (Session["MachineDBIP"] == null)
            {
                Session["MachineDBIP"] = string.Empty;
            }
            if (Session["MachineDBName"] == null)
            {
                Session["MachineDBName"] = string.Empty;
            }
            if (Session["MachineType"] == null)
            {
                // A MachineType of -1 makes CreateMenu remove both M029 and M026 for MWS
                // equipment.
                Session["MachineType"] = -1;
            }
            if (Session["IsOnLineManualScale"] == null)
            {
                Session["IsOnLineManualScale"] = false;
            }
        }
        #endregion

        #endregion
    }
}
