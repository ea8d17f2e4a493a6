/*
 * Decides whether a dragged item may be dropped into this collection of typed elements, and then
 * carries out the drop. CanDrop sorts a request into one of three cases. An item already in the
 * collection is a reorder (MoveWrapped). An item from elsewhere is a Move once its subtype passes
 * the canAdd rule and the move validator's checks. A building template is a Create. ExecuteDrop
 * acts on that result, placing the item between its neighbours through SmartIndex values.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Sollemex.LegacyModule.Contracts.Building;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using UniversalInfrastructure = Selsatia.Sollemex.Universal.Infrastructure;
using Resource = Sollemex.LegacyModule.Contracts.Properties.Resources;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    /// Item order rests on each element's SmartIndex; the predecessor and successor of a drop
    /// decide the new index.
    /// </summary>
    public class LocationCollection : DynamicViewModelCollection<ITypedElement>, ILocationCollection
    {
        /// <summary>
        /// Called with this collection's own subtype first and the candidate subtype second, the
        /// order CanAdd(newSubType) uses.
        /// </summary>
        private readonly Func<TypedElementSubTypeEnum, TypedElementSubTypeEnum, bool> canAdd;
        private readonly IEventAggregator eventAggregator;
        private readonly IActionMessage messageProvider;
        private readonly IMoveRequestExecuter moveOperation;
        private readonly IMoveValidator moveValidator;
        private readonly IObjectCacheFacade objectCache;
        private readonly ISmartIndexCalculator smartIndexCalculator;
        private readonly TypedElementSubTypeEnum subTypeOfCollection;

        public event EventHandler<NotifyActionPerformedEventArgs> Notification;

        /// <summary>
        /// A new RelayCommand is built on every get. The execute delegate casts its parameter to
        /// IDynamicViewModelTemplate and the can-execute delegate casts it to ILocation, so a
        /// parameter of another type throws InvalidCastException.
        /// </summary>
        public ICommand CreateCommand
        {
            get
            {
                return
                    new RelayCommand(param => CreateTypedElement((IDynamicViewModelTemplate) param), param => CanAdd((ILocation) param));
            }
        }

        public IIdObject Id
        {
            get { return Models.Id; }
        }

        public Action SelectItem { get; set; }

        public TypedElementSubTypeEnum SubType
        {
            get { return this.subTypeOfCollection; }
        }

        public bool CanAdd(TypedElementSubTypeEnum newSubType)
        {
            return this.canAdd(this.subTypeOfCollection, newSubType);
        }

        /// <summary>
        /// Only requests whose Request is None are evaluated; every other request value falls
        /// through to None.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            if (operationRequest.Request == DragDropOperations.None)
            {
                var retVal = DragDropOperations.None;
                var serializedDockableModel = operationRequest.DragItem as ISerializedServiceObject;
                if (serializedDockableModel != null)
                {
                    // Looks the item up by the inner Id of its id; a hit means the item already
                    // belongs here, so the drop can only reorder it.
                    var m = this[serializedDockableModel.Id.Id];
                    if (m != null)
                    {
                        // If a neighbour has the item's own index, e.g. an item at 5 dropped after
                        // a predecessor at 5, the item would not move, so no operation is offered.
                        if (IsOnSamePosition(m, operationRequest.Predecessor as IPositionable, operationRequest.Successor as IPositionable))
                        {
                            return DragDropOperations.None;
                        }
                        retVal = DragDropOperations.MoveWrapped;
                    }
                    else
                    {
                        // For an item from elsewhere the model comes from the cache; its subtype
                        // stays None unless the model is an IDynamicModel, whose Subtype string is
                        // converted to the enum.
                        dynamic model = this.objectCache.GetModel(serializedDockableModel.Id);
                        TypedElementSubTypeEnum subType = TypedElementSubTypeEnum.None;
                        if (model is IDynamicModel)
                        {
                            subType = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum)).ConvertFrom(model.Subtype);
                        }
                        if (CanAdd(subType))
                        {
                            // Checks run in order: involved projects, then recursive hierarchy,
                            // then depth. The first two return None as soon as they fail; a failed
                            // depth check leaves retVal at None.
                            if (!moveValidator.ValidateInvolvedProjects(model, Models))
                            {
                                return DragDropOperations.None;
                            }

                            if (!moveValidator.ValidateRecursiveHierarchy(model, Models))
                            {
                                return DragDropOperations.None;
                            }

                            if (moveValidator.ValidateDepth(model as IDynamicModel, Models))
                            {
                                retVal = DragDropOperations.Move;
                            }
                        }
                    }
                    return retVal;
                }

                // A drag item that is not a serialized object yields Create only when it is a
                // building template the create command accepts.
                if (operationRequest.DragItem is IBuildingTemplateViewModel && CreateCommand.CanExecute(operationRequest.DragItem as IBuildingTemplateViewModel))
                {
                    return DragDropOperations.Create;
                }
            }
            return DragDropOperations.None;
        }

        /// <summary>
        /// Publishes an info message only when a message provider exists and withActionMessage is
        /// true, then returns the Id of the created service object.
        /// </summary>
        public IIdObject CreateTypedElement(IDynamicViewModelTemplate buildingTemplate, bool withActionMessage = false)
        {
            if (this.messageProvider != null)
            {
                if (withActionMessage)
                {
                    this.messageProvider.SetMessage((ILocationBase) buildingTemplate);
                    this.eventAggregator.GetEvent<SetInfoMessageEvent>().Publish(new SetInfoMessageEventArgs(this.messageProvider.Message, InfoMessageEventLevel.INFO));
                }
            }
            // ModelTemplate passes through dynamic before the cast, so the conversion to
            // IDynamicTemplate is checked at run time.
            return CreateServiceObject((IDynamicTemplate) (dynamic) buildingTemplate.ModelTemplate).Id;
        }

        public void ExecuteDrop(IDragDropOperationArgs operation)
        {
            switch (operation.Request)
            {
                case DragDropOperations.Create:
                    var buildingTemplate = operation.DragItem as IBuildingTemplateViewModel;
                    if (buildingTemplate != null)
                    {
                        var positionable = operation.Predecessor as IPositionable;
                        // A drop with no neighbours takes the item with the highest SmartIndex as
                        // predecessor, so the new item goes after the last one. In an empty
                        // collection that predecessor is null as well.
                        if (positionable == null && operation.Successor == null)
                        {
                            positionable = ItemWithMaxSmartIndex();
                        }
                        buildingTemplate.SmartIndex.SetNewIndex(positionable, operation.Successor as IPositionable);
                        CreateServiceObject((IDynamicTemplate) (dynamic) buildingTemplate.ModelTemplate);
                        // The newly created model is announced as the selection; SelectItem is
                        // then invoked whether or not a model was created, so it must be assigned
                        // before a Create drop.
                        if (this.objectCache.LastCreatedModel != null)
                        {
                            this.eventAggregator.GetEvent<UniversalInfrastructure.SelectionChangedEvent>()
                                .Publish(new UniversalInfrastructure.SelectionChangedEventArgs(this.objectCache.LastCreatedModel.Id));
                        }
                        this.SelectItem();
                    }

                    break;
                case DragDropOperations.MoveWrapped:
                    var toMove = operation.DragItem as ISerializedServiceObject;
                    if (toMove != null)
                    {
                        var item = this[toMove.Id.Id];
                        if (item != null)
                        {
                            var predecessor = operation.Predecessor as IPositionable;
                            var sucessor = operation.Successor as IPositionable;
                            // A reorder only sets a new index on the existing item; nothing is
                            // sent to the move executer.
                            item.SmartIndex.SetNewIndex(predecessor, sucessor);
                        }
                    }
                    break;
                case DragDropOperations.Move:
                    var dragItem = operation.DragItem as ISerializedServiceObject;
                    if (dragItem != null)
                    {
                        var predecessor = operation.Predecessor as IPositionable;
                        if (predecessor == null && operation.Successor == null)
                        {
                            predecessor = ItemWithMaxSmartIndex();
                        }
                        // The index for a Move comes from the smart index calculator, using the
                        // cached model and its neighbours. The calculator's result and this
                        // collection's Models.Id then go to the move executer.
                        var toBeMoved = this.objectCache.GetModel(dragItem.Id);
                        var smartIndex = smartIndexCalculator.Execute(toBeMoved, predecessor, operation.Successor as IPositionable);
                        this.moveOperation.Execute(dragItem.Id, smartIndex, this.Models.Id);
                    }
                    break;
            }
        }

        public void OnNotification(NotifyActionPerformedEventArgs e)
        {
            // Raising only when subscribers exist avoids a NullReferenceException on an empty
            // event.
            if (this.Notification != null)
            {
                this.Notification(this, e);
            }
        }

        /// <summary>
        /// Builds its template from Models.GetTemplate with Type set to Invalid and Subtype set to
        /// the enum's string form. Unlike ExecuteDrop, it calls no SetNewIndex before creating.
        /// </summary>
        [Obsolete("Use other overload instead. Here we do not calculate the smart index. May lead to bugs.")]
        internal void CreateTypedElement(TypedElementSubTypeEnum subType)
        {
            dynamic template = Models.GetTemplate();
            template.Type = TypedElementTypeEnum.Invalid;
            template.Subtype = GetBuildingSubTypeString(subType);

            // The resource key is the enum member's name; a missing or empty entry leaves the
            // template's EntityName unchanged.
            string resourceName = Resource.ResourceManager.GetString(Enum.GetName(typeof(TypedElementSubTypeEnum), subType));
            if (!string.IsNullOrEmpty(resourceName))
            {
                template.EntityName = resourceName;
            }

            CreateServiceObject((IDynamicTemplate) template);
        }

        private static string GetBuildingSubTypeString(TypedElementSubTypeEnum subType)
        {
            var converter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            // Uses the same TypeDescriptor converter that CanDrop uses in the opposite direction,
            // string to enum.
            var retVal = (string)converter.ConvertTo(subType, typeof(string));
            return retVal;
        }

        private bool CanAdd(ILocation template)
        {
            return CanAdd(template.SubType);
        }

        /// <summary>
        /// Equality with either neighbour's SmartIndex counts as the same position; null neighbours
        /// are skipped.
        /// </summary>
        private bool IsOnSamePosition(IPositionable dragItem, IPositionable predecessor, IPositionable sucessor)
        {
            if (predecessor != null && predecessor.SmartIndex == dragItem.SmartIndex)
            {
                return true;
            }

            if (sucessor != null && sucessor.SmartIndex == dragItem.SmartIndex)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Max is recomputed for each item tested. On an empty collection the predicate never runs
        /// and null is returned. If two items share the highest index, SingleOrDefault throws
        /// InvalidOperationException.
        /// </summary>
        private ITypedElement ItemWithMaxSmartIndex() {
            return	this.Items.SingleOrDefault(
                              item => item.SmartIndex == (this.Items.Max(max => max.SmartIndex)));
        }
    }
}
