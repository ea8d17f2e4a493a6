namespace Selsatia.Sollemex.Universal.Infrastructure
{
    /// <summary>
    /// Kind of a message shown in the info bar; the names the parts use for the same kind are kept
    /// side by side.
    /// </summary>
    public enum InfoMessageEventLevel
    {
        Message,
        Info,
        Information,
        INFO,
        Debug,
        Success,
        OK,
        Warning,
        Warn,
        WARN,
        Error,
        ERROR,
        ABORT,
        Cancelled,
        Deactivated,
        Full,
        StatusBar
    }
}
