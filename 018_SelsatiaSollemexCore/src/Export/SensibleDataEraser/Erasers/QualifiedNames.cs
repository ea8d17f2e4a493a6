// ReSharper disable InconsistentNaming

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser.Erasers
{
    /// <summary>
    /// Lower-case folder names used as literal path segments in the erasers' Match patterns, placed
    /// between $GUID folders, as in projects/$guid/addresses/$guid.xml.
    /// </summary>
    public class QualifiedNames
    {
        public const string Projects = "projects";

        public const string ProjectParts = "projectparts";

        public const string Devices = "devices";

        public const string SubDevices = "subdevices";

        public const string Users = "users";

        public const string AlarmSystemRules = "alarmsystemrules";

        public const string AlarmSystemRuleTargets = "alarmsystemruletargets";

        public const string TypedElements = "typedelements";

        public const string Addresses = "addresses";

        public const string Groups = "groups";

        public const string Applications = "applications";

        public const string Dualtecartifacts = "dualtecartifacts";

        public const string CommissioningSnapshots = "commissioningsnapshots";

        /// <summary>
        /// Deepest segment of the generic-component pattern, reached via projectparts, devices and
        /// subdevices, each followed by a GUID folder.
        /// </summary>
        public const string GenericComponents = "genericcomponents";

        public const string Components = "components";
    }
}
