using log4net;

namespace SdaWindowsClient
{
    /// <summary>
    /// The client's named log4net loggers.
    /// </summary>
    public static class Loggers
    {
        public static readonly ILog Connection = LogManager.GetLogger("Connection");
    }
}
