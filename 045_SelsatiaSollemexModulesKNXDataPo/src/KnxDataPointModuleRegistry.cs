/*
 * Autofac module that wires up the KNX data point feature: entity parsers, models, view models,
 * views, project import readers, validators, reports and a licensing service. Most types are built
 * anew on each resolve. A few shared objects are single instances: the group address selection,
 * list and list view model, the sidebar provider, the type mapper and the validators.
 * Registrations marked externally owned are left to whoever resolves them to dispose. Services
 * registered several times, such as entity parsers, view candidates and validators, reach
 * consumers as collections, and each parser carries metadata naming its entity category and model
 * type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Ui;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.DAL;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Modules.KNXDataPoint.View;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Channel;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Helper;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.Navigation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Reports;
using Selsatia.Sollemex.Modules.KNXDataPoint.Service;
using Selsatia.Sollemex.Modules.KNXDataPoint.Validation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.Reports;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Modules.KNXDataPoint
{
    public class KnxDataPointModuleRegistry : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<KnxDataPointModule>();
            // RegisterInstance hands out this exact registry object on every resolve instead of
            // constructing a new one.
            builder.RegisterInstance(this);

            // No lifetime is given, so each resolve gets a fresh BackgroundWorker and consumers
            // never share one worker's state.
            builder.RegisterType<BackgroundWorker>();

            builder.RegisterType<KnxDataPointDisplayNameResolver>()
                .As<IDataPointDisplayNameResolver>();

            // This is one of three IEntityParser registrations, all in this module. The metadata
            // records the entity category and model type, so a consumer holding all the parsers
            // can pick the one for a given EntityType.
            builder.RegisterType<KnxDataPointModelParser>().As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m
                    .For(s => s.Category, EntityType.KnxDataPoint)
                    .For(em => em.Model, typeof (KnxDataPointModel)));

            builder.RegisterType<GroupAddressInformationModelParser>().As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m
                    .For(s => s.Category, EntityType.KnxGroupAddressInformation)
                    .For(em => em.Model, typeof (GroupAddressInformationModel)));

            builder.RegisterType<KnxDataPointViewModelFactory>()
                .As<IKnxDataPointViewModelFactory>();

            builder.RegisterType<KnxDataPointViewModelCollectionFactory>()
                .As<IKnxDataPointViewModelCollectionFactory>();

            // Because it is ExternallyOwned, the container never disposes these instances. Whoever
            // resolves them is responsible for that.
            builder.RegisterType<KnxGroupAddressInformationUsedByController>().ExternallyOwned();

            builder.RegisterType<GroupAddressInformationViewModelCollection>()
                .As<IGroupAddressInformationViewModelCollection>();

            builder.RegisterType<GroupAddressInformationModel>()
                .As<IGroupAddressInformationModel>();

            // The provider is exposed under two services, but there is no SingleInstance.
            // Resolving each service therefore builds a separate provider object.
            builder.RegisterType<KnxGaChannelProvider>()
                .As<IKnxGaChannelProvider>()
                .As<IChannelProvider>();

            // This selection is per dependency, so each consumer gets its own selection of data
            // point view models. The group address selection below is SingleInstance, so all its
            // consumers share one selection.
            builder.RegisterType<SelectionProvider<IKnxDataPointViewModel>>()
                .As<ISelectionProvider<IKnxDataPointViewModel>>();

            builder.RegisterType<SelectionProvider<IGroupAddressInformationViewModel>>()
                .As<ISelectionProvider<IGroupAddressInformationViewModel>>().SingleInstance();

            builder.RegisterType<GroupAddressInformationProducer>()
                .As<IGroupAddressInformationProducer>();

            builder.RegisterType<KnxGroupAddressInformationDictionary>()
                .As<IGroupAddressInformationDictionary>();

            builder.RegisterType<KnxDataPointDictionary>()
                .As<IKnxDataPointDictionary>();

            // The model is available as both IKnxDataPointModel and IServiceObject, and the
            // container will not dispose it. InternalDataPointModel below is not marked externally
            // owned.
            builder.RegisterType<KnxDataPointModel>()
                .As<IKnxDataPointModel>()
                .As<IServiceObject>().ExternallyOwned();

            builder.RegisterType<GroupAddressInformationProducer>()
                .As<IGroupAddressInformationProducer>();

            // The dictionary is built by a lambda with no lifetime, so every consumer receives its
            // own empty dictionary rather than a shared one.
            builder.Register(c => new Dictionary<ushort, IDictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>>>())
                .As<IDictionary<ushort, IDictionary<IPhysicalDeviceModel, IList<IKnxDataPointModel>>>>();

            builder.Register(c => new Dictionary<ushort, IGroupAddressInformationModel>())
                .As<IDictionary<ushort, IGroupAddressInformationModel>>();

            builder.RegisterType<InternalDataPointModel>()
                   .As<IInternalDataPointModel>()
                   .As<IServiceObject>();

            builder.RegisterType<InternalDataPointModelParser>().As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m
                    .For(s => s.Category, EntityType.InternalDataPoint)
                    .For(em => em.Model, typeof(InternalDataPointModel)));

            builder.RegisterType<DataPointProducer>()
                .As<IDataPointProducer>();

            builder.RegisterType<KnxDataPointSideBarViewModel>()
                .As<IKnxDataPointSideBarViewModel>();

            builder.RegisterType<KnxDataPointSideBarView>();

            builder.RegisterType<KnxDataPointViewModel>()
                .As<IKnxDataPointViewModel>()
                .ExternallyOwned();

            builder.RegisterType<KnxDataPointViewModelTemplate>()
                .ExternallyOwned();

            builder.RegisterType<DeviceDataPointViewModel>().As<IDeviceDataPointViewModel>()
                .ExternallyOwned();

            builder.RegisterType<InternalDataPointViewModel>().As<IInternalDataPointViewModel>()
                .ExternallyOwned();

            builder.RegisterType<InternalDataPointTemplate>()
                .ExternallyOwned();

            builder.RegisterType<GroupAddressInformationViewModel>()
                .As<IGroupAddressInformationViewModel>().ExternallyOwned();

            builder.RegisterType<KnxDataPointListViewModel>()
                .As<IKnxDataPointListViewModel>()
                .ExternallyOwned();

            // There is one list view model for the whole container, shared by every resolve and
            // never disposed by the container.
            builder.RegisterType<KnxGroupAddressInformationListViewModel>()
                .As<IKnxGroupAddressInformationListViewModel>()
                .SingleInstance()
                .ExternallyOwned();

            builder.RegisterType<InternalDataPointListViewModel>().As<IInternalDataPointListViewModel>()
                .ExternallyOwned();

            builder.RegisterType<DeviceDataPointFlatListViewModel>().As<Core.Ui.Interfaces.DataPoints.IDeviceDataPointFlatListViewModel>()
                .ExternallyOwned();

            builder.RegisterType<EnterKnxProjPasswordViewModel>()
                .As<IEnterKnxProjPasswordViewModel>()
                .As<IDialogViewModel<MessageDialogCommand>>();

            builder.RegisterType<KnxGroupAddressInformationList>().SingleInstance();

            builder.RegisterType<KnxDataPointList>().ExternallyOwned();

            builder.RegisterType<KnxDataPointSidebarViewProvider>().As<IDataPointSidebarViewProvider>().SingleInstance();

            // This is the first of three IDataPointViewCandidate registrations. Resolving the
            // collection yields all three in registration order. Resolving a single candidate
            // returns the last one, DeviceDataPointViewCandidate.
            builder.RegisterType<KnxDataPointViewCandidate>().As<IDataPointViewCandidate>();

            builder.RegisterType<InternalDataPointList>().ExternallyOwned();

            builder.RegisterType<InternalDataPointViewCandidate>().As<IDataPointViewCandidate>();

            builder.RegisterType<Selsatia.Sollemex.Core.Ui.DataPoints.Views.DeviceDataPointList>();

            builder.RegisterType<DeviceDataPointViewCandidate>().As<IDataPointViewCandidate>();

            // The name lets the dialog be resolved as a plain Window by its string key.
            builder.RegisterType<EnterKnxProjPasswordView>().Named<System.Windows.Window>("EnterKnxProjPasswordView");

            builder.RegisterType<KnxProjImport>().As<IKnxProjImport>();

            builder.RegisterType<KnxProjReaderFactory>()
                .As<IKnxProjReaderFactory>();

            builder.RegisterType<KnxProjSchemaVersionRetriever>()
                .As<IKnxProjSchemaVersionRetriever>();

            // The two project readers share the IKnxProjReader service. Resolving by name picks
            // one explicitly, while an unnamed resolve yields the later registration,
            // KnxProjReader20.
            builder.RegisterType<KnxProjReader>()
                .As<IKnxProjReader>()
                .Named<IKnxProjReader>("AllSchemaUpTo14");

            builder.RegisterType<KnxProjReader20>()
                .As<IKnxProjReader>()
                .Named<IKnxProjReader>("AllSchemaFromAndBeyond20");

            builder.RegisterType<DataPointNameResolver>().As<IBreadCrumbNameResolver>();

            builder.RegisterType<KnxDataPointTypeInfo>().As<IKnxDataPointTypeInfo>();
            // Each resolve creates a new empty dictionary, like the dictionaries above.
            builder.Register(c => new Dictionary<string, IKnxDataPointTypeInfo>())
                .As<IDictionary<string, IKnxDataPointTypeInfo>>();

            // SingleInstance means every consumer shares the same mapper object.
            builder.RegisterType<Knx2GdsTypeService>().As<IKnx2GdsTypeMapper>().SingleInstance();

            builder.RegisterType<DataSizeConverter>().As<IDataSizeConverter>();

            // Both validators are registered as IValidator singletons. A collection resolve
            // returns both, each as the same instance every time.
            builder.RegisterType<KnxDataPointValidator>().As<IValidator>().SingleInstance();

            builder.RegisterType<DeviceDataPointValidator>().As<IValidator>().SingleInstance();

            builder.RegisterType<GroupAddressStyleObserver>().As<IGroupAddressStyleObserver>();
            builder.RegisterType<GroupAddressStyleObserverFactory>().As<IGroupAddressStyleObserverFactory>();

            builder.RegisterType<KnxDatapointReportService>().As<IModuleReportService>();

            builder.RegisterType<ReportedUsedKnxGaDataPoint>().As<IReportedUsedKnxGaDataPoint>();

            // Keyed by DeviceFeatureLicenseContextType.Datapoints so licensing services can be looked
            // up per context type.
            builder.RegisterType<DeviceDatapointsQuantityLicenseService>().As<IDeviceFeatureLicenseService>().Keyed<IDeviceFeatureLicenseService>(DeviceFeatureLicenseContextType.Datapoints);

            base.Load(builder);
        }
    }
}
