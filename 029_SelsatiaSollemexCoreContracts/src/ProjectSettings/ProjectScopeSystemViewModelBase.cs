/*
 * Project scope item for one system type that keeps IsChangeAble and IsActive in step with the
 * relation observer's EditableSystems and AvailableSystems. Both observations are registered once
 * in the constructor and again on each RefreshViewModelData, after the base has cleared the
 * listeners.
 */
using System;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public abstract class ProjectScopeSystemViewModelBase : ProjectScopeItemViewModelBase
    {
        private readonly Action addSystemObservation;

        protected ProjectScopeSystemViewModelBase(IProjectScopeRelationObserver projectScopeRelationObserver, SystemTypeEnum systemType)
        {
            SystemType = systemType;
            ItemKey = SystemType.ToString();

            projectScopeRelationObserver.ObserveProjectScope(this);

            // Kept in the base's AddObservation so the base refresh recreates it; the
            // available-systems observation is held privately and added again by the override.
            AddObservation = () =>
            {
                projectScopeRelationObserver.CreateStatic(() => projectScopeRelationObserver.EditableSystems, scope => { UpdateIsChangeAble(scope.EditableSystems.Contains(SystemType)); })
                    .Register(this);
            };
            AddObservation();

            addSystemObservation = () =>
            {
                projectScopeRelationObserver.CreateStatic(() => projectScopeRelationObserver.AvailableSystems,
                        scope => { UpdateIsActive(scope.AvailableSystems.Contains(SystemType)); })
                    .Register(this);
            };
            addSystemObservation();
        }

        public SystemTypeEnum SystemType { get; protected set; }

        public override void RefreshViewModelData()
        {
            base.RefreshViewModelData();
            addSystemObservation?.Invoke();
        }

        /// <summary>
        /// Only ever switches IsActive on; a system that leaves AvailableSystems keeps its current
        /// IsActive value.
        /// </summary>
        private void UpdateIsActive(bool mustBeActive)
        {
            if (mustBeActive) IsActive = true;
        }
    }
}
