namespace EvvaTro.GarteLio
{
  using System;
  using System.Runtime.Caching;
  using EvvaTro.TalredexSystemLog;
  using EvvaTro.SystemInterfaces;

  using Newtonsoft.Json.Linq;

  public abstract class CachingProviderBase : IBaseCachingProvider
  {
    protected MemoryCache Cache = new MemoryCache("CachingProvider");
    protected readonly object Padlock = new object();

    /// <summary>
    /// Expiry is in ticks of 100 ns, and -1 means the entry never expires. Add leaves any existing
    /// entry for the key unchanged.
    /// </summary>
    public virtual void AddItem(string key, object value, long scadenza = 60 * 1000)
    {
      lock (this.Padlock)
      {
        this.Cache.Add(key, value, scadenza == -1 ? DateTimeOffset.MaxValue : DateTimeOffset.Now.AddTicks(scadenza));
      }
    }

    public virtual object GetItem(string key)
    {
      return this.GetItem(key, false);
    }

    protected virtual void SetItem(string key, object value, long scadenza)
    {
      lock (this.Padlock)
      {
        // Unlike Add, Set replaces any existing entry for the key.
        this.Cache.Set(key, value, scadenza == -1 ? DateTimeOffset.MaxValue : DateTimeOffset.Now.AddTicks(scadenza));
      }
    }

    protected virtual void RemoveItem(string key)
    {
      lock (this.Padlock)
      {
        this.Cache.Remove(key);
      }
    }

    public virtual object GetItem(string key, bool remove)
    {
      lock (this.Padlock)
      {
        var v = this.Cache[key];
        if (v != null)
        {
          if (remove)
          {
            // The same thread may re-enter Padlock, so this nested lock does not block.
            this.RemoveItem(key);
          }
        }
        else
        {
          // A missing key is logged and null is returned.
          this.WriteToLog("CachingProvider-GetItem: Don't contains key: " + key);
        }

        return v;
      }
    }

    protected void WriteToLog(string text)
    {
      TalredexLogger.Instance().Info(text);
    }
  }
}
