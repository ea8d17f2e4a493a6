/*
 * Contract for one tab in the project settings area. It gives a header title and icon resource
 * name, a default-selection flag, the active state and an application observer. Ordering uses a
 * read-only SortIndex and a settable Index, and SaveChanges writes the tab's edits to the
 * repository it is given.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public interface IProjectScopeTabViewModel
    {
        string Title { get; }

        string HeaderIconResourceName { get; }

        bool IsSelectedDefault { get; }
        
        IObvobexApplicationObserver ApplicationObserver { get; }

        bool IsActive { get; }
        
        int SortIndex { get; }
        int Index { get; set; }
        void SaveChanges(IRepository repository);
    }
}
