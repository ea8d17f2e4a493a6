/*
 * General project settings view model built on the shared Title base. It exposes editable decimal
 * degrees, update interval, time zone and NTP server address, and two save commands, one for
 * decimal degrees and one for geographic information. It also carries the bound project model, a
 * tab-selection flag and a call to refresh its data.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public interface IGeneralProjectSettingsViewModel : IProjectSettingsViewModelBase
    {
        ICommand SaveDecimalDegreesCommand { get; }

        ICommand SaveGeographicInformationCommand { get; }

        string DecimalDegrees { get; set; }

        int UpdateInterval { get; set; }

        ITimeZone SelectedTimeZone { get; set; }

        bool IsTabSelected { get; set; }        

        IProjectModel Model
        {
            get; set;
        }

        string NtpServerAddress { get; set; }

        void RefreshViewModelData();
    }
}
