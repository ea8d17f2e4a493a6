/*
 * Registers the commissioning module's services, view models, operations, parser, factories and
 * work-in-progress plugins with an Autofac container. Types marked SingleInstance are shared by
 * every resolve; the others give a new object on each resolve. Because CommissioningModule adds
 * its device update listener in its constructor, making it single-instance means that listener is
 * added at most once per container.
 */
using System.Net.Http;
using Autofac;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.DAL;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Modules.Commissioning.Models;
using Selsatia.Sollemex.Modules.Commissioning.Models.Controller;
using Selsatia.Sollemex.Modules.Commissioning.ViewModels;
using Selsatia.Sollemex.Modules.Commissioning.Validation;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using ICredentials = System.Net.ICredentials;
using Properties = Selsatia.Sollemex.Modules.Commissioning.Properties;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.Commissioning {
   public class CommissioningModuleRegistry : Module {
      protected override void Load(ContainerBuilder builder) {
         builder.RegisterType<CommissioningModule>().SingleInstance();
         builder.RegisterType<OpenedProjectCommissioningButtonViewModel>().SingleInstance();

         builder.RegisterType<CommissioningPopupViewModel>().As<ICommissioningPopupViewModel>();
         // Open generic registration: any closed ContextFreeViewModelIncarnator<T> can be resolved
         // as itself.
         builder.RegisterGeneric(typeof (ContextFreeViewModelIncarnator<>));
         builder.RegisterType<CommissioningItemViewModel>().As<ICommissioningItemViewModel>();
         builder.RegisterType<CommissioningAggregator>().As<ICommissioningAggregator>();

         builder.RegisterType<DownloadExportOperation>().As<IDownloadExportOperation>();
         // The handler is built in a lambda, so each resolve takes the container's ICredentials,
         // and any component that asks for an HttpMessageHandler gets one of these.
         builder.Register(c => new WebRequestHandler { Credentials = c.Resolve<ICredentials>() }).As<HttpMessageHandler>();
         builder.RegisterType<HttpClientAsyncWrapper>().As<IHttpClientAsync>();
         builder.RegisterType<ChangeDevicePasswordOperation>().As<IChangeDevicePasswordOperation>();
         builder.RegisterType<DownloadExportContainer>().As<IDownloadExportContainer>();
         builder.RegisterType<ProgressAggregator>().As<IProgressAggregator>();
         builder.RegisterType<ProgressFactory>().As<IProgressFactory>();
         // One shared service, so the work-in-progress plugin and every other consumer read the
         // same list of processes.
         builder.RegisterType<CommissioningService>().As<ICommissioningService>().SingleInstance();
         // A new process object per resolve, unlike the shared service above.
         builder.RegisterType<CommissioningProcess>().As<ICommissioningProcess>();
         builder.RegisterType<CommissioningNotificationMessageBuilder>().As<ICommissioningNotificationBuilder>();
         builder.RegisterType<FactoryResetOperation>().As<IFactoryResetOperation>();
         // DownloadOperation, DeviceUnpairOperation and ExportProjectToDeviceOperation stay out of the build (README).
         // The parser is tagged with metadata giving the model type and entity category it
         // handles, so callers can pick it by either.
         builder.RegisterType<CommissioningItemModelParser>().As<IEntityParser>()
             .WithMetadata<ParserMetaData>(m=>m.For(em=>em.Model, typeof(CommissioningItemModel)))
             .WithMetadata<ParserMetaData>(meta => meta.For(p => p.Category, Universal.Types.EntityType.CommissioningItem));

         // Not single-instance: each resolve of ICommissioningItemModel yields a new model.
         builder.RegisterType<CommissioningItemModel>().As<ICommissioningItemModel>();
         builder.RegisterType<CommissioningItemViewModelCreator>().As<IViewModelCreator<ICommissioningItemModel, ICommissioningItemViewModel>>();
         builder.RegisterType<DeviceViewModelCreator>().As<IViewModelCreator<ICommissioningItemModel, IDeviceViewModel>>();
         builder.RegisterType<ViewModelCollectionFactory<ICommissioningItemModel, ICommissioningItemViewModel>>().As<IViewModelCollectionFactory<ICommissioningItemModel, ICommissioningItemViewModel>>();
         builder.RegisterType<ViewModelCollectionFactoryWithMappedObserver<ICommissioningItemModel, IDeviceViewModel>>().As<IViewModelCollectionFactory<ICommissioningItemModel, IDeviceViewModel>>();
         // The model provider is per dependency, so the single-instance CommissioningModule keeps
         // the provider it received at construction for the container's lifetime.
         builder.RegisterType<CommissioningItemModelProvider>().As<ICommissioningItemModelProvider>();
         builder.RegisterType<CommissioningItemViewModelProvider>().As<ICommissioningItemViewModelProvider>().SingleInstance();

         // Both plugins are registered as IWorkInProgressPlugin; resolving
         // IEnumerable<IWorkInProgressPlugin> returns both, while resolving a single one returns
         // the one registered last.
         builder.RegisterType<CommissioningWorkInProgressPlugin>().As<IWorkInProgressPlugin>();
         builder.RegisterType<CommissioningItemNeedsUnpair>().As<IWorkInProgressPlugin>();
         builder.RegisterType<CommissioningValidator>().As<IValidator>().SingleInstance();


         // Mandatory check of the device's configuration service component against version 1.0,
         // created anew on each resolve.
         builder.Register(ctx => new ComponentDeviceCapabilityValidator(pvm => pvm.ConfigurationService.Version, new System.Version(1, 0), true)).As<IDeviceCapabilityValidator>();
         // One localizer, built here from the module's resource manager, is shared by every
         // consumer.
         builder.RegisterInstance(new ChangeLogItemLocalizer(Properties.Resources.ResourceManager)).As<IChangeLogItemLocalizer>();
			
         base.Load(builder);

      }
   }
}
