/*
 * Base view model for a project-scope item tied to one application type, keyed by that type's
 * name. The constructor registers the item with the relation observer. It then installs two
 * property observers at once: editable applications decide whether the item can be changed, and
 * available applications can switch the item off.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using System;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Helper;

    public abstract class ProjectScopeApplicationViewModelBase : ProjectScopeItemViewModelBase
    {
        private readonly Action addSystemObservation;

        protected ProjectScopeApplicationViewModelBase(IProjectScopeRelationObserver projectScopeRelationObserver, ApplicationType applicationType)
        {
            this.ApplicationType = applicationType;
            this.ItemKey = this.ApplicationType.ToString();
            projectScopeRelationObserver.ObserveProjectScope(this);

            this.AddObservation = () =>
            {
                PropertyObserverFactory.CreateStatic(projectScopeRelationObserver, () => projectScopeRelationObserver.EditableApplications,
                    scope => this.UpdateIsChangeAble(scope.EditableApplications.Contains(this.ApplicationType))).Register(this);
            };
            this.AddObservation.Invoke();
            this.addSystemObservation = () =>
            {
                PropertyObserverFactory.CreateStatic(projectScopeRelationObserver, () => projectScopeRelationObserver.AvailableApplications,
                    scope => this.UpdateIsActive(scope.AvailableApplications.Contains(this.ApplicationType))).Register(this);
            };

            this.addSystemObservation.Invoke();
        }

        public ApplicationType ApplicationType { get; }

        public override void RefreshViewModelData()
        {
            base.RefreshViewModelData();
            // A refresh registers a new availability observer so that the current availability is
            // applied again. The null check covers a refresh that arrives before the constructor
            // assigns the field.
            this.addSystemObservation?.Invoke();
        }

        /// <summary>
        /// Availability can only turn the item off. An unavailable application sets IsActive to
        /// false, but becoming available never sets it back to true.
        /// </summary>
        private void UpdateIsActive(bool canBeActive)
        {
            if (!canBeActive)
            {
                this.IsActive = false;
            }
        }
    }
}
