/*
 * Presents a function timer as a tree item whose children are its timer configurations, wrapped as
 * setting view models in Index order and numbered from 1. It watches the timer's configuration
 * collection and its Enabled flag: a collection change rebuilds the children, and an Enabled
 * change re-registers the observers and repeats the parent lookup. The parent is the first
 * function associated through the repository. From it come the type, via the category service, and
 * the location, via a location helper, which together form the displayed "function (location)"
 * name. Enabling, disabling and deleting each go through a functional channel service created with
 * a message key and the item's name.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
	public class FunctionTimerViewModel : FunctionalItemViewModelBase, IFunctionTimerViewModel, IFunctionalItemViewModel, ITreeViewItem, IViewModel, INotifyPropertyChanged
	{
		
		public FunctionTimerViewModel(IFunctionTimerModel model, IFunctionalChannelServiceFactory channelServiceFactory, ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory, IFocusSelectionBuffer focusSelectionBuffer, IRepositoryFactory repositoryFactory, ISetCategoryAndTypeService setCategoryAndTypeService, Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator, Func<ICommand, Func<string>, ICommandMessageDecorator> createCommandMessageDecorator) : base(focusSelectionBuffer)
		{
			this.childrenEnabledObserver = new WeakEventListenerCollection();
			this.repositoryFactory = repositoryFactory;
			this.setCategoryAndTypeService = setCategoryAndTypeService;
			this.locationInfoHelperCreator = locationInfoHelperCreator;
			this.functionalChannelServiceFactory = channelServiceFactory;
			this.timerAndSceneSettingViewModelFactory = timerAndSceneSettingViewModelFactory;
			this.Model = model;
			this.Id = model.Id;
			this.DeleteCommand = new RelayCommand(delegate(object _)
			{
				this.DeleteFunctionTimerModel();
			}, false);
			// Without a decorator factory, AddCommand stays null. Otherwise it wraps a relay
			// command with an empty body and an empty message.
			this.AddCommand = ((createCommandMessageDecorator != null) ? createCommandMessageDecorator(new RelayCommand(delegate(object _)
			{
			}, false), () => string.Empty) : null);
			this.AddCommandString = Resources.Resources.CreateTimeConfiguration;
			// Observers and children are set up before the parent lookup, and UpdateName runs last
			// so the name also exists when no function is found.
			this.ReInitializeObserver();
			this.LoadChildren();
			this.LoadParents();
			this.UpdateName();
			this.SetAutomationId(model.LogicalName);
		}

		
		public bool HasSettings
		{
			// True as soon as at least one timer configuration produced a child view model.
			get { return this.Children.Any<IFunctionalItemViewModel>(); }
		}

		
		public IFunctionModel FunctionModel { get; private set; }

		
		public IIdObject Id { get; }

		
		public IFunctionTimerModel Model { get; }

		
		public override IObservableCollection<IFunctionalItemViewModel> Children
		{
			get { return this.children; }
		}

		
		public string LocationName
		{
			get { return this.Get<string>("LocationName"); }
			set { this.Set<string>(value, "LocationName"); }
		}

		
		public IEnumerable<string> LocationNamesRepresentation
		{
			get { return this.Get<IEnumerable<string>>("LocationNamesRepresentation"); }
			set { this.Set<IEnumerable<string>>(value, "LocationNamesRepresentation"); }
		}

		public string Type
		{
			get { return this.Get<string>("Type"); }
			set { this.Set<string>(value, "Type"); }
		}
		
		public bool Enabled
		{
			get
			{
				// A single enabled child makes the whole timer Enabled. A child with a null model
				// counts as disabled.
				return this.children.Any((ITimerSettingViewModel child) => ((ISceneSetting)child.Model)?.Enabled ?? false);
			}
		}


		public override bool CanAdd
		{
			get { return false; }
		}

		
		public T GetModel<T>() where T : class
		{
			return this.Model as T;
		}

		
		public override void UpdateDetailView()
		{
			this.UpdateName();
		}

		
		public void ToggleEnabled()
		{
			// The message key reflects the state before the toggle, so an enabled timer logs
			// FunctionTimerDisabled.
			using (IFunctionalChannelService service = this.functionalChannelServiceFactory.Create(this.Enabled ? "FunctionTimerDisabled" : "FunctionTimerEnabled", new string[] { this.Name }))
			{
				// Every child gets the same inverted value. For example, with two children of
				// which one is enabled, Enabled is true, so both are deactivated.
				bool value = !this.Enabled;
				foreach (ITimerSettingViewModel child in this.children)
				{
					service.DeActivateTimeOrSceneSetting(this.Model, child.Model, value);
				}
			}
		}

		
		public void DeleteFunctionTimerModel()
		{
			using (IFunctionalChannelService service = this.functionalChannelServiceFactory.Create("FunctionTimerDeleted", new string[] { this.Name }))
			{
				service.ResetFunctionTimer(this.Model);
			}
		}

		private void LoadChildren()
		{
			this.children = new SelsatiaObservableCollection<ITimerSettingViewModel>();
			this.children.AddRange(this.GetChildren());
		}

		
		private void LoadParents()
		{
			using (IRepository repository = this.repositoryFactory.CreateRepository())
			{
				// Only the first function linked through ChannelViewsToFunctionTimerChannels is
				// used. With no repository or no link, FunctionModel is null, and no type,
				// location or name observers are set up.
				this.FunctionModel = ((repository != null) ? repository.GetAssociatedEntities<IFunctionModel>(this.Model, Universal.Types.QualifiedName.ChannelViewsToFunctionTimerChannels).FirstOrDefault<IFunctionModel>() : null);
				if (this.FunctionModel != null)
				{
					this.locationInfoHelper = this.locationInfoHelperCreator(this.FunctionModel);
					// Only the type callback is used; the category value is discarded.
					this.setCategoryAndTypeService.SetCategoryAndType(this.FunctionModel, delegate(string _)
					{
					}, delegate(string type)
					{
						this.Type = type;
					}, this);
					PropertyObserverFactory.CreateStatic<IFunctionModel>(this.FunctionModel, () => this.FunctionModel.EntityName, delegate(IFunctionModel _)
					{
						this.UpdateName();
					}, false).Register(this);
					PropertyObserverFactory.CreateStatic<ILocationInfoHelper>(this.locationInfoHelper, () => this.locationInfoHelper.OwnLocation, delegate(ILocationInfoHelper _)
					{
						this.UpdateLocation();
					}, false).Register(this);
					this.UpdateLocation();
				}
			}
		}

		
		private void ReInitializeObserver()
		{
			// Clears the item's WeakEventListenerCollection before registering the observers
			// below, so repeated calls from ReloadDependencies start from an empty set.
			this.WeakEventListenerCollection.Clear();
			new CollectionObserverFactory().Observe(this.Model.TimerConfigurations).OnChangeDo(new Action<NotifyCollectionChangedEventArgs>(this.RefreshChildren)).Register(this);
			PropertyObserverFactory.CreateStatic<IFunctionTimerModel>(this.Model, () => this.Model.Enabled, delegate(IFunctionTimerModel _)
			{
				this.ReloadDependencies();
			}, false).Register(this);
		}

		private void ReloadDependencies()
		{
			// An Enabled change on the timer repeats the parent lookup as well, so FunctionModel,
			// type and location are fetched again.
			this.ReInitializeObserver();
			this.LoadParents();
		}

		private void UpdateLocation()
		{
			this.LocationName = this.locationInfoHelper.OwnLocation;
			this.LocationNamesRepresentation = this.locationInfoHelper.ParentLocations;
			this.UpdateName();
		}

		private void RefreshChildren(NotifyCollectionChangedEventArgs obj)
		{
			// The whole child list is rebuilt whatever the change was, which also renumbers the
			// positions from 1.
			this.children.Clear();
			this.children.AddRange(this.GetChildren());
			this.RaisePropertyChanged(() => this.Children);
			this.RaisePropertyChanged(() => this.HasSettings);
		}

		private IEnumerable<ITimerSettingViewModel> GetChildren()
		{
			// Iterator body: the observers are cleared and re-added only when the sequence is
			// enumerated, which here happens inside AddRange.
			this.childrenEnabledObserver.Clear();
			int index = 1;
			foreach (ITimerConfiguration timerSetting in from config in this.Model.TimerConfigurations
			orderby config.Index
			select config)
			{
				// Each configuration's Enabled change raises Enabled on this timer, because that
				// property is computed from the children.
				this.childrenEnabledObserver.Add(PropertyObserverFactory.CreateStatic(timerSetting, () => timerSetting.Enabled, (ITimerConfiguration _) => this.RaisePropertyChanged("Enabled"), false));
				ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory = this.timerAndSceneSettingViewModelFactory;
				FunctionTimerViewModel parent = this;
				ITimerConfiguration model = timerSetting;
				// Positions count from 1 in Index order. For example, configurations with Index 5,
				// 2 and 9 get positions 2, 1 and 3.
				int sceneIndex = index;
				index = sceneIndex + 1;
				yield return timerAndSceneSettingViewModelFactory.Create(parent, model, sceneIndex);
			}
			yield break;
		}

		private void UpdateName()
		{
			// Null parts concatenate as empty, so with no function and no location the name is "
			// ()". A function "Hall" at location "Floor 1" gives "Hall (Floor 1)".
			this.InternalName = (this.DisplayName = this.FunctionModel?.EntityName + " (" + this.LocationName + ")");
			this.RaisePropertyChanged(() => this.Name);
		}

		
		private ILocationInfoHelper locationInfoHelper;

		
		private SelsatiaObservableCollection<ITimerSettingViewModel> children;

		
		private readonly ICollection<IWeakEventListener> childrenEnabledObserver;

		
		private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;

		
		private readonly ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory;

		
		private readonly IRepositoryFactory repositoryFactory;

		
		private readonly ISetCategoryAndTypeService setCategoryAndTypeService;

		
		private readonly Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator;
	}
}
