/*
 * Remote access modes for a project, each tagged with a LocalizableDescription naming a key in the
 * Resources class for its display text. The alias inside the namespace makes typeof(Resources)
 * bind to that class and not to the Selsatia.Sollemex.Resources namespace of the same name.
 */
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Attributes;


namespace Selsatia.Sollemex.Core.Ui.Project
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    public enum VpnTypes
    {
        /// <summary>
        /// As the first member, NoVpn is the enum's default value zero.
        /// </summary>
        [LocalizableDescription("VpnTypesRemoteAccessDisabled", typeof(Resources))]
        NoVpn,

        [LocalizableDescription("VpnTypesSecureDeviceAccess", typeof(Resources))]
        SecureDeviceAccess,

        [LocalizableDescription("VpnTypesOpenVpnwithSelsatiaPortal", typeof(Resources))]
        OpenVpnwithSelsatiaPortal,

        [LocalizableDescription("VpnTypesOpenVpnwithoutSelsatiaPortal", typeof(Resources))]
        OpenVpnwithoutSelsatiaPortal,

        [LocalizableDescription("VpnTypesOpenDynamisDns", typeof(Resources))]
        DynamisDns
    }
}
