using Nancy.TinyIoc;

namespace EvvaTro.TalredexIoC
{
    /// <summary>
    /// Il contenitore dei servizi del back end: la partenza registra, i moduli risolvono.
    /// </summary>
    public static class TalredexIoCContainer
    {
        public static readonly TinyIoCContainer TalredexContainer = new TinyIoCContainer();
    }
}
