/*
 * Describes one breadcrumb entry for an assistant step: its index, name, navigation command and
 * state flags. It raises change notifications, and Activate receives an IAssistantStep.
 */
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantStepViewModel : INotifyPropertyChanged
    {
        int Index { get; set; }
        string Name { get; }
        ICommand MoveToViewCommand { get; }
        bool IsNecessary { get; }
        bool IsActive { get; set; }
        bool Enabled { get; set; }
        bool IsCompleted { get; }
        void Activate(IAssistantStep assistantStep);
    }
}
