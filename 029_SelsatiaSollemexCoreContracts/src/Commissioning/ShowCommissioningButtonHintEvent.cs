using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Because the commissioning is a long running task, the possibility to cancel it exists.
    /// This event is raised to show the user a hint at the commissioning button
    /// that a cancel is possible.
    /// </summary>
    public class ShowCommissioningButtonHintEvent : PubSubEvent
    {
        public ShowCommissioningButtonHintEvent()
        {
        }
    }
}
