/*
 * Acts as the editing view model for one KNX group-address data point, wrapping an
 * IKnxDataPointModel and keeping DisplayName and Tooltip current through property and collection
 * observers on that model. Listener group addresses appear as IGroupAddressStyleObserver rows in
 * ListenerGroupAddresses, which the nested GroupAddressCollectionSynchronizer fills from the
 * model's ListenerGroupAddressCollection and keeps in step with it. Adding an address is two
 * steps: AddListenerGroupAddressTemplate puts an unsaved template row in the view list only, and
 * SaveNewListenerGroupAddress later writes its value into the model, whose change event makes the
 * synchronizer add a real row before the template is dropped. The constructor must set Model and
 * create ListenerGroupAddresses before building the synchronizer, because that fills the
 * collection right away.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Prism.Events;
using Prism.Mvvm;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using GroupAddress = Selsatia.Sollemex.Core.Contracts.DataPoints.GroupAddress;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    public abstract class KnxDataPointViewModelBase
       : GeneralDataPointViewModelBase<IKnxDataPointModel>
        , IKnxDataPointViewModel
    {
        /// <summary>
        /// Channel type URN compared in InitDeviceDataPointProperties; only a parent channel of
        /// this type leaves the sidebar editable.
        /// </summary>
        private const string KnxGaChannelType = "de.selsatia.schema.channels.KnxGaChannel";
        private readonly GroupAddressCollectionSynchronizer groupAddressCollectionSynchronizer;
        private readonly IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory;
        private readonly IGroupAddressStyleService styleService;

        protected KnxDataPointViewModelBase(
            IKnxDataPointModel dataPointModel,
            IDataPointPropertiesValidator validator,
            IKnx2GdsTypeMapper knx2GdsTypeMapper,
            IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory,
            IPropertyObserverFactory propertyObserverFactory,
            IRepositoryFactory repositoryFactory,
            IEntityAddressingScheme entityAddressingScheme,
            IEventAggregator eventAggregator,
            IGroupAddressStyleService styleService,
            IDataPointProducer dataPointProducer,
            IAsyncResultNotifier resultNotifier,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IFeatureService featureService,
            IGroupAddressStyleService groupAddressStyleService)
            : base(
                repositoryFactory,
                validator,
                dataPointModel,
                entityAddressingScheme,
                dataPointLocalizationViewModelCreator,
                eventAggregator,
                resultNotifier,
                featureService,
                knx2GdsTypeMapper,
                dataPointProducer,
                groupAddressStyleService)
        {
            // The new Model property hides the base one with the KNX-specific type; it is set
            // first because every observer and the synchronizer below read it.
            Model = dataPointModel;
            this.groupAddressStyleObserverFactory = groupAddressStyleObserverFactory;
            this.styleService = styleService;

            // Raises DefaultValue whenever the model's DefaultValue changes, so bindings see edits
            // made straight on the model, for example through SetDefaultValue.
            Observer.Add(propertyObserverFactory?.Create(Model, () => Model.DefaultValue, _ => RaisePropertyChanged(nameof(DefaultValue))));

            // SaveCommand and SaveDefaultValueCommand both just call SaveToModel; the
            // listener-address methods run SaveCommand after changing the model collection.
            SaveCommand = new RelayCommand(obj =>
            {
                SaveToModel();
            });

            SaveDefaultValueCommand = new RelayCommand(obj =>
            {
                SaveToModel();
            });

            // The add command is enabled only while CanAddListenerGroupAddress allows it, so at
            // most one template row exists at a time.
            AddListenerGroupAddressCommand = new RelayCommand(AddListenerGroupAddressTemplate, CanAddListenerGroupAddress);
            RemoveListenerGroupAddressCommand = new RelayCommand(RemoveListenerAddress);
            SaveNewListenerGroupAddressCommand = new RelayCommand(SaveNewListenerGroupAddress);
            // Created before the synchronizer, which fills this collection in its constructor.
            ListenerGroupAddresses = new System.Collections.ObjectModel.ObservableCollection<IGroupAddressStyleObserver>();
            // Observe the entityName for the display name
            PropertyObserverFactory.CreateStatic(
                Model,
                () => Model.EntityName,
                _ => DisplayName = InputOutputName + " : " + Model.EntityName).Register(this);
            // DisplayName uses InputOutputName, which depends on both styled addresses, so it is
            // rebuilt when either styled value changes as well as when EntityName changes.
            PropertyObserverFactory.CreateStatic(
                Model,
                () => ReadGroupAddressStyledValue,
                _ => DisplayName = InputOutputName + " : " + Model.EntityName).Register(this);
            PropertyObserverFactory.CreateStatic(
                Model,
                () => WriteGroupAddressStyledValue,
                _ => DisplayName = InputOutputName + " : " + Model.EntityName,
                true).Register(this);
            // The model collection is given both as the change publisher and as the initial
            // source: its current items are copied now and later changes are followed. Every
            // created row gets SaveNewListenerGroupAddress as its save action.
            this.groupAddressCollectionSynchronizer = new GroupAddressCollectionSynchronizer(
                Model.ListenerGroupAddressCollection,
                Model.ListenerGroupAddressCollection,
                ListenerGroupAddresses,
                this.groupAddressStyleObserverFactory,
                SaveNewListenerGroupAddress);
            // Builds the tooltip once now; the observers below rebuild it whenever the name, URN,
            // read or write address, or the listener collection changes.
            CreateToolTipAndRaisePropertyChanged();

            PropertyObserverFactory.CreateStatic(
                Model,
                () => Model.EntityName,
                _ => { CreateToolTipAndRaisePropertyChanged(); }).Register(this);
            PropertyObserverFactory.CreateStatic(
                Model,
                () => Model.Urn,
                _ => { CreateToolTipAndRaisePropertyChanged(); }).Register(this);
            PropertyObserverFactory.CreateStatic(
                Model,
                () => Model.ReadGroupAddress,
                _ => { CreateToolTipAndRaisePropertyChanged(); }).Register(this);
            PropertyObserverFactory.CreateStatic(
                Model,
                () => Model.WriteGroupAddress,
                _ => { CreateToolTipAndRaisePropertyChanged(); }).Register(this);

            // Any change to the listener list, whatever its kind, rebuilds the tooltip because the
            // list appears in its appendix.
            new CollectionObserverFactory().Observe(Model.ListenerGroupAddressCollection)
                .OnChangeDo(ignored => CreateToolTipAndRaisePropertyChanged())
                .Register(this);

            // Runs last because it reads Model to find the parent channel.
            InitDeviceDataPointProperties();
        }

        public ICommand AddListenerGroupAddressCommand { get; }

        public virtual string DragDropMessage { get; protected set; }

        public override string InputOutputName
        {
            get
            {
                // The write address wins; only when its styled value is null or empty does the
                // read address supply the name, so a data point with only a read address is still
                // named.
                var result = WriteGroupAddressStyledValue;
                if (string.IsNullOrEmpty(result))
                {
                    result = ReadGroupAddressStyledValue;
                }
                return result;
            }
        }
        /// <summary>
        /// Hides the base Model with the KNX-specific interface type.
        /// </summary>
        public new IKnxDataPointModel Model { get; }

        public ICommand RemoveListenerGroupAddressCommand { get; private set; }

        public ICommand SaveDefaultValueCommand { get; set; }

        public ICommand SaveNewListenerGroupAddressCommand { get; }
        /// <summary>
        /// Stored rather than computed; CreateToolTipAndRaisePropertyChanged sets it.
        /// </summary>
        public string Tooltip
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        protected override FeatureEnum DataPointsCanPersistValueFeatureKey { get; } = FeatureEnum.KnxDataPointsCanPersistValue;

        public IChannelModel ParentChannel { get; private set; }
        public string ParentName { get; set; }
        public IKnxSystemSettingsModel SystemSettings { get; set; }
        public IEnumerable<IIdObject> ParentIDs { get; private set; }
        public string DisplayChannelName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public ISmartIndex SortIndex { get; set; }
        public bool IsSidebarEditable { get; private set; }

        public void SetDefaultValue(object value)
        {
            Model.DefaultValue = value;
        }

        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// A nonzero write address turns the model's Write flag on and address 0 turns it off; with
        /// no OperationFlags only the base handling runs.
        /// </summary>
        protected override void SetWriteGroupAddressAndFlags(ushort v)
        {
            base.SetWriteGroupAddressAndFlags(v);
            if (Model?.OperationFlags != null)
            {
                Model.OperationFlags.Write = v != 0;
            }
        }

        /// <summary>
        /// Same rule for the Read flag: for example v = 0 clears Read and v = 5 sets it.
        /// </summary>
        protected override void SetReadGroupAddressAndFlags(ushort v)
        {
            base.SetReadGroupAddressAndFlags(v);
            if (Model?.OperationFlags != null)
            {
                Model.OperationFlags.Read = v != 0;
            }
        }

        private void CreateToolTipAndRaisePropertyChanged()
        {
            // Listener addresses are styled and joined with ", "; an empty collection gives an
            // empty string, so the appendix text is left off.
            var listenerGaAppendix =
                string.Join(
                    ", ",
                    Model.ListenerGroupAddressCollection.Select(
                        l => styleService.GetStyledGroupAddress(l.Value)));
            //This cannot be a computed property because the observation does not work if the base model changes.
            Tooltip =
                string.Format(
                    CultureInfo.InvariantCulture,
                    Properties.Resources.DPTooltip,
                    Model.EntityName,
                    DataPointLocalization?.TypeName,
                    WriteGroupAddressStyledValue,
                    ReadGroupAddressStyledValue) +
                (string.IsNullOrEmpty(listenerGaAppendix) ? null : Properties.Resources.DPToolTipListenerAppendix + listenerGaAppendix);
        }

        private void AddListenerGroupAddressTemplate(object obj)
        {
            // The template lives only in the view list; its value is held in this local object
            // until it is saved into the model.
            var tempsourceGroupAddress = new GroupAddressUshortTemplate();
            var tempSourceObserver = groupAddressStyleObserverFactory.Create(
                () => tempsourceGroupAddress.Value,
                value => tempsourceGroupAddress.Value = value,
                tempsourceGroupAddress);
            // IsTemplate marks the row as not yet in the model, which RemoveListenerAddress and
            // SaveNewListenerGroupAddress treat differently.
            tempSourceObserver.IsTemplate = true;
            tempSourceObserver.SaveListenerAction = SaveNewListenerGroupAddress;
            ListenerGroupAddresses.Add(tempSourceObserver);
        }

        private bool CanAddListenerGroupAddress(object obj)
        {
            // Blocked while a template row exists or once the list holds more than 100 rows, so at
            // a count of 100 one more template can still be added.
            if (ListenerGroupAddresses.FirstOrDefault(liga => liga.IsTemplate) != null ||
                ListenerGroupAddresses.Count > 100)
            {
                return false;
            }

            return true;
        }

        private void RemoveListenerAddress(object obj)
        {
            // Parameters that are not group-address rows are ignored.
            if (!(obj is IGroupAddressStyleObserver gaObserver))
            {
                return;
            }

            // A template has no model entry, so removing it from the view list is all that is
            // needed.
            if (gaObserver.IsTemplate)
            {
                ListenerGroupAddresses.Remove(gaObserver);
                return;
            }

            // Removes the first model address with the same value; the synchronizer then drops the
            // matching row. First throws InvalidOperationException if no model address has that
            // value.
            Model.ListenerGroupAddressCollection.Remove(
                Model.ListenerGroupAddressCollection.First(gaModel => gaModel.Value == gaObserver.Value));
            // Persists the model after the removal.
            SaveCommand.Execute(null);
        }

        private void SaveNewListenerGroupAddress(object obj)
        {
            if (!(obj is IGroupAddressStyleObserver gaObserver))
            {
                return;
            }

            // The count includes the row itself, so a result above 1 means another row already
            // holds this value.
            if (ListenerGroupAddresses.Count(ga => ga.Value == gaObserver.Value) > 1)
            {
                //there aren't allowed dupes
                RemoveListenerAddress(gaObserver);
                return;
            }

            // A value of 0 is not saved; the row stays as it is.
            if (gaObserver.Value != 0)
            {
                //only save if we are a template (means saved for the first time), if not template, don't saved it will happen for all group addresses of the collection
                if (gaObserver.IsTemplate)
                {
                    // If the model already holds this value nothing is added or saved and the
                    // template stays in the list.
                    if (Model.ListenerGroupAddressCollection.FirstOrDefault(
                        ga => ga.Value == gaObserver.Value) != null)
                    {
                        return;
                    }

                    // added through groupAddressCollectionSynchronizer
                    ((IDeferredCollectionEventing<GroupAddress>)Model.ListenerGroupAddressCollection).Add(
                        new[] { new GroupAddress { Value = gaObserver.Value } });
                }

                // Saving after the add persists the new address; for a non-template row it
                // persists the value edited in place through the observer.
                SaveCommand.Execute(null);

                if (gaObserver.IsTemplate)
                {
                    // The template is dropped only after the model add, by which point the
                    // synchronizer has created the real row for the same value.
                    ListenerGroupAddresses.Remove(gaObserver);
                }
            }
        }

        private void InitDeviceDataPointProperties()
        {
            // Parent channel and parent IDs are read once here and are not refreshed later.
            ParentChannel = GetParentChannel(Model);
            ParentIDs = GetParents(Model).ToArray();

            DisplayChannelName = ParentChannel?.EntityName;
            // With no parent channel the sidebar stays editable; otherwise only a parent of
            // KnxGaChannelType allows editing.
            IsSidebarEditable = ParentChannel?.TypeUrn.Equals(KnxGaChannelType) ?? true;
        }

        /// <summary>
        ///     Keeps the listenerGroupAddresses doubly linked
        /// </summary>
        private class GroupAddressCollectionSynchronizer : IWeakEventListener
        {
            private readonly IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory;
            /// <summary>
            /// The view-side row collection, which is the constructor's ListenerGroupAddresses.
            /// </summary>
            private readonly ICollection<IGroupAddressStyleObserver> subscriber;
            private readonly Action<object> saveListenerAction;
            /// <summary>
            /// Subscribes through weak collection-change events.
            /// </summary>
            private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider = new WeakCollectionChangeEventManagerProvider();

            public GroupAddressCollectionSynchronizer(
                INotifyCollectionChanged publisher,
                IObservableCollection<GroupAddress> sourceCollection,
                ICollection<IGroupAddressStyleObserver> subscriber,
                IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory,
                Action<object> saveListenerAction)
            {
                this.subscriber = subscriber;
                // Registered before the copy loop below runs.
                this.weakCollectionChangeEventManagerProvider.AddListener(publisher, this);
                this.saveListenerAction = saveListenerAction;
                this.groupAddressStyleObserverFactory = groupAddressStyleObserverFactory;
                foreach (var newObject in sourceCollection)
                {
                    Add(newObject);
                }
            }

            /// <summary>
            /// Every event is forwarded to PublisherCollectionChanged and reported as handled.
            /// </summary>
            public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
            {
                PublisherCollectionChanged(e as NotifyCollectionChangedEventArgs);
                return true;
            }

            private void Add(GroupAddress newObject)
            {
                // The row reads and writes the model GroupAddress's Value directly, so editing the
                // row edits the model item.
                var groupAddressStyleObserver = this.groupAddressStyleObserverFactory.Create(
                    () => newObject.Value,
                    value => newObject.Value = value,
                    newObject);
                groupAddressStyleObserver.SaveListenerAction = this.saveListenerAction;

                // only save other group addresses
                if (groupAddressStyleObserver == null ||
                    this.subscriber.FirstOrDefault(
                        ga => ga.Value == groupAddressStyleObserver.Value && !ga.IsTemplate) != null)
                {
                    return;
                }

                // Reached only when no non-template row has this value, so a template with the
                // same value does not block the real row.
                this.subscriber.Add(groupAddressStyleObserver);
            }

            private void PublisherCollectionChanged(NotifyCollectionChangedEventArgs e)
            {
                // Replace and Move are ignored, so rows are not updated for those changes.
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (GroupAddress newItem in e.NewItems)
                        {
                            var item = newItem;
                            // Each new address is handed to Dispatch.Action at
                            // DispatcherPriority.Send, the highest WPF dispatcher priority.
                            Dispatch.Action(() => Add(item), System.Windows.Threading.DispatcherPriority.Send);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (GroupAddress oldItem in e.OldItems)
                        {
                            var item = oldItem;
                            Dispatch.Action(() => Remove(item), System.Windows.Threading.DispatcherPriority.Send);
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Reset clears every row, template rows included.
                        Dispatch.Action(() => subscriber.Clear(), System.Windows.Threading.DispatcherPriority.Send);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        break;
                    case NotifyCollectionChangedAction.Move:
                        break;
                }
            }

            private void Remove(GroupAddress oldItem)
            {
                // Matches by value alone, so the first row with that value is removed, template or
                // not; a missing match does nothing.
                var toremove = subscriber.FirstOrDefault(gaSo => gaSo.Value == oldItem.Value);
                if (toremove == null)
                {
                    return;
                }

                subscriber.Remove(toremove);
            }
        }

        /// <summary>
        /// Holds an unsaved template value; setting Value raises no property change.
        /// </summary>
        private class GroupAddressUshortTemplate : BindableBase
        {
            public ushort Value { get; set; }
        }
    }
}
