namespace EvvaTro.SystemInterfaces
{
    public interface IBaseCachingProvider
    {
        void AddItem(string key, object value, long scadenza = 60 * 1000);
        object GetItem(string key);
        object GetItem(string key, bool remove);
    }

    public interface IHypermediaCachingProvider : IBaseCachingProvider
    {
    }

    public interface IWebSgdCachingProvider : IBaseCachingProvider
    {
    }
}
