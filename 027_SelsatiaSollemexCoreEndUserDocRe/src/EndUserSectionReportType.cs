/*
 * Lists the section kinds of the end-user report; section factories and report information objects
 * identify sections by these values.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public enum EndUserSectionReportType
    {
        Main,
        AppIntro,
        Users,
        AppTiles,
        SensorAndConsumer,
        Scenes,
        Sonos,
        Hue,
        AppNewConsumer,
        Enet,
        FunctionTimer,
        RemoteAccess,
        InstallerAccess
    }
}
