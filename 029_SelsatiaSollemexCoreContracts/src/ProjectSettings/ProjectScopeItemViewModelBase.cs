/*
 * Base for one item in a project scope list, holding its display data and an active flag and a
 * changeable flag that raise change notifications. Derived classes supply model access, saving and
 * the reaction to IsActive, which SaveIsActiveCommand triggers. They also set AddObservation,
 * which RefreshViewModelData runs again after it disposes the current weak event listeners.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public abstract class ProjectScopeItemViewModelBase : NotifyBindableBase, IProjectScopeItemViewModel
    {
        protected ProjectScopeItemViewModelBase()
        {
            Icon2ResourceKey = "SelsatiaIconGeneralChecked";

            // The command parameter is ignored; running the command only forwards to the derived
            // HandleIsActiveChanged.
            SaveIsActiveCommand = new RelayCommand(ignore =>
            {
                HandleIsActiveChanged();
            });
        }

        public ICommand SaveIsActiveCommand { get; }

        public string ItemKey { get; protected set; }
        public string DisplayName { get; protected set; }
        public string Icon1ResourceKey { get; protected set; }

        /// <summary>
        /// Computed from IsActive and has no change event of its own, so the IsActive setter raises
        /// one for it.
        /// </summary>
        public bool ShowIcon2
        {
            get => IsActive;
        }

        public string Icon2ResourceKey { get; protected set; }
        public string GroupingHeader { get; protected set; }

        public bool IsChangeAble
        {
            get => Get<bool>();
            protected set => Set(value);
        }

        public bool IsSelectedDefault { get; protected set;}

        public bool IsActive
        {
            get => Get<bool>();
            set
            {
                Set(value);
                this.RaisePropertyChanged(() => ShowIcon2, base.RaisePropertyChanged);
            }
        }

        public bool IsAvailable
        {
            get => Get<bool>();
            set => Set(value);
        }

        public int SortIndex { get; protected set; }
        public int GroupingIndex { get; protected set; }
        public IIdObject Id { get; protected set; }

        public abstract T GetModel<T>() where T : class;
        public abstract void SaveChanges(IRepository repository);
        public abstract void HandleIsActiveChanged();

        /// <summary>
        /// Set by derived classes; while it is null, a refresh only clears the listeners.
        /// </summary>
        protected Action AddObservation { get; set; }

        public virtual void RefreshViewModelData()
        {
            // Disposes and clears the current weak listeners, then rebuilds them through
            // AddObservation when it is set.
            WeakEventListenerCollection.DisposeItemsAndClear();
            AddObservation?.Invoke();
        }

        protected void UpdateIsChangeAble(bool changeAble)
        {
            IsChangeAble = changeAble;
        }

        /// <summary>
        /// Raises the change notification of IsChangeAble for derived items that change what it depends on.
        /// </summary>
        protected void IsChangeableChanged()
        {
            this.RaisePropertyChanged(() => IsChangeAble, base.RaisePropertyChanged);
        }
    }
}
