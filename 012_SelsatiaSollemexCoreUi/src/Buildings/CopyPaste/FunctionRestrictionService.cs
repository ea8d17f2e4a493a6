/*
 * Refuses a paste of functions when the physical devices they belong to cannot take them.
 * Functions are grouped by the identifier of their associated device, and each group counts its
 * functions and its auto-wired functions per channel type. Each group is then checked against the
 * device: it must be able to add that many functions, and it must offer enough channels of every
 * auto-wired channel type. The first device that fails produces a refusal naming the device and
 * the count.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    using Localization = Selsatia.Sollemex.Resources.Resources;

    public class FunctionRestrictionService : IRestrictionService
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IRestrictionResultFactory restrictionResultFactory;
        private readonly IFunctionService functionService;

        public FunctionRestrictionService(IRepositoryFactory repositoryFactory, IRestrictionResultFactory restrictionResultFactory, IFunctionService fuctionService)
        {
            functionService = fuctionService;
            this.restrictionResultFactory = restrictionResultFactory;
            this.repositoryFactory = repositoryFactory;
        }

        public IRestrictionResult Validate(IEnumerable<IServiceObject> sources, IServiceObject target)
        {
            // Validators are keyed by device identifier, so functions on the same device are
            // counted together.
            var validationResults = new ConcurrentDictionary<IIdObject, DeviceFunctionValidator>();
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var function in sources.OfType<IFunctionModel>())
                {
                    // A function with no associated physical device gives null here, and the
                    // device.Id below throws.
                    var device = functionService.GetAssociatedDevice(function);
                    // A new validator is built for every function, but GetOrAdd keeps only the
                    // first one per device, so the count grows on that one.
                    validationResults.GetOrAdd(device.Id, new DeviceFunctionValidator(device, functionService, repository)).AddFunction(function);
                }

                foreach (var result in validationResults)
                {
                    // Devices are checked one at a time, and the first failing device returns the
                    // refusal, so later devices are not checked.
                    if (!result.Value.Validate())
                    {
                        return restrictionResultFactory.CreateInvalidRestrictionResult(
                            string.Format(Localization.FunctionDuplicationRestrictionErrorMessage,
                                          result.Value.TotalFunctions, result.Value.PhysicalDevice.EntityName,
                                          CultureInfo.InvariantCulture));
                    }
                }

                return restrictionResultFactory.CreateValidRestrictionResult();
            }
        }

        public IRestrictionResult Validate(IEnumerable<ISerializedServiceObject> sources, IServiceObject target)
        {
            using (var repo = repositoryFactory.CreateRepository())
            {
                // Sources that do not load as functions are dropped. The query is lazy and is
                // evaluated inside the other overload while this repository is still open.
                var copyObjects = sources.Select(to => repo.GetById<IFunctionModel>(to.Id)).Where(so => so != null);
                return Validate(copyObjects, target);
            }
        }

        private class DeviceFunctionValidator
        {
            private readonly IFunctionService functionService;
            private readonly IRepository repository;
            /// <summary>
            /// Counts the auto-wired functions per channel type URN. For example, two auto-wired
            /// functions of one type store 2 under that URN.
            /// </summary>
            private readonly ConcurrentDictionary<string, int> autoWiredChannels = new ConcurrentDictionary<string, int>();

            public DeviceFunctionValidator(IPhysicalDeviceModel physicalDevice, IFunctionService functionService, IRepository repository)
            {
                this.functionService = functionService;
                this.repository = repository;
                PhysicalDevice = physicalDevice;
            }

            public IPhysicalDeviceModel PhysicalDevice { get; }
            public int TotalFunctions { get; private set; }

            public void AddFunction(IFunctionModel functionModel)
            {
                TotalFunctions++;
                if (functionModel.AssignmentType == DataAssignmentType.AutoWired)
                {
                    // Only auto-wired functions need free channels, so they alone are counted per
                    // channel type, while every function counts toward the total.
                    autoWiredChannels.AddOrUpdate(functionModel.ChannelTypeUrn, 1, (k, v) => v + 1);
                }
            }

            public bool Validate()
            {
                // The device must be able to take the total number of functions before any channel
                // counts are compared.
                if (!functionService.CanAddFunctions(PhysicalDevice, TotalFunctions))
                {
                    return false;
                }

                foreach (var autoWiredChannel in autoWiredChannels)
                {
                    // A channel type fails when the device has fewer channels of it than
                    // auto-wired functions need. For example, 3 channels for 4 functions fails,
                    // while 4 channels pass.
                    if (functionService.GetChannels(PhysicalDevice.Id, repository, autoWiredChannel.Key, false).Count() < autoWiredChannel.Value)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
