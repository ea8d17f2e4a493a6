/*
 * Decides for one entry whether a device/service conflict can be merged without asking the user.
 * CompareHashesWithoutSystemData merges the service XML with the device XML, adjusts the result to
 * the current template and hashes it. It then compares that hash with the entry's hash from the
 * last commissioning and from the current Obvobex project.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal class SystemDataEvaluation : ISystemDataEvaluation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SystemDataEvaluation));
        private readonly IHashTable lastCommissioningHash;
        private readonly IHashTable currentObvobexProjectHashTable;
        private readonly ITransferService transferService;
        private readonly ISha256EntityHasher entityHasher;

        public SystemDataEvaluation(IHashTable lastCommissioningHash, IHashTable currentObvobexProjectHashTable, ITransferService transferService, ISha256EntityHasher entityHasher)
        {
            this.lastCommissioningHash = lastCommissioningHash;
            this.currentObvobexProjectHashTable = currentObvobexProjectHashTable;
            this.transferService = transferService;
            this.entityHasher = entityHasher;
        }

        public ISystemDataEvaluationResult CompareHashesWithoutSystemData(IKey entityPath, XElement fromDevice,
            XElement fromService)
        {
            var merged = transferService.Execute(fromService, fromDevice);
            var mergedWithCurrentLine = transferService.AdjustToCurrentTemplate(fromService, merged);

            var mergedHash = entityHasher.CreateHash(mergedWithCurrentLine);

            // Example: if the merged hash equals the last commissioning hash for the key,
            // OnlySystemDataChanged is true and the entry can merge silently; a key missing from
            // that table makes this false rather than failing.
            var onlySystemDataChanged = lastCommissioningHash.ContainsKey(entityPath) && mergedHash == lastCommissioningHash[entityPath];
            var userDataEquallyChanged = mergedHash == currentObvobexProjectHashTable[entityPath];

            var result = new SystemDataEvaluationResult()
            {
                OnlySystemDataChanged = onlySystemDataChanged, UserDataEquallyChanged = userDataEquallyChanged
            };
            if (result.UserDataConflict)
            {
                Log.Debug($"HASHING: 2nd stage 'content comparer' conflict detected for {entityPath}");
            }

            return result;
        }

        private class SystemDataEvaluationResult : ISystemDataEvaluationResult
        {
            public bool OnlySystemDataChanged { get; set; }

            public bool UserDataEquallyChanged { get; set; }

            /// <summary>
            /// The two properties are exact complements, so every result is either a silent merge
            /// or a user-data conflict.
            /// </summary>
            public bool CanMergeSilent => OnlySystemDataChanged || UserDataEquallyChanged;

            public bool UserDataConflict => !CanMergeSilent;
        }
    }
}
