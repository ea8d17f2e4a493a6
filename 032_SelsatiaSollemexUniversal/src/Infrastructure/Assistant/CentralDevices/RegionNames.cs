/*
 * String constants naming the four regions of the central devices assistant step; because they are
 * const, their values are compiled into every assembly that uses them.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant.CentralDevices
{
    public static class RegionNames
    {
        public const string Library = "AssistantCentralDevicesLibrary";
        public const string Details = "AssistantCentralDevicesDetails";
        public const string Navigation = "AssistantCentralDevicesNavigation";
        public const string Header = "AssistantCentralDevicesHeader";
    }
}
