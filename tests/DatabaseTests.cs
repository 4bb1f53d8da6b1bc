/*
 * Tests the data layer's formula-entry write and batch weighing report against a local SQL Server
 * process that DatabaseFixture starts once and shares across this class. The fixture replaces
 * ConfigurationManager's configuration with one that carries the connection settings the data
 * layer reads, so it must exist before any data-layer call; xunit's class fixture makes sure of
 * that. Each test first calls Machine to put the session values on HttpContext.Current, then seeds
 * rows with Execute, calls the data layer, and compares results through Text, which flattens rows
 * to "a/b,c/d" strings.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using AutoScaleWeb.Common;
using AutoScaleWeb.Model;
using Xunit;

namespace AutoScaleWeb.Tests
{
    /// <summary>The database rules the jobs rest on, through the project's own DAL (DB, System.Data.SqlClient) against the SQL stand-in.</summary>
    public class DatabaseTests : IClassFixture<DatabaseFixture>
    {
        /// <summary>
        /// Built once by xunit for all tests of this class and disposed after the last one.
        /// </summary>
        private readonly DatabaseFixture db;

        public DatabaseTests(DatabaseFixture db) { this.db = db; }

        [Fact]
        public void AwsFormulaEntryAddsToTheTotalWeightInOneTransactionThatAFailingStatementRollsBack()
        {
            Machine("AWS_V5", 1);
            // The code is "DF-" plus the first eight hex digits of a new GUID, so each run works
            // on its own formula row.
            string guid = Guid.NewGuid().ToString("N"), code = "DF-" + guid.Substring(0, 8);
            db.Execute("AWS_V5", "INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, MachineCode) VALUES ('" + guid + "', '" + code + "', '" + code + "', 1)");
            var formulas = new DAL.AWS.D_Formula();
            Func<string, decimal, FormulaEntryParamModel> entry = (material, weight) =>
                new FormulaEntryParamModel { MFormulaGUID = guid, FormulaCode = code, FormulaVersion = "1", MaterialNo = material, MaterialWeight = weight };

            // Weights 1.5 and 0.75 sum to the 2.25 read back below; each entry also leaves a
            // parameter row with Speed2 0.05, checked by the next query.
            Assert.True(formulas.AddFormulaEntry("1", 1, 1, false, entry("ZNO", 1.5m)));
            Assert.True(formulas.AddFormulaEntry("1", 1, 1, false, entry("SA", 0.75m)));
            string total = "SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'";
            Assert.Equal("2.25", db.Text("AWS_V5", total));
            Assert.Equal("SA/0.05,ZNO/0.05", db.Text("AWS_V5", "SELECT MaterialNo, Speed2 FROM t_MFG_FormulaParameter WHERE FormulaCode = '" + code + "' ORDER BY MaterialNo"));

            // the machine catalog lacks t_MFG_FormulaParameter: the last statement fails, the entry and the weight are undone
            HttpContext.Current.Session["MachineDBName"] = "PMS";
            // The failure surfaces as a SqlException rather than a false return; the two asserts
            // after it show the earlier total of 2.25 and the SA and ZNO entries are all that
            // remain.
            Assert.Throws<SqlException>(() => formulas.AddFormulaEntry("1", 1, 1, false, entry("S", 1m)));
            Assert.Equal("2.25", db.Text("AWS_V5", total));
            Assert.Equal("SA,ZNO", db.Text("AWS_V5", "SELECT MaterialNo FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' ORDER BY MaterialNo"));
        }

        [Fact]
        public void BatchWeighingRecordListsTheBatchByScaleWithSubtotalsAndTotal()
        {
            Machine("AMMWS", 2);
            string wo = "DW-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Target weights: N330 12 on scale 1 (step 2) and NR 30 on scale 0 (step 1).
            db.Execute("AMMWS", "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight) VALUES ('" + wo + "', 1, 2, 'N330', 12), ('" + wo + "', 0, 1, 'NR', 30)");
            // Batch 1 holds one valid weighing per material plus an NR row with IsValid 0 and
            // value 99; batch 2 holds another NR weighing. The expected NR value of 31.5 shows the
            // invalid row and batch 2 are left out.
            db.Execute("AMMWS", "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, StepNo, ScaleNo, MaterialNo, WeighingValue, WeighTime, StartTime, HighSpeedTime, LowSpeedTime, IsValid) VALUES "
                + "('" + wo + "', 1, 2, 1, 'N330', 12.6, '2024-05-01 10:00:10', '2024-05-01 10:00:00', 3, 2, 1), "
                + "('" + wo + "', 1, 1, 0, 'NR', 31.5, '2024-05-01 10:00:00', NULL, NULL, NULL, 1), "
                + "('" + wo + "', 1, 1, 0, 'NR', 99, '2024-05-01 10:00:00', NULL, NULL, NULL, 0), "
                + "('" + wo + "', 2, 1, 0, 'NR', 30, '2024-05-01 10:05:00', NULL, NULL, NULL, 1)");

            // N330 error is 12.6 - 12 = 0.6, rate 0.6 / 12 = 5 %; NR gives 1.5 / 30 = 5 %; the
            // total row gives 42, 44.1, 2.1 and 5. N330's EndTime equals StartTime plus
            // HighSpeedTime 3 and LowSpeedTime 2, five seconds; the NR row has no StartTime and
            // subtotal rows carry no time, so both print empty. Scale 1 is labelled Main Scale and
            // scale 0 Rubber Scale.
            DataTable rows = new DAL.MWS.D_Reports().GetBatchWeighingRecord("1", 2, wo, 1);
            Assert.Equal("N330/Carbon black N330/12/12.6/0.6/5/2024-05-01 10:00:05,Sub SUM/Main Scale/12/12.6/0.6/5/,"
                + "NR/Natural rubber/30/31.5/1.5/5/,Sub SUM/Rubber Scale/30/31.5/1.5/5/,Total SUM/Total SUM/42/44.1/2.1/5/",
                DatabaseFixture.Text(rows, "MaterialNo", "PartName", "MaterialWeight", "WeighingValue", "ErrorValue", "ErrorRate", "EndTime"));
        }

        /// <summary>What the web's login and machine choice leave in the session, on this call context.</summary>
        private static void Machine(string catalog, int machineId)
        {
            // These two are static, so they stay set for every later test in the process, not only
            // for this context.
            Mtd.IntegratedDbMode = false;
            Mtd.BU_Code = "1";
            // A bare request and a response whose output TextWriter.Null discards; the session
            // container below is in-process with a 20-minute timeout and not read-only.
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("db-tests", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["MachineDBIP"] = "127.0.0.1";
            context.Session["MachineDBName"] = catalog;
            context.Session["MachineID"] = machineId;
            context.Session["language"] = "en-US";
            // Assigned last so the session is complete before anything reads this context; a later
            // call to Machine replaces the whole context.
            HttpContext.Current = context;
        }
    }

    /// <summary>Starts the SQL stand-in as the README does (fresh data folder, free port, database/ loaded); DB's settings point at it.</summary>
    public class DatabaseFixture : IDisposable
    {
        private const string Key = "DECRYPT_KEY_PLACEHOLDER";
        private readonly SqlStandIn sql = new SqlStandIn(Path.Combine(Path.GetTempPath(), "autoscaleweb-dbtests-" + Guid.NewGuid().ToString("N").Substring(0, 8)));

        public DatabaseFixture()
        {
            // the first HttpRequest gives ConfigurationManager System.Web's configuration, which fails outside a web host, and
            // xunit runs with -noappdomain (no .config of the tests): the settings of web.config that DB reads are set here
            new HttpRequest("", "http://127.0.0.1/", "");
            var settings = new Settings();
            // Both connection strings are stored encrypted with Key. connstring leaves the host as
            // {0} on catalog AutoScaleWeb; pcconnstring adds the server's port after {0} and
            // leaves the catalog as {1}.
            settings.AppSettings["connstring"] = Mtd.Encrypt(Key, "Data Source={0};Initial Catalog=AutoScaleWeb;User ID=sa;Password=AutoScale1");
            settings.AppSettings["pcconnstring"] = Mtd.Encrypt(Key, "Data Source={0}," + sql.Port + ";Initial Catalog={1};User ID=sa;Password=AutoScale1");
            // Host and port in SQL Server's "host,port" data source form.
            settings.AppSettings["DBIP"] = "127.0.0.1," + sql.Port;
            // Reflection sets the private static configSystem, so from here on every
            // ConfigurationManager read in this process goes through Settings; Dispose does not
            // undo it.
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, settings);
        }

        /// <summary>The program's configuration, with the appSettings of the web site.</summary>
        private class Settings : IInternalConfigSystem
        {
            public readonly NameValueCollection AppSettings = new NameValueCollection();
            /// <summary>
            /// The internal ClientConfigurationSystem, created through its non-public constructor
            /// (the true argument), answers every section except appSettings.
            /// </summary>
            private readonly IInternalConfigSystem exe = (IInternalConfigSystem)Activator.CreateInstance(
                typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
            public bool SupportsUserConfig { get { return exe.SupportsUserConfig; } }
            /// <summary>
            /// ConfigurationManager.AppSettings reads this key as a NameValueCollection, so the
            /// collection is returned directly.
            /// </summary>
            public object GetSection(string key) { return key == "appSettings" ? AppSettings : exe.GetSection(key); }
            public void RefreshConfig(string sectionName) { exe.RefreshConfig(sectionName); }
        }

        /// <summary>Runs T-SQL on a catalog, as the machines do when they write records.</summary>
        public void Execute(string catalog, string text)
        {
            sql.Execute(catalog, text);
        }

        /// <summary>The rows of a query as "a/b,c/d" (NULL as empty, numbers without trailing zeros).</summary>
        public string Text(string catalog, string query)
        {
            var table = new DataTable();
            // The connection is disposed once the table is filled; Text(table) then prints every
            // column.
            using (var conn = sql.Open(catalog)) new SqlDataAdapter(query, conn).Fill(table);
            return Text(table);
        }

        public static string Text(DataTable table, params string[] columns)
        {
            // With no columns named, all columns are used in table order.
            if (columns.Length == 0) columns = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            // Rows are joined by ',' and values by '/'; an empty table gives an empty string.
            return string.Join(",", table.Rows.Cast<DataRow>().Select(r => string.Join("/", columns.Select(c => Format(r[c])))));
        }

        private static string Format(object v)
        {
            // Doubles pass through decimal so both print alike with trailing zeros dropped: 2.2500
            // gives "2.25", 12.0 gives "12".
            if (v is decimal || v is double) return Convert.ToDecimal(v).ToString("0.############", CultureInfo.InvariantCulture);
            // DBNull goes through Convert.ToString and becomes empty; DateTime prints to whole
            // seconds, so fractions are dropped.
            return v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v, CultureInfo.InvariantCulture);
        }


        public void Dispose()
        {
            sql.Dispose();
        }
    }
}
