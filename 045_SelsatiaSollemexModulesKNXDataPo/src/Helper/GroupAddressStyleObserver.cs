/*
 * Presents a numeric group address held by another object as formatted text, reading it through a
 * compiled expression and writing it back through a setter callback. Text assigned to StyledValue
 * is parsed and passed to the setter. Reads format the current number through the style service. A
 * property observer on the publisher re-raises StyledValue when the watched model property
 * changes, so bindings refresh even when the address is changed elsewhere. Drag-and-drop accepts
 * one serialized group address entry, which the property drop loads from a fresh repository before
 * copying its address in.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Parser;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Helper
{
    public class GroupAddressStyleObserver : BindableBase, IGroupAddressStyleObserver, Selsatia.Sollemex.Universal.Interfaces.DragDrop.IDropTarget, Selsatia.Sollemex.Universal.Interfaces.DragDrop.IPropertyDropInfo
    {
        #region cstor

        /// <summary>
        /// Compiled form of the getter expression. The uncompiled expression is also handed to the
        /// property observer.
        /// </summary>
        private readonly Func<object> getGroupAddressValue;
        private readonly IGroupAddressStyleService groupAddressStyleService;
        private readonly Action<ushort> setValue;
        private readonly IRepositoryFactory repoFactory;

        public GroupAddressStyleObserver(IGroupAddressStyleService groupAddressStyleService, INotifyPropertyChanged publisher, Expression<Func<object>> getValue, Action<ushort> setValue, IRepositoryFactory repositoryFactory)
        {
            this.setValue = setValue;
            this.groupAddressStyleService = groupAddressStyleService;
            CheckIfModelPrpertyChanges(publisher, getValue);
            getGroupAddressValue = getValue.Compile();
            repoFactory = repositoryFactory;
        }

        #endregion cstor

        #region properties

        public bool IsTemplate { get; set; }

        public string StyledValue
        {
            get
            {
                return groupAddressStyleService.GetStyledGroupAddress(Value);
            }

            set
            {
                // Text that does not parse is ignored, so the address stays unchanged and no
                // change notification is raised.
                if (GroupAddressValue.TryParse(value, out GroupAddressValue groupAddress))
                {
                    setValue.Invoke(groupAddress.Address);
                    RaisePropertyChanged(nameof(StyledValue));
                }
            }
        }

        /// <summary>
        /// The getter must return a boxed ushort, because unboxing any other type, such as a boxed
        /// int, throws InvalidCastException.
        /// </summary>
        public ushort Value => (ushort)getGroupAddressValue.Invoke();

        #endregion properties

        #region DragDrop

        public System.Action<object> SaveListenerAction { get; set; }

        public DragDropOperations CanDrop(Selsatia.Sollemex.Universal.Interfaces.DragDrop.IDragDropOperationArgs operationRequest)
        {
            // A drag that carries more than one item is refused.
            if (operationRequest.DragItems.Count() > 1)
                return DragDropOperations.None;

            var serializedEntity = operationRequest.DragItems.First() as ISerializedEntity;
            if (serializedEntity == null)
                return DragDropOperations.None;

            // Compares against the simple type name of the source view model, so only group
            // address entries are offered a copy.
            if (serializedEntity.SourceType != (typeof(GroupAddressInformationViewModel)).Name)
                return DragDropOperations.None;
            return DragDropOperations.Copy;
        }

        public Task ExecuteDrop(Selsatia.Sollemex.Universal.Interfaces.DragDrop.IDragDropOperationArgs operation)
        {
            return Task.CompletedTask;
        }

        public void ExecutePropertyInfoDrop(Universal.Interfaces.DragDrop.ITransferObject transferObject, string propertyInfo)
        {
            var serializedEntity = transferObject as ISerializedEntity;
            if (serializedEntity == null)
                return;
            // The repository lives only for this drop and is disposed on every exit path,
            // including the early return when the entity is not found.
            using (var repo = repoFactory.CreateRepository())
            {
                if (serializedEntity.SourceType == (typeof(GroupAddressInformationViewModel)).Name)
                {
                    var entity = repo.GetById<IGroupAddressInformationModel>(serializedEntity.Id);
                    if (entity == null)
                        return;
                    // The address is overwritten only when none is set yet (0), or when
                    // propertyInfo equals the current address in decimal. For example, a Value of
                    // 2305 needs "2305".
                    if (propertyInfo == Value.ToString() || Value == 0)
                    {
                        setValue.Invoke(entity.Value);
                        // SaveListenerAction must be assigned before a matching drop arrives. It
                        // receives this observer after the new address has been set.
                        SaveListenerAction.Invoke(this);
                        this.RaisePropertyChanged(() => StyledValue, RaisePropertyChanged);
                    }
                }
            }
        }

        #endregion DragDrop

        /// <summary>
        /// The observer is created with a weak property-changed event manager provider and kept in
        /// a field for the lifetime of this object.
        /// </summary>
        private void CheckIfModelPrpertyChanges(INotifyPropertyChanged publisher, Expression<Func<object>> getValue)
        =>
            this.observer = new PropertyObserverFactory(new WeakPropertyChangedEventManagerProvider()).Create(publisher, getValue, OnPublisherPropertyChanged);

        /// <summary>
        /// Ignores which publisher fired and re-raises StyledValue, whose getter reformats the
        /// current Value.
        /// </summary>
        private void OnPublisherPropertyChanged(INotifyPropertyChanged publisher) => this.RaisePropertyChanged(() => StyledValue, RaisePropertyChanged);

        private PropertyObserver<INotifyPropertyChanged> observer;
    }
}
