using System;
using Microsoft.Win32;

using System.Net;



using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


namespace AdminConsole
{
    class CConfig
    {
        #region Property
        [JsonProperty("EnableCacheWebSGD")]
        public Boolean EnableCacheWebSgd
        {
            get { return _enableCacheWebSgd; }
            set { _enableCacheWebSgd = value;  }
        }
        [JsonProperty("EnableRdpGC")]
        public Boolean EnableRdpGC
        {
            get { return _enableRdpGc; }
            set { _enableRdpGc = value; }
        }

        [JsonProperty("IntervalRdpGC")]
        public int IntervalRdpGC
        {
            get { return _intervalRdpGc; }
            set { _intervalRdpGc = value; }
        }

        [JsonProperty("StartAsService")]
        public Boolean StartAsService
        {
            get { return _startAsService; }
            set { _startAsService = value; }
        }
        [JsonProperty("Versione")]
        public string Versione
        {
            get { return _versione; }
            set { _versione = value; }
        }
        [JsonProperty("DisableGateway")]
        public Boolean DisableGateway
        {
            get { return _disableTpGateway; }
            set { _disableTpGateway = value; }
        }
        [JsonProperty("EnableLegacy")]
        public Boolean EnableLegacy
        {
            get { return _enableLegacy; }
            set { _enableLegacy = value; }
        }
        [JsonProperty("EnableLoadBalacing")]
        public Boolean EnableLoadBalacing
        {

            get { return _enableLoadBalacing; }
            set { _enableLoadBalacing = value; }
        }
        [JsonProperty("TPDBServerUP")]
        public string TpdbServerUp
        {
            get { return _tPdbServerUp; }
            set { _tPdbServerUp = value; }
        }
        public string TpdbServerUser
        {
            get { return GetSplit(_tPdbServerUp, 0); }
            set { _tPdbServerUp = SetSplit(_tPdbServerUp, value, 0); }
        }
        public string TpdbServerPwd
        {
            get { return GetSplit(_tPdbServerUp, 1); }
            set { _tPdbServerUp = SetSplit(_tPdbServerUp, value, 1); }
        }
        [JsonProperty("TPDBServerDB")]
        public string TpdbServerDb
        {
            get {return _tPdbServerDb;}
            set { _tPdbServerDb = value;}
        }
        [JsonProperty("TPDBServerPort")]
        public ushort TpdbServerPort
        {
            get { return _tPdbServerPort; }
            set { _tPdbServerPort = value; }
        }
        [JsonProperty("TPDBServerIP")]
        public string TpdbServerIp
        {
            get { return _tPdbServerIp; }
            set { _tPdbServerIp = value; }
        }
        [JsonProperty("UriHttpMasterTp")]
        public string UriHttpMasterTp
        {
            get { return _uriHttpMasterTp; }
            set { _uriHttpMasterTp = value; }
        }
        [JsonProperty("RdpServer")]
        public string RdpServer
        {
            get { return _rdpServer; }
            set { _rdpServer = value; }
        }
        public string RdpServerIp
        {
            get { return GetSplit(_rdpServer, 0); }
            set { _rdpServer = SetSplit(_rdpServer, value, 0); }
        }
        public string RdpServerPort
        {
            get { return GetSplit(_rdpServer, 1); }
            set { _rdpServer = SetSplit(_rdpServer, value, 1); }
        }
        [JsonProperty("EnablePipeIPC")]
        public Boolean EnablePipeIpc
        {
            get { return _enablePipeIpc; }
            set { _enablePipeIpc = value; }
        }
        [JsonProperty("SslSubjectName")]
        public string SslSubjectName
        {
            get { return _sslSubjectName; }
            set { _sslSubjectName = value; }
        }
        [JsonProperty("WsSendBufferSize")]
        public UInt16 WsSendBufferSize
        {
            get { return _wsSendBufferSize; }
            set { _wsSendBufferSize = value; }
        }
        [JsonProperty("WsTimeSendEvent")]
        public UInt16 WsTimeSendEvent
        {
            get { return _wsTimeSendEvent; }
            set { _wsTimeSendEvent = value; }
        }
        [JsonProperty("WssServer")]
        public string WssServer
        {
            get { return _wssServer;}
            set { _wssServer = value; }
        }
        [JsonProperty("WsServer")]
        public string WsServer
        {
            get { return _wsServer; }
            set { _wsServer = value; }
        }
        [JsonProperty("EnableWebSocket")]
        public Boolean EnableWebSocket
        {
            get { return _enableWebSocket; }
            set { _enableWebSocket = value; }
        }
        [JsonProperty("WebServer")]
        public string WebServer
        {
            get { return _webServer; }
            set { _webServer = value; }
        }
        public string WebServerIp
        {
            get { return GetSplit(_webServer, 0); }
            set { _webServer = SetSplit(_webServer, value, 0); }
        }
        public int WebServerPort
        {
            get
            {
                int tmpPort;
                int.TryParse(GetSplit(_webServer, 1), out tmpPort);
                return tmpPort;
            }
            set { _webServer = SetSplit(_webServer, value.ToString(), 1); }
        }
        public int WebServerDispatcherPort
        {
            get
            {
                int tmpPort = 0;
                int.TryParse(GetSplit(_webServer, 1), out tmpPort);
                if (_enableLoadBalacing)
                {
                    tmpPort++;
                }
                return tmpPort;
            }
        }
        [JsonProperty("EnableWebServer")]
        public Boolean EnableWebServer
        {
            get { return _enableWebServer; }
            set { _enableWebServer = value; }
        }
        [JsonProperty("SrcWebUrl")]
        public string SrcWebUrl
        {
            get { return _srcWebUrl; }
            set { _srcWebUrl = value; }
        }
        [JsonProperty("ImgSavePath")]
        public string ImgSavePath
        {
            get { return _imgSavePath; }
            set { _imgSavePath = value; }
        }
        [JsonProperty("EnableCacheImage")]
        public string EnableCacheImage
        {
            get { return _enableCacheImage; }
            set { _enableCacheImage = value; }
        }
        [JsonProperty("NumStartPipe")]
        public UInt16 NumStartPipe
        {
            get { return _numStartPipe; }
            set { _numStartPipe = value; }
        }
        [JsonProperty("TimeOutStartRdp")]
        public UInt16 TimeOutStartRdp
        {
            get { return _timeOutStartRdp; }
            set { _timeOutStartRdp = value; }
        }
        [JsonProperty("NumSessions")]
        public UInt16 NumSessions
        {
            get { return _numSessions; }
            set { _numSessions = value; }
        }
        [JsonProperty("rdpPWD")]
        public string rdpPWD
        {
            get { return _rdpPwd; }
            set { _rdpPwd = value; }
        }

        public string RdpUser
        {
            get
            {
                return _domain + "\\" + GetSplit(_rdpPwd, 0);
            }
            set
            {
                int posSeparator = value.IndexOf('\\');
                if (posSeparator >= 0)
                {
                    _domain = value.Substring(0, posSeparator);
                }
                _rdpPwd = SetSplit(_rdpPwd, value.Substring(posSeparator + 1), 0);
            }
        }
        public string RdpPwd
        {
            get { return GetSplit(_rdpPwd, 1); }
            set { _rdpPwd = SetSplit(_rdpPwd, value, 1); }
        }
        [JsonProperty("serverID")]
        public string ServerId
        {
            get { return _serverId; }
            set { _serverId = value; }
        }
        [JsonProperty("serverPORT")]
        public UInt16 ServerPort
        {
            get { return _serverPort; }
            set { _serverPort = value; }
        }
        [JsonProperty("serverIP")]
        public string ServerIp
        {
            get { return _serverIp; }
            set { _serverIp = value; }
        }
        [JsonProperty("Domain")]
        public string Domain
        {
            get { return _domain; }
            set { _domain = value; }
        }
        [JsonProperty("localPORT")]
        public UInt16 LocalPort
        {
            get { return _localPort; }
            set { _localPort = value; }
        }
        [JsonProperty("localIP")]
        public string LocalIp
        {
            get { return _localIp; }
            set { _localIp = value; }
        }
        [JsonProperty("licenza")]
        public string Licenza
        {
            get { return _licenza; }
            set { _licenza = value; }
        }
        [JsonProperty("alias")]
        public Hashtable alias = new Hashtable();
        [JsonProperty("languages")]
        public Dictionary<int, string> languages = new Dictionary<int, string>();

        string _versione = "";
        string _licenza = "";
        string _localIp = "127.0.0.1";
        UInt16 _localPort = 9991;
        string _domain = ".";
        string _serverIp = "";
        UInt16 _serverPort = 9990;
        string _serverId = "Poseydon_350";
        string _rdpPwd = "@";
        UInt16 _numSessions = 1;
        UInt16 _timeOutStartRdp = 5000;
        UInt16 _numStartPipe = 1;
        string _enableCacheImage = "Proxy";
        string _imgSavePath = "cache";
        string _srcWebUrl = "/www/rvb/rvb_main/getFile";
        Boolean _enableWebServer = true;
        string _webServer = "@9090";
        Boolean _enableWebSocket = true;
        string _wsServer = "@";
        string _wssServer = "@";
        UInt16 _wsTimeSendEvent = 5;
        UInt16 _wsSendBufferSize = 8192;
        string _sslSubjectName = "acme.example";
        Boolean _enablePipeIpc = true;
        string _rdpServer = "localhost@3389";
        string _tPdbServerIp = "127.0.0.1";
        UInt16 _tPdbServerPort = 5432;
        string _tPdbServerUp = "tsx_dba@";
        string _tPdbServerDb = "dbportale";
        Boolean _enableLoadBalacing = true;
        string _uriHttpMasterTp = "";
        bool _enableLegacy = true;
        bool _startAsService = true;
        bool _enableRdpGc = true;
        int _intervalRdpGc = 30000;
        Boolean _enableCacheWebSgd = true;
        bool _disableTpGateway = false;
        #endregion
        #region PrivateMethod
        string GetNormalizeVBRPath()
        {
            string strDef = "";
            try
            {
                if (Environment.GetEnvironmentVariable("VBRPath")?.Last() == '\\') 
                {
                    strDef = Environment.GetEnvironmentVariable("VBRPath");
                }
                else
                {
                    strDef = Environment.GetEnvironmentVariable("VBRPath") + "\\";
                }
            }
            catch
            {
                strDef = "C:\\ExampleVendor\\APDispatcher\\";
            }
            return strDef;
        }

        Boolean CheckIpValid(string strIp)
        {
            Boolean isValid = true;
            try
            {
                if (Uri.CheckHostName(strIp) == UriHostNameType.IPv4)
                {
                    isValid = !string.IsNullOrEmpty(strIp) && IPAddress.TryParse(strIp, out var _);
                }
                Dns.GetHostAddresses(strIp);
            }
            catch (Exception )
            {
                isValid = false;
            }
            return isValid;

        }
       
        string GetSplit(string val, short pos)
        {
            string tmpVal = "";
            try
            {
                tmpVal = val.Split('@')[pos];
            }
            catch (Exception) { }
            return tmpVal;
        }
        string SetSplit(string variable, string newval, short pos)
        {
            string tmpVal = "";
            try
            {
                if (pos == 0)
                {
                    tmpVal = newval + "@" + variable.Split('@')[1];
                }
                else
                {
                    tmpVal = variable.Split('@')[0] + "@" + newval;
                }
            }
            catch (Exception) { }
            return tmpVal;
        }
        #endregion
        #region Function
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.None);
        }
        #endregion
    }
}
