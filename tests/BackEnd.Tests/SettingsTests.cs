using System.IO;
using EvvaTro.BelroRio;
using EvvaTro.BelroRioExtensions;
using Xunit;

namespace BackEnd.Tests
{
    public class SettingsTests
    {
        private readonly string _dir = TestDirs.New();

        private Settings NewSettings()
        {
            return new Settings(_dir + "/");
        }

        [Fact]
        public void LoaddatiAndSaveRoundTripThroughTheTestFile()
        {
            var settings = NewSettings();
            Assert.True(settings.Loaddati(false));
            Assert.Equal(1, settings.NumSessions);

            settings.NumSessions = 4;
            settings.WebServer = "127.0.0.1@9191";
            Assert.False(settings.Save(true));
            Assert.True(File.Exists(Path.Combine(_dir, "Settings.test.cfg")));
            Assert.False(File.Exists(Path.Combine(_dir, "Settings.cfg")));

            var loaded = NewSettings();
            Assert.False(loaded.Loaddati(true));
            Assert.Equal(4, loaded.NumSessions);
            Assert.Equal("9191", loaded.WebServerPort);
            Assert.Equal(settings.Serialize(), loaded.Serialize());

            Assert.True(new Settings(_dir + "/missing/").Save(false));
        }

        [Fact]
        public void FillWithMergesAliasAndLanguages()
        {
            var settings = NewSettings();
            settings.Alias["a"] = "1";
            settings.Languages[1] = "it";
            settings.FillWith("{\"Alias\":{\"a\":\"3\",\"b\":\"2\"},\"Languages\":{\"2\":\"de\"},\"Domain\":\"ACME\"}");
            Assert.Equal("3", settings.Alias["a"]);
            Assert.Equal("2", settings.Alias["b"]);
            Assert.Equal("it", settings.Languages[1]);
            Assert.Equal("de", settings.Languages[2]);
            Assert.Equal("ACME", settings.Domain);
        }

        [Fact]
        public void SplitAccessorsReadAndWriteTheirPart()
        {
            var settings = NewSettings();
            settings.RdpPWD = "@secret";
            settings.RdpUser = "ACME\\mario";
            Assert.Equal("ACME", settings.Domain);
            Assert.Equal("mario@secret", settings.RdpPWD);
            settings.RdpUser = "luigi";
            Assert.Equal("ACME\\luigi", settings.RdpUser);
            Assert.Equal("secret", settings.RdpPwd);

            Assert.Equal(9100, settings.PipeServerPort);
            Assert.Equal(9500, settings.ServerPortRangeMax);
            settings.ServerPortRangeMax = 9600;
            settings.PipeServerIp = "127.0.0.1";
            Assert.Equal("127.0.0.1@9100@9600", settings.PipeServer);

            settings.WebServerIp = "127.0.0.1";
            Assert.Equal("127.0.0.1@9090", settings.WebServer);
            Assert.Equal(9091, settings.WebServerDispatcherPort);

            settings.RdpServer = "";
            Assert.Equal("127.0.0.1", settings.RdpServerIp);
            Assert.Equal("3389", settings.RdpServerPort);
        }

        [Fact]
        public void UriHttpMasterTpGetsTrailingSlashOnlyWithoutLoadBalancing()
        {
            var settings = NewSettings();
            settings.UriHttpMasterTp = "http://127.0.0.1/www";
            Assert.Equal("http://127.0.0.1/www", settings.UriHttpMasterTp);
            settings.EnableLoadBalacing = false;
            settings.UriHttpMasterTp = "http://127.0.0.1/www";
            Assert.Equal("http://127.0.0.1/www/", settings.UriHttpMasterTp);
        }

        [Fact]
        public void DefaultKeyboardLayoutIsReadFromItsFile()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "Keyboard"));
            File.WriteAllText(Path.Combine(_dir, "Keyboard", "de.cfg"), "DE LAYOUT");
            File.WriteAllText(Path.Combine(_dir, "Keyboard", "it.cfg"), "IT LAYOUT");
            var settings = NewSettings();
            Assert.Equal("", settings.LoadKeybDefaultLayout());

            settings.Languages[0] = "{\"hkb\":\"it\",\"def\":false}";
            settings.Languages[1] = "{\"hkb\":\"de\",\"def\":true}";
            Assert.Equal("DE LAYOUT", settings.LoadKeybDefaultLayout());

            settings.Languages[1] = "{\"hkb\":\"de\",\"def\":false}";
            Assert.Equal("IT LAYOUT", settings.LoadKeybDefaultLayout());

            settings.Languages[0] = "{\"hkb\":\"fr\",\"def\":true}";
            Assert.Equal("", settings.LoadKeybDefaultLayout());
        }
    }
}
