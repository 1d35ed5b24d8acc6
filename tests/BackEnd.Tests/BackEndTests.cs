using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using EvvaTro.BelroRio;
using EvvaTro.BelroRioExtensions;
using EvvaTro.SystemInterfaces;
using EvvaTro.TalredexIoC;
using EvvaTro.TalsaTec;
using Nancy.Hosting.Self;
using Xunit;

namespace BackEnd.Tests
{
    // Starts the back end once, through Program.Start as Main does, on a free local port.
    public class BackEndFixture : IDisposable
    {
        public readonly string Dir = TestDirs.New();
        public readonly Settings Settings;
        public readonly NancyHost Host;
        public readonly HttpClient Client = new HttpClient();

        public BackEndFixture()
        {
            int port = TestDirs.FreePort();
            Directory.CreateDirectory(Path.Combine(Dir, "img"));
            Settings = new Settings(Dir + "/") { WebServer = "127.0.0.1@" + port, NumSessions = 2, ImgSavePath = Path.Combine(Dir, "img") };
            Host = Program.Start(Settings);
            Client.BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
        }

        public string Rpc(string query)
        {
            return Client.GetStringAsync("rpc?" + query).Result;
        }

        public void Dispose()
        {
            Host.Dispose();
        }
    }

    public class BackEndTests : IClassFixture<BackEndFixture>
    {
        private readonly BackEndFixture _f;

        public BackEndTests(BackEndFixture f)
        {
            _f = f;
        }

        private HttpResponseMessage Get(string path, string header = null, string value = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, path);
            if (header != null) request.Headers.TryAddWithoutValidation(header, value);
            return _f.Client.SendAsync(request).Result;
        }

        [Fact]
        public void ImageCacheServesFileThenNotModified()
        {
            File.WriteAllText(Path.Combine(_f.Dir, "img", "logo.png"), "PNGDATA");
            var first = Get("image_cache/logo.png");
            Assert.Equal(HttpStatusCode.OK, first.StatusCode);
            Assert.Equal("PNGDATA", first.Content.ReadAsStringAsync().Result);
            Assert.Equal("image/png", first.Content.Headers.ContentType.MediaType);
            Assert.NotNull(first.Content.Headers.LastModified);
            string etag = first.Headers.ETag.Tag;

            Assert.Equal(HttpStatusCode.NotModified, Get("image_cache/logo.png", "If-None-Match", etag).StatusCode);
            Assert.Equal(HttpStatusCode.OK, Get("image_cache/logo.png", "If-None-Match", "\"other\"").StatusCode);
            Assert.Equal(HttpStatusCode.NotModified, Get("image_cache/logo.png", "If-Modified-Since", DateTime.UtcNow.AddMinutes(1).ToString("R")).StatusCode);
            Assert.Equal(HttpStatusCode.OK, Get("image_cache/logo.png", "If-Modified-Since", DateTime.UtcNow.AddDays(-1).ToString("R")).StatusCode);
        }

        [Fact]
        public void ImageCacheRefusesEmptyMissingAndOutsideFiles()
        {
            File.WriteAllText(Path.Combine(_f.Dir, "img", "empty.gif"), "");
            File.WriteAllText(Path.Combine(_f.Dir, "secret.txt"), "secret");
            Assert.Equal(HttpStatusCode.NoContent, Get("image_cache/empty.gif").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Get("image_cache/missing.png").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Get("image_cache/..%5Csecret.txt").StatusCode);
        }

        [Fact]
        public void HypermediaServesCachedFileAndRefusesUnknownKeys()
        {
            string file = Path.Combine(_f.Dir, "clip.mp4");
            File.WriteAllText(file, "MOVIE");
            TalredexIoCContainer.TalredexContainer.Resolve<IHypermediaCachingProvider>().AddItem("k1", file);

            var response = Get("hypermedia?f=k1");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("MOVIE", response.Content.ReadAsStringAsync().Result);
            Assert.Equal("video/mp4", response.Content.Headers.ContentType.MediaType);
            Assert.Equal(HttpStatusCode.NotFound, Get("hypermedia").StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Get("hypermedia?f=unknown").StatusCode);
        }

        [Fact]
        public void LogAnswersOkAndUnknownRoutesNotFound()
        {
            Assert.Equal(HttpStatusCode.OK, _f.Client.PostAsync("log", new StringContent("")).Result.StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Get("nothing/here").StatusCode);
        }

        [Fact]
        public void RpcConfigCommands()
        {
            byte[] key = Encoding.UTF8.GetBytes("SolraDex.TSESecurity");
            byte[] data = Convert.FromBase64String(_f.Rpc("getconfig"));
            string json = Encoding.UTF8.GetString(data.Select((b, i) => (byte)(b ^ key[i % key.Length])).ToArray());
            Assert.Equal(_f.Settings.Serialize(), json);

            Assert.Equal("OK - Context Log level set to 3", _f.Rpc("ctxloglevel=3"));
            Assert.Equal(3, _f.Settings.ContextLogLevel);
            Assert.Equal("KO - Value to be from 0 to 6 !", _f.Rpc("ctxloglevel=9"));
            Assert.Equal("KO - Value to be from 0 to 6 !", _f.Rpc("ctxloglevel=high"));
            Assert.Equal(3, _f.Settings.ContextLogLevel);

            Assert.Equal("OK - Configuration saved", _f.Rpc("saveconfig=true"));
            Assert.Contains("\"NumSessions\": 2", File.ReadAllText(Path.Combine(_f.Dir, "Settings.test.cfg")));
            Assert.Equal("KO - Load error", _f.Rpc("setconfig=" + Uri.EscapeDataString("{broken")));
            Assert.Equal("OK - New configuration loaded", _f.Rpc("setconfig=" + Uri.EscapeDataString(File.ReadAllText(Path.Combine(_f.Dir, "Settings.test.cfg")).Replace("\"Versione\": \"5.0.0\"", "\"Versione\": \"6.1\""))));
            Assert.Equal("6.1", _f.Settings.Versione);
        }

        [Fact]
        public void RpcRdpCommands()
        {
            Assert.Contains("\"User\":\"anna\"", _f.Rpc("getrdp=anna"));
            Assert.Contains("\"User\":\"bruno\"", _f.Rpc("getrdp=bruno"));
            Assert.StartsWith("KO", _f.Rpc("getrdp=carla"));

            string id = Newtonsoft.Json.Linq.JObject.Parse(_f.Rpc("getrdp=anna"))["Id"].ToString();
            Assert.Equal("OK", _f.Rpc("activewa=" + id + "@WA7"));
            Assert.Contains("\"ActiveWa\":\"WA7\"", _f.Rpc("getrdplist"));
            Assert.Equal("KO - Desktop not fount", _f.Rpc("activewa=999@WA7"));
            Assert.StartsWith("KO - Error activewa command", _f.Rpc("activewa=nowa"));

            Assert.Equal("OK", _f.Rpc("closerdp"));
            Assert.Equal("OK", _f.Rpc("closeallrdp"));
            Assert.Equal("OK - Server restart in 5 seconds", _f.Rpc("restart=5"));
            Assert.Equal(HttpStatusCode.NotFound, Get("rpc?getrdplist&closerdp").StatusCode);
        }
    }
}
