/*
 * Tests ReadWriteData against a DeviceStandIn.dll process that answers register reads over TCP, or
 * over a serial pair linked by socat. Each test starts its own StandIn with a model, firmware and
 * unit ID, and points the shared Data settings at that ID. It then opens a link and checks what
 * ReadDefaultSettings or SendFc3_DefaultSettings return and leave in intRegs and floatRegs. The
 * reads take the unit ID and the map addresses from static Data and OzelDurumlar state, so that
 * state is set before each read. Both helpers kill their child process on dispose, so `using`
 * keeps each device to one test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using Xunit;

namespace EnergyAnalyzer.Tests
{
    /// <summary>
    /// ReadWriteData against the analyzer's stand-in, as the device info, the model query and
    /// the serial scan use it.
    /// </summary>
    public class LinkTests
    {
        /// <summary>
        /// Each model's firmware ends up in floatRegs and its model number in intRegs after one
        /// four-register read at the info address.
        /// </summary>
        [Theory]
        [InlineData("606351", 2.5f)]
        [InlineData("607610", 2.25f)]
        public void DeviceInfo_OverTcp_ReadsFirmwareAndModel(string model, float firmware)
        {
            using var device = new StandIn($"--model {model} --firmware {firmware} --id 5 --tcp 0");
            // Getir reads deviceModel, so it must run after this assignment for INFO_ADRESI to
            // match the model the StandIn serves.
            Data.portSettings.deviceModel = model;
            OzelDurumlar.Getir();
            // TCP reads take their unit ID from this static field rather than from OpenTCP, so it
            // has to equal the StandIn's --id.
            Data.tcpSettings.slaveID_tcp = 5;
            var rwd = new ReadWriteData();
            Assert.True(rwd.OpenTCP("127.0.0.1", device.TcpPort, 1000, 1000));

            Assert.True(rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.INFO_ADRESI, 4));
            ushort info = OzelDurumlar.Sabitler.INFO_ADRESI;
            // Four registers make two pairs, keyed by address string, info first and info+2
            // second, so ElementAt can pick the firmware and the model by position.
            Assert.Equal(new[] { Utils.strAdres(info), Utils.strAdres((ushort)(info + 2)) }, rwd.intRegs.Keys);
            Assert.Equal(firmware, rwd.floatRegs.ElementAt(0).Value);
            Assert.Equal(uint.Parse(model), rwd.intRegs.ElementAt(1).Value);
            rwd.CloseTCP();
            // After CloseTCP the connected flag reads false.
            Assert.False(rwd.connected);
        }

        /// <summary>
        /// The two models use maps that RulesTests shows have different info addresses, so the scan
        /// must reach each one.
        /// </summary>
        [Theory]
        [InlineData("606351")]
        [InlineData("606305")]
        public void ModelQuery_OverTcp_FindsTheModelOnEitherMap(string model)
        {
            using var device = new StandIn($"--model {model} --id 9 --tcp 0");
            Data.tcpSettings.slaveID_tcp = 9;
            var rwd = new ReadWriteData();
            Assert.True(rwd.OpenTCP("127.0.0.1", device.TcpPort, 1000, 1000));

            // As deviceWindow.ModelGetir: the first address whose first pair is a known model.
            int found = -1;
            foreach (int adres in Enum.GetValues(typeof(Data.MODEL_ADRESLERI)))
            {
                rwd.ReadDefaultSettings(Convert.ToUInt16(adres), 2);
                // A failed read leaves intRegs empty, so only a successful read is checked against
                // the model list.
                if (rwd.intRegs.Count > 0)
                {
                    found = Metodlar.modelSiraGetir(rwd.intRegs.ElementAt(0).Value.ToString());
                    if (found > -1)
                    {
                        break;
                    }
                }
            }
            // If the model is not in Data.modeller, IndexOf gives -1, the same value found keeps
            // when no address matches.
            Assert.Equal(Array.IndexOf(Data.modeller, model), found);
            rwd.CloseTCP();
        }

        [Fact]
        public void TcpReadErrors_GiveFalseAndNoRegisters()
        {
            using var device = new StandIn("--model 606351 --id 9 --tcp 0");
            Data.tcpSettings.slaveID_tcp = 9;
            var rwd = new ReadWriteData();
            // Nothing listens on port 1, so the open fails, and the same rwd is still used for the
            // next OpenTCP.
            Assert.False(rwd.OpenTCP("127.0.0.1", 1, 1000, 1000));
            // The 300 passed last keeps the unanswered read under the other unit ID short.
            Assert.True(rwd.OpenTCP("127.0.0.1", device.TcpPort, 1000, 300));

            // 650 lies past this model's map: exception 02. The link stays in step after it.
            Assert.True(rwd.ReadDefaultSettings(234, 2));
            Assert.False(rwd.ReadDefaultSettings(650, 2));
            // A failed read clears both dictionaries instead of keeping the previous read's
            // values.
            Assert.Empty(rwd.intRegs);
            Assert.Empty(rwd.floatRegs);
            Assert.True(rwd.ReadDefaultSettings(234, 2));
            Assert.Equal(606351u, rwd.intRegs.ElementAt(0).Value);

            // Another unit ID gets no answer within the response timeout.
            Data.tcpSettings.slaveID_tcp = 10;
            Assert.False(rwd.ReadDefaultSettings(234, 2));
            Assert.Empty(rwd.intRegs);
            rwd.CloseTCP();
        }

        [Fact]
        public void Rtu_AnswersOnlyAtTheDevicesAddress()
        {
            using var pair = new PtyPair();
            using var device = new StandIn($"--model 607610 --firmware 2.5 --id 3 --rtu {pair.A}");
            var rwd = new ReadWriteData();
            rwd.Open(pair.B, 57600, Parity.Even, 100);

            // The scan's call: two registers from 0.
            ushort[] temp = new ushort[2];
            // Unit 3 matches --id 3, and registers 0 and 1 read as zeros.
            Assert.True(rwd.SendFc3_DefaultSettings(3, 0, 2, ref temp));
            Assert.Equal(new ushort[] { 0, 0 }, temp);
            // Timing the unanswered request checks that the call waits about the 100 passed to
            // Open before it fails: at least 90 ms, at most 2 s.
            Stopwatch sw = Stopwatch.StartNew();
            Assert.False(rwd.SendFc3_DefaultSettings(4, 0, 2, ref temp));
            Assert.InRange(sw.ElapsedMilliseconds, 90, 2000);
            // Past the map: exception 02.
            Assert.False(rwd.SendFc3_DefaultSettings(3, 652, 4, ref temp));

            // Four registers from 648 end just below 652, so this read stays inside the map; the
            // raw words are compared as the device sends them.
            Assert.True(rwd.SendFc3_DefaultSettings(3, 648, 4, ref temp));
            Assert.Equal(new ushort[] { 0x4020, 0, 0x0009, 0x457A }, temp);

            Data.portSettings.deviceModel = "607610";
            OzelDurumlar.Getir();
            // RTU reads take their unit ID from portSettings.slaveID, the serial counterpart of
            // slaveID_tcp.
            Data.portSettings.slaveID = 3;
            Assert.True(rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.INFO_ADRESI, 4));
            Assert.Equal(2.5f, rwd.floatRegs.ElementAt(0).Value);
            Assert.Equal(607610u, rwd.intRegs.ElementAt(1).Value);
            // Closing the port rwd opened releases pair.B before socat is killed.
            rwd.sp.Close();
        }

        /// <summary>
        /// The stand-in, run from this project's output until disposed.
        /// </summary>
        private sealed class StandIn : IDisposable
        {
            private readonly Process process;
            public ushort TcpPort;

            public StandIn(string args)
            {
                // The DLL is expected beside the test assembly, and args are passed to it
                // unchanged.
                var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "DeviceStandIn.dll") + " " + args)
                {
                    RedirectStandardOutput = true,
                };
                process = Process.Start(psi);
                string line;
                // This blocks until the process prints "ready", so no test talks to it earlier;
                // lines before that are scanned for its TCP port.
                while ((line = process.StandardOutput.ReadLine()) != "ready")
                {
                    // ReadLine returns null once stdout closes, meaning the process ended before
                    // "ready"; the args go into the message.
                    if (line == null)
                    {
                        throw new InvalidOperationException("the stand-in stopped: " + args);
                    }
                    if (line.StartsWith("tcp "))
                    {
                        // The port follows the four-character prefix, so "tcp 5020" gives 5020.
                        TcpPort = ushort.Parse(line.Substring(4));
                    }
                }
            }

            public void Dispose()
            {
                // WaitForExit after Kill ensures the process has exited before the test's next
                // step.
                process.Kill();
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Two serial devices joined by socat: A for the stand-in, B for the program.
        /// </summary>
        private sealed class PtyPair : IDisposable
        {
            /// <summary>
            /// Each pair gets a fresh temp directory, so the link paths of two pairs never collide.
            /// </summary>
            private readonly string dir = Directory.CreateTempSubdirectory("pty").FullName;
            private readonly Process socat;
            public readonly string A, B;

            public PtyPair()
            {
                A = Path.Combine(dir, "a");
                B = Path.Combine(dir, "b");
                // raw and echo=0 stop the ptys from altering or echoing bytes, and link= makes A
                // and B symlinks to the ptys socat creates.
                socat = Process.Start("socat", $"pty,raw,echo=0,link={A} pty,raw,echo=0,link={B}");
                // This polls up to 100 times at 50 ms, about 5 s, for both links; if they never
                // appear, the loop just ends and the constructor returns.
                for (int i = 0; i < 100 && !(File.Exists(A) && File.Exists(B)); i++)
                {
                    Thread.Sleep(50);
                }
            }

            public void Dispose()
            {
                // socat is stopped before the directory holding its links is removed recursively.
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
