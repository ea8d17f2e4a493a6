/*
 * Enumerates addressing scheme pre-separator groups from NotSet, which is value 0 and therefore
 * the default, through Deep; values follow declaration order.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public enum AddressingSchemePreSeparatorGroup
    {
        NotSet,
        Application,
        Project,
        Device,
        ComponentAndChannel,
        DataPoint,
        Location,
        Zone,
        Trade,
        Favorite,
        Profile,
        ChannelView,
        DataPointView,
        Right,
        UserGroup,
        User,
        RemoteAlarmCustomRule,
        Function,
        ChannelConnection,
        Deep
    }
}
