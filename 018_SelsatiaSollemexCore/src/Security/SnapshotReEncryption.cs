/*
 * Re-encrypts the latest commissioning snapshot of each physical device when the project password
 * changes. For every device it loads that snapshot, buffers it in memory and decrypts it with the
 * old password. It then encrypts the decrypted stream with the new password and stores the result
 * through the snapshot persistence service. Devices without a snapshot are skipped.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Security;

using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Security
{
    internal class SnapshotReEncryption : IReEncryptionService
    {
        /// <summary>
        /// Both services are Lazy, so they are resolved only when the first device is processed;
        /// with no devices they are never created.
        /// </summary>
        private readonly Lazy<ISnapshotPersistenceService> snapshotPersistenceService;

        private readonly IDevicesCollectionProvider deviceProvider;

        private readonly Lazy<ICommissioningCryptoService> commissioningCryptoService;

        public SnapshotReEncryption(Lazy<ISnapshotPersistenceService> snapshotPersistenceService,
                                    IDevicesCollectionProvider deviceProvider,
                                    Lazy<ICommissioningCryptoService> commissioningCryptoService)
        {
            this.snapshotPersistenceService = snapshotPersistenceService;
            this.deviceProvider = deviceProvider;
            this.commissioningCryptoService = commissioningCryptoService;
        }

        #region Implementation of IReEncryptionService

        public void Execute(SecureString oldPassword,
                            SecureString newPassword,
                            IProjectModel project,
                            IRepository repository)
        {
            var devices = this.deviceProvider.GetAllPhysicalDevices();
            foreach (var device in devices)
            {
                var lastSnapshot =
                    this.snapshotPersistenceService.Value.GetLastCommissioningProjectZip(device.DeviceId,
                                                                                         repository,
                                                                                         project.Id);
                // A null snapshot means the device has none for this project, and nothing is
                // written for it.
                if (lastSnapshot != null)
                {
                    using (var memoryStream = new System.IO.MemoryStream())
                    {
                        // Copying into a MemoryStream hands the crypto service a buffered copy
                        // instead of the stream returned by the persistence service.
                        lastSnapshot.CopyTo(memoryStream);
                        var result = this.commissioningCryptoService.Value.Decrypt(memoryStream, oldPassword);
                        using (var stream = new System.IO.MemoryStream())
                        {
                            // A null result stream means decryption gave nothing; the snapshot is
                            // then left as it is instead of being overwritten.
                            var decrypted = result.GetResultStream();
                            if (decrypted == null)
                            {
                                // continue moves on to the next device, and the using blocks still
                                // dispose both memory streams.
                                continue;
                            }

                            decrypted.CopyTo(stream);
                            var encryptedResult = this.commissioningCryptoService.Value.Encrypt(stream, newPassword);
                            // The newly encrypted stream replaces the stored snapshots for this
                            // device and project.
                            this.snapshotPersistenceService.Value.UpdateSnapshots(
                                encryptedResult.GetResultStream(),
                                device.DeviceId,
                                repository,
                                project.Id);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
