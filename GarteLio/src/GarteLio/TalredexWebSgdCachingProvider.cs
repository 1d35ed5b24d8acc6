namespace EvvaTro.GarteLio
{
  using System;
  using System.Linq;
  using System.Runtime.Caching;
  using System.Text;
  using EvvaTro.TalredexSystemLog;
  using EvvaTro.SystemInterfaces;
  using Newtonsoft.Json.Linq;

  public class TalredexWebSgdCachingProvider : CachingProviderBase, IWebSgdCachingProvider
  {
    private readonly MemoryCache _respkey;

    private readonly TwebsgdCmd[] _websgdCmd = new[]
    {
      new TwebsgdCmd() { Cmd = "enum_printers", TimeCache = 60 * 60 * 1000 },
      new TwebsgdCmd() { Cmd = "print_get_info", TimeCache = 60 * 60 * 1000 },
      new TwebsgdCmd() { Cmd = "get_media", TimeCache = 60 * 60 * 1000 },
      new TwebsgdCmd() { Cmd = "printer_list", TimeCache = 60 * 60 * 1000 },
      new TwebsgdCmd() { Cmd = "reg_read_value", TimeCache = 5 * 1000 },
      new TwebsgdCmd() { Cmd = "reg_get_folder", TimeCache = 5 * 1000 },
    };

    private StringBuilder _szResp = new StringBuilder(512);

    public TalredexWebSgdCachingProvider()
    {
      this._respkey = new MemoryCache("RespKey");
    }

    public void ClearCache(string session)
    {
      TalredexLogger.Instance().Info($"WEBSGD request cache for session: {session}");
      lock (this.Padlock)
      {
        foreach (var v in this.Cache.Where(c => c.Key.Contains(session)))
        {
          this.Cache.Remove(v.Key);
        }
      }
    }

    public override void AddItem(string key, object value, long scadenza = 60 * 1000)
    {
      TalredexLogger.Instance().Info($"WEBSGD ADD IN CACHE: {key} value: {value}");
      this.SetItem(key, value, scadenza < 0 ? -1 : scadenza * TimeSpan.TicksPerMillisecond);
    }

    public override object GetItem(string key)
    {
      TalredexLogger.Instance().Info($"WEBSGD GET FROM CACHE:{key} remove:{false}");
      return base.GetItem(key, false);
    }

    public override object GetItem(string key, bool remove)
    {
      TalredexLogger.Instance().Info($"WEBSGD GET FROM CACHE:{key} remove:{remove}");
      return base.GetItem(key, remove);
    }

    public void SetItemValue(string session, JObject f)
    {
      TalredexLogger.Instance().Debug("WEBSGD CACHE SetItemValue <START>");
      try
      {
        long scad = 60000;
        string k = session + f["handle"].Value<string>();
        k += f["reqID"].Value<string>();
        var rek = this._respkey.Remove(k);
        TalredexLogger.Instance().Info($"WEBSGD CACHE get from secondary cache key {k} -> {rek}");
        if (rek != null)
        {
          string szref = rek.ToString();
          var res = this._websgdCmd.Where(c => szref.Contains(c.Cmd)).FirstOrDefault();
          if (!string.IsNullOrEmpty(res.Cmd))
          {
            TalredexLogger.Instance().Info($"WEBSGD CACHE get from secondary cache key command {res.Cmd} {res.TimeCache}");
            scad = res.TimeCache;
          }

          TalredexLogger.Instance().Info($"WEBSGD CACHE add resposne in cache {szref} {f}");
          this.AddItem(szref, f, scad);
        }
      }
      catch (Exception e)
      {
        TalredexLogger.Instance().Error("ERROR: ", e);
      }

      TalredexLogger.Instance().Debug("WEBSGD CACHE SetItemValue <EXIT>");
    }

    public string GetItemFromJSon(string session, JObject f)
    {
      TalredexLogger.Instance().Debug("WEBSGD CACHE GetItemFromJSon <START>");
      string res = string.Empty;
      string k = string.Empty;
      try
      {
        k = f.Value<string>("sub");
        if (k == null)
        {
          throw new Exception("Key <sub> not defined !");
        }

        TalredexLogger.Instance().Info("WEBSGD CACHE GetItemFromJSon verifica se comando per cache " + k);
        if (!string.IsNullOrEmpty(this._websgdCmd.Where(x => x.Cmd.Equals(k, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().Cmd))
        {
          try
          {
            string szk = f["parameters"].ToString(Newtonsoft.Json.Formatting.None);
            if (!string.IsNullOrEmpty(szk))
            {
              k += szk;
            }
          }
          catch
          {
          }

          k = session + k;
          TalredexLogger.Instance().Info("WEBSGD CACHE GetItemFromJSon verifica se chiave presente in cache " + k);
          JObject nf = this.GetItem(k) as JObject;
          if (nf == null)
          {
            string s1 = session + f["handle"].Value<string>();
            s1 += f["reqID"].Value<string>();
            TalredexLogger.Instance().Info("WEBSGD CACHE GetItemFromJSon non presente in cache genero chiave secondaria " + s1 + " -> " + k);
            this._respkey.Add(s1, k, DateTimeOffset.Now.AddMilliseconds(30000));
          }
          else
          {
            if (nf.HasValues)
            {
              TalredexLogger.Instance().Info("WEBSGD CACHE GetItemFromJSon presente in cache genero risposta");
              res = this.GenerateResponse(f["handle"].Value<string>(), f["reqID"].Value<string>(), nf["status"].Value<string>(), nf["ret"].ToString(Newtonsoft.Json.Formatting.None));
            }
          }
        }
      }
      catch (Exception e)
      {
        TalredexLogger.Instance().Error("ERROR: ", e);
      }

      TalredexLogger.Instance().Info($"WebSGD cache per key {k} -> {res}");
      TalredexLogger.Instance().Debug("WEBSGD CACHE GetItemFromJSon <EXIT>");
      return res;
    }

    private string GenerateResponse(string handle, string reqId, string status, string data)
    {
      lock (this._szResp)
      {
        try
        {
          this._szResp.Clear();
          TalredexLogger.Instance().Debug($"WEBSGD CACHE Parametri generazione risposta {handle} {reqId} {status} {data}");
          this._szResp.Append("{\"_cx\":1,\"action\":\"websgd\",\"handle\":\"");
          this._szResp.Append(handle);
          this._szResp.Append("\",\"reqID\":\"");
          this._szResp.Append(reqId);
          this._szResp.Append("\",\"status\":");
          this._szResp.Append(status);
          this._szResp.Append(",\"ret\":");
          this._szResp.Append(data);
          this._szResp.Append("}\n");
        }
        catch (Exception e)
        {
          TalredexLogger.Instance().Error("ERROR: ", e);
        }

        return this._szResp.ToString();
      }
    }

    private struct TwebsgdCmd
    {
      public string Cmd;
      public long TimeCache;
    }
  }
}
