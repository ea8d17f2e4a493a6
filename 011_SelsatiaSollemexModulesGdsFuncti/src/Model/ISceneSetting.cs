/*
 * Contract for a setting that can be notified, with an identity, a name, an enabled flag and an
 * index.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    public interface ISceneSetting : INotifyPropertyChanged
    {
        IIdObject Id { get; }

        string Name { get; set; }

        bool Enabled { get; set; }

        int Index { get; set; }
    }
}
