/*
 * Presents one data point of a device in the data point lists, with its display name, channel
 * name, sort key, filtering, drag and drop and saving. The constructor walks the repository upward
 * from the model to collect the ids of the enclosing objects, and it records a channel if one is
 * found. That channel, or the hosting channel from the channel service, feeds the localizer that
 * sets DisplayName. It also feeds an observer that keeps DisplayChannelName in step with the
 * channel's entity name. Dispose releases that observer and the localization view model, which the
 * constructor creates, before the base class is disposed.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Input;
    using Contracts;
    using Contracts.DataPoints;
    using Contracts.Device;
    using Contracts.Projects;
    using Contracts.DragDrop;
    using ConfigurationServiceClient.Contracts;
    using Interfaces.DataPoints;
    using Interfaces.ViewModel;
    using Prism.Events;
    using Resources;
    using Universal;
    using Universal.Collections;
    using Universal.Helper;
    using Universal.Infrastructure;
    using Universal.Interfaces.DragDrop;
    using Universal.Mvvm;
    using Universal.Types.DragDrop;
    using IDeviceDataPointViewModel = Selsatia.Sollemex.Core.Contracts.DataPoints.IDeviceDataPointViewModel;

    public class DeviceDataPointViewModel : ViewModelBase, IDeviceDataPointViewModel
    {
        /// <summary>
        /// Localizes names asynchronously through callbacks. The display name and the channel name
        /// both come from it, and the callbacks write the properties.
        /// </summary>
        private readonly IEntityLocalizerFactory entityLocalizerFactory;
        private readonly IEntityAddressingScheme dataPointUrnService;
        private readonly IAsyncResultNotifier resultNotifier;
        private readonly IChannelService channelService;
        private readonly IRepositoryFactory repositoryFactory;

        public DeviceDataPointViewModel(
            IDeviceDataPointModel dataPointModel,
            Contracts.ISelectionProvider<IDeviceDataPointViewModel> selectionProvider,
            IEntityAddressingScheme dataPointUrnService,
            IEventAggregator eventAggregator,
            IAsyncResultNotifier resultNotifier,
            IRepositoryFactory repositoryFactory,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IChannelService channelService,
            IEntityLocalizerFactory localizerFactory)
        {
            this.entityLocalizerFactory = localizerFactory;
            this.resultNotifier = resultNotifier;
            this.channelService = channelService;
            this.dataPointUrnService = dataPointUrnService;
            this.SelectionProvider = selectionProvider;

            this.Model = dataPointModel;

            this.EventAggregatorInstance = eventAggregator;
            this.repositoryFactory = repositoryFactory;
            // Each execution opens its own repository, writes the current model and disposes the
            // repository at once, so no repository outlives a save.
            this.SaveCommand = new RelayCommand(_ =>
                {
                    using (var repo = this.repositoryFactory.CreateRepository())
                    {
                        repo.UpdateAndSave(this.Model);
                    }
                }, false);

            // ParentChannel is only set while this iterator runs, so ToList must run here, before
            // it is read below. A lazy sequence would leave ParentChannel null at that point.
            this.ParentIDs = this.GetParentsRecursive(this.Model).ToList();
            // When no channel was found among the parents, the channel service is asked once for
            // the hosting channel instead, and both calls below use it.
            var parentChannel = this.ParentChannel ?? this.channelService.GetHostingChannel(dataPointModel);
            this.LoadDisplayName(dataPointModel, parentChannel);
            this.SetDefaultNames(parentChannel);
            this.DataPointLocalization = dataPointLocalizationViewModelCreator(this.Model);
            // This reads ParentChannel and not the fallback channel, so a data point whose channel
            // came only from the channel service sorts as "0.<index>", for example "0.12". The
            // setter delegate ignores any value written.
            this.SortIndex = new SmartIndex(() => $"{this.ParentChannel?.UiSortIndex ?? 0}.{dataPointModel?.Index ?? 0}", _ => { });
        }

        public IEnumerable<IIdObject> ParentIDs { get; }

        public IPhysicalDeviceModel PhysicalDeviceModel => null;

        public ICommand SaveCommand { get; }

        public IChannelModel ParentChannel { get; private set; }

        public string ParentName
        {
            get => this.Get<string>();

            set => this.Set(value);
        }

        /// <summary>
        /// The explicit interface form is text: null becomes an empty string, and a set stores the
        /// string itself in the model. The public object-typed DefaultValue below falls back to Min
        /// instead.
        /// </summary>
        string IDataPointViewModel.DefaultValue
        {
            get => this.Model.DefaultValue?.ToString() ?? string.Empty;

            set => this.Model.DefaultValue = value;
        }

        public bool DefaultValueEnabled
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public string Max => null;

        public string Min => null;

        public string DefaultValueHintText { get; private set; }

        /// <summary>
        /// Writes are dropped silently while the write flag is clear, and the old value stays.
        /// CheckWriteAccessAndNotify is the variant that warns the user.
        /// </summary>
        public string NewGdsValue
        {
            get => this.Get<string>();
            set
            {
                if (this.OperationFlags.Write)
                {
                    this.Set(value);
                }
            }
        }

        /// <summary>
        /// Model is only ever assigned from the IDeviceDataPointModel constructor argument, so this
        /// cast does not turn a non-null model into null.
        /// </summary>
        public IDeviceDataPointModel DataPointModel => this.Model as IDeviceDataPointModel;

        public IIdObject Id => this.Model.Id;

        public string DisplayChannelName
        {
            get => this.Get<string>();

            set => this.Set(value);
        }

        public IKnxSystemSettingsModel SystemSettings { get; set; }

        /// <summary>
        /// Sorts by the channel's sort index, then the data point's index ("3.12"); 0 stands for
        /// either when missing. Recomputed on each read.
        /// </summary>
        public Universal.Interfaces.ISmartIndex SortIndex { get; set; }

        /// <summary>
        /// A device data point of the core holds no group address, so none is shown.
        /// </summary>
        public string ReadGroupAddressStyledValue => null;

        public string WriteGroupAddressStyledValue => null;

        /// <summary>
        /// No property of a core device data point takes a dropped item.
        /// </summary>
        public void ExecutePropertyInfoDrop(ITransferObject transferObject, string propertyInfo)
        {
        }

        public string DisplayName
        {
            get => this.Get<string>();

            private set => this.Set(value);
        }

        public IDataPointModel Model { get; }

        public IOperationFlags OperationFlags => this.Model.OperationFlags;

        public IEventAggregator EventAggregatorInstance { get; }

        public string InputOutputName => this.DataPointModel.EntityName;

        public string Tooltip => this.Model.EntityName;

        public string Urn => this.dataPointUrnService.GetUrn(this.Model);

        public IDataPointLocalizationViewModel DataPointLocalization { get; private set; }

        public string ValueTypeUrn => this.DataPointModel.ValueTypeUrn;

        public string DataPointTypeUrn => this.DataPointModel.Urn;

        /// <summary>
        /// An unset default value reports the model's Min. Change is raised by hand, because the
        /// value lives in the model and not in the base property store.
        /// </summary>
        public object DefaultValue
        {
            get => this.DataPointModel.DefaultValue ?? this.DataPointModel.Min;

            set
            {
                this.DataPointModel.DefaultValue = value;
                this.OnPropertyChanged(() => this.DefaultValue);
            }
        }

        public bool IsSelected
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public IDragDropInfo SelectionProvider { get; set; }

        /// <summary>
        /// When the selection provider is the typed data point provider, the message is built from
        /// the entity names of the dragged items. Any other provider supplies its own message.
        /// SelectionProvider has a public setter, so the branch is chosen on each read.
        /// </summary>
        public string DragDropMessage => this.SelectionProvider is Contracts.ISelectionProvider<IDeviceDataPointViewModel> dataPointSelectionProvider ?
                                             dataPointSelectionProvider.BuildDragDropMessage(this, m => ((IDeviceDataPointViewModel)m).Model.EntityName) :
                                             this.SelectionProvider.DragDropMessage;

        public string AutomationId => this.Model.LogicalName;

        /// <summary>
        /// This aliases the base Disposables list. The channel name observer is added here, and
        /// Dispose empties the list.
        /// </summary>
        private IList<IDisposable> Observer => this.Disposables;

        public ITransferObject CreateTransferObject()
        {
            // The transfer object holds only the id and the runtime type name, not the model data.
            return new SerializedServiceObject(this.Id, this.GetType().Name);
        }

        public T GetModel<T>()
            where T : class
        {
            return this.Model as T;
        }

        public override string ToString()
        {
            return $"{this.ParentName}\\{this.DisplayName}";
        }

        public bool Matches(string filterString)
        {
            // A null or empty filter matches everything. Otherwise it is a case-insensitive
            // substring test on DisplayName, so "temp" matches "Room Temperature".
            return string.IsNullOrEmpty(filterString) || this.DisplayName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public bool MatchesAdvanced(string filterString)
        {
            // This widens Matches to the localized type name and the channel name, and it stops at
            // the first hit.
            return this.Matches(filterString) || this.DataPointLocalization.TypeName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0 ||
                   this.DisplayChannelName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public bool CheckWriteAccessAndNotify()
        {
            if (!this.OperationFlags.Write)
            {
                this.resultNotifier.Notify(Resources.DataPointIsNotWritable, InfoMessageEventLevel.Warning);
                return false;
            }

            return true;
        }

        public override void Dispose()
        {
            // Observers are disposed first, so a later channel rename no longer calls back. The
            // list is then cleared, and the localization view model is nulled, so a second Dispose
            // skips both.
            foreach (var observer in this.Observer)
            {
                observer.Dispose();
            }

            this.Observer.Clear();

            if (this.DataPointLocalization != null)
            {
                this.DataPointLocalization.Dispose();
                this.DataPointLocalization = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// This is a lazy iterator, and the repository stays open only while it is being
        /// enumerated. The walk stops at the first parent that is null or not an IGdsObject. Each
        /// channel it passes overwrites ParentChannel, so when channels are nested the outermost
        /// one is kept.
        /// </summary>
        private IEnumerable<IIdObject> GetParentsRecursive(IServiceObject child)
        {
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                var parent = repo.GetParent<IServiceObject>(child);
                while (parent != null && parent is IGdsObject)
                {
                    if (parent is IChannelModel channelModel)
                    {
                        this.ParentChannel = parent as IChannelModel;
                    }

                    yield return parent.Id;
                    parent = repo.GetParent<IServiceObject>(parent);
                }
            }
        }

        private void LoadDisplayName(IDataPointModel associatedDataPoint, IChannelModel model)
        {
            // The localized name arrives through the callback, which sets the private DisplayName
            // setter.
            this.entityLocalizerFactory.Create(model, associatedDataPoint, value => this.DisplayName = value, this);
        }

        private void ObserveDisplayChannelName(IChannelModel channelModel)
        {
            // When the channel's EntityName changes, the channel name is localized again. The
            // registration is stored in Observer so that Dispose can release it.
            this.Observer.Add(PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.EntityName, _ =>
                {
                    this.entityLocalizerFactory.CreateAndCheckOrigin(channelModel, result => this.DisplayChannelName = result, this);
                }).Register(this));
        }

        private void SetDefaultNames(IChannelModel model)
        {
            // The observer is registered first, then the current channel name is localized once
            // directly, so DisplayChannelName gets a value without waiting for a rename.
            this.ObserveDisplayChannelName(model);
            this.entityLocalizerFactory.CreateAndCheckOrigin(model, result => this.DisplayChannelName = result, this);
        }
    }
}
