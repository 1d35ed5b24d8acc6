namespace EvvaTro.Shared.ValriTo
{
    /// <summary>
    /// E' lo stato di lavoro del server
    /// </summary>
    public enum ServerStatus : int
    {
        /// <summary>
        /// Implicit values run from Stopped = 0 to Fault = 4, so reordering members shifts them.
        /// </summary>
        Stopped,
        Active,
        Maxsession,
        Deleted,
        Fault
    }
}
