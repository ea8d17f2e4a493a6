/*
 * Extends an assistant step with change notification and three configuration flags: all
 * configured, none configured, device not configured.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    internal interface IAssistantConfigurationStep : IAssistantStep, INotifyPropertyChanged
    {
        bool AllComponentsConfigured { get; }

        bool NoComponentConfigured { get; }
        bool DeviceNotConfigured { get; }
    }
}
