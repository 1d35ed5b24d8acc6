namespace EvvaTro.SystemInterfaces
{
    public interface IRdpSessionManager
    {
        string GetRdpList();
        string GetRdp(string user);
        bool ActivateWa(string session, string wa);
    }
}
