using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using EvvaTro.TalredexSystemLog;
using EvvaTro.Shared.TalredexLogAdvice;
using Newtonsoft.Json;
using EvvaTro.SystemInterfaces;
using Microsoft.CSharp.RuntimeBinder;

namespace EvvaTro.BelroRio
{
	/// <summary>
	/// Memorizes all the main configuration entries.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	[SampleConcernClass(ConcernConstructor = true, ConcernPrivate = true)]
	public class Settings : ISettings
	{
		private string _domain;
		private string _imgSavePath;
		private bool _disableTpGateway;
		private bool _enableNext;
		private bool _enableCacheWebSgd;
		private bool _enableCacheRdp;
		private bool _enableSingleConnection;
		private bool _isXmlSessionFileMode;
		private bool _isTpCommandCrypted;
		private string _keyboardDefault;

		public Settings()
		{
			Alias = new Hashtable();
			Languages = new Dictionary<int, string>();
			// BasePathOfConfig is null when VBRPath is not set at machine level.
			BasePathOfConfig = Environment.GetEnvironmentVariable("VBRPath", EnvironmentVariableTarget.Machine);
			TalredexLogger.Instance().Debug("BasePathOfConfig: " + BasePathOfConfig);
		}

		public Settings(string pathofcfg)
		{

			Alias = new Hashtable();
			Languages = new Dictionary<int, string>();
			// Precedence is the argument, then the machine variable VBRPath, then the parent
			// folder. Path.Combine returns pathofcfg unchanged when it is rooted.
			if (!string.IsNullOrEmpty(pathofcfg)) BasePathOfConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pathofcfg);
			else if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("VBRPath", EnvironmentVariableTarget.Machine))) BasePathOfConfig = Environment.GetEnvironmentVariable("VBRPath", EnvironmentVariableTarget.Machine);
			else
			{
				// Falls back to the parent of the base directory. "C:\\App\\bin\\" splits into
				// five parts including the empty one after the last backslash, so dropping the
				// last two gives "C:\\App\\". The result always ends with a backslash.
				var pcfg = AppDomain.CurrentDomain.BaseDirectory.Split('\\');
				for (var i = 0; i < pcfg.Length - 2; i++)
					BasePathOfConfig += pcfg[i] + "\\";
			}
			TalredexLogger.Instance().Debug("BasePathOfConfig: " + BasePathOfConfig);

		}

		//
		// Path di ricerca dei file di configurazione
		//
		public string BasePathOfConfig { get; internal set; }

		private string _versione = "5.0.0";

		private string _licenza = "";

		// Network iface for incoming TP connections.
		private string _localIp = "127.0.0.1";

		private ushort _localPort = 9991;

		//
		// Connessione al server manager
		//
		private string _serverIp = "";
		private ushort _serverPort = 9990;
		private string _serverId = "Atlantys_500";

		private ushort _numSessions = 1;
		private ushort _timeOutStartRdp = 500;
		private ushort _numStartPipe = 1;
		private string _enableCacheImage = "Proxy";
		private string _srcWebUrl = "/www/rvb/rvb_main/getFile";
		private bool _enableWebServer = true;
		/// <summary>
		/// The format is "ip@port". An empty ip part gives "" from WebServerIp.
		/// </summary>
		private string _webServer = "@9090";
		private bool _enableWebSocket = true;
		private string _wsServer = "@";
		private string _wssServer = "@";
		private ushort _wsTimeSendEvent = 5;
		private ushort _wsSendBufferSize = 8192;
		private string _sslSubjectName = "portal.example";
		private bool _enablePipeIpc = true;
		private string _rdpServer = "127.0.0.1@3389";
		private string _tPdbServerIp = "127.0.0.1";
		private ushort _tPdbServerPort = 5432;
		/// <summary>
		/// Stored as "user@pwd", read through TpdbServerUser and TpdbServerPwd.
		/// </summary>
		private string _tPdbServerUp = "tsx_dba@";
		private string _tPdbServerDb = "dbportale";
		private bool _enableLoadBalacing = true;
		private string _uriHttpMasterTp = "http://127.0.0.1/www";
		private bool _enableLegacy = true;
		private bool _startAsService = true;
		private string _brokerServer = "0.0.0.0@5672";
		/// <summary>
		/// The format is "ip@minport@maxport".
		/// </summary>
		private string _pipeServer = "0.0.0.0@9100@9500";
		private bool _enableRdpGc = true;
		private int _intervalRdpGc = 30000;
		private int _timeoutCacheActiveSession = 480;
		private int _timeoutCacheNoSession = 10;
		private int _delayTimeStartCache = 1000;
		private int _contextLogLevel = 4;

		private string GetSplit(string val, short pos)
		{
			string ret = "";
			try
			{
				ret = val.Split('@')[pos];
			}
			catch (Exception)
			{
				// ignored
			}
			return ret;
		}
		/// <summary>
		/// Replaces one '@'-separated part and rebuilds the string. Only values with two or three
		/// parts are rebuilt. Any other count, a null variable, or a pos past the last part returns
		/// "", and the caller stores that as the whole value.
		/// </summary>
		private string SetSplit(string variable, string newval, short pos)
		{
			string ret = "";
			try
			{
				string[] varsplit = variable.Split('@');
				varsplit[pos] = newval;
				if (varsplit.Length == 2) ret = varsplit[0] + "@" + varsplit[1];
				else if (varsplit.Length == 3) ret = varsplit[0] + "@" + varsplit[1] + "@" + varsplit[2];
			}
			catch (Exception)
			{
				// ignored
			}
			return ret;
		}

		private string GetHKybDef()
		{
			string ret = "";
			// Each Languages value is a JSON text with def and hkb fields, and the first entry
			// whose def is true wins. When nothing matches, FirstOrDefault returns a default pair
			// whose Value is null.
			var defKeyb = Languages.FirstOrDefault(keyb => JsonConvert.DeserializeObject<dynamic>(keyb.Value).def == true);
			if(defKeyb.Value!=null) ret = JsonConvert.DeserializeObject<dynamic>(defKeyb.Value).hkb;
			try
			{
				if (String.IsNullOrEmpty(ret))
					if (Languages.Count > 0)
						ret = JsonConvert.DeserializeObject<dynamic>(Languages[0]).hkb;
			}
			catch (Exception)
			{
				ret = "";
			}
			return ret;
		}

		private string LoadKeybLayout(string hkb)
		{
			string keybLayout = "";
			// BasePathOfConfig is joined by plain concatenation, so it must end with a separator.
			var pcfg = BasePathOfConfig + "Keyboard\\" + hkb + ".cfg";
			// A missing file gives "". Read errors are logged and also give "".
			if (File.Exists(pcfg))
			{
				try
				{
					using (var sr = new StreamReader(pcfg))
					{
						keybLayout = sr.ReadToEnd();
					}
				}
				catch (Exception ex)
				{
					TalredexLogger.Instance().Error("<ERROR>: " + ex.Message + " !", ex);
				}
			}
			return keybLayout;
		}

		public string LoadKeybDefaultLayout()
		{
			string hkb = GetHKybDef();
			// An empty result means no default keyboard could be found, and the layout is returned
			// as "".
			if (hkb != "") return LoadKeybLayout(hkb);
			return "";
		}

		[JsonProperty("ContextLogLevel")]
		public int ContextLogLevel { get
			{
				return _contextLogLevel;
			}
			set
			{
				_contextLogLevel = value;
			} }

		[JsonProperty("EnableSingleConnection")]
		public bool EnableSingleConnection
		{
			get
			{
				return _enableSingleConnection;
			}
			set
			{
				_enableSingleConnection = value;
			}
		}

		[JsonProperty("DelayTimeStartCache")]
		public int DelayTimeStartCache
		{
			get
			{
				return _delayTimeStartCache;
			}
			set
			{
				_delayTimeStartCache = value;
			}
		}

		[JsonProperty("TimeoutCacheRdpNoSession")]
		public int TimeoutCacheRdpNoSession
		{
			get
			{
				return _timeoutCacheNoSession;
			}
			set
			{
				_timeoutCacheNoSession = value;
			}
		}

		[JsonProperty("TimeoutCacheRdpActiveSession")]
		public int TimeoutCacheRdpActiveSession
		{
			get
			{
				return _timeoutCacheActiveSession;
			}
			set
			{
				_timeoutCacheActiveSession = value;
			}
		}

		[JsonProperty("EnableCacheRdp")]
		public bool EnableCacheRdp
		{
			get
			{
				return _enableCacheRdp;
			}
			set
			{
				_enableCacheRdp = value;
			}
		}

		[JsonProperty("CacheRdpPoolSize")]
		public int CacheRdpPoolSize
		{
			get
			{
				return _cacheRdpPoolSize;
			}
			set
			{
				_cacheRdpPoolSize = value;
			}
		}

		[JsonProperty("EnableCacheWebSGD")]
		public bool EnableCacheWebSgd
		{
			get
			{
				return _enableCacheWebSgd;
			}
			set
			{
				_enableCacheWebSgd = value;
			}
		}

		[JsonProperty("EnableRdpGC")]
		public bool EnableRdpGC
		{
			get
			{
				return _enableRdpGc;
			}
			set
			{
				_enableRdpGc = value;
			}
		}

		[JsonProperty("IntervalRdpGC")]
		public int IntervalRdpGC
		{
			get
			{
				return _intervalRdpGc;
			}
			set
			{
				_intervalRdpGc = value;
			}
		}

		//
		// Pipes server
		//
		[JsonProperty("PipeServer")]
		public string PipeServer
		{
			get
			{
				return _pipeServer;
			}
			set
			{
				_pipeServer = value;
			}
		}
		public string PipeServerIp
		{
			get
			{
				string ret = "";
				try
				{
					ret = GetSplit(_pipeServer, 0);
				}
				catch (Exception)
				{
					// ignored
				}
				return ret;
			}
			set
			{
				_pipeServer = SetSplit(_pipeServer, value, 0);
			}
		}
		public int PipeServerPort
		{
			get
			{
				int ret = 0;
				try
				{
					// A missing or non-numeric port gives 0.
					if (!Int32.TryParse(GetSplit(_pipeServer, 1), out ret))
						ret = 0;
				}
				catch (Exception)
				{
					// ignored
				}
				return ret;
			}
			set
			{
				_pipeServer = SetSplit(_pipeServer, value.ToString(), 1);
			}
		}

		/// <summary>
		/// Reads and writes the same part as PipeServerPort, so setting either one changes both.
		/// </summary>
		public int ServerPortRangeMin
		{
			get
			{
				int ret;
				try
				{
					if (!Int32.TryParse(GetSplit(_pipeServer, 1), out ret))
						ret = 0;
				}
				catch (Exception)
				{
					ret = 0;
				}
				return ret;
			}
			set
			{
				_pipeServer = SetSplit(_pipeServer, value.ToString(), 1);
			}
		}

		public int ServerPortRangeMax
		{
			get
			{
				int ret;
				try
				{
					if (!Int32.TryParse(GetSplit(_pipeServer, 2), out ret))
						ret = 0;
				}
				catch (Exception)
				{
					ret = 0;
				}
				return ret;
			}

			set
			{
				_pipeServer = SetSplit(_pipeServer, value.ToString(), 2);
			}
		}

		[JsonProperty("BrokerServer")]
		public string BrokerServer
		{
			get
			{
				return _brokerServer;
			}
			set
			{
				_brokerServer = value;
			}
		}
		public string BrokerServerIp
		{
			get
			{
				return GetSplit(_brokerServer, 0);
			}
			set
			{
				_brokerServer = SetSplit(_brokerServer, value, 0);
			}
		}
		public string BrokerServerPort
		{
			get
			{
				return GetSplit(_brokerServer, 1);
			}
			set
			{
				_brokerServer = SetSplit(_brokerServer, value, 1);
			}
		}

		//
		// Switch Atlantys NeXT
		//
		[JsonProperty("EnableNeXT")]
		public bool EnableNext
		{
			get
			{
				return _enableNext;
			}
			set
			{
				_enableNext = value;
			}
		}

		//
		// Application informations
		//
		[JsonProperty("Versione")]
		public string Versione
		{
			get { return _versione; }
			set { _versione = value; }
		}
		[JsonProperty("StartAsService")]
		public bool StartAsService
		{
			get
			{
				return _startAsService;
			}
			set
			{
				_startAsService = value;
			}
		}
		[JsonProperty("DisableGateway")]
		public bool DisableGateway
		{
			get
			{
				return _disableTpGateway;
			}
			set
			{
				_disableTpGateway = value;
			}
		}
		[JsonProperty("EnableLegacy")]
		public bool EnableLegacy
		{
			get
			{
				return _enableLegacy;
			}
			set
			{
				_enableLegacy = value;
			}
		}
		[JsonProperty("EnableLoadBalacing")]
		public bool EnableLoadBalacing
		{
			get
			{
				return _enableLoadBalacing;
			}
			set
			{
				_enableLoadBalacing = value;
			}
		}

		//
		// TP Monitor server connection.
		//
		[JsonProperty("TPDBServerUP")]
		public string TpdbServerUp
		{
			get
			{
				return _tPdbServerUp;
			}
			set
			{
				_tPdbServerUp = value;
			}
		}
		/// <summary>
		/// TpdbServerUp holds "user@pwd", and this is part 0.
		/// </summary>
		public string TpdbServerUser
		{
			get
			{
				return GetSplit(_tPdbServerUp, 0);
			}
			set
			{
				_tPdbServerUp = SetSplit(_tPdbServerUp, value, 0);
			}
		}
		/// <summary>
		/// This is part 1 of TpdbServerUp.
		/// </summary>
		public string TpdbServerPwd
		{
			get
			{
				return GetSplit(_tPdbServerUp, 1);
			}
			set
			{
				_tPdbServerUp = SetSplit(_tPdbServerUp, value, 1);
			}
		}
		[JsonProperty("TPDBServerDB")]
		public string TpdbServerDb
		{
			get
			{
				return _tPdbServerDb;
			}
			set
			{
				_tPdbServerDb = value;
			}
		}
		[JsonProperty("TPDBServerPort")]
		public ushort TpdbServerPort
		{
			get
			{
				return _tPdbServerPort;
			}
			set
			{
				_tPdbServerPort = value;
			}
		}

		[JsonProperty("TPDBServerIP")]
		public string TpdbServerIp
		{
			get
			{
				return _tPdbServerIp;
			}
			set
			{
				_tPdbServerIp = value;
			}
		}

		[JsonProperty("UriHttpMasterTp")]
		public string UriHttpMasterTp
		{
			get
			{
				return _uriHttpMasterTp;
			}
			set
			{
				_uriHttpMasterTp = value;
				if (EnableLoadBalacing == true)
					return;
				if (!String.IsNullOrEmpty(_uriHttpMasterTp) && _uriHttpMasterTp.Last() != '/')
					_uriHttpMasterTp += "/";
			}
		}

		//
		// on loading
		//
		[JsonProperty("RdpServer")]
		public string RdpServer
		{
			get
			{
				return _rdpServer;
			}
			set
			{
				_rdpServer = value;
			}
		}
		/// <summary>
		/// An empty address part falls back to 127.0.0.1.
		/// </summary>
		public string RdpServerIp
		{
			get
			{
				string ret = GetSplit(_rdpServer, 0);
				if (!String.IsNullOrEmpty(ret))
					return ret;
				return "127.0.0.1";
			}
			set
			{
				_rdpServer = SetSplit(_rdpServer, value, 0);
			}
		}
		/// <summary>
		/// An empty port part falls back to 3389.
		/// </summary>
		public string RdpServerPort
		{
			get
			{
				string ret = GetSplit(_rdpServer, 1);
				if (!String.IsNullOrEmpty(ret))
					return ret;
				return "3389";
			}
			set
			{
				_rdpServer = SetSplit(_rdpServer, value, 1);
			}
		}

		[JsonProperty("EnablePipeIPC")]
		public bool EnablePipeIpc
		{
			get
			{
				return _enablePipeIpc;
			}
			set
			{
				_enablePipeIpc = value;
			}
		}

		[JsonProperty("SslSubjectName")]
		public string SslSubjectName
		{
			get
			{
				return _sslSubjectName;
			}
			set
			{
				_sslSubjectName = value;
			}
		}

		[JsonProperty("WsSendBufferSize")]
		public ushort WsSendBufferSize
		{
			get
			{
				return _wsSendBufferSize;
			}
			set
			{
				_wsSendBufferSize = value;
			}
		}

		[JsonProperty("WsTimeSendEvent")]
		public ushort WsTimeSendEvent
		{
			get
			{
				return _wsTimeSendEvent;
			}
			set
			{
				_wsTimeSendEvent = value;
			}
		}

		[JsonProperty("WssServer")]
		public string WssServer
		{
			get
			{
				return _wssServer;
			}
			set
			{
				_wssServer = value;
			}
		}

		[JsonProperty("WsServer")]
		public string WsServer
		{
			get
			{
				return _wsServer;
			}
			set
			{
				_wsServer = value;
			}
		}

		[JsonProperty("EnableWebSocket")]
		public bool EnableWebSocket
		{
			get
			{
				return _enableWebSocket;
			}
			set
			{
				_enableWebSocket = value;
			}
		}

		[JsonProperty("WebServer")]
		public string WebServer
		{
			get
			{
				return _webServer;
			}
			set
			{
				_webServer = value;
			}
		}
		public string WebServerIp
		{
			get
			{
				return GetSplit(_webServer, 0);
			}
			set
			{
				_webServer = SetSplit(_webServer, value, 0);
			}
		}
		public string WebServerPort
		{
			get
			{
				return GetSplit(_webServer, 1);
			}
			set
			{
				_webServer = SetSplit(_webServer, value, 1);
			}
		}
		public int WebServerDispatcherPort
		{
			get
			{
				int port;
				Int32.TryParse(GetSplit(_webServer, 1), out port);
				// With load balancing on, the dispatcher listens one port above the web server.
				// With "@9090" that is 9091. An unparsable port leaves 0, which then becomes 1.
				if (_enableLoadBalacing == true)
					port++;
				return port;
			}
		}

		[JsonProperty("EnableWebServer")]
		public bool EnableWebServer
		{
			get
			{
				return _enableWebServer;
			}
			set
			{
				_enableWebServer = value;
			}
		}
		[JsonProperty("SrcWebUrl")]
		public string SrcWebUrl
		{
			get
			{
				return _srcWebUrl;
			}
			set
			{
				_srcWebUrl = value;
			}
		}
		[JsonProperty("ImgSavePath")]
		public string ImgSavePath
		{
			get
			{
				return _imgSavePath;
			}
			set
			{
				_imgSavePath = value;
			}
		}

		[JsonProperty("EnableCacheImage")]
		public string EnableCacheImage
		{
			get
			{
				return _enableCacheImage;
			}
			set
			{
				_enableCacheImage = value;
			}
		}

		//
		// on loading
		//
		[JsonProperty("NumStartPipe")]
		public ushort NumStartPipe
		{
			get
			{
				return _numStartPipe;
			}
			set
			{
				_numStartPipe = value;
			}
		}
		[JsonProperty("TimeOutStartRdp")]
		public ushort TimeOutStartRdp
		{
			get
			{
				return _timeOutStartRdp;
			}
			set
			{
				_timeOutStartRdp = value;
			}
		}
		[JsonProperty("NumSessions")]
		public ushort NumSessions
		{
			get
			{
				return _numSessions;
			}
			set
			{
				_numSessions = value;
			}
		}

		// RDP userid and passwd
		private string _rdpPwd = "@";
		[JsonProperty("rdpPWD")]
		public string RdpPWD
		{
			get
			{
				return _rdpPwd;
			}
			set
			{
				_rdpPwd = value;
			}
		}
		public string RdpUser
		{
			get
			{
				// The domain is always prefixed, so a null domain still yields a leading
				// backslash.
				return _domain + "\\" + GetSplit(_rdpPwd, 0);
			}
			set
			{
				int dompos = value.IndexOf('\\');
				if (dompos >= 0)
					_domain = value.Substring(0, dompos);
				_rdpPwd = SetSplit(_rdpPwd, value.Substring(dompos + 1), 0);
			}
		}
		/// <summary>
		/// This is part 1 of the "user@pwd" value in _rdpPwd.
		/// </summary>
		public string RdpPwd
		{
			get
			{
				return GetSplit(_rdpPwd, 1);
			}
			set
			{
				_rdpPwd = SetSplit(_rdpPwd, value, 1);
			}
		}

		[JsonProperty("serverID")]
		public string ServerId
		{
			get
			{
				return _serverId;
			}
			// The setter is private, so outside of JSON loading only FillWith assigns the value.
			private set
			{
				_serverId = value;
			}
		}

		[JsonProperty("serverPORT")]
		public ushort ServerPort
		{
			get
			{
				return _serverPort;
			}
			set
			{
				_serverPort = value;
			}
		}

		[JsonProperty("serverIP")]
		public string ServerIp
		{
			get
			{
				return _serverIp;
			}
			set
			{
				_serverIp = value;
			}
		}
		[JsonProperty("Domain")]
		public string Domain
		{
			get
			{
				return _domain;
			}
			set
			{
				_domain = value;
			}
		}

		// iface for incoming TP connections
		[JsonProperty("localPORT")]
		public ushort LocalPort
		{
			get
			{
				return _localPort;
			}
			set
			{
				_localPort = value;
			}
		}

		[JsonProperty("localIP")]
		public string LocalIp
		{
			get
			{
				return _localIp;
			}
			set
			{
				_localIp = value;
			}
		}
		[JsonProperty("licenza")]
		public string Licenza
		{
			get
			{
				return _licenza;
			}
			set
			{
				_licenza = value;
			}
		}

		private string _alyantePath = "";

		[JsonProperty("AlyantePath")]
		public string AlyantePath
		{
			get
			{
				return _alyantePath;
			}
			set
			{
				_alyantePath = value;
			}
		}

		[JsonProperty("IsXmlSessionFileMode")]
		public bool IsXmlSessionFileMode
		{
			get
			{
				return _isXmlSessionFileMode;
			}
			set
			{
				_isXmlSessionFileMode = value;
			}
		}

		[JsonProperty("IsTpCommandCrypted")]
		public bool IsTpCommandCrypted
		{
			get
			{
				return _isTpCommandCrypted;
			}
			set
			{
				_isTpCommandCrypted = value;
			}
		}

		//
		// keyb & lang
		//
		[JsonProperty("KeyboardDefault")]
		public string KeyboardDefault
		{
			get
			{
				return _keyboardDefault;
			}
			set
			{
				_keyboardDefault = value;
			}
		}
		[JsonProperty("Alias")]
		public Hashtable Alias { get; set; }
		[JsonProperty("Languages")]
		public Dictionary<int, string> Languages { get; set; }

		private int _cacheRdpPoolSize = 1;

		public void FillWith(string jsonData)
		{
			// The JSON goes into a fresh Settings, so absent keys come from the field initializers
			// rather than from this instance.
			var conf = JsonConvert.DeserializeObject<Settings>(jsonData);
			FillWith(conf);
		}

		/// <summary>
		/// Alias and Languages are merged: existing keys not in config are kept and matching keys
		/// are overwritten. Every other property is copied outright, so a key missing from the
		/// source JSON takes that instance's field default rather than keeping the current value.
		/// BasePathOfConfig is never copied.
		/// </summary>
		public void FillWith(Settings config)
		{
			foreach (DictionaryEntry ele in config.Alias)
			{
				// Added or overwritten, so duplicate keys in config replace the current value.
				if (!Alias.ContainsKey(ele.Key)) Alias.Add(ele.Key, ele.Value);
				else Alias[ele.Key] = ele.Value;
			}
			foreach (KeyValuePair<int, string> ele in config.Languages)
			{
				if (!Languages.ContainsKey(ele.Key)) Languages.Add(ele.Key, ele.Value);
				else Languages[ele.Key] = ele.Value;
			}

			Versione = config.Versione;
			Licenza = config.Licenza;

			// network iface for incoming TP connections.
			LocalIp = config.LocalIp;
			LocalPort = config.LocalPort;
			Domain = config.Domain;

			ServerIp = config.ServerIp;
			ServerPort = config.ServerPort;
			ServerId = config.ServerId;


			RdpPWD = config.RdpPWD;
			NumSessions = config.NumSessions;
			TimeOutStartRdp = config.TimeOutStartRdp;
			NumStartPipe = config.NumStartPipe;

			EnableCacheImage = config.EnableCacheImage;
			ImgSavePath = config.ImgSavePath;
			SrcWebUrl = config.SrcWebUrl;

			EnableWebServer = config.EnableWebServer;
			WebServer = config.WebServer;

			EnableWebSocket = config.EnableWebSocket;
			WsServer = config.WsServer;
			WssServer = config.WssServer;
			WsTimeSendEvent = config.WsTimeSendEvent;
			WsSendBufferSize = config.WsSendBufferSize;
			SslSubjectName = config.SslSubjectName;

			EnablePipeIpc = config.EnablePipeIpc;

			//
			// on no load.
			//
			RdpServer = config.RdpServer;

			TpdbServerIp = config.TpdbServerIp;
			TpdbServerPort = config.TpdbServerPort;
			TpdbServerUp = config.TpdbServerUp;
			TpdbServerDb = config.TpdbServerDb;

			EnableLoadBalacing = config.EnableLoadBalacing;
			// EnableLoadBalacing must be assigned before this line, because the UriHttpMasterTp
			// setter reads it to decide whether to append a trailing slash. Swapping the two lines
			// would use the previous flag value.
			UriHttpMasterTp = config.UriHttpMasterTp;

			EnableLegacy = config.EnableLegacy;
			DisableGateway = config.DisableGateway;
			StartAsService = config.StartAsService;

			EnableNext = config.EnableNext;
			BrokerServer = config.BrokerServer;
			PipeServer = config.PipeServer;
			EnableRdpGC = config.EnableRdpGC;
			IntervalRdpGC = config.IntervalRdpGC;
			EnableCacheWebSgd = config.EnableCacheWebSgd;
			EnableCacheRdp = config.EnableCacheRdp;
			TimeoutCacheRdpActiveSession = config.TimeoutCacheRdpActiveSession;
			TimeoutCacheRdpNoSession = config.TimeoutCacheRdpNoSession;
			EnableSingleConnection = config.EnableSingleConnection;

			AlyantePath = config.AlyantePath;

			IsXmlSessionFileMode = config.IsXmlSessionFileMode;
			IsTpCommandCrypted = config.IsTpCommandCrypted;

			CacheRdpPoolSize = config.CacheRdpPoolSize;

			KeyboardDefault = config.KeyboardDefault;
		}
	}
}
