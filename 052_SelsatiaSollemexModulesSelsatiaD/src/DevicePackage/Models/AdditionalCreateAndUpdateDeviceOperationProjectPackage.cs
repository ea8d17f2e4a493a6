/*
 * Adds the device package of a newly created or updated physical device to the project that owns
 * that device. The three public Execute overloads all feed one private worker. The creation paths
 * look the package up in the local package collection by the device's PackageId. The update path
 * uses the package it is given. The worker finds the owning project through the repository's
 * parent lookup and passes the package, project and repository to the project package service.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using IProjectDevicePackageService = Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.IProjectDevicePackageService;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using log4net;
using System;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    public class AdditionalCreateAndUpdateDeviceOperationProjectPackage : IAdditionalCreateDeviceOperation, IAdditionalUpdateDeviceOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AdditionalCreateAndUpdateDeviceOperationProjectPackage));
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        private readonly IProjectDevicePackageService projectDevicePackageService;
        public AdditionalCreateAndUpdateDeviceOperationProjectPackage(IProjectDevicePackageService projectDevicePackageService, 
                                                                      ILocalDevicePackageCollection localDevicePackageCollection)
        {
            this.projectDevicePackageService = projectDevicePackageService;
            this.localDevicePackageCollection = localDevicePackageCollection;
        }

        /// <summary>
        /// Both CanExecute overloads accept every input, so this operation runs for any created
        /// sub-device and any updated device.
        /// </summary>
        public bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null)
        { return true; }
        public bool CanExecute(IPhysicalDeviceModel deviceToUpdate, Version oldDeviceFirmwareVersion, IPackageDeviceModel devicePackageModel)
        { return true; }

        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
        {
            Execute(deviceModel, repository);
        }
        /// <summary>
        /// The project passed in is only written to the log; the project used is the device's
        /// parent in the repository, and the sub-device is not used at all.
        /// </summary>
        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel, IProjectModel projectModel)
        {
            Log.Debug($"Project model {projectModel.LogicalName} and sub device {subDeviceModel.LogicalName} are ignored in this method.");
            Execute(deviceModel, repository);
        }
        /// <summary>
        /// The channel lists are not used; only the package given for the update is recorded in the
        /// project.
        /// </summary>
        public void Execute(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel devicePackageModel, IRepository repository, IEnumerable<IChannelModel> newCreatedChannels, IEnumerable<IChannelModel> removedChannels)
        {
            Execute(devicePackageModel, deviceToUpdate, repository);
        }


        /// <summary>
        /// Creation path: the package comes from the local collection, keyed by the device's own
        /// PackageId.
        /// </summary>
        private void Execute(IPhysicalDeviceModel deviceModel, IRepository repository)
        {
            Execute(localDevicePackageCollection[deviceModel.PackageId], deviceModel, repository);
        }
        private void Execute(IPackageDeviceModel devicePackageModel, IPhysicalDeviceModel deviceModel, IRepository repository)
        {
            // A null package ends the call without a log entry and without changing the project.
            if (devicePackageModel != null)
            {
                var projectModel = repository.GetParent<IProjectModel>(deviceModel);
                if (projectModel != null)
                {
                    this.projectDevicePackageService.AddPackage(projectModel, devicePackageModel, repository);
                }
                else
                {
                    // A device with no parent project only produces this error log; nothing is
                    // thrown, so creation or update carries on.
                    Log.ErrorFormat("No project is opened, so reduced device package {0} could not be added to the project.", devicePackageModel.PackageId);
                }
            }
        }
    }
}
