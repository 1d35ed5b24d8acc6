using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    // Runs QuariLor and TalsaTec as the programs run: processes on their exes, in a copy of the shared bin folder.
    public class ProgramTests
    {
        private readonly string _bin = TestDirs.New();

        public ProgramTests()
        {
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(file, Path.Combine(_bin, Path.GetFileName(file)));
        }

        private Process Mono(string exe, string args)
        {
            return Process.Start(new ProcessStartInfo("mono", exe + " " + args) { WorkingDirectory = _bin, UseShellExecute = false, RedirectStandardOutput = true });
        }

        private JObject QuariLor(string args)
        {
            var process = Mono("QuariLor.exe", args);
            process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            return JObject.Parse(File.ReadAllText(Path.Combine(_bin, "Settings.cfg")));
        }

        [Fact]
        public void QuariLorWritesSettingsAndMergesLaterRuns()
        {
            var cfg = QuariLor("serverIP=127.0.0.1 webServer=@9191 NumSessions=3 rdpPWD=user@secret Domain=ACME nosuch=1");
            Assert.Equal("127.0.0.1", (string)cfg["serverIP"]);
            Assert.Equal("127.0.0.1@9191", (string)cfg["WebServer"]);
            Assert.Equal(3, (int)cfg["NumSessions"]);
            Assert.Equal("user@secret", (string)cfg["rdpPWD"]);
            Assert.Equal("ACME", (string)cfg["Domain"]);
            Assert.EndsWith("cache", (string)cfg["ImgSavePath"]);

            cfg = QuariLor("numsessions=5 Domain=");
            Assert.Equal(5, (int)cfg["NumSessions"]);
            Assert.Equal("ACME", (string)cfg["Domain"]);
            Assert.Equal("127.0.0.1@9191", (string)cfg["WebServer"]);
        }

        [Fact]
        public void TalsaTecStartsOnConfiguredPortAndEditsItsLogConfig()
        {
            int port = TestDirs.FreePort();
            QuariLor("serverIP=127.0.0.1 webServer=127.0.0.1@" + port);
            var process = Mono("TalsaTec.exe", "");
            try
            {
                var client = new WebClient { BaseAddress = "http://127.0.0.1:" + port + "/" };
                string original = null;
                for (int i = 0; i < 100 && original == null; i++)
                {
                    try { original = client.DownloadString("rpc?getlogcfg"); }
                    catch (WebException) { Thread.Sleep(200); }
                }
                Assert.Contains("name=\"viewer\"", original);

                Assert.Equal("OK - Add Remote Viewer execute", client.DownloadString("rpc?addremoteviewer=127.0.0.5"));
                string added = client.DownloadString("rpc?getlogcfg");
                Assert.Contains("writeTo=\"viewer,127.0.0.5\"", added);
                Assert.Contains("address=\"udp://127.0.0.5\"", added);

                Assert.Equal("OK - Remove Remote Viewer execute", client.DownloadString("rpc?delremoteviewer=127.0.0.5"));
                string removed = client.DownloadString("rpc?getlogcfg");
                Assert.DoesNotContain("127.0.0.5", removed);
                Assert.Contains("minlevel=\"off\" writeTo=\"viewer\"", removed);

                Assert.Equal("OK - Add Remote Viewer execute", client.DownloadString("rpc?addremoteviewer=" + Uri.EscapeDataString("R&D")));
                Assert.Contains("name=\"R&amp;D\" address=\"udp://R&amp;D\"", client.DownloadString("rpc?getlogcfg"));
                Assert.Equal("OK - Remove Remote Viewer execute", client.DownloadString("rpc?delremoteviewer=" + Uri.EscapeDataString("R&D")));
                Assert.Equal(removed, client.DownloadString("rpc?getlogcfg"));

                Assert.Equal("OK - Configuration Logger saved", client.DownloadString("rpc?savelogcfg=" + Uri.EscapeDataString(original)));
                Assert.Equal(original, client.DownloadString("rpc?getlogcfg"));
            }
            finally
            {
                process.Kill();
            }
        }
    }
}
