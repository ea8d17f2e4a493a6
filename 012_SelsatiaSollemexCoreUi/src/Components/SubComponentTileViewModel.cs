/*
 * Backs a subcomponent tile, sharing the component tile base class but taking no drops of its own.
 * Whether the tile is deletable and draggable is fixed in the constructor from whether the
 * component service reports the model as a contained component. The create command is never
 * executable. The subcomponent type is resolved lazily: on the first request a repository is
 * opened, the parent component and physical device are read, and the type is looked up in the
 * device's package. The explicit IStructureItem and INotifyActionPerformed members only forward to
 * the base class.
 */
using System;
using System.Windows.Input;
using Prism.Regions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Selsatia.Sollemex.Core.Ui.Components;
using Selsatia.Sollemex.Core.Contracts.Buildings;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    public class SubComponentTileViewModel : ComponentTileViewModelBase<ISubComponentModel>, ISubComponentTileViewModel
    {
        /// <summary>
        /// Filled on first use of GetSubComponentType and cached afterwards; with Lazy's default
        /// thread-safe mode, an exception from the lookup is cached too and rethrown on later
        /// calls.
        /// </summary>
        private readonly Lazy<SubComponentType> subComponentType;

        public SubComponentTileViewModel(
            ISubComponentModel model,
            IActionMessage messageProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            IFocusSelectionBuffer selectionBuffer,
            IVisualizationIconResolver visualizationIconResolver,
            IComponentChildCollectionResolver componentChildCollectionResolver,
            IComponentService componentService,
            ITransferObjectFactory transferObjectFactory,
            IProjectDevicePackageCollection projectDevicePackageCollection,
            IRepositoryFactory repositoryFactory,
            IRegionManager regionManager,
            Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator,
            IBuildingZoomViewLeafNavigator openLeafView)
            : base(model, messageProvider, navigationRequestPerformer, selectionBuffer, visualizationIconResolver, componentChildCollectionResolver, componentService,
                transferObjectFactory, regionManager, genericRenameEntityHandlerCreator, openLeafView)
        {
            // Always the plain component sidebar, with no project-dependent choice.
            SidebarViewName = ViewNames.ComponentSideBarView;
            // Both flags come from the same check, so a contained component is neither deletable
            // nor a drag source; this is decided once and not refreshed.
            IsDeletable = IsDragSource = !ComponentService.IsContainedComponent(Model);

            // CanExecute always returns false, so the empty execute action is never invoked.
            this.CreateCommand = new RelayCommand(
                ignore => { }, ignore => false);

            // The parent component supplies the device-instance TypeUrn and the parent physical
            // device supplies the PackageId. The package is then indexed by that id and searched
            // for the subcomponent matching both the instance TypeUrn and this model's TypeUrn.
            subComponentType = new Lazy<SubComponentType>(() =>
            {
                // The repository exists only for this lookup and is disposed when the type has
                // been found.
                using (var repository = repositoryFactory.CreateRepository())
                {
                    var deviceinstance = repository.GetParent<IComponentModel>(Model);
                    var deviceModel = repository.GetParent<IPhysicalDeviceModel>(Model);
                    var packageData = projectDevicePackageCollection[deviceModel.PackageId];
                    return packageData.GetSubComponentByTypeUrn(deviceinstance.TypeUrn, Model.TypeUrn).Type;
                }
            });
        }

        /// <summary>
        /// The first call performs the repository and package lookup; later calls return the cached
        /// type.
        /// </summary>
        public SubComponentType GetSubComponentType()
        {
            return this.subComponentType.Value;
        }

        /// <summary>
        /// This member and those below implement IStructureItem explicitly by forwarding to the
        /// base class, so interface access and base access share state.
        /// </summary>
        bool IStructureItem.IsSelected
        {
            get { return base.IsSelected; }
            set { base.IsSelected = value; }
        }

        string IStructureItem.TinyTileContextMenu
        {
            get { return base.TinyTileContextMenu; }
        }

        string IStructureItem.BigTileContextMenu
        {
            get { return base.BigTileContextMenu; }
        }

        string IStructureItem.BigTileMenu
        {
            get { return base.BigTileMenu; }
        }

        string IStructureItem.ContainerControlName
        {
            get { return base.ContainerControlName; }
            set { base.ContainerControlName = value; }
        }

        bool IStructureItem.IsDragSource
        {
            get { return base.IsDragSource; }
            set { base.IsDragSource = value; }
        }

        bool IStructureItem.ShowTileUnavailableMarker
        {
            get { return base.ShowTileUnavailableMarker; }
        }

        bool IStructureItem.ShowTileMarker
        {
            get { return base.ShowTileMarker; }
        }

        string IStructureItem.TileMarkerToolTipText
        {
            get { return base.TileMarkerToolTipText; }
        }

        bool IStructureItem.ClearMultiSelectionOnDrag
        {
            get { return base.ClearMultiSelectionOnDrag; }
            set { base.ClearMultiSelectionOnDrag = value; }
        }

        ICommand IStructureItem.OpenCommand
        {
            get { return base.OpenCommand; }
        }

        ICommand IStructureItem.RenameCommand
        {
            get { return base.RenameCommand; }
        }

        ICommand IStructureItem.ShowDetailsCommand
        {
            get { return base.ShowDetailsCommand; }
        }

        bool IStructureItem.IsInView
        {
            get { return base.IsInView; }
            set { base.IsInView = value; }
        }

        bool IStructureItem.IsTinyTile
        {
            get { return base.IsTinyTile; }
            set { base.IsTinyTile = value; }
        }

        string IStructureItem.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        bool IStructureItem.IsHighlighted
        {
            get { return base.IsHighlighted; }
            set { base.IsHighlighted = value; }
        }

        ICommand IStructureItem.ResolveWarningCommand
        {
            get { return base.ResolveWarningCommand; }
        }

        bool IStructureItem.IsDeletable
        {
            get { return base.IsDeletable; }
        }

        /// <summary>
        /// Handlers added through the interface are attached to the base event.
        /// </summary>
        event EventHandler<NotifyActionPerformedEventArgs> INotifyActionPerformed.Notification
        {
            add { base.Notification += value; }
            remove { base.Notification -= value; }
        }

        void INotifyActionPerformed.OnNotification(NotifyActionPerformedEventArgs e)
        {
            base.OnNotification(e);
        }
    }
}
