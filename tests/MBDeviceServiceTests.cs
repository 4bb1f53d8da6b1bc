/*
 * Runs MBDeviceService's poller and protocol class against a Modbus device process started per
 * test, then checks point mapping, request framing and reply parsing on fixed byte arrays. The job
 * tests check two sides: the service's daily log, read by LogText from an offset taken before the
 * action, and the lines the device printed for each request it served. Device blocks in its
 * constructor until the process reports it is listening, and kills it on Dispose, so each job test
 * wraps it in using. Waits go through SqlStandIn.WaitFor, whose result is asserted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MBDeviceService;
using Xunit;
using MBCommon = MBDeviceService.Common;

namespace AutoScaleWeb.Tests
{
    /// <summary>
    /// MBDeviceService against the PLC stand-in (stubs/ModbusDevice, started here): polling bit points and
    /// registers into the service's log, RefreshWO; then the Fatek mapping and reply parsing they rest on.
    /// </summary>
    public class MBDeviceServiceTests
    {
        #region jobs
        [Fact]
        public void ServicePollsBitPointsAndRegistersIntoItsLog()
        {
            // A value from 1000 to 29999 for register D00000.
            int weight = new Random().Next(1000, 30000);
            using (Device device = new Device("--set", "Y0002=1", "--set", "M0001=1", "--set", "M0003=1",
                "--set", "D00000=" + weight, "--set", "D00001=-2", "--set", "D00010=1", "--set", "D00011=2"))
            {
                // Log length before polling; only text after this offset counts, and a missing
                // file gives 0.
                int mark = LogText("Log\\System\\").Length;
                // Points come as "start,count" separated by ';'; "DD00010,1" is one double word
                // read as two registers, 6010 and 6011.
                DevicePoller poller = new DevicePoller("127.0.0.1", device.Port, "1", "Y0001,4;M0001,4;D00000,2;DD00010,1", 100);
                poller.Start();
                // DD00010 = D00011 × 65536 + D00010 = 2 × 65536 + 1 = 131073, low word first.
                // Points not set on the device read 0; Y0003 and Y0004 are polled but not required
                // here.
                string[] expected = { "Y0001=0", "Y0002=1", "M0001=1", "M0002=0", "M0003=1", "M0004=0", "D00000=" + weight, "D00001=-2", "DD00010=131073" };
                // Drops each line through its first ']'; a line without one stays whole, since
                // IndexOf gives -1 and the cut starts at 0.
                Func<string[]> logged = () => LogText("Log\\System\\").Substring(mark).Split('\n').Select(l => l.Substring(l.IndexOf(']') + 1).Trim()).ToArray();
                bool allLogged = SqlStandIn.WaitFor(() => expected.All(logged().Contains));
                // Stopped before the asserts, so a failing assert leaves no poller running.
                poller.Stop();

                Assert.True(allLogged, "log: " + string.Join(" ", logged()));
                // Addresses follow the Fatek mapping tested below: Y0001 to 00001 gives address 1,
                // M0001 to 02001 gives 2001, and D00000 to 46000 gives 6000.
                Assert.Contains("served fc=01 addr=1 qty=4", device.Lines);
                Assert.Contains("served fc=01 addr=2001 qty=4", device.Lines);
                Assert.Contains("served fc=03 addr=6000 qty=2", device.Lines);
                Assert.Contains("served fc=03 addr=6010 qty=2", device.Lines);
            }
        }

        [Fact]
        public void RefreshWorkOrderReachesTheDevice()
        {
            using (Device device = new Device())
            {
                YHModbusProtocol modbus = new YHModbusProtocol();
                ManualResetEvent answered = new ManualResetEvent(false);
                // The handler signals the event when the reply completes; WaitOne gives up after
                // 5000 ms.
                modbus.CustomFunCodeComplete += (sender, values) => answered.Set();

                // Custom65 goes out as function code 65, which is 0x41 and printed by the device
                // as fc=41.
                modbus.TxCustomFunCode("127.0.0.1", device.Port, "1", CommandCode.Custom65_RefreshWO);

                Assert.True(answered.WaitOne(5000));
                Assert.True(SqlStandIn.WaitFor(() => device.Lines.Contains("served fc=41 RefreshWO station=1 data=00-01-00-01")));
            }
        }
        #endregion

        #region rules
        /// <summary>
        /// Each point maps to a five-digit reference keeping its number: Y to 0xxxx, X to 01xxx, M
        /// to 02xxx, and D and DD both to 46xxx, so DD00010 shares D00010's reference.
        /// </summary>
        [Theory]
        [InlineData("Y0001", "00001")]
        [InlineData("X0001", "01001")]
        [InlineData("M0010", "02010")]
        [InlineData("D00001", "46001")]
        [InlineData("DD00010", "46010")]
        public void FatekPointsMapToFatekModbusReferences(string fatekPoint, string modbusPoint)
        {
            Assert.Equal(modbusPoint, new MBCommon().GetFatekPointToModBusPoint(fatekPoint));
        }

        [Fact]
        public void RequestFrameIsMbapHeaderStationFunctionAndData()
        {
            MBCommon common = new MBCommon { TransFlag = "0100", StationFlag = "01", FunctionCode = "01" };

            // Transaction 01 00 from TransFlag, protocol 00 00, length 00 06 for station, function
            // and four data bytes, station 01, function 01, then data 07D1 = 2001 as start and
            // 0020 = 32 as quantity.
            Assert.Equal(new byte[] { 0x01, 0x00, 0x00, 0x00, 0x00, 0x06, 0x01, 0x01, 0x07, 0xD1, 0x00, 0x20 }, common.GetRequestPDU("07D10020"));
        }

        [Fact]
        public void CoilReplyBitsAreReadLowBitFirst()
        {
            // Header, station 01, function 01, byte count 02, then data bytes 0x05 and 0x01.
            byte[] reply = { 0x01, 0x00, 0x00, 0x00, 0x00, 0x05, 0x01, 0x01, 0x02, 0x05, 0x01 };

            Dictionary<string, string> values = new MBCommon().GetSeriesPointValue(reply, CommandCode.ReadCoils, "M0001", 10);

            // 0x05 = 0000 0101 read low bit first gives 1,0,1,0,0,0,0,0; 0x01 gives 1,0 for the
            // last two of ten points, and the unused high bits are dropped.
            Assert.Equal("1010000010", string.Concat(values.Values));
            Assert.Equal("M0001", values.Keys.First());
            Assert.Equal("M0010", values.Keys.Last());
        }

        [Fact]
        public void RegisterRepliesAreSignedWordsAndLowWordFirstDoubleWords()
        {
            byte[] words = { 0x03, 0x00, 0x00, 0x00, 0x00, 0x07, 0x01, 0x03, 0x04, 0x04, 0xD2, 0xFF, 0xFE };
            byte[] doubleWords = { 0x03, 0x00, 0x00, 0x00, 0x00, 0x0B, 0x01, 0x03, 0x08, 0x00, 0x01, 0x00, 0x02, 0xFF, 0xFE, 0xFF, 0xFF };

            // 04 D2 = 1234; FF FE read as a signed 16-bit word is -2.
            Dictionary<string, string> d = new MBCommon().GetSeriesPointValue(words, CommandCode.ReadHoldingRegisters, "D00000", 2);
            // A count of 2 here means two double words (byte count 08); keys step by two
            // registers, DD00010 then DD00012.
            Dictionary<string, string> dd = new MBCommon().GetSeriesPointValue(doubleWords, CommandCode.ReadHoldingRegisters, "DD00010", 2);

            Assert.Equal(new Dictionary<string, string> { { "D00000", "1234" }, { "D00001", "-2" } }, d);
            // Words 00 01 and 00 02 give low 1 and high 2, so 2 × 65536 + 1 = 131073; FF FE and FF
            // FF give 0xFFFFFFFE, which is -2 as a signed 32-bit value.
            Assert.Equal(new Dictionary<string, string> { { "DD00010", "131073" }, { "DD00012", "-2" } }, dd);
        }

        [Fact]
        public void ExceptionReplyOrSilentDeviceLogsAnErrorAndGivesNoValues()
        {
            int mark = LogText("Readme\\ModbusProtocolError\\").Length;
            // Function byte 0x83 is 0x03 with the high bit set, the Modbus exception reply form,
            // so no values follow.
            byte[] exceptionReply = { 0x03, 0x00, 0x00, 0x00, 0x00, 0x03, 0x01, 0x83, 0x02 };

            Assert.Empty(new MBCommon().GetSeriesPointValue(exceptionReply, CommandCode.ReadHoldingRegisters, "D00000", 1));
            // A free port with nothing listening makes the connect fail; the call returns normally
            // and the failure shows only in the log.
            new YHModbusProtocol().ReadSeriesData("127.0.0.1", SqlStandIn.FreePort(), "1", CommandCode.ReadCoils, "M0001", 8);

            string errors = LogText("Readme\\ModbusProtocolError\\").Substring(mark);
            Assert.Contains("Connection refused", errors);
            // Splitting on "Error Msg" yields occurrences + 1 pieces; at least two entries are
            // needed, one for the exception reply and one for the refused connection.
            Assert.True(errors.Split(new[] { "Error Msg" }, StringSplitOptions.None).Length - 1 >= 2, errors);
        }
        #endregion

        #region helpers
        /// <summary>
        /// Today's file of the service's Log (MBDeviceService.Log under the test's base folder), with or without MONO_IOMAP.
        /// </summary>
        private static string LogText(string folder)
        {
            // The path uses '\\' separators; on a run without MONO_IOMAP the file may exist with
            // backslashes in its name or under real folders, so both spellings are tried.
            string relative = folder + DateTime.Now.ToString("yyyyMM") + "\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            string text = string.Empty;
            // Distinct reads a path once when both spellings are equal; if both files exist their
            // texts are joined. FileShare.ReadWrite lets the file be read while the service still
            // has it open for writing.
            foreach (string file in new[] { baseDir + relative, baseDir + relative.Replace('\\', '/') }.Distinct().Where(File.Exists))
            {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(fs))
                {
                    text += reader.ReadToEnd();
                }
            }
            return text;
        }

        /// <summary>
        /// stubs/ModbusDevice started on a free port; Lines holds what it printed.
        /// </summary>
        private sealed class Device : IDisposable
        {
            private readonly Process process;
            private readonly List<string> lines = new List<string>();
            /// <summary>
            /// Chosen at field initialisation, before the constructor body builds the command line
            /// that uses it.
            /// </summary>
            public readonly int Port = SqlStandIn.FreePort();

            public Device(params string[] sets)
            {
                // The executable is looked up under SqlStandIn.Root; the assert message gives the
                // build command when it is missing.
                string exe = Path.Combine(SqlStandIn.Root, "stubs", "ModbusDevice", "bin", "ModbusDevice.exe");
                Assert.True(File.Exists(exe), exe + " is missing: dotnet build stubs/ModbusDevice/ModbusDevice.csproj");

                process = new Process
                {
                    StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" --port " + Port + " " + string.Join(" ", sets))
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true
                    }
                };
                // Lines arrive on a background thread, hence the lock; null marks the end of the
                // stream.
                process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
                process.Start();
                process.BeginOutputReadLine();
                // Error output is read and discarded so the child never blocks on a full pipe.
                process.BeginErrorReadLine();
                Assert.True(SqlStandIn.WaitFor(() => Lines.Any(l => l.StartsWith("ModbusDevice listening"))), "the device stand-in did not start");
            }

            public List<string> Lines
            {
                // Returns a copy taken under the lock, so callers can enumerate while new lines
                // keep arriving.
                get { lock (lines) return lines.ToList(); }
            }

            public void Dispose()
            {
                // WaitForExit returns once the killed process has ended, after which its port is
                // no longer held by it.
                process.Kill();
                process.WaitForExit();
            }
        }
        #endregion
    }
}
