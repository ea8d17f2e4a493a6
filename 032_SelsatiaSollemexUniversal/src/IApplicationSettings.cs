using System;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Settings of the program that the shared code reads, implemented by ApplicationSettings.
    /// </summary>
    public interface IApplicationSettings
    {
        string DevicePackagesReleaseNotesUrl { get; }

        string ObvobexReleaseNotesUrl { get; }

        Uri ReleaseInformationUri { get; }

        uint SdaTimeout { get; }

        bool IgnoreProxyForDeviceCommunication { get; }
    }
}
