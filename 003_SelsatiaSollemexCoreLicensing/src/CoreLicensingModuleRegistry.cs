/*
 * Registers the licensing module's views, view models, services, helpers and validator with the
 * Autofac container builder. Types without SingleInstance get a new instance on each resolution.
 * The information providers, model service, item helper, service factory and validator are marked
 * SingleInstance and are shared across the container.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Licensing.Report;
using Selsatia.Sollemex.Core.Licensing.Services;
using Selsatia.Sollemex.Core.Licensing.ViewModels;
using Selsatia.Sollemex.Core.Licensing.Views;
using Selsatia.Sollemex.Core.Licensing.Validator;
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Licensing
{
    /// <inheritdoc />
    public class CoreLicensingModuleRegistry : Module
    {
        #region Methods

        /// <inheritdoc />
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<CoreLicensingModule>();
            // The tile is built through its view-model constructor, and ExternallyOwned keeps the
            // container from disposing it, leaving its lifetime to whoever holds the view.
            builder.RegisterType<LicenseTile>().UsingConstructor(typeof(ILicenseTileViewModel)).ExternallyOwned();
            builder.RegisterType<LicenseTileViewModel>().As<ILicenseTileViewModel>().As<IQuickNavigationItemViewModel>();
            // Registered under a name as object, so it is resolved by that name rather than by
            // type.
            builder.RegisterType<LicenseManagerView>().Named<object>("LicenseManagerView");
            builder.RegisterType<LicenseManagerViewModel>().As<ILicenseManagerViewModel>();
            builder.RegisterType<LicenseService>().As<ILicenseService>();
            builder.RegisterType<LicenseModelService>().As<ILicenseModelService>().SingleInstance();
            builder.RegisterType<GeneralLicenseItemViewModel>().As<IGeneralLicenseItemViewModel>();
            builder.RegisterType<DeviceFeatureLicenseItemViewModel>().As<IDeviceFeatureLicenseItemViewModel>();
            // One shared instance answers both interfaces. DeviceFeatureLicenseInformationProvider
            // is also registered as ILicenseInformationProvider, so resolving a collection of that
            // interface yields both providers, and resolving a single one gets the later
            // registration.
            builder.RegisterType<GeneralLicenseInformationProvider>().As<ILicenseInformationProvider>().As<IGeneralLicenseInformationProvider>().SingleInstance();
            builder.RegisterType<LicenseInformationHelper>().As<ILicenseInformationHelper>();
            builder.RegisterType<LicenseItemHelper>().As<ILicenseItemHelper>().SingleInstance();
            builder.RegisterType<LicensingReportInformationFactory>().As<ILicensingReportInformationFactory>();
            builder.RegisterType<GroupingNameWithCommand>().As<IGroupingNameWithCommand>();
            builder.RegisterType<FeatureLicensingButtonViewModel>().As<IFeatureLicensingButtonViewModel>();
            builder.RegisterType<DeviceFeatureLicenseInformationProvider>().As<ILicenseInformationProvider>().As<IDeviceFeatureLicenseInformationProvider>().SingleInstance();
            builder.RegisterType<DeviceFeatureLicenseServiceFactory>().As<IDeviceFeatureLicenseServiceFactory>().SingleInstance();
            builder.RegisterType<DeviceFeatureLicenseValidator>().As<IValidator>().SingleInstance();
        }

        #endregion
    }
}
