/*
 * Holds a project's settings as properties and fills in defaults when it is constructed. Most
 * properties read and write through the base class's Get and Set store. RestDataModel,
 * VersionHistory and ForeignUrnAssociationCollection are plain C# properties and stay outside that
 * store. The constructor stamps the current component and data-model versions, then replaces an
 * update interval below 1 with 15. It also replaces a VPN port string that does not parse as an
 * integer with a default.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Project.Managment
{
    public class ProjectModel : EntityModelBase, IProjectModel
    {
        /// <summary>
        /// String, not int, because VpnInstallerPort and VpnUserPort are string properties; the
        /// constructor only checks that they parse as integers.
        /// </summary>
        private const string DefaultVpnInstallerPort = "1194";
        private const string DefaultVpnUserPort = "1195";

        public ProjectModel(IIdObject idObject) : base(idObject)
        {
            Version = Selsatia.Sollemex.Universal.Version.ComponentVersions.Obvobex;
            DataModelVersion = Selsatia.Sollemex.Universal.Version.ComponentVersions.DataModel;
            // ForeignUrnAssociationCollection is get-only, so this empty array is its value for
            // the object's whole life.
            ForeignUrnAssociationCollection = new QualifiedName[0];

            // Any stored value below 1 becomes 15, so an unset 0 or a stored -3 both end up as 15.
            // A value of 1 or more is kept.
            if (UpdateInterval < 1)
            {
                UpdateInterval = 15;
            }

            int result;
            // Only parsing as an integer is checked, not the range. A null or "abc" value is
            // replaced with "1194", while "-5" or "99999" is kept as it is.
            if (!int.TryParse(VpnInstallerPort, out result))
            {
                VpnInstallerPort = DefaultVpnInstallerPort;
            }

            // Same rule as the installer port: a null or non-numeric value such as "x" becomes
            // "1195".
            if (!int.TryParse(VpnUserPort, out result))
            {
                VpnUserPort = DefaultVpnUserPort;
            }

            // Every newly built model starts with an empty history, assigned last, after the
            // stored values are normalised.
            VersionHistory = new ProjectVersionHistory();
        }

        public string Password
        {
            get { return Get<string>();}
            set { Set(value); }
        }

        public bool UseProjectPasswordAsDevicePassword
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public DateTime LastChanged
        {
            get { return Get<DateTime>(); }
            set { Set(value); }
        }

        public Version Version
        {
            get { return Get<Version>(); }
            set { Set(value); }
        }

        /// <summary>
        /// An auto-property, so it is not part of the Get/Set store that the other settings use.
        /// </summary>
        public XElement RestDataModel { get; set; }

        public IProjectVersionHistory VersionHistory { get; set; }

        public Version DataModelVersion
        {
            get { return Get<Version>(); }
            set { Set(value); }
        }

        public string[] CurrentProjectBackground
        {
            get { return Get<string[]>(); }
            set { Set(value); }
        }

        public string Latitude
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string Longitude
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public int TimeZoneId
        {
            get { return Get<int>(); }
            set { Set(value); }
        }
        
        public bool UseSelsatiaPortal
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool UseOpenVPN
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string PortalPassword
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string PortalServer
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public int UpdateInterval
        {
            get { return Get<int>(); }
            set { Set(value); }
        }

        public string LogicalName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        #region Implementation of IGdsObject
        /// <summary>
        /// A fixed prefix shared by every project model, not read from the store.
        /// </summary>
        public string AddressingSchemePrefix => "urn:gds:prj";
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Project;
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

        public string VpnUserPort
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string VpnInstallerPort
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string VpnServerName
        {
            get { return Get<string>();}
            set { Set(value); }
        }

        public bool NtpActive
        {
            get { return Get<bool>();}
            set { Set(value); }
        }

        public string NtpServerAddress
        {
            get { return Get<string>();}
            set { Set(value); }
        }

        public bool IsRemoteAccessActive
        {
            get { return Get<bool>();}
            set { Set(value); }
        }

        public bool TrustedIntercom
        {
            get { return Get<bool>();}
            set { Set(value); }
        }

        public string PortalHostName
        {
            get { return Get<string>();}
            set { Set(value); }
        }

        public bool SyriTro
        {
            get { return Get<bool>();}
            set { Set(value); }
        }

        public bool SyriTroAssistantFinished
        {
            get { return Get<bool>();}
            set { Set(value); }
        }

        public bool RecommendedUpdatesAlways
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        #endregion

        public new void SetForeignUrn(string urn)
        {
        }
    }
}
