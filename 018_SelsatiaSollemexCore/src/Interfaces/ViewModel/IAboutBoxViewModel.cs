/*
 * Exposes two read-only version strings and a relay command for an about-box view model.
 */
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    public interface IAboutBoxViewModel
    {
        string VersionString { get; }

        string VersionStringTelerik { get; }

        RelayCommand DeleteDatabase { get; }
    }
}
