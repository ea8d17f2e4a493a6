namespace Selsatia.Sollemex.Universal.Http
{
    /// <summary>
    /// Outcome of a device request, as a <see cref="HttpClientResult"/> reports it.
    /// </summary>
    public enum ErrorLevel
    {
        Success,
        OK,
        Okay,
        NoError,
        Information,
        Warning,
        Unauthorized,
        Error,
        Critical,
        Fatal
    }
}
