/*
 * Language lookups for form words, word-bank text and message text. All methods are static and all
 * forward to one D_MultiLanguage instance held in a static field, so every caller in the
 * application domain shares that object. Results and exceptions come back from the data layer
 * unchanged.
 */
using System;
using System.Data;
using AutoScaleWeb.DAL;

namespace AutoScaleWeb.BLL
{
    /// <summary>
    /// 业务逻辑: 各方法转交D_MultiLanguage
    /// </summary>
    public class B_MultiLanguage
    {
        /// <summary>
        /// Static and created once, before the class is first used; any state inside
        /// D_MultiLanguage is therefore shared across requests and threads.
        /// </summary>
        private static D_MultiLanguage dMultiLanguage = new D_MultiLanguage();

        #region MultiLanguage
        /// <summary>
        /// 取出語言表的相關Form
        /// </summary>
        /// <param name="pFormName"></param>
        /// <returns></returns>
        public static DataTable GetFormLanguageWords(string pFormName)
        {
            try
            {
                return dMultiLanguage.GetFormLanguageWords(pFormName);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 取出LanguageWordBank的DataTable的Text
        /// </summary>
        /// <param name="pWordCode"></param>
        /// <param name="pLanguageCode"></param>
        /// <returns></returns>
        public static string GetLanguageWordBankText(string pWordCode, string pLanguageCode = "")
        {
            // pLanguageCode defaults to an empty string and is passed on as is; what an empty code
            // selects is decided by the data layer.
            try
            {
                return dMultiLanguage.GetLanguageWordBankText(pWordCode, pLanguageCode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 取出LanguageWordBank的DataTable的Text
        /// </summary>
        /// <param name="pWordCode"></param>
        /// <param name="pLanguageCode"></param>
        /// <returns></returns>
        public static string GetLanguageWordBankText_MWS(string pWordCode, string pLanguageCode = "")
        {
            // Same signature and default as GetLanguageWordBankText, but calls the _MWS variant in
            // the data layer.
            try
            {
                return dMultiLanguage.GetLanguageWordBankText_MWS(pWordCode, pLanguageCode);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 取出LanguageMessage的XMLDocument底下某Text
        /// </summary>
        /// <param name="pWordCode"></param>
        /// <param name="pLanguageCode"></param>
        /// <returns></returns>
        public static string GetLanguageMessageText(string pWordCode, string pLanguageCode = "")
        {
            try
            {
                return dMultiLanguage.GetLanguageMessageText(pWordCode, pLanguageCode);
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
