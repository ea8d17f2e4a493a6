/*
 * Classifies each entity key by comparing hash tables from up to three sources: the last
 * commissioning, the running device project (the GDS side) and the current Obvobex project. Legacy
 * projects carry no last-commissioning table and get a two-way comparison. Other projects get a
 * three-way comparison that uses the last commissioning as the common base to tell who changed
 * what. Each key ends up with at most one EntityModification, and AddModification logs the changed
 * and conflicting kinds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Logging;


namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison
{
    internal class CommissioningHashComparer : ICommissioningHashComparer
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(CommissioningHashComparer));

        public IFirstComparisonStageResult CompareHashTables(
            IProjectZipCollectorResult projectZipCollectorResult,
            IHashTableCollectorResult hashTableCollectorResult)
        {
            if (!projectZipCollectorResult.HasProject)
            {
                // Without a project only NothingToCompare is set; EntityModifications stays null.
                return new FirstComparisonStageResult() { NothingToCompare = true };
            }

            IComparisonResult result;
            var currentObvobexHashTable = hashTableCollectorResult.GetCurrentObvobexProjectHash;
            if (hashTableCollectorResult.IsLegacyProject)
            {
                result = CompareWithoutLastCommissioningHash(
                    fromDevice: hashTableCollectorResult.GetRunningDeviceProjectHash,
                    fromService: currentObvobexHashTable);
            }
            else
            {
                var lastCommissioningHashTable = hashTableCollectorResult.GetLastCommissioningHash;
                result = CompareHashTables(
                    lastCommissioning: lastCommissioningHashTable,
                    fromDevice: hashTableCollectorResult.GetRunningDeviceProjectHash,
                    fromService: currentObvobexHashTable);
            }

            // Only the entity modifications are passed on; NothingToCompare keeps its default
            // false here.
            return new FirstComparisonStageResult()
            {
                EntityModifications = result?.EntityModifications
            };
        }

        /// <summary>
        /// Works in three passes, over the last-commissioning, device and service keys. A key
        /// classified by an earlier pass is skipped by the later ones, which also keeps Add from
        /// throwing on a duplicate key.
        /// </summary>
        internal IComparisonResult CompareHashTables(IHashTable lastCommissioning, IHashTable fromDevice, IHashTable fromService)
        {
            var resultDictionary = new Dictionary<IKey, EntityModification>();

            var allLastCommissioningKeys = lastCommissioning?.Keys ?? new IKey[0];
            foreach (var commissionedEntitiyPath in allLastCommissioningKeys)
            {
                if (!resultDictionary.ContainsKey(commissionedEntitiyPath))
                {
                    // A key missing from a table leaves its hash at the default, null, which the
                    // branches below read as deleted on that side.
                    lastCommissioning.TryGetValue(commissionedEntitiyPath, out var commissionedEntityHash);
                    fromDevice.TryGetValue(commissionedEntitiyPath, out var deviceEntityDocumentHash);
                    fromService.TryGetValue(commissionedEntitiyPath, out var serviceEntityDocumentHash);

                    // The branches run in order and the first match wins. With last hash A: device
                    // A gives NoGdsModification whatever the service holds. Device B with service
                    // B, or both missing, gives GdsAndObvobexEquallyChanged. Service A gives
                    // ChangedByGds, or DeletedByGds when the device lacks the key.
                    if (deviceEntityDocumentHash == commissionedEntityHash)
                    {
                        AddModification(resultDictionary, commissionedEntitiyPath, EntityModification.NoGdsModification);
                    }
                    else if (deviceEntityDocumentHash == serviceEntityDocumentHash)
                    {
                        AddModification(resultDictionary, commissionedEntitiyPath, EntityModification.GdsAndObvobexEquallyChanged);
                    }
                    else if (serviceEntityDocumentHash == commissionedEntityHash)
                    {
                        if (deviceEntityDocumentHash == null)
                        {
                            AddModification(resultDictionary, commissionedEntitiyPath, EntityModification.DeletedByGds);
                        }
                        else
                        {
                            AddModification(resultDictionary, commissionedEntitiyPath, EntityModification.ChangedByGds);
                        }
                    }
                    else if (serviceEntityDocumentHash != null)
                    {
                        // Here device, service and last hashes all differ and the service still
                        // has the key. For example, with last A and service C: device B gives
                        // ChangeConflict, and a missing device entry gives
                        // GdsDeleteObvobexChangeConflict.
                        if (deviceEntityDocumentHash == null)
                        {
                            AddModification(resultDictionary, commissionedEntitiyPath, EntityModification.GdsDeleteObvobexChangeConflict);
                        }
                        else
                        {
                            AddModification(resultDictionary, commissionedEntitiyPath, EntityModification.ChangeConflict);
                        }
                    }
                    else
                    {
                        // Reached when the service lacks the key while the device holds a changed
                        // hash; the case where both are missing was already caught as an equal
                        // change above.
                        AddModification(resultDictionary, commissionedEntitiyPath, EntityModification.ObvobexDeleteGdsChangeConflict);
                    }
                }
            }

            var allKeysFromDevice = fromDevice?.Keys ?? new IKey[0];
            foreach (var deviceEntityRelativeUri in allKeysFromDevice)
            {
                if (!resultDictionary.ContainsKey(deviceEntityRelativeUri))
                {
                    // With no usable base (a null or empty last table), a device-only key is
                    // AddedByGds. A key present on both sides gets no entry from either pass,
                    // since the service pass skips keys the device holds.
                    if (lastCommissioning == null || !(lastCommissioning?.Keys?.Any()).GetValueOrDefault(false))
                    {
                        if (!fromService.ContainsKey(deviceEntityRelativeUri))
                        {
                            AddModification(resultDictionary, deviceEntityRelativeUri, EntityModification.AddedByGds);
                        }
                    }
                    else if (!lastCommissioning.ContainsKey(deviceEntityRelativeUri))
                    {
                        // With a base, any unclassified device key is AddedByGds, even when the
                        // service has it too. The service pass then skips that key.
                        AddModification(resultDictionary, deviceEntityRelativeUri, EntityModification.AddedByGds);
                    }
                }
            }

            var allKeysFromService = fromService?.Keys ?? new IKey[0];
            foreach (var serviceEntityRelativeUri in allKeysFromService)
            {
                if (!resultDictionary.ContainsKey(serviceEntityRelativeUri))
                {
                    // Mirrors the device pass: without a base, a service-only key is
                    // AddedByObvobex; with a base, any service key not already classified is.
                    if (lastCommissioning == null || !(lastCommissioning?.Keys?.Any()).GetValueOrDefault(false))
                    {
                        if (!fromDevice.ContainsKey(serviceEntityRelativeUri))
                        {
                            AddModification(resultDictionary, serviceEntityRelativeUri, EntityModification.AddedByObvobex);
                        }
                    }
                    else if (!lastCommissioning.ContainsKey(serviceEntityRelativeUri))
                    {
                        AddModification(resultDictionary, serviceEntityRelativeUri, EntityModification.AddedByObvobex);
                    }
                }
            }
            
            return new ComparisonResult(resultDictionary);
        }

        /// <summary>
        /// Two-way comparison for legacy projects. A key on both sides is
        /// GdsAndObvobexEquallyChanged when the hashes match and ChangeConflict otherwise; a
        /// service-only key is AddedByObvobex and a device-only key AddedByGds. Entries go straight
        /// into the dictionary, so nothing here is logged.
        /// </summary>
        internal IComparisonResult CompareWithoutLastCommissioningHash(IHashTable fromDevice, IHashTable fromService)
        {
            var resultDictionary = new Dictionary<IKey, EntityModification>();
            var allKeysFromService = fromService?.Keys ?? new IKey[0];
            foreach (var serviceEntityRelativeUri in allKeysFromService)
            {
                if (!resultDictionary.ContainsKey(serviceEntityRelativeUri))
                {
                    // fromDevice is dereferenced without a null check, so it must be set whenever
                    // the service table has keys.
                    if (fromDevice.TryGetValue(serviceEntityRelativeUri, out var documentHashFromDevice))
                    {
                        fromService.TryGetValue(serviceEntityRelativeUri, out var documentHashFromService);

                        resultDictionary.Add(serviceEntityRelativeUri,
                            documentHashFromService == documentHashFromDevice
                                ? EntityModification.GdsAndObvobexEquallyChanged
                                : EntityModification.ChangeConflict);
                    }
                    else
                    {
                        resultDictionary.Add(serviceEntityRelativeUri, EntityModification.AddedByObvobex);
                    }
                }
            }

            var allKeysFromDevice = fromDevice?.Keys ?? new IKey[0];
            foreach (var deviceEntityRelativeUri in allKeysFromDevice)
            {
                if (!resultDictionary.ContainsKey(deviceEntityRelativeUri))
                {
                    resultDictionary.Add(deviceEntityRelativeUri, EntityModification.AddedByGds);
                }
            }

            return new ComparisonResult(resultDictionary);
        }

        private static void AddModification(IDictionary<IKey, EntityModification> resultDictionary,
            IKey entityPath,
            EntityModification modification)
        {
            // Logging comes first; Add then throws if the key is already present, which the
            // callers' ContainsKey checks prevent.
            LogModification(entityPath, modification);
            resultDictionary.Add(entityPath, modification);
        }

        private static void LogModification(IKey entityPath, EntityModification modification)
        {
            // Only these three kinds reach the debug log; additions, deletions and the other
            // conflicts are not logged.
            var entityRelevant = new[]
            {
                EntityModification.ChangedByGds,
                EntityModification.ChangeConflict,
                EntityModification.GdsAndObvobexEquallyChanged,
            };

            if (entityRelevant.Contains(modification))
            {
                Log.Debug($"HASHING: 1st stage {modification} for {entityPath}");
            }
        }
    }
}
