/*
 * Decides whether copied components may be pasted into a location by checking that no pasted
 * component collides with one already there or with another pasted component. The
 * serialized-source overload opens one repository and keeps it open for the whole check. It first
 * pairs each source that loads as a component with the package definition of its type, taken from
 * the package of its parent physical device. It then asks the component service for collisions for
 * each pair. The first collision found becomes the refusal, and every other case passes.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    using Localization = Selsatia.Sollemex.Resources.Resources;

    internal class ComponentRestrictionService : IRestrictionService
    {
        
        #region ctor
        public ComponentRestrictionService(IRestrictionResultFactory resultFactory,
                                           IRepositoryFactory repositoryFactory,
                                           IAvailableDevicePackageCollection availableDevicePackageCollection,
                                           IComponentService componentService)
        {
            restrictionResultFactory = resultFactory;
            this.repositoryFactory = repositoryFactory;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.componentService = componentService;
        }
        #endregion

        #region fields
        private readonly IRestrictionResultFactory restrictionResultFactory;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly IComponentService componentService;
        #endregion

        #region methods
        public IRestrictionResult Validate(IEnumerable<ISerializedServiceObject> sources, IServiceObject target)
        {
            // Only locations are checked: for any other target, or a null one, the method falls
            // through and reports the paste as valid.
            if (target is ILocationModel lm)
            {
                using (var repo = repositoryFactory.CreateRepository())
                {
                    var componentsToPaste = new Dictionary<IComponentModel, IPackageComponentModel>();

                    //store paste components for further checks
                    foreach (var source in sources)
                    {
                        // A source that is not a component loads as null through the cast and is
                        // skipped, so mixed selections only have their components checked.
                        var component = repo.GetById<IServiceObject>(source.Id) as IComponentModel;

                        if (component != null)
                        {
                            var packageComponentModel = GetPackageComponentModel(component, repo);

                            // Components without a parent device, with an unknown package, or
                            // whose type the package does not define have no definition and take
                            // no part in the collision check.
                            if (packageComponentModel != null)
                            {
                                componentsToPaste.Add(component, packageComponentModel);
                            }
                        }
                    }

                    foreach (var p in componentsToPaste)
                    {
                        // Collisions with components already in the location are checked first.
                        // Only when there are none are the other pasted components checked, with
                        // the component itself passed as the last argument. Only the first
                        // collision found is reported.
                        var collidingComponent = componentService.GetCollidingComponents(lm, p.Value, repo)
                            .FirstOrDefault()
                            ?? componentService.GetCollidingComponents(componentsToPaste.Keys, p.Value, repo, p.Key)
                                .FirstOrDefault();

                        if (collidingComponent != null)
                        {
                            // The colliding entity's name is inserted into the localized message,
                            // and the loop stops at the first refusal.
                            return restrictionResultFactory.CreateInvalidRestrictionResult(string.Format(Localization.CannotCopyElement, collidingComponent.EntityName));
                        }
                    }
                }
            }
            
            return restrictionResultFactory.CreateValidRestrictionResult();
        }

        /// <summary>
        /// Checks on live service objects always pass here, so component collisions are judged only
        /// in the serialized-source overload.
        /// </summary>
        public IRestrictionResult Validate(IEnumerable<IServiceObject> serviceObjects, IServiceObject target)
        {
            return restrictionResultFactory.CreateValidRestrictionResult();
        }
        #endregion

        #region explicit
        #endregion

        #region overridden
        #endregion

        #region helper
        private IPackageComponentModel GetPackageComponentModel(IComponentModel componentModel, IRepository repository)
        {
            // The package is read from the parent physical device, so a component is looked up by
            // its type URN inside that device's package.
            var physicalDevice = repository.GetParent<IPhysicalDeviceModel>(componentModel);

            if (physicalDevice != null)
            {
                var packageDeviceModel = availableDevicePackageCollection[physicalDevice.PackageId];
                return packageDeviceModel?.GetComponentByTypeUrn(componentModel.TypeUrn);
            }

            return null;
        }
        #endregion
    }
}
