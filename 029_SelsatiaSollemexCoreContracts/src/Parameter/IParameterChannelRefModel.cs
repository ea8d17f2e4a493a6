using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// a channel reference parameter: Value holds the URN of the referenced channel, Values the allowed type URNs
    /// </summary>
    public interface IParameterChannelRefModel : IParameterChannelBase, IParameterModel, System.ComponentModel.INotifyPropertyChanged, IWeakEventListenerHost
    {
    }
}
