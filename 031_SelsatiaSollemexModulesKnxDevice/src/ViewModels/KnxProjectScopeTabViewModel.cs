/*
 * Exposes the KNX project scope tab's title, active state and header icon, mirroring the active
 * flag of a datapoint settings model fetched once at construction and re-raising its changes
 * through a weak property-changed subscription.
 */
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Interfaces;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    public class KnxProjectScopeTabViewModel : NotificationObject, IKnxProjectScopeTabViewModel, IWeakEventListener
    {
        private readonly IDatapointSettingsModel model;
        private readonly string headerIcon = string.Empty;

        public KnxProjectScopeTabViewModel(IDatapointSettingsModelProvider modelProvider)
        {
            model = modelProvider.GetModel();

            // A weak listener keeps the model's event from holding this view model alive, and only
            // IsActive changes are delivered.
            PropertyChangedEventManager.AddListener(model, this, nameof(model.IsActive));
        }

        public string Title { get{ return Properties.Resources.KnxScopeTabName; } }

        public bool IsActive { get { return model.IsActive; } }

        public string HeaderIconResourceName { get { return headerIcon; } }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // The model's property and this one share the name IsActive, so the filter compares
            // against this class's own property name.
            if (!((e as PropertyChangedEventArgs).PropertyName == nameof(IsActive))) return false;

            base.RaisePropertyChanged(()=>IsActive);
            return true;
        }
    }
}
