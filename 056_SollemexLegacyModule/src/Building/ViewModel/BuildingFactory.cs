/*
 * Creates building-structure view models from dynamic project models through a generic factory
 * that accepts Autofac parameters. A location's "Type" and "Subtype" members decide which
 * view-model interface is resolved. Each location gets device and channel collections when it has
 * those child collections, plus a lazily built child location collection that recursively uses the
 * same creation path. Move executer, object cache and move validator instances are created once
 * per top-level call and shared by every element created beneath it.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Autofac;
using Autofac.Core;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts.Building;
using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class BuildingFactory : IBuildingFactory
    {
        private readonly IGenericFactory context;
        private readonly IDeviceViewModelCollectionFactory deviceViewModelCollectionFactory;
        private readonly IChannelViewViewModelCollectionFactory channelViewViewModelCollectionFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IEventAggregator eventAggregator;

        public BuildingFactory(IGenericFactory context, IDeviceViewModelCollectionFactory deviceViewModelCollectionFactory, IChannelViewViewModelCollectionFactory channelViewViewModelCollectionFactory, ICurrentProjectProvider currentProjectProvider, IEventAggregator eventAggregator)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.eventAggregator = eventAggregator;
            this.deviceViewModelCollectionFactory = deviceViewModelCollectionFactory;
            this.context = context;
            this.channelViewViewModelCollectionFactory = channelViewViewModelCollectionFactory;
        }

        /// <summary>
        /// Builds a collection over the model's typed-element child collection. Its elements are
        /// produced by the four-argument Create overload, and the subtype is handed to the
        /// collection together with LocationSubTypeChecker.IsValid.
        /// </summary>
        public ILocationCollection CreateLocationCollection(IDynamicModel projectModel, TypedElementSubTypeEnum subType)
        {
            var summaryModel = projectModel.GetChildCollection(QualifiedName.TYPEDELEMENT) as IDynamicModelCollection;

            // Created once here and captured by the lambda, so every element the collection
            // creates shares these instances.
            var moveOperation = context.Create<IMoveRequestExecuter>();
            var objectCache = context.Create<IObjectCacheFacade>();
            var moveValidator = context.Create<IMoveValidator>();
            var deviceMoveAssociationOperation = context.Create<IDeviceMoveAssociationOperation>();

            // Autofac TypedParameter matches constructor parameters by their declared type. These
            // values therefore fill the ILocationCollection constructor's parameters of these
            // types, and the container supplies the rest.
            var parameterInstance = new Parameter[]
            {
                new TypedParameter(typeof (IDynamicModelCollection), summaryModel),
                new TypedParameter(typeof (Func<IDynamicModel, ITypedElement>), 
                new Func<IDynamicModel, ITypedElement>(
                    (IDynamicModel model) => Create(model, moveOperation, objectCache, moveValidator))),
                new TypedParameter(typeof(TypedElementSubTypeEnum), subType),
                new TypedParameter(typeof(Func<TypedElementSubTypeEnum, TypedElementSubTypeEnum, bool>), new Func<TypedElementSubTypeEnum, TypedElementSubTypeEnum, bool>(LocationSubTypeChecker.IsValid)),
                new TypedParameter(typeof(IDeviceMoveAssociationOperation), deviceMoveAssociationOperation),
            };
            return context.Create<ILocationCollection>(parameterInstance);
        }

        /// <summary>
        /// Treats the model as a location directly, without checking its "Type" member as the
        /// four-argument overload does.
        /// </summary>
        public ITypedElement Create(IDynamicModel instance)
        {
            var moveOperation = context.Create<IMoveRequestExecuter>();
            var objectCache = context.Create<IObjectCacheFacade>();
            var moveValidator = context.Create<IMoveValidator>();

            return CreateLocation(instance, moveOperation, objectCache, moveValidator);
        }

        public ILocationCollection GetRootLocationCollection()
        {
            return CreateLocationCollection(currentProjectProvider.GetCurrentOpenedProject() as IDynamicModel, TypedElementSubTypeEnum.GlobalMasterFunctions);
        }
        
        public ITypedElement Create(IDynamicModel instance, IMoveRequestExecuter moveOperation, IObjectCacheFacade objectCache, IMoveValidator moveValidator)
        {
            // The "Type" member is converted through the enum's TypeConverter, so a string value
            // converts by member name. Only Location is supported, and any other type throws
            // NotImplementedException.
            var typeConverter = TypeDescriptor.GetConverter(typeof(TypedElementTypeEnum));
            var type = (TypedElementTypeEnum)(typeConverter.ConvertFrom(instance.GetMember("Type")));

            switch (type)
            {
                case TypedElementTypeEnum.Location:
                    {
                        return this.CreateLocation(instance, moveOperation, objectCache, moveValidator);
                    }
                default:
                    {
                        throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "Creating the requested type {0} not implemented", type));
                    }
            }
        }

        /// <summary>
        /// Builds the child collection directly as a LocationCollection rather than through the
        /// container. It passes along the parent's subtype, the shared move objects, a new
        /// SmartIndexCalculator and the event aggregator.
        /// </summary>
        private ILocationCollection CreateTypedElementCollection(IDynamicModel model, TypedElementSubTypeEnum subType, IMoveRequestExecuter moveOperation, IObjectCacheFacade repostiory, IMoveValidator moveValidator)
        {
            var summaryModel = model.GetChildCollection(QualifiedName.TYPEDELEMENT) as IDynamicModelCollection;
            // Child elements go back through the type-checking Create overload, so nesting
            // recurses to any depth, with each child location building its own lazy child
            // collection.
            return new LocationCollection(summaryModel, modelInstance => this.Create(modelInstance, moveOperation, repostiory, moveValidator), subType, LocationSubTypeChecker.IsValid, moveOperation, repostiory, new SmartIndexCalculator(), moveValidator, null, eventAggregator);
        }

        private ITypedElement CreateLocation(IDynamicModel instance, IMoveRequestExecuter moveOperation, IObjectCacheFacade objectCache, IMoveValidator moveValidator)
        {
            var subtypeConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            var subType = (TypedElementSubTypeEnum)(subtypeConverter.ConvertFrom(instance.GetMember("Subtype")));

            IDeviceViewModelCollection deviceViewModelCollection = null;
            IChannelViewViewModelCollection channelViewViewModelCollection = null;
            // Defaults to a Lazy that returns null, so a location with no typed-element children
            // gets a null child collection when it is first read.
            Lazy<ILocationCollection> childCollectionFactory = new Lazy<ILocationCollection>(() => null);

            // Device and channel collections are created eagerly when present. The child location
            // collection is deferred until the Lazy is first read, so creating one location does
            // not build its whole subtree.
            var hasDeviceChild = instance.HasChildCollection(QualifiedName.DEVICE);
            var hasChannelChild = instance.HasChildCollection(QualifiedName.CHANNELTYPES);
            var hasLocationChild = instance.HasChildCollection(QualifiedName.TYPEDELEMENT);
            if (hasDeviceChild)
            {
                deviceViewModelCollection = this.deviceViewModelCollectionFactory.Create(instance.GetAssociationCollection(QualifiedName.DEVICE));
            }

            if (hasChannelChild)
            {
                channelViewViewModelCollection = this.channelViewViewModelCollectionFactory.Create(instance.GetAssociationCollection(QualifiedName.CHANNELTYPES));
            }

            if (hasLocationChild)
            {
                childCollectionFactory = new Lazy<ILocationCollection>(() => this.CreateTypedElementCollection(instance, subType, moveOperation, objectCache, moveValidator));
            }

            // The same parameters go to every view-model interface below. The device and channel
            // collections are null when the model lacks them, and the bool carries
            // hasLocationChild to the constructor parameter of type bool.
            var parameterInstance = new Parameter[]
            {
                new TypedParameter(typeof(IDynamicModel), instance),
                new TypedParameter(typeof(Lazy<ILocationCollection>), childCollectionFactory),
                new TypedParameter(typeof(IDeviceViewModelCollection), deviceViewModelCollection),
                new TypedParameter(typeof(IChannelViewViewModelCollection), channelViewViewModelCollection),
                new TypedParameter(typeof(bool), hasLocationChild),
            };

            // Each subtype maps to one view-model interface; for example, Floor resolves
            // IFloorViewModel with the same parameters. GlobalMasterFunctions is built directly as
            // a TypedElementCollection from the model and the aggregator, ignoring the prepared
            // parameters and the shared move objects. Unhandled subtypes throw
            // NotImplementedException.
            switch (subType)
            {
               
                case TypedElementSubTypeEnum.BuildingRoom:
                    {
                        return this.context.Create<IRoomViewModel>(parameterInstance);
                    }
                case TypedElementSubTypeEnum.ProjectRoot:
                    {
                        return this.context.Create<IBuildingViewModel>(parameterInstance);
                    }
                case TypedElementSubTypeEnum.Building:
                    {
                        return this.context.Create<IBuildingPartViewModel>(parameterInstance);
                    }
                case TypedElementSubTypeEnum.Floor:
                    {
                        return this.context.Create<IFloorViewModel>(parameterInstance);
                    }
                case TypedElementSubTypeEnum.Corridor:
                    {
                        return this.context.Create<ICorridorViewModel>(parameterInstance);
                    }
                case TypedElementSubTypeEnum.Stair:
                    {
                        return this.context.Create<IStairViewModel>(parameterInstance);
                    }
                case TypedElementSubTypeEnum.ControlCabinet:
                    {
                        return this.context.Create<IControlCabinetViewModel>(parameterInstance);
                    }
                case TypedElementSubTypeEnum.GlobalMasterFunctions:
                    {
                        return new TypedElementCollection(instance, eventAggregator);
                    }
                default:
                    {
                        throw new NotImplementedException(string.Format(CultureInfo.InvariantCulture, "Creating the requested subtype {0} not implemented", subType));
                    }
            }
        }
    }
}
