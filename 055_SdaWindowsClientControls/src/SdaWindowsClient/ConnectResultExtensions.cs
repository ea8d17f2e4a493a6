using LibSdaClient;
using SdaWindowsClient.Properties;

namespace SdaWindowsClient
{
    /// <summary>
    /// The texts shown for the relay client's connect results and disconnect reasons.
    /// </summary>
    public static class ConnectResultExtensions
    {
        public static string GetErrorTextForConnectResult(this SdaClient.ConnectResult result, bool qcUsed)
        {
            switch (result)
            {
                case SdaClient.ConnectResult.AuthenticationFailed:
                    return Resources.ConnectResultAuthenticationFailed;
                case SdaClient.ConnectResult.UnknownServiceId:
                    return qcUsed ? Resources.ConnectResultUnknownQuickConnectId : Resources.ConnectResultUnknownServiceId;
                case SdaClient.ConnectResult.ServiceNotConnected:
                    return Resources.ConnectResultServiceNotConnected;
                case SdaClient.ConnectResult.Timeout:
                case SdaClient.ConnectResult.HubTimeOut:
                case SdaClient.ConnectResult.WebserverTimeout:
                    return Resources.ConnectResultTimeout;
                default:
                    return string.Format(Resources.ConnectResultFailed, result);
            }
        }

        public static string GetErrorTextForDisconnectReason(this SdaClient.DisconnectReason reason)
        {
            return reason == SdaClient.DisconnectReason.ConnectionLost
                ? Resources.DisconnectReasonConnectionLost
                : reason.ToString();
        }
    }
}
