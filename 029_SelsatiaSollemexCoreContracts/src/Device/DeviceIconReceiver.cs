/*
 * Maps a device type code to an icon resource key. One code has its own key and five codes share
 * another. Null or any other code falls back to the default key.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class DeviceIconReceiver
    {
        public static string GetDeviceIconResource(string deviceType)
        {
            if (deviceType != null)
            {
                switch (deviceType)
                {
                    case "GIALRMKXIP":
                        return "SelsatiaIconAlarmMainUnit";
                    case "GILOMOKX01":
                    case "GIGSRVKX02":
                    case "GIBDEVDC01":
                    case "GISDAIKX01":
                    case "GISDAIKX03":
                        return "SelsatiaIconDeviceREG";
                }
            }

            return "SelsatiaIconTodo";
        }
    }
}
