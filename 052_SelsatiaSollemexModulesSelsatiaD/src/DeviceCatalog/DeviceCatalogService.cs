/*
 * Manages device packages held in a local collection: it exposes that collection as an observable
 * list, deletes entries and imports package files. An import first builds a package model from the
 * file through the package factory, then rejects it if the collection already has an entry with
 * the same package id, unless told to ignore that, and only then copies the file into the
 * collection. File-system and argument failures are logged and rethrown as the module's own
 * exception types. A batch import tries every file and throws the collected failures together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Logging;
// ReSharper disable All

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
    public class DeviceCatalogService : IDeviceCatalogService, ICatalogItemFirmwareService
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceCatalogService));
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        private readonly IPackageFactory packageFactory;

        public DeviceCatalogService(
            IPackageFactory packageFactory,
            ILocalDevicePackageCollection localDevicePackageCollection)
        {
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.packageFactory = packageFactory;
        }

        public IObservableCollection<IPackageDeviceModel> Items
        {
            // The cast assumes the injected collection also implements the observable interface;
            // if it does not, reading Items throws InvalidCastException.
            get { return (IObservableCollection<IPackageDeviceModel>) localDevicePackageCollection; }
        }

        public void Delete(IPackageDeviceModel model)
        {
            // Only these three exception types are logged with the model's file path and wrapped
            // in ExpectedException; any other exception from Delete passes through unchanged.
            try
            {
                localDevicePackageCollection.Delete(model);
            }
            catch (ArgumentException e)
            {
                Log.Error(model.FilePath, e);
                throw new ExpectedException(model.FilePath, e);
            }
            catch (System.IO.IOException e)
            {
                Log.Error(model.FilePath, e);
                throw new ExpectedException(model.FilePath, e);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error(model.FilePath, e);
                throw new ExpectedException(model.FilePath, e);
            }
        }

        public IPackageDeviceModel LoadDevicePackage(IDiscoveredDeviceModel discoveredDevice)
        {
            // The result comes straight from the collection's indexer, keyed by the id the
            // discovered device reports.
            return localDevicePackageCollection[discoveredDevice.PackageId];
        }

        public IPackageDeviceModel LoadDevicePackage(string filename, bool ignoreExistsException = false)
        {
            // The model is built before any check, so a file the factory cannot read fails here,
            // before the duplicate check and the copy.
            IPackageDeviceModel newPackage = packageFactory.CreateDevice(filename, null);

            // With ignoreExistsException true, an existing entry with the same id does not stop
            // the import and the file is copied anyway; otherwise the new model travels inside the
            // thrown exception.
            if (!ignoreExistsException &&
                localDevicePackageCollection[newPackage.PackageId] != null)
            {
                Log.Warn("DevicePackage is with" + newPackage.FirmwareVersion + " already Exists");
                throw new DeviceCatalogAlreadyExistsException($"DevicePackage {filename} already exists", newPackage);
            }

            try
            {
                localDevicePackageCollection.Copy(filename);
                Log.Debug(
                    $"Device package added [{newPackage?.Type ?? "unknown device type"}, {newPackage?.FirmwareVersion}].");
            }
            catch (System.IO.IOException e)
            {
                Log.Warn(filename, e);
                // The IOException's message is kept, while an UnauthorizedAccessException is
                // reported below with a fixed text; both are tied to the file name.
                throw new DeviceCatalogFileException(e.Message, filename);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error(filename, e);
                throw new DeviceCatalogFileException("unauthorized access", filename);
            }

            // Returns the model built from the source file, not an entry read back from the
            // collection.
            return newPackage;
        }

        public void LoadDevicePackages(IEnumerable<string> filepaths)
        {
            IList<Exception> errors = new List<Exception>();
            // Every path is tried even after failures: with three paths where the second already
            // exists, the first and third are still imported and one exception is collected.
            foreach (string filepath in filepaths)
            {
                try
                {
                    LoadDevicePackage(filepath);
                }
                catch (Exception e)
                {
                    errors.Add(e);
                }
            }

            // An empty list of paths, or one with no failures, returns normally.
            if (errors.Any()) throw new AggregateException(errors);
        }
    }
}
