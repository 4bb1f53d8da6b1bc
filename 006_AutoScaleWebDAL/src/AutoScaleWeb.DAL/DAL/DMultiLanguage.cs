/*
 * Looks up localized text from in-memory tables and dictionaries held on Mtd, defaulting the
 * language to the current HTTP session's "language" value when none is given. GetFormLanguageWords
 * joins a form's control-to-word mapping with the word bank to get each control's caption. Three
 * parallel methods read one text from dtWordBank, dtWordBank_AWS or dtWordBank_MWS, and
 * GetLanguageMessageText reads from the nested message dictionary. Each lookup returns an empty
 * string when nothing is found, so the data must be loaded into Mtd before these methods are
 * called.
 */
using AutoScaleWeb.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using AutoScaleWeb.dbHelper;
using System.Data.SqlClient;
using System.Data;

namespace AutoScaleWeb.DAL
{
    /// <summary>
    /// Data Access Define
    /// </summary>
    public class D_MultiLanguage
    {
        /// <summary>
        /// 取出語言表的相關Form
        /// </summary>
        /// <param name="pFormName"></param>
        /// <returns></returns>
        public System.Data.DataTable GetFormLanguageWords(string pFormName)
        {
            try
            {
                // The result has only two columns, filled in the order ControlName then
                // LanguageText, which matches the anonymous type's order.
                System.Data.DataTable _dt = new System.Data.DataTable();
                _dt.Columns.Add("ControlName");
                _dt.Columns.Add("ControlText");

                //ControlName, LanguageText, WordCode
                var query =
                     (from aa in Mtd.dtMapping.AsEnumerable().Where(aa => aa.Field<string>("FormName").Equals(pFormName))
                      join bb in Mtd.dtWordBank.AsEnumerable().Where(bb => bb.Field<string>("LanguageCode").ToLower().Equals(System.Web.HttpContext.Current.Session["language"].ToString().ToLower()))
                      on aa.Field<string>("WordCode") equals bb.Field<string>("WordCode")
                      select new { ControlName = aa.Field<string>("ControlName"), LanguageText = bb.Field<string>("LanguageText") });


                // Mapping rows with no matching word-bank entry in the session language are
                // dropped by the inner join, so those controls get no row. A code with several
                // entries in that language adds one row per entry.
                query.ToList().ForEach(q => _dt.Rows.Add(q.ControlName, q.LanguageText));
                return _dt;
            }
            catch
            {
                // Rethrows the exception unchanged, so callers still see the original stack trace.
                throw;
            }
        }


        /// <summary>
        /// 取出LanguageWordBank的DataTable的Text
        /// </summary>
        /// <param name="pWordCode"></param>
        /// <param name="pLanguageCode"></param>
        /// <returns></returns>
        public string GetLanguageWordBankText(string pWordCode, string pLanguageCode = "")
        {
            // Starts empty, so a lookup that finds nothing returns "" rather than null.
            string _Text = string.Empty;
            try
            {
                // A blank code or an unloaded table returns "" without touching the session.
                if (string.IsNullOrWhiteSpace(pWordCode) || Mtd.dtWordBank == null)
                {
                    return "";
                }

                // Only a blank language falls back to the session, and a session with no
                // "language" entry throws. Unlike GetFormLanguageWords, the match below is
                // case-sensitive, so "en" and "EN" differ.
                if (string.IsNullOrWhiteSpace(pLanguageCode))
                {
                    pLanguageCode = System.Web.HttpContext.Current.Session["language"].ToString();
                }

                IEnumerable<System.Data.DataRow> query =
                    from a in Mtd.dtWordBank.AsEnumerable().Where(q => q.Field<string>("WordCode").Equals(pWordCode) && q.Field<string>("LanguageCode").Equals(pLanguageCode))
                    select a;


                // When duplicates exist, the first matching row in table order wins. A null
                // LanguageText cell makes the result null, not "".
                if (query != null && query.Any()) _Text = query.FirstOrDefault().Field<string>("LanguageText");
            }
            catch
            {
                throw;
            }
            return _Text;
        }


        /// <summary>
        /// 取出LanguageWordBank的DataTable的Text
        /// </summary>
        /// <param name="pWordCode"></param>
        /// <param name="pLanguageCode"></param>
        /// <returns></returns>
        public string GetLanguageWordBankText_AWS(string pWordCode, string pLanguageCode = "")
        {
            // Same lookup as GetLanguageWordBankText, but against the separate dtWordBank_AWS
            // table.
            string _Text = string.Empty;
            try
            {
                if (string.IsNullOrWhiteSpace(pWordCode) || Mtd.dtWordBank_AWS == null)
                {
                    return "";
                }

                if (string.IsNullOrWhiteSpace(pLanguageCode))
                {
                    pLanguageCode = System.Web.HttpContext.Current.Session["language"].ToString();
                }

                IEnumerable<System.Data.DataRow> query =
                    from a in Mtd.dtWordBank_AWS.AsEnumerable().Where(q => q.Field<string>("WordCode").Equals(pWordCode) && q.Field<string>("LanguageCode").Equals(pLanguageCode))
                    select a;


                if (query != null && query.Any()) _Text = query.FirstOrDefault().Field<string>("LanguageText");
            }
            catch
            {
                throw;
            }
            return _Text;
        }

        /// <summary>
        /// 取出LanguageWordBank的DataTable的Text
        /// </summary>
        /// <param name="pWordCode"></param>
        /// <param name="pLanguageCode"></param>
        /// <returns></returns>
        public string GetLanguageWordBankText_MWS(string pWordCode, string pLanguageCode = "")
        {
            // Same lookup as GetLanguageWordBankText, but against the separate dtWordBank_MWS
            // table.
            string _Text = string.Empty;
            try
            {
                if (string.IsNullOrWhiteSpace(pWordCode) || Mtd.dtWordBank_MWS == null)
                {
                    return "";
                }

                if (string.IsNullOrWhiteSpace(pLanguageCode))
                {
                    pLanguageCode = System.Web.HttpContext.Current.Session["language"].ToString();
                }

                IEnumerable<System.Data.DataRow> query =
                    from a in Mtd.dtWordBank_MWS.AsEnumerable().Where(q => q.Field<string>("WordCode").Equals(pWordCode) && q.Field<string>("LanguageCode").Equals(pLanguageCode))
                    select a;


                if (query != null && query.Any()) _Text = query.FirstOrDefault().Field<string>("LanguageText");
            }
            catch
            {
                throw;
            }
            return _Text;
        }


        /// <summary>
        /// 取出LanguageMessage的XMLDocument底下某Text
        /// </summary>
        /// <param name="pWordCode"></param>
        /// <param name="pLanguageCode"></param>
        /// <returns></returns>
        public string GetLanguageMessageText(string pWordCode, string pLanguageCode = "")
        {
            string _Text = string.Empty;
            try
            {
                // dicMessage maps a word code to an inner dictionary of language code to text.
                var dicMessage = Mtd.dicMessage;
                if (string.IsNullOrWhiteSpace(pWordCode) || dicMessage == null)
                {
                    return "";
                }

                if (string.IsNullOrWhiteSpace(pLanguageCode))
                {
                    pLanguageCode = System.Web.HttpContext.Current.Session["language"].ToString();
                }

                // The keys are compared by linear scan with case-sensitive Equals, not by indexer.
                // For a missing code, FirstOrDefault yields a default pair whose Value is null, so
                // ?? substitutes an empty dictionary instead of throwing.
                var query =
                    (dicMessage.Where(q => q.Key.Equals(pWordCode)).FirstOrDefault().Value ?? new Dictionary<string, string>()).AsEnumerable().Where(qq => qq.Key.Equals(pLanguageCode));


                // If no language key matches, FirstOrDefault again yields a default pair with a
                // null Value, which becomes string.Empty. For example, a code "M01" with only "en"
                // gives "" when asked for "fr".
                if (query != null) _Text = query.FirstOrDefault().Value ?? string.Empty;
            }
            catch
            {
                throw;
            }
            return _Text;
        }



    }
}
