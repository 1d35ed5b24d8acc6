using System;
using System.Linq;
using System.Xml;
using System.IO;

using EvvaTro.TalredexIoC;
using EvvaTro.SystemInterfaces;
using EvvaTro.Shared.TalredexLogAdvice;
using EvvaTro.TalredexSystemLog;
using EvvaTro.BelroRioExtensions;

using Nancy;
using Nancy.TinyIoc;
using Nancy.Hosting.Self;

using SolraDex.Enterprise.Security;

using NLog;

namespace EvvaTro.TalsaTec {
    [SampleConcernClass(ConcernConstructor = true, ConcernPrivate = true, ConcernProtected = true)]
    class RpcService {
        private static ISettings _settings;
        private static IRdpSessionManager _rdpsessionmanager;
        private readonly string[] _request = {"getrdplist","getrdp","closeallrdp","closerdp","getconfig","setconfig","saveconfig","restart","getcounters","activewa","addremoteviewer","delremoteviewer","getlogcfg","savelogcfg","ctxloglevel" };

        public RpcService() {
            _settings = TalredexIoCContainer.TalredexContainer.Resolve<ISettings>();
            _rdpsessionmanager = TalredexIoCContainer.TalredexContainer.Resolve<IRdpSessionManager>();

        }

        private string GetLogConfigPath() {

            return Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "NLog.config");

        }

        public string GetRequest(NancyContext context) {
            string risp = null;
            int i_data = 0;

            if (context.Request.Query.Count == 1) {
                for (int i=0;i< _request.Length && risp==null;i++) {

                    if (context.Request.Query[_request[i]].Value != null) {
                        switch (i) {
                            case 0:
                                TalredexLogger.Instance().Debug("Execute RPC command GetRdpList");
                                risp = _rdpsessionmanager.GetRdpList();
                                break;
                            case 1:
                                string user=System.Net.WebUtility.UrlDecode(context.Request.Query["getrdp"]);
                                TalredexLogger.Instance().Debug("Execute RPC command GetRdp: "+ user);
                                risp = _rdpsessionmanager.GetRdp(user);
                                break;
                            case 2:
                                TalredexLogger.Instance().Debug("Execute RPC command CloseAllRdp");
                                risp = HttpStatusCode.OK.ToString();
                                break;
                            case 3:
                                TalredexLogger.Instance().Debug("Execute RPC command CloseRdp");
                                risp = HttpStatusCode.OK.ToString();
                                break;
                            case 4:
                                TalredexLogger.Instance().Debug("Execute RPC Command GetConfig");
                                risp = _settings.Serialize();
                                risp = new TSESecurity().XOREncrypt(risp);
                                break;
                            case 5: //setconfig
                                string urlSettings= System.Net.WebUtility.UrlDecode(context.Request.Query["setconfig"]);
                                TalredexLogger.Instance().Debug("Execute RPC command SetConfig: "+ urlSettings);
                                if (!_settings.Loaddati(urlSettings)) risp = "OK - New configuration loaded"; else risp = "KO - Load error";

                                break;
                            case 6: //saveconfig
                                bool btest=(System.Net.WebUtility.UrlDecode(context.Request.Query["saveconfig"]).IndexOf("true")!=-1);
                                TalredexLogger.Instance().Debug(string.Format("Execute RPC command SaveConfig as Test:{0}",btest));
                                if (!_settings.Save(btest)) risp = "OK - Configuration saved"; else risp = "KO - Save error";

                                break;
                            case 7:
                                if(!int.TryParse(System.Net.WebUtility.UrlDecode(context.Request.Query["restart"]), out i_data)) i_data = 10;
                                TalredexLogger.Instance().Debug("Execute RPC command Restart in "+i_data.ToString());
                                risp = "OK - Server restart in "+i_data.ToString()+" seconds";
                                break;
                            case 8:
                                TalredexLogger.Instance().Debug("Execute RPC command GetCounters");
                                break;
                            case 9:
                                try {
                                    string[] split_data = System.Net.WebUtility.UrlDecode(context.Request.Query["activewa"]).Split('@');
                                    TalredexLogger.Instance().Debug("Execute RPC command ActiveWA session:"+split_data[0]+" wa:"+split_data[1]);

                                    if (_rdpsessionmanager.ActivateWa(split_data[0], split_data[1])) {
                                        risp = "OK";
                                    } else {
                                        risp = "KO - Desktop not fount";
                                    }
                                }
                                catch(Exception e) {
                                    TalredexLogger.Instance().Error("RPC command ActiveWA <ERROR>: " + e.Message, e);
                                    risp = "KO - Error activewa command " + e.Message;

                                }
                                break;
                            case 10: //addremoteviewer
                                try {
                                    string ipaddr =System.Net.WebUtility.UrlDecode(context.Request.Query["addremoteviewer"]);
                                    
                                    XmlDocument doc = new XmlDocument();
                                    
                                    string nlog_path = GetLogConfigPath();
                                    doc.Load(nlog_path);
                                    
                                    TalredexLogger.Instance().Info("Execute RPC command AddRemoteViewer:" + ipaddr + " to " + nlog_path);
                                    
                                    foreach (XmlNode xn in doc.GetElementsByTagName("rules")[0].ChildNodes) {
                                        if (xn.NodeType == XmlNodeType.Element && xn.Attributes != null && xn.Attributes["writeTo"].Value.Contains("viewer") && !xn.Attributes["writeTo"].Value.Contains(ipaddr)) {
                                            xn.Attributes["writeTo"].Value = xn.Attributes["writeTo"].Value + "," + ipaddr;
                                            xn.Attributes["minlevel"].Value = "trace";

                                            XmlNodeList targets = doc.GetElementsByTagName("targets");
                                            targets[0].InnerXml = string.Format("{0}\n\t<target xsi:type=\"NLogViewer\" name=\"{1}\" address=\"udp://{1}\" />\n", targets[0].InnerXml, System.Security.SecurityElement.Escape(ipaddr));

                                            doc.Save(nlog_path);
                                            
                                            LogManager.Configuration.Reload();

                                            break;
                                        }
                                    }

                                    risp = "OK - Add Remote Viewer execute";
                                    TalredexLogger.Instance().Debug("OK - Add Remote Viewer execute");

                                }
                                catch (Exception e) {
                                    TalredexLogger.Instance().Error("RPC command AddRemoteViewer <ERROR>: " + e.Message, e);
                                    risp = "KO - Error addremoteviewer command " + e.Message;

                                }
                                break;
                            case 11: //delremoteviewer
                                try {

                                    string ipaddr =System.Net.WebUtility.UrlDecode(context.Request.Query["delremoteviewer"]);

                                    XmlDocument doc = new XmlDocument();
                                    
                                    string nlog_path = GetLogConfigPath();
                                    
                                    TalredexLogger.Instance().Info("Execute RPC command DelRemoteViewer:" + ipaddr + " to " + nlog_path);
                                    
                                    doc.Load(nlog_path);

                                    foreach (XmlNode xn in doc.GetElementsByTagName("rules")[0].ChildNodes) {
                                        if (xn.NodeType == XmlNodeType.Element && xn.Attributes != null && xn.Attributes["writeTo"].Value.Contains(ipaddr)) {
                                            xn.Attributes["writeTo"].Value = xn.Attributes["writeTo"].Value.Replace("," + ipaddr, "");
                                            xn.Attributes["minlevel"].Value = "off";

                                            XmlNodeList targets = doc.GetElementsByTagName("targets");
                                            foreach (XmlNode xn1 in targets[0].ChildNodes) {
                                                if (xn1.NodeType == XmlNodeType.Element) {
                                                    try {

                                                        if (xn1.Attributes!=null && xn1.Attributes["name"] != null && xn1.Attributes["name"].Value == ipaddr) {
                                                            targets[0].RemoveChild(xn1);
                                                            doc.Save(nlog_path);
                                                            LogManager.Configuration.Reload();
                                                            break;
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }
                                            break;
                                        }
                                    }

                                    risp = "OK - Remove Remote Viewer execute";
                                    TalredexLogger.Instance().Debug("OK - Remove Remote Viewer execute");

                                }
                                catch (Exception e) {
                                    TalredexLogger.Instance().Error("RPC command DelRemoteViewer <ERROR>: " + e.Message, e);
                                    risp = "KO - Error delremoteviewer command " + e.Message;

                                }
                                break;
                            case 12: //getlogcfg
                                TalredexLogger.Instance().Debug("Execute RPC Command GetLogCfg");
                                try {
                                    risp = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "NLog.config");

                                }
                                catch (Exception e) {
                                    TalredexLogger.Instance().Error("Error on RPC command GetLogCfg:" + e.Message + " ", e);
                                }
                                break;
                            case 13: //savelogcfg
                                
                                TalredexLogger.Instance().Debug("Execute RPC command SaveLogCfg");

                                try {
                                    string nlog_cfg=System.Net.WebUtility.UrlDecode(context.Request.Query["savelogcfg"]);

                                    File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "NLog.config",nlog_cfg);

                                    risp = "OK - Configuration Logger saved";

                                }
                                catch (Exception e) {
                                    TalredexLogger.Instance().Error("RPC command SaveLogCfg <ERROR>: " + e.Message, e);
                                    risp = "KO - Error SaveLogCfg command " + e.Message;

                                }
                                break;
                            case 14: //ctxloglevel
                                TalredexLogger.Instance().Debug("Execute RPC command ContextLoglevel");
                                try {
                                    string context_loglevel= context.Request.Query["ctxloglevel"];
                                    if (!Int32.TryParse(context_loglevel, out i_data)) i_data = -1;

                                    if (i_data >=0 && i_data <=6 ) {
                                        _settings.ContextLogLevel =i_data;
                                        risp = "OK - Context Log level set to "+i_data.ToString();
                                    }
                                    else
                                    {
                                        risp = "KO - Value to be from 0 to 6 !";
                                    }
                                    
                                }
                                catch (Exception e) {
                                    TalredexLogger.Instance().Error("RPC command ContextLoglevel <ERROR>: " + e.Message, e);
                                    risp = "KO - Error Set context log level command " + e.Message;
                                }
                                break;

                        }
                    }
                }
            }

            return risp;
        }
    }
}
