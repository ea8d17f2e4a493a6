/*
 * Builds readable order strings for package components, in the form "number - description". It
 * prefers a localized copy of the package from the localization service and falls back to the
 * unlocalized model field by field. The device-component overload first looks up the parent
 * physical device's package id through a repository, fetches the matching package component, and
 * then takes the same path. Each order variation with a non-blank number yields one string; when
 * there are none, a single non-blank template from CreateOrderTemplate is yielded instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
    public class ComponentOrderInfoProvider : IComponentOrderInfoProvider
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ILocalizationService localizationService;
        private readonly IComponentService componentService;

        public ComponentOrderInfoProvider(IRepositoryFactory repositoryFactory, ILocalizationService localizationService,
            IComponentService componentService)
        {
            this.repositoryFactory = repositoryFactory;
            this.localizationService = localizationService;
            this.componentService = componentService;
        }

        /// <summary>
        /// The localized package is fetched here, before the iterator is returned, and is handed to
        /// the private overload along with the original model.
        /// </summary>
        public IEnumerable<string> GetOrderInformation(IPackageComponentModelBase packageComponentModelBase)
        {
            IPackageComponentModelBase localizedPackage = GetLocalizedPackage(packageComponentModelBase);
            return GetOrderInformation(packageComponentModelBase, localizedPackage);
        }

        public IEnumerable<string> GetOrderInformation(IComponentModelBase componentModelBase)
        {
            // The repository is only needed to find the parent device. The returned sequence works
            // from the already-fetched package and does not touch the disposed repository.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                string packageId = repository.GetParent<IPhysicalDeviceModel>(componentModelBase).PackageId;
                IPackageComponentModelBase package =
                    componentService.GetPackageComponent(packageId, componentModelBase.TypeUrn);
                return GetOrderInformation(package);
            }
        }

        /// <summary>
        /// Example: with number "A1" and description "Sensor" this returns "A1 - Sensor". With a
        /// blank localized description it returns only the number, taken from the localized order
        /// or else the original, and returns null when neither has one.
        /// </summary>
        public string CreateOrderTemplate(IPackageComponentModelBase packageComponentModelBase)
        {
            IPackageComponentModelBase localizedPackage = GetLocalizedPackage(packageComponentModelBase);
            if (!string.IsNullOrWhiteSpace(localizedPackage?.Order?.Description))
            {
                return (localizedPackage?.Order?.Number ?? packageComponentModelBase.Order?.Number) + " - " +
                       (localizedPackage?.Order?.Description ?? packageComponentModelBase.Order?.Description);
            }

            return localizedPackage?.Order?.Number ?? packageComponentModelBase.Order?.Number;
        }

        private IEnumerable<string> GetOrderInformation(IPackageComponentModelBase packageComponentModelBase,
            IPackageComponentModelBase localizedPackage)
        {
            // A non-null localized variation list wins outright, even when it is empty. Variations
            // with blank numbers are dropped and a missing list becomes empty. Example:
            // ("X1","Red"), ("X2","") and (" ","Z") give "X1 - Red" and "X2".
            IPackageComponentOrderVariation[] order = (localizedPackage?.Order?.Variations ??
                                                       packageComponentModelBase?.Order?.Variations)
                                                          ?.Where(variation =>
                                                              !string.IsNullOrWhiteSpace(variation.Number))
                                                          .ToArray() ?? Array.Empty<IPackageComponentOrderVariation>();
            // This is an iterator, so this check and everything after it run only when the caller
            // enumerates the result.
            if (order.Any())
            {
                foreach (IPackageComponentOrderVariation variation in order)
                {
                    yield return string.IsNullOrWhiteSpace(variation.Description)
                        ? variation.Number
                        : variation.Number + " - " + variation.Description;
                }
            }
            else
            {
                string orderTemplate = CreateOrderTemplate(packageComponentModelBase);
                if (!string.IsNullOrWhiteSpace(orderTemplate))
                {
                    yield return orderTemplate;
                }
            }
        }
        
        /// <summary>
        /// Sub-components are localized by their TypeUrn. Any other model is cast to
        /// IPackageComponentModel, which throws InvalidCastException for a type that is neither.
        /// </summary>
        private IPackageComponentModelBase GetLocalizedPackage(IPackageComponentModelBase packageComponentModelBase)
        {
            IPackageSubComponentModel localizedPackage =
                packageComponentModelBase as IPackageSubComponentModel;
            return localizedPackage != null ? localizationService.GetPackageSubComponentModel(localizedPackage.TypeUrn, localizedPackage) :
                localizationService.GetPackageComponentModel((IPackageComponentModel) packageComponentModelBase);
        }
    }
}
