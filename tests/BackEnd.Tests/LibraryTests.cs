using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using AdminConsole;
using AdminConsole.Forms;
using EvvaTro.GarteLio;
using EvvaTro.Shared.ValriTo;
using Newtonsoft.Json.Linq;
using SolraDex.Enterprise.Security.DataProtector;
using Xunit;

namespace BackEnd.Tests
{
    public class CacheTests
    {
        private static JObject Request(string sub, string handle, string reqId, string parameters = "{\"all\":true}")
        {
            return JObject.Parse("{\"sub\":\"" + sub + "\",\"handle\":\"" + handle + "\",\"reqID\":\"" + reqId + "\",\"parameters\":" + parameters + "}");
        }

        private static JObject Answer(string handle, string reqId)
        {
            return JObject.Parse("{\"handle\":\"" + handle + "\",\"reqID\":\"" + reqId + "\",\"status\":0,\"ret\":[\"PDF\"]}");
        }

        [Fact]
        public void WebSgdAnswersRepeatedRequestFromCache()
        {
            var cache = new TalredexWebSgdCachingProvider();
            Assert.Equal("", cache.GetItemFromJSon("S1", Request("printer_list", "h1", "1")));
            cache.SetItemValue("S1", Answer("h1", "1"));

            var hit = JObject.Parse(cache.GetItemFromJSon("S1", Request("printer_list", "h2", "7")));
            Assert.Equal("h2", (string)hit["handle"]);
            Assert.Equal("7", (string)hit["reqID"]);
            Assert.Equal("PDF", (string)hit["ret"][0]);
        }

        [Fact]
        public void WebSgdAnswersConcurrentRequestsEachWithItsOwnHandle()
        {
            var cache = new TalredexWebSgdCachingProvider();
            cache.GetItemFromJSon("S1", Request("printer_list", "h1", "1"));
            cache.SetItemValue("S1", Answer("h1", "1"));
            Parallel.For(0, 400, i =>
            {
                var hit = JObject.Parse(cache.GetItemFromJSon("S1", Request("printer_list", "h" + i, i.ToString())));
                Assert.Equal("h" + i, (string)hit["handle"]);
                Assert.Equal(i.ToString(), (string)hit["reqID"]);
            });
        }

        [Fact]
        public void WebSgdMissesOtherParametersSessionsCommandsAndClearedSessions()
        {
            var cache = new TalredexWebSgdCachingProvider();
            cache.GetItemFromJSon("S1", Request("printer_list", "h1", "1"));
            cache.SetItemValue("S1", Answer("h1", "1"));
            Assert.Equal("", cache.GetItemFromJSon("S1", Request("printer_list", "h2", "2", "{\"all\":false}")));
            Assert.Equal("", cache.GetItemFromJSon("S2", Request("printer_list", "h3", "3")));

            cache.GetItemFromJSon("S1", Request("open_file", "h4", "4"));
            cache.SetItemValue("S1", Answer("h4", "4"));
            Assert.Equal("", cache.GetItemFromJSon("S1", Request("open_file", "h5", "5")));

            Assert.Equal("", cache.GetItemFromJSon("S1", JObject.Parse("{\"handle\":\"h6\",\"reqID\":\"6\"}")));

            cache.ClearCache("S1");
            Assert.Equal("", cache.GetItemFromJSon("S1", Request("printer_list", "h7", "7")));
        }

        [Fact]
        public void HypermediaCacheKeepsPathsByKey()
        {
            var cache = new TalredexHypermidiaCachingProvider();
            cache.AddItem("movie", "/data/clip.mp4");
            Assert.Equal("/data/clip.mp4", cache.GetItem("movie"));
            Assert.Null(cache.GetItem("other"));
            Assert.Equal("/data/clip.mp4", cache.GetItem("movie", true));
            Assert.Null(cache.GetItem("movie"));
        }
    }

    public class ValriToTests
    {
        [Fact]
        public void TtpVersionParsesAndFallsBackOnBadValues()
        {
            var version = new TtpVersion("20170003");
            Assert.Equal(2017, version.Anno);
            Assert.Equal(3, version.Versione);
            Assert.Equal("20170003", version.Get());
            Assert.Equal("20180012", new TtpVersion(20180012L).Get());

            var bad = new TtpVersion("20x7");
            Assert.Equal(2016, bad.Anno);
            Assert.Equal(2, bad.Versione);
        }
    }

    public class DataProtectionTests
    {
        [Fact]
        public void GetSecretCreatesStoresAndReadsBackTheSameKey()
        {
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TSEC");
            var files = new[] { "AESKey", "AESIV" }.Select(f => Path.Combine(dir, f)).ToArray();
            var kept = files.Select(f => File.Exists(f) ? File.ReadAllText(f) : null).ToArray();
            try
            {
                foreach (var f in files) File.Delete(f);
                var protector = SolradexDataProtectorFactory.GetProtector(enumProtectorType.FileSystem);
                byte[] key, iv, key2, iv2;
                Assert.Equal(-99, protector.GetSecret(out key, out iv, true));
                Assert.Null(key);

                Assert.Equal(0, protector.GetSecret(out key, out iv, false));
                Assert.NotEqual(Convert.ToBase64String(key), File.ReadAllText(files[0]));
                Assert.Equal(0, SolradexDataProtectorFactory.GetProtector(enumProtectorType.FileSystem).GetSecret(out key2, out iv2, true));
                Assert.Equal(key, key2);
                Assert.Equal(iv, iv2);
                Assert.NotEmpty(SolradexDataProtectorFactory.GetKeyManager().GetAllKeys());
            }
            finally
            {
                for (int i = 0; i < files.Length; i++)
                    if (kept[i] != null) File.WriteAllText(files[i], kept[i]);
            }
        }
    }

    public class AdminConsoleTests
    {
        [Fact]
        public void CConfigSplitAccessorsAndJsonNames()
        {
            var config = new CConfig();
            config.RdpUser = "ACME\\mario";
            config.RdpPwd = "secret";
            Assert.Equal("ACME", config.Domain);
            Assert.Equal("mario@secret", config.rdpPWD);
            config.RdpUser = "luigi";
            Assert.Equal("ACME\\luigi", config.RdpUser);
            Assert.Equal(9090, config.WebServerPort);
            Assert.Equal(9091, config.WebServerDispatcherPort);
            config.WebServerIp = "127.0.0.1";
            Assert.Equal("127.0.0.1@9090", config.WebServer);

            var json = JObject.Parse(config.ToJson());
            Assert.Equal("luigi@secret", (string)json["rdpPWD"]);
            Assert.Equal("127.0.0.1@9090", (string)json["WebServer"]);
            Assert.Equal("tsx_dba@", (string)json["TPDBServerUP"]);
            Assert.Equal(9991, (int)json["localPORT"]);
        }

        [Fact]
        public void HostHistoryPutsOnTopAndPersists()
        {
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "app.local.cfg");
            var history = new HostHistory();
            history.AddToHistory("host-a");
            history.AddToHistory("host-b");
            history.AddToHistory("host-a");
            Assert.Equal(new object[] { "host-a", "host-b" }, history.GetHistory());
            Assert.Equal(new object[] { "host-a", "host-b" }, new HostHistory().GetHistory());

            history.SaveHistory(new[] { "host-c" });
            Assert.Equal(new object[] { "host-c" }, new HostHistory().GetHistory());
        }

        [Fact]
        public void NodeSorterOrdersByLengthThenOrdinal()
        {
            var nodes = new[] { new TreeNode("beta"), new TreeNode("ab"), new TreeNode("aa"), new TreeNode("c") };
            Array.Sort(nodes, new NodeSorter());
            Assert.Equal(new[] { "c", "aa", "ab", "beta" }, nodes.Select(n => n.Text));
            Assert.Equal(0, new NodeSorter().Compare(nodes[0], null));
        }
    }
}
