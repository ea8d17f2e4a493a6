/*
 * Version 2 JSON result: adds a classification and property-change notification.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IJSonConfigurationResultV2 : IJSonConfigurationResult, INotifyPropertyChanged
    {
        string Classification { get; set; }
    }
}
