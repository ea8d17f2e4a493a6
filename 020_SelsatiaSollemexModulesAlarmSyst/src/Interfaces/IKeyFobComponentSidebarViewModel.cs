/*
 * Sidebar view model for key fobs, typed over plain IChannelModel channels. It adds four read-only
 * key function strings, one of which covers the third and fourth keys together.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

    public interface IKeyFobComponentSidebarViewModel : IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>
    {
        string FirstKeyFunction { get; }
        string SecondKeyFunction { get; }
        string ThirdKeyFunction { get; }
        string ThirdAndFourthKeyFunction { get; }
    }
}
