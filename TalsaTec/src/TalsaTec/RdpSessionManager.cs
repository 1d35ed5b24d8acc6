using System.Collections.Generic;
using System.Linq;
using EvvaTro.BelroRio;
using EvvaTro.SystemInterfaces;
using EvvaTro.TalredexSystemLog;
using Newtonsoft.Json;

namespace EvvaTro.TalsaTec
{
    /// <summary>
    /// Tiene le sessioni RDP assegnate agli utenti, al massimo NumSessions.
    /// Nessuna connessione RDP viene aperta: il server RDP e' un host Windows esterno.
    /// </summary>
    public class RdpSessionManager : IRdpSessionManager
    {
        private readonly Settings _settings;
        private readonly List<RdpSession> _sessions = new List<RdpSession>();
        private int _lastId;

        public RdpSessionManager(Settings settings)
        {
            _settings = settings;
        }

        public string GetRdpList()
        {
            lock (_sessions) return JsonConvert.SerializeObject(_sessions);
        }

        public string GetRdp(string user)
        {
            lock (_sessions)
            {
                var session = _sessions.FirstOrDefault(s => s.User == user);
                if (session == null)
                {
                    if (_sessions.Count >= _settings.NumSessions)
                    {
                        TalredexLogger.Instance().Warn("No RDP session available for " + user);
                        return "KO - No RDP session available";
                    }
                    session = new RdpSession
                    {
                        Id = (++_lastId).ToString(),
                        User = user,
                        RdpServerIp = _settings.RdpServerIp,
                        RdpServerPort = _settings.RdpServerPort
                    };
                    _sessions.Add(session);
                }
                return JsonConvert.SerializeObject(session);
            }
        }

        public bool ActivateWa(string session, string wa)
        {
            lock (_sessions)
            {
                var found = _sessions.FirstOrDefault(s => s.Id == session);
                if (found == null) return false;
                found.ActiveWa = wa;
                return true;
            }
        }

        private class RdpSession
        {
            public string Id { get; set; }
            public string User { get; set; }
            public string RdpServerIp { get; set; }
            public string RdpServerPort { get; set; }
            public string ActiveWa { get; set; }
        }
    }
}
