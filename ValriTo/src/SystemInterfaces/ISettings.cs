namespace EvvaTro.SystemInterfaces
{
    public interface ISettings
    {
        string ImgSavePath { get; }
        int ContextLogLevel { get; set; }
        string BasePathOfConfig { get; }
        void FillWith(string jsonData);
    }
}
