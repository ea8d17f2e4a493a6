/*
 * When a sub-device that supports the Logic application type is created, adds a matching device
 * tile to the project's logic model. CanExecute checks only the sub-device's application types;
 * the three-argument Execute takes the currently opened project from the provider and forwards to
 * the four-argument overload. That overload walks from the project to the first Logic application,
 * then to its first logic model and that model's device tile collection, and returns without
 * creating anything if any step yields nothing. The new tile takes its name, logical name, id and
 * type from the device and its memory and flash limits from the sub-device constraints, and gets
 * the next free SmartIndex before it is stored.
 */
using System;
using Sollemex.LogicModule.Editor.Models;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LogicModule.Editor
{
    /// <summary>
    /// Ensures that a LogicTile is created too when a device is created.
    /// </summary>
    public class AdditionalCreateDeviceOperationLogicTile : IAdditionalCreateDeviceOperation
    {
        private readonly ICurrentProjectProvider projectProvider;
        /// <summary>
        /// Factory that builds a tile model for the id it is given; the tile only enters the
        /// repository through the Create call in Execute.
        /// </summary>
        private readonly Func<IIdObject, IDeviceTileModel> createDeviceTile;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AdditionalCreateDeviceOperationLogicTile(ICurrentProjectProvider projectProvider, Func<IIdObject, IDeviceTileModel> createDeviceTile)
        {
            this.projectProvider = projectProvider;
            this.createDeviceTile = createDeviceTile;
        }

        /// <inheritdoc />
        public bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null)
        {
            // The optional repository argument is not consulted here.
            return subDeviceModel.ApplicationTypes.Contains(ApplicationType.Logic);
        }

        /// <inheritdoc />
        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
        {
            Execute(repository, deviceModel, subDeviceModel, projectProvider.GetCurrentOpenedProject());
        }

        /// <inheritdoc />
        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel, IProjectModel projectModel)
        {
            // The result may be null, hence the null-conditional on the next line.
            var applications = repository.GetChildCollection<IApplicationModel>(projectModel, QualifiedName.Applications);
            var logicApplication = applications?.FirstOrDefault(x => x.Type == ApplicationType.Logic);

            if (logicApplication != null)
            {
                var logic = repository.GetChildCollection<ILogicModel>(logicApplication, QualifiedName.Logic).FirstOrDefault();
                if (logic != null)
                {
                    var counter = repository.GetChildCollection<IDeviceTileModel>(logic, QualifiedName.DeviceTiles);

                    if (counter != null)
                    {
                        // The index is one above the larger of the tile count and the highest
                        // existing SmartIndex, e.g. 3 existing tiles numbered 1-3 give SmartIndex "4".
                        var maxIndex = counter.Select(x => int.TryParse(x.SmartIndex, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsed) ? parsed : 0).DefaultIfEmpty(0).Max();
                        // A SmartIndex that does not parse counts as 0 but the tile still counts,
                        // e.g. tiles "x" and "5" give Max(2, 5) + 1 = 6.
                        var id = Math.Max(counter.Count(), maxIndex) + 1;

                        var tile = createDeviceTile(IdObject.CreateNewId(logic, QualifiedName.DeviceTiles));

                        tile.Name = deviceModel.EntityName;
                        tile.LogicalName = deviceModel.LogicalName;
                        // Stores the inner Id of the device's id object, not the id object itself.
                        tile.DeviceId = deviceModel.Id.Id;

                        tile.SmartIndex = id.ToString(CultureInfo.InvariantCulture);

                        tile.AvailableMemory = subDeviceModel.DeviceConstraints.Logic.Ram;
                        tile.AvailableFlash = subDeviceModel.DeviceConstraints.Logic.Flash;
                        tile.Type = deviceModel.Type;

                        // All properties are set before Create, so the tile is stored already
                        // filled in.
                        repository.Create(tile);
                    }
                }
            }
        }
    }
}
