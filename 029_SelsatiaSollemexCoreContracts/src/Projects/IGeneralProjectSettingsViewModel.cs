/*
 * View model contract for general project settings. It has one save command for each setting, such
 * as decimal degrees, geographic information, the portal server, host name and password, the
 * update interval, and the VPN server, ports and usage flags. It also has bindable values for some
 * of these settings, a selected time zone, a tab-selection flag, and a method that resets
 * validation errors.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    public interface IGeneralProjectSettingsViewModel
    {
        ICommand SaveDecimalDegreesCommand { get; }
        ICommand SaveGeographicInformationCommand { get; }
        ICommand SavePortalServerCommand { get; }
        ICommand SavePortalPasswordCommand { get; }
        ICommand SaveUpdateIntervalCommand { get; }
        ICommand SavePortalHostNameCommand { get; }
        ICommand SaveUseOpenVPNCommand { get; }
        ICommand SaveUseSelsatiaPortalCommand { get; }
        ICommand SaveVpnServerNameCommand { get; }
        ICommand SaveVpnInstallerPortCommand { get; }
        ICommand SaveVpnUserPortCommand { get; }
        string DecimalDegrees { get; set; }
        int VpnUserPort { get; set; }
        int VpnInstallerPort { get; set; }
        int UpdateInterval { get; set; }
        ITimeZone SelectedTimeZone { get; set; }
        bool IsTabSelected { get; set; }
        void ResetValidationErrors();
    }
}
