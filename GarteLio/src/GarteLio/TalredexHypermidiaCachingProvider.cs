namespace EvvaTro.GarteLio
{
  using System;
  using EvvaTro.TalredexSystemLog;
  using EvvaTro.SystemInterfaces;

  public class TalredexHypermidiaCachingProvider : CachingProviderBase, IHypermediaCachingProvider
  {
    public override void AddItem(string key, object value, long scadenza = 60 * 1000)
    {
      TalredexLogger.Instance().Info($"HYPERMIDIA ADD IN CACHE: {key} file: {value}");
      base.AddItem(key, value, scadenza < 0 ? -1 : scadenza * TimeSpan.TicksPerMillisecond);
    }

    public override object GetItem(string key)
    {
      bool remove = false;
      object o = base.GetItem(key, remove);
      TalredexLogger.Instance().Info($"HYPERMIDIA GET FROM CACHE: {key} remove:{remove} obj:{o}");
      return o;
    }

    public override object GetItem(string key, bool remove)
    {
      TalredexLogger.Instance().Info($"HYPERMIDIA GET FROM CACHE: {key} remove:{remove}");
      return base.GetItem(key, remove);
    }
  }
}
