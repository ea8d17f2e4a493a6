using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// A component's configuration result in version 2 of the components state channel.
    /// </summary>
    internal interface IConfigurationResultV2 : IConfigurationResult, INotifyPropertyChanged
    {
        string Classification { get; set; }
    }
}
