using System;
using System.Windows.Forms;
using AdminConsole;
using AdminConsole.Forms;
using EvvaTro.GarteLio;
using EvvaTro.Shared.ValriTo;
using Newtonsoft.Json.Linq;
using SolraDex.Enterprise.Security.DataProtector;

// Uses each library part once and prints what it got.
class Example
{
    static void Main()
    {
        // GarteLio: the WebSGD response cache: a miss, the answer stored, then the same request answered from the cache.
        var websgd = new TalredexWebSgdCachingProvider();
        var request = JObject.Parse("{\"sub\":\"printer_list\",\"handle\":\"h1\",\"reqID\":\"1\",\"parameters\":{\"all\":true}}");
        Console.WriteLine("WebSGD first request: '" + websgd.GetItemFromJSon("S1", request) + "'");
        websgd.SetItemValue("S1", JObject.Parse("{\"handle\":\"h1\",\"reqID\":\"1\",\"status\":0,\"ret\":[\"PDF\",\"Laser\"]}"));
        var again = JObject.Parse("{\"sub\":\"printer_list\",\"handle\":\"h2\",\"reqID\":\"7\",\"parameters\":{\"all\":true}}");
        Console.Write("WebSGD same request: " + websgd.GetItemFromJSon("S1", again));

        // GarteLio: the hypermedia cache.
        var hypermedia = new TalredexHypermidiaCachingProvider();
        hypermedia.AddItem("movie", "/data/clip.mp4");
        Console.WriteLine("Hypermedia movie -> " + hypermedia.GetItem("movie"));

        // ValriTo: TtpVersion.
        var version = new TtpVersion("20170003");
        Console.WriteLine("TtpVersion 20170003: Anno " + version.Anno + ", Versione " + version.Versione + ", Get " + version.Get());

        // SolraDex.Enterprise.Security: data protection: the second read gives back the stored key.
        byte[] key1, iv1, key2, iv2;
        var protector = SolradexDataProtectorFactory.GetProtector(enumProtectorType.FileSystem);
        protector.GetSecret(out key1, out iv1, false);
        protector.GetSecret(out key2, out iv2, false);
        Console.WriteLine("AES key " + Convert.ToBase64String(key1) + " read back the same: " + (Convert.ToBase64String(key2) == Convert.ToBase64String(key1)));

        // Almetia: the admin console helpers.
        var config = new CConfig { RdpUser = "ACME\\mario", RdpPwd = "secret" };
        Console.WriteLine("CConfig: Domain " + config.Domain + ", rdpPWD " + config.rdpPWD);
        var history = new HostHistory();
        history.AddToHistory("host-a");
        history.AddToHistory("host-b");
        history.AddToHistory("host-a");
        Console.WriteLine("HostHistory: " + string.Join(", ", history.GetHistory()));
        var nodes = new[] { new TreeNode("beta"), new TreeNode("ab"), new TreeNode("aa"), new TreeNode("c") };
        Array.Sort(nodes, new NodeSorter());
        Console.WriteLine("NodeSorter: " + string.Join(", ", Array.ConvertAll(nodes, n => n.Text)));
    }
}
