/*
 * Checks whether alarm component models may be added by running each one through every registered
 * alarm component restriction service, counting the components the alarm subdevice already holds.
 * Serialized sources are first resolved to models through a short-lived repository and then handed
 * to the overload that takes service objects. That overload finds the first alarm subdevice,
 * rejects early when there are components but no subdevice, and otherwise lets CreateResult
 * compare each model's type URN against the growing list of URNs. The first failing check's
 * message becomes the invalid result.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public class AlarmComponentCopyRestrictionService : IRestrictionService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IRestrictionResultFactory restrictionResultFactory;
        /// <summary>
        /// Asked in enumeration order for each model; the first service that refuses a model
        /// decides the result, and later services are not asked.
        /// </summary>
        private readonly IEnumerable<IAlarmComponentRestrictionService> alarmComponentRestrictionServices;
        private readonly IDevicesCollectionProvider allDeviceProvider;

        public AlarmComponentCopyRestrictionService(IRepositoryFactory repositoryFactory,
            IRestrictionResultFactory restrictionResultFactory,
            IEnumerable<IAlarmComponentRestrictionService> alarmComponentRestrictionServices, IDevicesCollectionProvider allDeviceProvider)
        {
            this.repositoryFactory = repositoryFactory;
            this.restrictionResultFactory = restrictionResultFactory;
            this.alarmComponentRestrictionServices = alarmComponentRestrictionServices;
            this.allDeviceProvider = allDeviceProvider;
        }

        public IRestrictionResult Validate(IEnumerable<ISerializedServiceObject> sources, IServiceObject target)
        {
            // The Select below is lazy, but the inner Validate calls ToList right away, so every
            // GetById runs before this repository is disposed.
            using (var repository = repositoryFactory.CreateRepository())
            {
                var collection = sources.Select(s => repository.GetById<IAlarmComponentModel>(s.Id));
                return Validate(collection, target);
            }
        }

        public IRestrictionResult Validate(IEnumerable<IServiceObject> serviceObjects, IServiceObject target)
        {
            // A null input gives a null list, and items that are not alarm component models are
            // dropped, so a null returned by GetById is simply skipped.
            var componentModels = serviceObjects?.OfType<IAlarmComponentModel>().ToList();
            // Takes the first subdevice of the first alarm physical device; the null-conditional
            // chain yields null when the provider returns null, there is no alarm device, or it
            // has no subdevices.
            var alarmSubDevice = allDeviceProvider
                .GetPhysicalDeviceWithSubDeviceBy<IAlarmSystemSubDeviceModel>(d => SystemTypeEnum.Alarm.Equals(d.SystemType), sdm => true)?
                .FirstOrDefault()?.Item2?.FirstOrDefault();

            // Rejects only when there is something to place and nowhere to place it; empty or null
            // input with no subdevice still falls through to a valid result.
            if (componentModels != null && componentModels.Any() && alarmSubDevice == null)
            {
                return restrictionResultFactory.CreateInvalidRestrictionResult(Resources.Resources.CouldNotAddAlarmComponent);
            }

            return CreateResult(componentModels, alarmSubDevice, target);
        }

        private IRestrictionResult CreateResult(IList<IAlarmComponentModel> componentModels,
            IAlarmSystemSubDeviceModel alarmSubDevice, IServiceObject target)
        {
            // If either the subdevice or the model list is missing, the checks are skipped and the
            // result is valid.
            if (alarmSubDevice != null && componentModels != null)
            {
                IList<string> urns;
                using (var repository = repositoryFactory.CreateRepository())
                {
                    // These URNs are the components already on the subdevice and form the baseline
                    // each restriction service counts against; urns stays null if the repository
                    // returns no collection.
                    var components = repository.GetChildCollection<IAlarmComponentModel>(alarmSubDevice, QualifiedName.Components);
                    urns = components?.Select(c => c.TypeUrn).ToList();
                }

                foreach (var model in componentModels)
                {
                    foreach (var alarmComponentRestrictionService in alarmComponentRestrictionServices)
                    {
                        var restrictionServiceResults =
                            new List<IAlarmComponentRestrictionServiceResult>
                            {
                                alarmComponentRestrictionService.CanAdd(model.TypeUrn, urns, 1)
                            };
                        if (restrictionServiceResults.Any(me => me.RestrictionOk == false))
                        {
                            return restrictionResultFactory.CreateInvalidRestrictionResult(restrictionServiceResults.First(me => me.RestrictionOk == false).RestrictionErrorMessage);
                        }
                    }

                    // Adding the accepted model's URN lets later models in the same batch count
                    // it. For example, with one free slot for a type and two pasted models of that
                    // type, the first passes and is added here, and the second then sees it and
                    // can be refused.
                    urns?.Add(model.TypeUrn);
                }
            }

            return restrictionResultFactory.CreateValidRestrictionResult();
        }
    }
}
