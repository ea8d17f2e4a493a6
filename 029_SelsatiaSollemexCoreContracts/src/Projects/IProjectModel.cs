namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// Project entity with version info. It holds the password, location, time zone, portal, VPN,
    /// NTP and remote access settings, plus the version history.
    /// </summary>
    public interface IProjectModel : IEntityModel, IGdsObject, IProjectVersion
    {
        /// <summary>
        /// Project password; the without-password export exists for this value.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use project password as device password].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use project password as device password]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// Up until now (13.10.2017) we store the device password on project scope for simplicity reasons.
        /// When someone tries to download a device application into a device he has to type in the
        /// password every time. This flag will lead to a situation where the project password will be used
        /// as the device password.
        /// </remarks>
        bool UseProjectPasswordAsDevicePassword { get; set; }

        /// <summary>
        /// Gets or sets the last changed
        /// </summary>
        DateTime LastChanged { get; set; }

        /// <summary>
        /// Gets or sets the CurrentProjectBackground
        /// </summary>
        string[] CurrentProjectBackground { get; set; }

        /// <summary>
        /// Gets or sets the read rest data model
        /// </summary>
        XElement RestDataModel { get; set; }

        /// <summary>
        /// Version and datamodel version history of the project
        /// </summary>
        IProjectVersionHistory VersionHistory { get; set; }

        /// <summary>
        /// Geographic coordinates are stored as strings.
        /// </summary>
        string Latitude { get; set; }
        string Longitude { get; set; }
        /// <summary>
        /// Id of the project time zone.
        /// </summary>
        int TimeZoneId { get; set; }
        bool UseSelsatiaPortal { get; set; }
        bool UseOpenVPN { get; set; }
        /// <summary>
        /// Portal password, stored together with the portal server and host name.
        /// </summary>
        string PortalPassword { get; set; }
        string PortalServer { get; set; }
        string PortalHostName { get; set; }
        /// <summary>
        /// Update interval for the project.
        /// </summary>
        int UpdateInterval { get; set; }
        /// <summary>
        /// VPN ports are stored as strings.
        /// </summary>
        string VpnUserPort { get; set; }
        string VpnInstallerPort { get; set; }
        string VpnServerName { get; set; }
        bool NtpActive { get; set; }
        string NtpServerAddress { get; set; }
        bool IsRemoteAccessActive { get; set; }
        bool TrustedIntercom { get; set; }
        /// <summary>
        /// Marks the project as a SyriTro project; SyriTroAssistantFinished records whether
        /// its assistant has been completed.
        /// </summary>
        bool SyriTro { get; set; }
        bool SyriTroAssistantFinished { get; set; }
        bool RecommendedUpdatesAlways { get; set; }
    }
}
