/*
 * Base view model for a component tile in the structure view, wrapping a component model of type T
 * and exposing its name, icon, smart index, children and tile commands. The constructor stores the
 * services, sets the shared menu keys and commands, and assigns the icon once. It then registers
 * observers so that changes to the model's IconId, EntityName and SmartIndex re-resolve the icon
 * or raise PropertyChanged for Name and SmartIndex. Children are fetched from the child collection
 * resolver on first access, wrapped in a ghost preview collection and sorted by SmartIndex. Show
 * details navigates a sidebar region to the component's view, open goes to the leaf navigator, and
 * rename writes the component id into the focus selection buffer.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Contracts.ViewModel;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Prism.Interactivity.InteractionRequest;
using Prism.Regions;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Components
{
	public abstract class ComponentTileViewModelBase<T> : GenericRenamableStructureItemBase,
	                                                      IComponentTileViewModelBase<T>
		where T : class, IServiceObject, IComponentModelBase
	{
		private readonly INavigationRequestPerformer navigationRequestPerformer;
		private readonly IVisualizationIconResolver visualizationIconResolver;
		private readonly IComponentChildCollectionResolver componentChildCollectionResolver;
		private readonly ITransferObjectFactory           transferObjectFactory;
		private readonly IRegionManager                   regionManager;
		private readonly IBuildingZoomViewLeafNavigator   openLeafView;

		/// <summary>
		/// Created by the SmartIndex getter on first read and cached after that.
		/// </summary>
		private SmartIndex                 smartIndex;
		/// <summary>
		/// This and childItems stay null until Children or ChildItems is first read.
		/// </summary>
		private GhostPreviewCollection     children;
		private IObservableCollection<IViewModel> childItems;

		protected ComponentTileViewModelBase(T                                                                                                model,
		                                     IActionMessage                                                                                   messageProvider,
		                                     INavigationRequestPerformer                                                                      navigationRequestPerformer,
		                                     IFocusSelectionBuffer                                                                            selectionBuffer,
		                                     IVisualizationIconResolver                                                                       visualizationIconResolver,
		                                     IComponentChildCollectionResolver                                                                componentChildCollectionResolver,
		                                     IComponentService                                                                                componentService,
		                                     ITransferObjectFactory                                                                           transferObjectFactory,
		                                     IRegionManager                                                                                   regionManager,
		                                     Func<ErrorsContainer<string>, IEntityModel, string, Action<IRepository>, IGenericRenameEntityHandler> genericRenameEntityHandlerCreator,
		                                     IBuildingZoomViewLeafNavigator                                                                   openLeafView)
			: base(model,
			       genericRenameEntityHandlerCreator)
		{
			Model                               = model;
			MessageProvider                     = messageProvider;
			this.navigationRequestPerformer     = navigationRequestPerformer;
			this.visualizationIconResolver      = visualizationIconResolver;
			this.componentChildCollectionResolver = componentChildCollectionResolver;
			this.transferObjectFactory          = transferObjectFactory;
			this.regionManager                  = regionManager;
			this.openLeafView                   = openLeafView;
			ComponentService                    = componentService;

			// All three menu keys name the same resource, so big and tiny tiles show the same
			// component menu.
			BigTileContextMenu                  = "ComponentMenu";
			BigTileMenu                         = "ComponentMenu";
			TinyTileContextMenu                 = "ComponentMenu";
			IsDragSource                        = true;
			DeleteBuildingPartConfirmationRequest = null;

			// The command parameter is the sidebar region name; a parameter that is not a string
			// reaches ShowDetails as null because of the as cast.
			ShowDetailsCommand = new RelayCommand(regionName => ShowDetails(regionName as string), regionName => true, false);
			OpenCommand        = new RelayCommand(_ => ShowLeafContent(), canExecute => false, true);
			// Executing rename only writes this component's id into the selection buffer passed to
			// the constructor.
			RenameCommand      = new RelayCommand(_ => selectionBuffer.Id = Id, false);

			// Resolves the icon now, so Icon has a value before any IconId change is observed.
			AssignIcons();

			// Each observer is registered against this instance and maps one model property change
			// to a refresh here; for example, a new IconId re-runs AssignIcons and replaces Icon.
			PropertyObserverFactory.CreateStatic(Model,
			                                     () => Model.IconId,
			                                     _ => AssignIcons()).Register(this);

			PropertyObserverFactory.CreateStatic(Model,
			                                     () => Model.EntityName,
			                                     ignore => this.RaisePropertyChanged(() => Name, RaisePropertyChanged)).Register(this);

			// Raising SmartIndex makes bindings re-read through the cached wrapper, which reads
			// Model.SmartIndex on demand.
			PropertyObserverFactory.CreateStatic(Model,
			                                     () => Model.SmartIndex,
			                                     _ => this.RaisePropertyChanged(() => SmartIndex, RaisePropertyChanged)).Register(this);
		}

		public ICommand CreateCommand { get; set; }

		public ISmartIndex SmartIndex
		{
			// The wrapper holds delegates rather than a value, so reads and writes always go to
			// Model.SmartIndex; only the wrapper object is cached.
			get { return smartIndex ?? (smartIndex = new SmartIndex(() => Model.SmartIndex, newValue => Model.SmartIndex = newValue)); }
		}

		public IIdObject Id => Model.Id;

		public override IGhostPreviewCollection Children
		{
			get
			{
				if (children.IsNulll())
				{
					// children must be assigned before ApplySorting runs, because ApplySorting
					// reads Children again; without this assignment that read would re-enter this
					// branch endlessly.
					children = new GhostPreviewCollection(ChildItems);
					ApplySorting();
				}

				return children;
			}
		}

		public IObservableCollection<IViewModel> ChildItems
		{
			// The resolver is asked only once per instance; later reads return the same
			// collection.
			get { return childItems ?? (childItems = componentChildCollectionResolver.GetChildren(Model)); }
		}

		public string ActionMessage => MessageProvider.Message;

		public bool ShowWarningIcon => false;

		public int ColorCode => 2;

		public System.Windows.Media.DrawingBrush WarningIcon => null;

		public string Icon
		{
			get { return Get<string>(); }
			set { Set(value); }
		}

		public string BigIcon
		{
			get { return null; }
		}

		/// <summary>
		/// The text shown while dragging is the model's current name.
		/// </summary>
		public string DragDropMessage => Model.EntityName;

		protected string SidebarViewName { get; set; }

		public InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest
		{
			get { return Get<InteractionRequest<Confirmation>>(); }
			private set { Set(value); }
		}

		public object SelectedSecurityArea
		{
			get { return null; }
		}

		public Visibility ShowSecurity
		{
			get { return Visibility.Collapsed; }
		}

		protected IComponentService ComponentService { get; }

		protected IActionMessage MessageProvider { get; }

		public T Model { get; }

		/// <summary>
		/// These explicit IStructureItem members forward straight to the base class, so callers
		/// using the interface and callers using the class see the same state.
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
		/// GetType() returns the runtime type, so the transfer object records the concrete subclass
		/// name rather than this base class name.
		/// </summary>
		public ITransferObject CreateTransferObject()
		{
			return transferObjectFactory.Create(Model, GetType().Name);
		}

		public override string ToString()
		{
			return Model.EntityName;
		}

		/// <summary>
		/// Returns null rather than throwing when Model is not a T1.
		/// </summary>
		public T1 GetModel<T1>() where T1 : class
		{
			return Model as T1;
		}

		/// <summary>
		/// withoutBreadCrumb is handed to the leaf navigator unchanged.
		/// </summary>
		public void ShowLeafContent(bool withoutBreadCrumb = false)
		{
			openLeafView.Execute("there is currently no leaf view implemented so we just say 'can not navigate in the command'", Id, withoutBreadCrumb);
		}

		private void ShowDetails(string sideBarRegion)
		{
			// The null-conditional access skips the removal when there is no region manager or
			// region collection.
			regionManager?.Regions?.Remove("SlotTableRegion");

			// Falls back to the parameter host sidebar view when a subclass has not set
			// SidebarViewName.
			navigationRequestPerformer.PerformNavigation(SidebarViewName ?? "ParameterHostSidebarView", sideBarRegion, Id, true);
		}

		private void AssignIcons()
		{
			// Maps the model's IconId to a resource key that the view can look up.
			Icon = visualizationIconResolver.GetIconResourceKey(Model.IconId);
		}

		private void ApplySorting()
		{
			// define the SortDescriptions to show the children by default in a sorted way
			var defaultView = CollectionViewSource.GetDefaultView(Children);
			// The sort is added to the default collection view of Children, so bindings using that
			// view show ascending SmartIndex order; for example, indices 3, 1, 2 appear as 1, 2,
			// 3. This runs only once, when children is first built.
			defaultView.SortDescriptions.Add(new SortDescription("SmartIndex", ListSortDirection.Ascending));
		}

		/// <summary>
		/// Handlers added through the interface attach to the base class event, so the
		/// OnNotification call below reaches them.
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
