using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    /// <summary>
    /// Named, enable-able setting identified by Index, with change notification.
    /// </summary>
    public interface ISceneSetting : INotifyPropertyChanged
    {
        string Name { get; set; }

        bool Enabled { get; set; }

        int Index { get; set; }
    }
}
