/*
 * Holds the component shown in a device sidebar and keeps its EntityName binding current. The
 * incarnator calls SetCurrentModel, which drops the weak listener on the previous model, listens
 * for EntityName changes on the new one, navigates the sidebar region to the alarm component view
 * for its Id, and raises a change notification. When the model later reports an EntityName change
 * through ReceiveWeakEvent, ReloadModel fetches a fresh copy by Id from a short-lived repository
 * and notifies again. Id and EntityName read the current model, so they fail until SetCurrentModel
 * has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Models;
using Microsoft.Practices.Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class ComponentNavigationViewModel : BindableBase, IComponentNavigationViewModel
    {
        /// <summary>
        /// Default sidebar region, assigned in the constructor and kept unless a caller overwrites
        /// SideBarRegionContainerName before SetCurrentModel.
        /// </summary>
        public const string KnxDeviceSideBarRegion = "KnxDeviceSideBarRegion";
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IWeakPropertyChangedEventManagerProvider propertyChangedEventManagerProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private IComponentModel model;

        private readonly IList<PropertyObserver<IComponentModel>> observersWaitingForRefresh = new List<PropertyObserver<IComponentModel>>();


        public ComponentNavigationViewModel(IWeakPropertyChangedEventManagerProvider propertyChangedEventManagerProvider,
            INavigationRequestPerformer navigationRequestPerformer, IRepositoryFactory repositoryFactory)
        {
            SideBarRegionContainerName = KnxDeviceSideBarRegion;
            this.propertyChangedEventManagerProvider = propertyChangedEventManagerProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.repositoryFactory = repositoryFactory;
        }
        
        /// <summary>
        /// Casts the current model, so reading this before SetCurrentModel throws a
        /// NullReferenceException.
        /// </summary>
        public IIdObject Id
        {
            get { return ((IServiceObject)model).Id; }
        }

        public string EntityName
        {
            get { 
                return ((IComponentModel)model).EntityName; }
        }

        public string SideBarRegionContainerName { get; set; }

        /// <summary>
        /// The order matters: listener swap, then sidebar navigation with the new Id, then the
        /// EntityName notification so bindings read the new model.
        /// </summary>
        public void SetCurrentModel(IServiceObject serviceModel)
        {
            if (model != null)
            {
                observersWaitingForRefresh.Clear();
                // Unsubscribe from the outgoing model first; otherwise its EntityName changes
                // would still reach ReceiveWeakEvent and reload whichever model is current.
                propertyChangedEventManagerProvider.RemoveListener((INotifyPropertyChanged)model, this, "EntityName");
                
            }

            // The cast throws if serviceModel is not an IComponentModel.
            model = (IComponentModel)serviceModel;
            propertyChangedEventManagerProvider.AddListener((INotifyPropertyChanged)model, this, "EntityName");
            ShowComponentDetails();
            RaiseEvents();

        }
        
        /// <summary>
        /// Returns true in every case, so the weak event manager treats each delivered event as
        /// handled; only an EntityName change triggers a reload.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is PropertyChangedEventArgs)
            {
                PropertyChangedEventArgs propertyArgs = e as PropertyChangedEventArgs;
                if (propertyArgs.PropertyName == "EntityName")
                {
                    ReloadModel();
                    return true;
                }
            }
            return true;
        }
        
        #region Private Methods

        private void ReloadModel()
        {
            if (model != null)
            {
                // The repository is disposed as soon as the lookup returns; the field then holds a
                // new instance fetched by the old Id.
                using (var repository = repositoryFactory.CreateRepository())
                {
                    model = repository.GetById<IComponentModel>(((IServiceObject)model).Id);
                    RaiseEvents();
                }
            }
        }
        private void RaiseEvents()
        {
            RaisePropertyChanged(() => this.EntityName);
        }

        private void ShowComponentDetails()
        {
            // Uses the current SideBarRegionContainerName, so the incarnator must set it before
            // calling SetCurrentModel.
            navigationRequestPerformer.PerformNavigation("AlarmComponentSidebarView", SideBarRegionContainerName, ((IServiceObject)model).Id, true);
        }

        #endregion
    }
}
