/*
 * Project-check validator that reports devices whose logic needs more memory or flash than they
 * have. It loads device tiles and leaves out tiles with an empty-guid device id. It then asks the
 * controller to calculate and save footprints, and adds one error message per exceeded resource,
 * so a device over both limits gets two messages. Each message carries navigation requests that
 * open the current project and then that device's logic editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Properties;

namespace Sollemex.LogicModule.Editor.UiElements.Validation
{
    public class DeviceConstraintsValidator : ValidatorBase, IValidator
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IDeviceConstraintsController deviceConstraintsController;
        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;
        private readonly INavigationRequestCreator navigationRequestCreator;

        public DeviceConstraintsValidator(ILogicEditorRepositoryService logicEditorRepositoryService,
            ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator,
            IDeviceConstraintsController deviceConstraintsController)
        {
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;
            this.deviceConstraintsController = deviceConstraintsController;
        }

        protected override void ValidateInternal()
        {
            // Tiles whose DeviceId equals the string form of Guid.Empty are excluded from both the
            // footprint calculation and the checks.
            var deviceTileModels = logicEditorRepositoryService.RetrieveDeviceTileModels()
                .Where(deviceTile => deviceTile.DeviceId != Guid.Empty.ToString())
                .ToList();
            // The footprint calculation runs before the comparisons below, which read UsedMemory
            // and UsedFlash from these same tile objects.
            deviceConstraintsController.CalculateAndSaveMemoryFootprintForDevices(deviceTileModels);

            // The comparison is strictly greater than, so usage equal to the limit passes. For
            // example, used 1024 against available 1024 adds no message.
            foreach (var deviceTile in deviceTileModels.Where(deviceTile =>
                deviceTile.UsedMemory > deviceTile.AvailableMemory))
            {
                Add(new ValidationMessage(deviceTile.Name, deviceTile.DeviceId, ErrorLevel.Error,
                    Resources.DeviceConstraintsValidator_MemoryExceeded, CreateNavigationRequests(deviceTile.Id)));
            }

            foreach (var deviceTile in deviceTileModels.Where(deviceTile =>
                deviceTile.UsedFlash > deviceTile.AvailableFlash))
            {
                Add(new ValidationMessage(deviceTile.Name, deviceTile.DeviceId, ErrorLevel.Error,
                    Resources.DeviceConstraintsValidator_FlashExceeded, CreateNavigationRequests(deviceTile.Id)));
            }
        }

        /// <summary>
        /// Builds two requests in order. The first targets "OpenedProject" in MiddleRegion with the
        /// current project id. The second targets "LogicEditorContainer" with the tile's Id, tagged
        /// "ProjectCheck". The caller passes the tile's Id, not its DeviceId string.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequests(
            Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject deviceId)
        {
            var result = new List<INavigationRequest>();
            var currentProjectId = currentProjectProvider.GetCurrentProjectId();

            result.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject",
                "MiddleRegion", currentProjectId, null, false, null));
            result.Add(navigationRequestCreator.CreateNavigationRequest(
                "LogicEditorContainer", "MiddleRegion", deviceId, null, false,
                "ProjectCheck"));

            return result;
        }
    }
}
