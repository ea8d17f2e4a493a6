/*
 * View model for one channel ref type: its name, reference URN, an add command and a WPF
 * visibility.
 */
using System.Windows;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IChannelRefTypeViewModel
    {
        string Name { get; }
        string ReferenceUrn { get; }
        ICommand AddCommand { get; }
        Visibility Availability { get; }
    }
}
