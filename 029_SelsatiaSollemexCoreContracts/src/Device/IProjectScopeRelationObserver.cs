/*
 * Watches a project scope item view model and exposes which system types and application types are
 * available and which are editable, with change notification.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IProjectScopeRelationObserver : INotifyPropertyChanged
   {
      IEnumerable<SystemTypeEnum> EditableSystems { get; }
      IEnumerable<ApplicationType> EditableApplications { get; }
      IEnumerable<SystemTypeEnum> AvailableSystems { get; }
      IEnumerable<ApplicationType> AvailableApplications { get; }

      void ObserveProjectScope(IProjectScopeItemViewModel instance);
   }
}
