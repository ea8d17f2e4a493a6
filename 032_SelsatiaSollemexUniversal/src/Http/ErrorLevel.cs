namespace Selsatia.Sollemex.Universal.Http
{
    /// <summary>
    /// Outcome of a device request, as a <see cref="HttpClientResult"/> reports it.
    /// </summary>
    public enum ErrorLevel
    {
        // One level: DeviceDataStorageService reports a file the device stored as Information, its readers count Success as done.
        Information,
        Success = Information,
        OK,
        Okay,
        NoError,
        Warning,
        Unauthorized,
        Error,
        Critical,
        Fatal
    }
}
