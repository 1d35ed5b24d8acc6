using System;
using System.Configuration;
using System.Threading;
using EvvaTro.BelroRio;
using EvvaTro.BelroRioExtensions;
using EvvaTro.GarteLio;
using EvvaTro.SystemInterfaces;
using EvvaTro.TalredexIoC;
using EvvaTro.TalredexSystemLog;
using Nancy.Hosting.Self;

namespace EvvaTro.TalsaTec
{
    public class Program
    {
        static void Main(string[] args)
        {
            var settings = new Settings(ConfigurationManager.AppSettings["SettingPath"]);
            settings.Loaddati(false);
            using (Start(settings))
            {
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Registra i servizi nel contenitore e, se abilitato, avvia il web server; ritorna l'host o null.
        /// </summary>
        public static NancyHost Start(Settings settings)
        {
            TalredexIoCContainer.TalredexContainer.Register<ISettings>(settings);
            TalredexIoCContainer.TalredexContainer.Register<IHypermediaCachingProvider>(new TalredexHypermidiaCachingProvider());
            TalredexIoCContainer.TalredexContainer.Register<IRdpSessionManager>(new RdpSessionManager(settings));
            if (!settings.EnableWebServer) return null;

            var ip = string.IsNullOrEmpty(settings.WebServerIp) ? "localhost" : settings.WebServerIp;
            var uri = new Uri("http://" + ip + ":" + settings.WebServerPort + "/");
            var host = new NancyHost(uri);
            host.Start();
            TalredexLogger.Instance().Info("Web server listening on " + uri);
            return host;
        }
    }
}
