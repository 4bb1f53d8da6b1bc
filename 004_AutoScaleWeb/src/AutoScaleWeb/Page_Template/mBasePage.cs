/*
 * Base page for the mobile screens: it fills in session defaults, builds a two-level menu and
 * replaces control texts with the words for the current language. The constructor derives pageId
 * from the page type name and attaches AfterLoad to Load. Page_PreLoad stores a language passed to
 * the index page, defaults the session keys and loads the master page's words into dtMasterLang.
 * AfterLoad then shows the machine name, builds the menu from a web-service call and translates
 * the master page and the content controls, so the session values and dtMasterLang must be in
 * place before it runs. The remaining helpers translate Repeater content from dtLang and register
 * client scripts.
 */
using AutoScaleWeb.BLL;
using AutoScaleWeb.Common;
using AutoScaleWeb.WebService;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AutoScaleWeb.page_template
{
    /// <summary>
    /// mobile
    /// </summary>
    public class mBasePage : BasePage_MultiLanguage
    {
        public WebManageService webManageService = new WebManageService();
        Menu Menu1;
        /// <summary>
        /// Set in the constructor. It is used as the form name for GetFormLanguageWords and is
        /// compared with "index" to choose index-only behaviour.
        /// </summary>
        protected string pageId = "";

        /// <summary>
        /// Holds the menu rows deserialized in CreateMenu. They need MenuCode, MenuText and
        /// FatherID columns for the loop and the filters there.
        /// </summary>
        DataTable dtMenu = new DataTable();
        B_MultiLanguage bMultiLanguage = new B_MultiLanguage();

        /// <summary>
        /// Holds the words for this page's form, loaded by SetLanguage. The Repeater helpers read
        /// it, so they translate only after SetLanguage has run during Load.
        /// </summary>
        protected DataTable dtLang = new DataTable();
        /// <summary>
        /// Holds the words for the form "master", loaded in Page_PreLoad. They are used both for
        /// the menu texts and for the master page's own controls.
        /// </summary>
        protected DataTable dtMasterLang = new DataTable();
        /// <summary>
        /// Set by SetLanguage to the cphPageBody placeholder when a master page exists.
        /// </summary>
        protected System.Web.UI.WebControls.ContentPlaceHolder mpContentPlaceHolder;

        public mBasePage()
        {
            if (!IsPostBack)
            {
                // For example, a page type named webpage_m_order_aspx gives the pageId "m_order".
                // Replace removes every occurrence of each text, not only a prefix or suffix.
                string className = this.GetType().Name;
                if (className.IndexOf("webpage_") >= 0)
                {
                    className = className.Replace("webpage_", "");
                }
                pageId = className.Replace("_aspx", "");

                // Attaching the handler here gives every subclass AfterLoad without calling it
                // itself.
                this.Load += new EventHandler(AfterLoad);
            }
        }

        private void Page_PreLoad(object sender, EventArgs e)
        {
            try
            {
                // Only the index page takes a language from the query string, and only when it has
                // a master page. A blank or absent value leaves the session language unchanged.
                if (pageId == "index")
                {
                    if (Master != null)
                    {

                        string slanguage = string.Empty;
                        if (Request.QueryString["language"] != null)
                        {
                            slanguage = Request.QueryString["language"].ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(slanguage))
                        {
                            Session["language"] = slanguage;
                        }
                    }
                }

                // Runs after the query-string language is stored, so the default language from
                // appSettings applies only when no language was given.
                MachineAttribute();


                dtMasterLang = B_MultiLanguage.GetFormLanguageWords("master");

            }
            catch (Exception ex)
            {
                // Errors here are shown as a client alert instead of propagating, unlike the other
                // methods in this class, which rethrow.
                ShowMsgbox(ex.Message);
            }
        }

        private void AfterLoad(object sender, EventArgs e)
        {

            try
            {
                // MasterControlLoad runs first, so CreateMenu reads menu texts from dtMasterLang.
                // SetLanguage then translates the page, including the title used below.
                MasterControlLoad();

                SetLanguage();

                // Every page other than index shows its title, already translated by SetLanguage,
                // in the master's lblWebPageName as " - [Title]".
                if (pageId != "index")
                {
                    if (Master != null)
                    {
                        if (Master.FindControl("lblWebPageName") != null)
                        {
                            ((System.Web.UI.WebControls.Label)Master.FindControl("lblWebPageName")).Text = string.Format(" - [{0}]", Title);
                        }
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }

        }

        public void MasterControlLoad()
        {
            try
            {
                if (this.Page.Master != null)
                {
                    // The link shows the machine name from session, which MachineAttribute
                    // defaults to an empty string.
                    if (this.Page.Master.FindControl("lbtnCurMachineName") != null)
                    {
                        ((LinkButton)
                            this.Page.Master.FindControl("lbtnCurMachineName")).Text = Session["MachineName"].ToString();
                    }

                    // The menu is built only when the master page has an rpt1 repeater.
                    if ((Repeater)this.Page.Master.FindControl("rpt1") != null)
                    {
                        CreateMenu();
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void CreateMenu()
        {
            try
            {
                Repeater rp = (Repeater)this.Page.Master.FindControl("rpt1");
                Repeater rp2 = (Repeater)this.Page.Master.FindControl("rpt2");
                // The service takes the session EquipType and returns JSON, which JsonConvert
                // turns into a DataTable.
                string sMsg = new WebManageService().sysGetMenu_Mobile(Session["EquipType"].ToString());
                dtMenu = JsonConvert.DeserializeObject<DataTable>(sMsg);

                // With no menu rows, both repeaters are bound to null, which clears the items they
                // showed, and the translation and filtering that follow are skipped.
                if (dtMenu.Rows.Count <= 0)
                {
                    rp.DataSource = null;
                    rp.DataBind();
                    rp2.DataSource = null;
                    rp2.DataBind();
                    return;

                }

                //"父值"是"第一層選單"  rp = (Repeater)this.Page.Master.FindControl("rpt1");
                //"父值"是"第二層選單"  rp2 = (Repeater)this.Page.Master.FindControl("rpt2");

                //因各Page傳回來的值,沒有是否有多語系的欄位,所以在這調整
                DataRow[] dtrowLang;
                StringBuilder menuText;

                foreach (DataRow drMenu in dtMenu.Rows)
                {
                    // A master-language row whose ControlName equals the MenuCode overrides the
                    // service's MenuText; only the first match is used.
                    dtrowLang = dtMasterLang.Select("ControlName='" + drMenu["MenuCode"].ToString() + "'");
                    if (dtrowLang.Length > 0)
                    {
                        menuText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                        // Stored texts contain the literal characters backslash-r backslash-n, and
                        // these become a real line break. For example, the stored text
                        // Line1\r\nLine2 shows as two lines.
                        menuText.Replace(@"\r\n", "\r\n");
                        drMenu["MenuText"] = menuText.ToString();
                    }
                }

                //產生"一級Menu"選單
                DataView dvParent = new DataView(dtMenu);
                // Rows with FatherID 1 feed rpt1 and rows with FatherID 2 feed rpt2; rows with any
                // other FatherID appear in neither.
                dvParent.RowFilter = "FatherID=1";
                rp.DataSource = dvParent; ;
                rp.DataBind();

                //產生"二級Manu"選單
                dvParent = new DataView(dtMenu);
                dvParent.RowFilter = "FatherID=2";
                rp2.DataSource = dvParent;
                rp2.DataBind();

            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetLanguage()
        {

            try
            {
                // Translation is skipped when either shared table is null or the session language
                // is blank. MachineAttribute must have run first, because the session value is
                // read with ToString.
                if (Mtd.dtMapping == null || Mtd.dtWordBank == null || string.IsNullOrWhiteSpace(Session["language"].ToString()))
                {
                    return;
                }

                dtLang = B_MultiLanguage.GetFormLanguageWords(pageId);

                #region 相關control的語系檔
                Control ctl;

                // With a master page, the master's controls are translated from dtMasterLang and
                // the page's controls are searched only under cphPageBody. Without a master page,
                // the whole page tree is searched.
                if (Master != null)
                {
                    //Master頁面不是繼承BasePage所以需要自行更改語系
                    if (dtMasterLang != null && dtMasterLang.Rows.Count > 0)
                        MasterChgLang(Master, dtMasterLang);

                    mpContentPlaceHolder = (ContentPlaceHolder)Master.FindControl("cphPageBody");
                    ctl = mpContentPlaceHolder;
                }
                else
                {
                    ctl = this.Page;
                }

                if (dtLang != null && dtLang.Rows.Count > 0)
                {
                    // The title comes from the row whose ControlName is pageId with "m_" removed,
                    // so "m_order" looks up "order". Replace strips every "m_", so "m_item_m_list"
                    // looks up "item_list".
                    DataRow[] dtrowLang = dtLang.Select("ControlName='" + pageId.Replace("m_", "") + "'");

                    if (dtrowLang.Length > 0)
                        this.Page.Title = dtrowLang[0]["ControlText"].ToString();

                    ChgLang(ctl, dtLang);
                }
                #endregion
            }
            catch (Exception)
            {
                throw;
            }

        }

        #region Page
        /// <summary>
        /// 遞迴有child的控制項
        /// </summary>
        /// <param name="ctl"></param>
        /// <param name="dt"></param>
        private void ChgLang(Control ctl, DataTable dt)
        {

            try
            {
                string controlName = string.Empty;
                DataRow[] dtrowLang;
                // Visits every descendant depth-first and recurses even into controls it has just
                // translated. The type tests compare exact types, so a subclass of Label or Button
                // is not translated. The GridView branch matches any type whose simple name is
                // GridView.
                foreach (Control childCtl in ctl.Controls)
                {

                    if (childCtl.GetType() == typeof(Label))
                    {
                        controlName = ((Label)childCtl).ID;
                        // The control's ID is the lookup key and only the first matching row is
                        // applied; a control without a row keeps the text from its markup.
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            CtrlText.Replace(@"\r\n", "\r\n");
                            ((Label)childCtl).Text = CtrlText.ToString();
                        }
                    }
                    else if (childCtl.GetType() == typeof(Button))
                    {
                        controlName = ((Button)childCtl).ID;
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            CtrlText.Replace(@"\r\n", "\r\n");
                            ((Button)childCtl).Text = CtrlText.ToString();
                        }
                    }
                    else if (childCtl.GetType() == typeof(LinkButton))
                    {
                        controlName = ((LinkButton)childCtl).ID;
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            CtrlText.Replace(@"\r\n", "\r\n");
                            ((LinkButton)childCtl).Text = CtrlText.ToString();
                        }
                    }
                    else if (childCtl.GetType() == typeof(Panel))
                    {
                        // A Panel gets the text as GroupingText, the caption of the frame drawn
                        // around it.
                        controlName = ((Panel)childCtl).ID;
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            CtrlText.Replace(@"\r\n", "\r\n");
                            ((Panel)childCtl).GroupingText = CtrlText.ToString();
                        }
                    }
                    else if (childCtl.GetType() == typeof(Literal))
                    {
                        controlName = ((Literal)childCtl).ID;
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder ltText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            ltText.Replace(@"\r\n", "\r\n");
                            ((Literal)childCtl).Text = ltText.ToString();
                        }
                    }
                    else if (childCtl.GetType() == typeof(CheckBox))
                    {
                        controlName = ((CheckBox)childCtl).ID;
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            CtrlText.Replace(@"\r\n", "\r\n");
                            ((CheckBox)childCtl).Text = CtrlText.ToString();
                        }
                    }
                    else if (childCtl.GetType().Name == "GridView")
                    {
                        // GridView columns have no IDs, so each column's current HeaderText is the
                        // lookup key, and the translation replaces that HeaderText.
                        int columnCount = ((GridView)childCtl).Columns.Count;
                        for (int i = 0; i < columnCount; i++)
                        {
                            controlName = ((GridView)childCtl).Columns[i].HeaderText;
                            dtrowLang = dt.Select("ControlName='" + controlName + "'");
                            if (dtrowLang.Length > 0)
                            {
                                StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                                CtrlText.Replace(@"\r\n", "\r\n");
                                ((GridView)childCtl).Columns[i].HeaderText = CtrlText.ToString();
                            }
                        }
                    }



                    ChgLang(childCtl, dt);

                }

            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion

        private void MasterChgLang(Control ctl, DataTable dt)
        {

            try
            {
                string controlName = string.Empty;
                DataRow[] dtrowLang;
                // Walks the tree the same way as ChgLang but handles only Label and LinkButton;
                // SetLanguage applies it to the master page with dtMasterLang.
                foreach (Control childCtl in ctl.Controls)
                {

                    if (childCtl.GetType() == typeof(Label))
                    {
                        controlName = ((Label)childCtl).ID;
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            CtrlText.Replace(@"\r\n", "\r\n");
                            ((Label)childCtl).Text = CtrlText.ToString();
                        }
                    }

                    else if (childCtl.GetType() == typeof(LinkButton))
                    {
                        controlName = ((LinkButton)childCtl).ID;
                        dtrowLang = dt.Select("ControlName='" + controlName + "'");
                        if (dtrowLang.Length > 0)
                        {
                            StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                            CtrlText.Replace(@"\r\n", "\r\n");
                            ((LinkButton)childCtl).Text = CtrlText.ToString();
                        }
                    }

                    MasterChgLang(childCtl, dt);

                }

            }
            catch (Exception)
            {
                throw;
            }

        }

        protected void SetRepeaterLang(Repeater rpt)
        {
            try
            {
                string controlName = string.Empty;
                DataRow[] dtrowLang;
                // Only the direct children of each RepeaterItem are checked, so controls nested
                // inside a container in the template are not translated. Items is filled only once
                // the repeater has been bound.
                foreach (RepeaterItem item in rpt.Items)
                {
                    foreach (Control ctr in (((RepeaterItem)item).Controls))
                    {
                        if (ctr.GetType() == typeof(Label))
                        {
                            controlName = ((Label)ctr).ID;
                            dtrowLang = dtLang.Select("ControlName='" + controlName + "'");
                            if (dtrowLang.Length > 0)
                            {
                                StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                                CtrlText.Replace(@"\r\n", "\r\n");
                                ((Label)ctr).Text = CtrlText.ToString();
                            }
                        }
                        else if (ctr.GetType() == typeof(Button))
                        {
                            controlName = ((Button)ctr).ID;
                            dtrowLang = dtLang.Select("ControlName='" + controlName + "'");
                            if (dtrowLang.Length > 0)
                            {
                                StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                                CtrlText.Replace(@"\r\n", "\r\n");
                                ((Button)ctr).Text = CtrlText.ToString();
                            }
                        }
                        else if (ctr.GetType() == typeof(LinkButton))
                        {
                            controlName = ((LinkButton)ctr).ID;
                            dtrowLang = dtLang.Select("ControlName='" + controlName + "'");
                            if (dtrowLang.Length > 0)
                            {
                                StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                                CtrlText.Replace(@"\r\n", "\r\n");
                                ((LinkButton)ctr).Text = CtrlText.ToString();
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 僅供多個rpt切換語系使用
        /// </summary>
        /// <param name="rpt"></param>
        /// <param name="list"></param>
        public void SetRepeaterLangs(Repeater rpt, System.Collections.Generic.List<string> list)
        {
            string controlName;
            DataRow[] dtrowLang;
            for(int i=0;i<rpt.Items.Count;i++)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    // Every name in list must match a control in every item, because Controls is
                    // read on the FindControl result. Only that container's direct children are
                    // translated, from dtLang.
                    foreach (Control item in rpt.Items[i].FindControl(list[j]).Controls)
                    {
                        if (item.GetType() == typeof(Label))
                        {
                            controlName = ((Label)item).ID;
                            dtrowLang = dtLang.Select("ControlName='" + controlName + "'");
                            if (dtrowLang.Length > 0)
                            {
                                StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                                CtrlText.Replace(@"\r\n", "\r\n");
                                ((Label)item).Text = CtrlText.ToString();
                            }
                        }
                        else if (item.GetType() == typeof(Button))
                        {
                            controlName = ((Button)item).ID;
                            dtrowLang = dtLang.Select("ControlName='" + controlName + "'");
                            if (dtrowLang.Length > 0)
                            {
                                StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                                CtrlText.Replace(@"\r\n", "\r\n");
                                ((Button)item).Text = CtrlText.ToString();
                            }
                        }
                        else if (item.GetType() == typeof(LinkButton))
                        {
                            controlName = ((LinkButton)item).ID;
                            dtrowLang = dtLang.Select("ControlName='" + controlName + "'");
                            if (dtrowLang.Length > 0)
                            {
                                StringBuilder CtrlText = new StringBuilder(dtrowLang[0]["ControlText"].ToString());
                                CtrlText.Replace(@"\r\n", "\r\n");
                                ((LinkButton)item).Text = CtrlText.ToString();
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Repeater的Control內容替換為語系內容
        /// </summary>
        /// <param name="e"></param>
        /// <param name="lnkNameList"></param>
        protected void RptTemplateControlLang(RepeaterItemEventArgs e, System.Collections.Generic.List<string> lnkNameList)
        {
            try
            {
                foreach (string name in lnkNameList)
                {
                    // A control found under this name must be a Label for the cast to succeed; a
                    // missing control is skipped. Unlike the other helpers, this one uses the
                    // given name as the lookup key and does not turn stored \r\n sequences into
                    // line breaks.
                    Label lb = (Label)e.Item.FindControl(name);
                    if (lb != null)
                    {
                        DataRow[] dtrowLang = dtLang.Select(string.Format("ControlName='{0}'", name));
                        if (dtrowLang.Length > 0)
                        {
                            lb.Text = dtrowLang[0]["ControlText"].ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ShowMsgbox(string Msg, UpdatePanel UpdatePanel1 = null, string CallbackScript = "")
        {
            // Line breaks and both quote characters are removed so the message fits inside the
            // single-quoted JavaScript string passed to Com_PoPAlert_s. CallbackScript becomes the
            // body of the function passed along with it.
            Msg = Msg.Replace("\n", "").Replace("\r", "").Replace("\"", "").Replace("'", "");

            // During an UpdatePanel partial postback, the script goes through ScriptManager with
            // that panel so that it is sent back with the partial update.
            if (UpdatePanel1 != null)
            {
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), "", "Com_PoPAlert_s('" + Msg + "',function(){" + CallbackScript + "});", true);
            }
            else
            {
                // The key is an empty string on every call, and ClientScriptManager ignores a
                // second registration with the same type and key. Only the first such alert in a
                // request is therefore emitted.
                ClientScript.RegisterStartupScript(ClientScript.GetType(), "", "Com_PoPAlert_s('" + Msg + "',function(){" + CallbackScript + "});", true);
            }
        }

        public void MachineAttribute()
        {
            // Fills missing session keys with defaults: the language from the Language app
            // setting, empty strings for the machine and equipment values, and -1 for MachineID.
            // Existing values are never overwritten.
            if (Session["language"] == null)
            {
                Session["language"] = System.Configuration.ConfigurationManager.AppSettings["Language"].ToString();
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
        }

        /// <summary>
        /// 執行JS內容
        /// </summary>
        /// <param name="UpdatePanel1">null:一般  buttons:aspx自訂義觸發</param>
        /// <param name="CallbackScript"></param>
        public void RunJSContent(UpdatePanel UpdatePanel1 = null, string CallbackScript = "")
        {
            if (UpdatePanel1 != null)
            {
                // A new Guid is used as the key, so every call registers its own script, unlike
                // the fixed key in ShowMsgbox.
                ScriptManager.RegisterStartupScript(UpdatePanel1, this.Page.GetType(), Guid.NewGuid().ToString(), CallbackScript, true);
            }
            else
            {
                ClientScript.RegisterStartupScript(ClientScript.GetType(), Guid.NewGuid().ToString(), CallbackScript, true);
            }
        }
    }
}
