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
        private readonly DatabaseFixture db;

        public DatabaseTests(DatabaseFixture db) { this.db = db; }

        [Fact]
        public void NewAwsWorkOrderGetsTheNextNumberAndACopyOfItsFormula()
        {
            Machine("AWS_V5", 1);
            string guid = Guid.NewGuid().ToString("N"), code = "DA-" + guid.Substring(0, 8);
            db.Execute("AWS_V5", "INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, MachineCode) VALUES ('" + guid + "', '" + code + "', '" + code + "', 1)");
            db.Execute("AWS_V5", "INSERT INTO t_MFG_FormulaEntry (MFormulaGUID, MaterialNo, MaterialWeight) VALUES ('" + guid + "', 'ZNO', 1.5), ('" + guid + "', 'S', 0.25)");
            db.Execute("AWS_V5", "INSERT INTO t_MFG_FormulaParameter (FormulaCode, MaterialNo, Speed2, Tolerance) VALUES ('" + code + "', 'ZNO', 0.05, 0.005)");
            var orders = new DAL.AWS.D_WorkOrder();
            var order = new WorkOrderModel { BU_Code = "1", ProductNo = code, FormulaGUID = guid, OrderBatchNum = 3, OrderWeight = 5.25m, MachineID = 1, MachineCode = 1 };

            Assert.True(orders.AddWorkOrder(order));
            Assert.True(orders.AddWorkOrder(order));
            string[] numbers = db.Text("AWS_V5", "SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "' ORDER BY id").Split(',');
            Assert.Matches("^AW" + DateTime.Now.ToString("yyyyMMdd") + "[0-9]{4}$", numbers[0]);
            Assert.Equal(long.Parse(numbers[0].Substring(2)) + 1, long.Parse(numbers[1].Substring(2)));
            Assert.Equal("CH-03/S/0.25/,CH-01/ZNO/1.5/0.05", db.Text("AWS_V5",
                "SELECT ChannelNo, MaterialNo, MaterialWeight, Speed2 FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = '" + numbers[0] + "' ORDER BY MaterialNo"));
        }

        [Fact]
        public void NewMwsWorkOrderGetsANumberAndCopiesTheFormulaItsProcessAndRouting()
        {
            Machine("AMMWS", 2);
            string guid = MwsFormula();
            db.Execute("AMMWS", "INSERT INTO t_MFG_FormulaEntry (MFormulaGUID, ScaleNo, StepNo, MaterialNo, MaterialWeight, Tolerance) VALUES ('" + guid + "', 0, 1, 'NR', 30, 1), ('" + guid + "', 1, 2, 'N330', 12, 0.5)");
            db.Execute("AMMWS", "INSERT INTO t_MFG_FormulaProcess (MFormulaGUID, SN, StepNo, ConfigCode, ActionID, PlatformID) VALUES ('" + guid + "', 1, 1, 'IN0', 1, 0), ('" + guid + "', 2, 2, 'IN1', 2, 18), ('" + guid + "', 3, NULL, NULL, 4, 0)");
            db.Execute("AMMWS", "INSERT INTO t_MFG_FormulaBlowdownRouting (MFormulaGUID, StepNo, ScaleNo, Interval) VALUES ('" + guid + "', 1, 0, 0), ('" + guid + "', 2, 1, 5)");

            Assert.True(new DAL.MWS.D_WorkOrder().AddWorkOrder(new WorkOrderModel { BU_Code = "1", FormDate2 = DateTime.Now, ProductNo = "P", FormulaGUID = guid, OrderBatchNum = 2, OrderWeight = 84, LineID = "L1" }));
            string no = db.Text("AMMWS", "SELECT WorkOrderNo FROM t_MFG_WorkOrder WHERE FormulaGUID = '" + guid + "'");
            Assert.Matches("^MW" + DateTime.Now.ToString("yyyyMMdd") + "[0-9]{4}$", no);
            Assert.Equal("0/1/NR/30/1,1/2/N330/12/0.5", db.Text("AMMWS", "SELECT ScaleNo, StepNo, MaterialNo, MaterialWeight, Tolerance FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo = '" + no + "' ORDER BY StepNo"));
            Assert.Equal("1/IN0/1/0,2/IN1/2/18,3//4/0", db.Text("AMMWS", "SELECT SN, ConfigCode, ActionID, PlatformID FROM t_MFG_WorkOrderProcess WHERE WorkOrderNo = '" + no + "' ORDER BY SN"));
            Assert.Equal("1/0/0,2/1/5", db.Text("AMMWS", "SELECT StepNo, ScaleNo, Interval FROM t_MFG_WorkOrderBlowdownRouting WHERE WorkOrderNo = '" + no + "' ORDER BY StepNo"));
        }

        [Fact]
        public void UserIdMatchesCaseSensitively()
        {
            db.Execute("AutoScaleWeb", "INSERT INTO t_SYS_Users (UserID, UserName, EncryptionKey, IsValid) VALUES ('Ops', 'Operator', 'k1', 1)");
            var users = new DAL.SYS.D_User();
            Assert.Equal("Operator/k1", DatabaseFixture.Text(users.GetUserInfo("Ops")));
            Assert.Equal(0, users.GetUserInfo("ops").Rows.Count);
            Assert.Equal(0, users.GetUserInfo("OPS").Rows.Count);
        }

        [Fact]
        public void AwsFormulaEntryAddsToTheTotalWeightInOneTransactionThatAFailingStatementRollsBack()
        {
            Machine("AWS_V5", 1);
            string guid = Guid.NewGuid().ToString("N"), code = "DF-" + guid.Substring(0, 8);
            db.Execute("AWS_V5", "INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, MachineCode) VALUES ('" + guid + "', '" + code + "', '" + code + "', 1)");
            var formulas = new DAL.AWS.D_Formula();
            Func<string, decimal, FormulaEntryParamModel> entry = (material, weight) =>
                new FormulaEntryParamModel { MFormulaGUID = guid, FormulaCode = code, FormulaVersion = "1", MaterialNo = material, MaterialWeight = weight };

            Assert.True(formulas.AddFormulaEntry("1", 1, 1, false, entry("ZNO", 1.5m)));
            Assert.True(formulas.AddFormulaEntry("1", 1, 1, false, entry("SA", 0.75m)));
            string total = "SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'";
            Assert.Equal("2.25", db.Text("AWS_V5", total));
            Assert.Equal("SA/0.05,ZNO/0.05", db.Text("AWS_V5", "SELECT MaterialNo, Speed2 FROM t_MFG_FormulaParameter WHERE FormulaCode = '" + code + "' ORDER BY MaterialNo"));

            // the machine catalog lacks t_MFG_FormulaParameter: the last statement fails, the entry and the weight are undone
            HttpContext.Current.Session["MachineDBName"] = "PMS";
            Assert.Throws<SqlException>(() => formulas.AddFormulaEntry("1", 1, 1, false, entry("S", 1m)));
            Assert.Equal("2.25", db.Text("AWS_V5", total));
            Assert.Equal("SA,ZNO", db.Text("AWS_V5", "SELECT MaterialNo FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' ORDER BY MaterialNo"));
        }

        [Fact]
        public void AddFormulaProcessInsertsTheStepItsActionNeedsAtTheEndOrAfterTheGivenStep()
        {
            Machine("AMMWS", 2);
            string guid = MwsFormula();
            var formulas = new DAL.MWS.D_Formula();
            formulas.AddFormulaProcess(guid, "4", "");     // MIX at the end: mixing time
            formulas.AddFormulaProcess(guid, "6", null);   // TURN at the end: turning, rising and falling
            formulas.AddFormulaProcess(guid, "13", "1");   // CTMH after step 1: mixing time and temperature

            Assert.Equal("1/4/14/1//,2/13/14/1/1/,3/6/14/1//1", DatabaseFixture.Text(formulas.GetProcessEntry(guid),
                "SN", "ActionID", "ClosingConditionID", "MixingTime", "MixingTemp", "TurningTimes"));
        }

        [Fact]
        public void FormulaEntriesRebuildTheFeedStepsAndDischargeRouting()
        {
            Machine("AMMWS", 2);
            string guid = MwsFormula();
            var formulas = new DAL.MWS.D_Formula();
            Assert.True(formulas.AddFormulaEntry("1", 2, new FormulaEntryModel { MFormulaGUID = guid, ScaleNo = 0, StepNo = 1, MaterialNo = "NR", MaterialWeight = 30 }));
            Assert.True(formulas.AddFormulaEntry("1", 2, new FormulaEntryModel { MFormulaGUID = guid, ScaleNo = 1, StepNo = 1, MaterialNo = "N330", MaterialWeight = 12 }));
            Assert.True(formulas.AddFormulaEntry("1", 2, new FormulaEntryModel { MFormulaGUID = guid, ScaleNo = 2, StepNo = 2, MaterialNo = "SIO2", MaterialWeight = 3 }));

            string routing = "SELECT StepNo, ScaleNo FROM t_MFG_FormulaBlowdownRouting WHERE MFormulaGUID = '" + guid + "' ORDER BY StepNo, ScaleNo";
            string steps = "SELECT ConfigCode, StepNo, PlatformID FROM t_MFG_FormulaProcess WHERE MFormulaGUID = '" + guid + "' ORDER BY SN";
            Assert.Equal("1/0,1/1,2/2", db.Text("AMMWS", routing));
            Assert.Equal("IN0/1/0,IN1/1/18,IN1/2/19", db.Text("AMMWS", steps));
            Assert.Equal("NR/0/IN0,N330/5/IN1,SIO2/2/IN1", db.Text("AMMWS", "SELECT e.MaterialNo, e.Speed1, p.ConfigCode FROM t_MFG_FormulaEntry e "
                + "JOIN t_MFG_FormulaProcess p ON p.id = e.ProcessID WHERE e.MFormulaGUID = '" + guid + "' ORDER BY e.StepNo, e.ScaleNo"));

            int id = Convert.ToInt32(db.Text("AMMWS", "SELECT id FROM t_MFG_FormulaEntry WHERE MFormulaGUID = '" + guid + "' AND MaterialNo = 'SIO2'"));
            Assert.True(formulas.DelFormulaEntry(new FormulaEntryModel { id = id, MFormulaGUID = guid, MaterialWeight = 3 }));
            Assert.Equal("1/0,1/1", db.Text("AMMWS", routing));
            Assert.Equal("IN0/1/0,IN1/1/18", db.Text("AMMWS", steps));
            Assert.Equal("42", db.Text("AMMWS", "SELECT MaterialTotalWeight FROM t_MFG_Formula WHERE [GUID] = '" + guid + "'"));
        }

        [Fact]
        public void BatchWeighingRecordListsTheBatchByScaleWithSubtotalsAndTotal()
        {
            Machine("AMMWS", 2);
            string wo = "DW-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            db.Execute("AMMWS", "INSERT INTO t_MFG_WorkOrderFormula (WorkOrderNo, ScaleNo, StepNo, MaterialNo, MaterialWeight) VALUES ('" + wo + "', 1, 2, 'N330', 12), ('" + wo + "', 0, 1, 'NR', 30)");
            db.Execute("AMMWS", "INSERT INTO t_MFG_WeighingRecord (WorkOrderNo, Batch, StepNo, ScaleNo, MaterialNo, WeighingValue, WeighTime, StartTime, HighSpeedTime, LowSpeedTime, IsValid) VALUES "
                + "('" + wo + "', 1, 2, 1, 'N330', 12.6, '2024-05-01 10:00:10', '2024-05-01 10:00:00', 3, 2, 1), "
                + "('" + wo + "', 1, 1, 0, 'NR', 31.5, '2024-05-01 10:00:00', NULL, NULL, NULL, 1), "
                + "('" + wo + "', 1, 1, 0, 'NR', 99, '2024-05-01 10:00:00', NULL, NULL, NULL, 0), "
                + "('" + wo + "', 2, 1, 0, 'NR', 30, '2024-05-01 10:05:00', NULL, NULL, NULL, 1)");

            DataTable rows = new DAL.MWS.D_Reports().GetBatchWeighingRecord("1", 2, wo, 1);
            Assert.Equal("N330/Carbon black N330/12/12.6/0.6/5/2024-05-01 10:00:05,Sub SUM/Main Scale/12/12.6/0.6/5/,"
                + "NR/Natural rubber/30/31.5/1.5/5/,Sub SUM/Rubber Scale/30/31.5/1.5/5/,Total SUM/Total SUM/42/44.1/2.1/5/",
                DatabaseFixture.Text(rows, "MaterialNo", "PartName", "MaterialWeight", "WeighingValue", "ErrorValue", "ErrorRate", "EndTime"));
        }

        private string MwsFormula()
        {
            string guid = Guid.NewGuid().ToString("N");
            db.Execute("AMMWS", "INSERT INTO t_MFG_Formula ([GUID], ProductNo, FormulaCode, MachineCode, FormulaGroupNo) VALUES ('" + guid + "', 'P', 'DM-" + guid.Substring(0, 8) + "', 2, 'G01')");
            return guid;
        }

        /// <summary>What the web's login and machine choice leave in the session, on this call context.</summary>
        private static void Machine(string catalog, int machineId)
        {
            Mtd.IntegratedDbMode = false;
            Mtd.BU_Code = "1";
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("db-tests", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["MachineDBIP"] = "127.0.0.1";
            context.Session["MachineDBName"] = catalog;
            context.Session["MachineID"] = machineId;
            context.Session["language"] = "en-US";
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
            settings.AppSettings["connstring"] = Mtd.Encrypt(Key, "Data Source={0};Initial Catalog=AutoScaleWeb;User ID=sa;Password=AutoScale1");
            settings.AppSettings["pcconnstring"] = Mtd.Encrypt(Key, "Data Source={0}," + sql.Port + ";Initial Catalog={1};User ID=sa;Password=AutoScale1");
            settings.AppSettings["DBIP"] = "127.0.0.1," + sql.Port;
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, settings);
        }

        /// <summary>The program's configuration, with the appSettings of the web site.</summary>
        private class Settings : IInternalConfigSystem
        {
            public readonly NameValueCollection AppSettings = new NameValueCollection();
            private readonly IInternalConfigSystem exe = (IInternalConfigSystem)Activator.CreateInstance(
                typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
            public bool SupportsUserConfig { get { return exe.SupportsUserConfig; } }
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
            using (var conn = sql.Open(catalog)) new SqlDataAdapter(query, conn).Fill(table);
            return Text(table);
        }

        public static string Text(DataTable table, params string[] columns)
        {
            if (columns.Length == 0) columns = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
            return string.Join(",", table.Rows.Cast<DataRow>().Select(r => string.Join("/", columns.Select(c => Format(r[c])))));
        }

        private static string Format(object v)
        {
            if (v is decimal || v is double) return Convert.ToDecimal(v).ToString("0.############", CultureInfo.InvariantCulture);
            return v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(v, CultureInfo.InvariantCulture);
        }


        public void Dispose()
        {
            sql.Dispose();
        }
    }
}
