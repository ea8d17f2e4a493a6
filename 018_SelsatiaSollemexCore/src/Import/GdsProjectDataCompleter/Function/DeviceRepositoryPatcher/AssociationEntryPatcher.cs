/*
 * Rewrites one association entry so that it refers to a new path instead of an old one. Execute
 * replaces the old path in SelfUrl and asks IEntries to rename the entry's key. It then rewrites
 * each end's Href and Uid. If the file name really changed and the old file did not exist at the
 * last commissioning, it tells the patch result to ignore the old merge action and add the new
 * association. IEntries is resolved lazily from the scope, while the lifetime service is resolved
 * at construction.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher
{
    internal class AssociationEntryPatcher : IAssociationEntryPatcher
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AssociationEntryPatcher));
        private readonly Lazy<IEntries> entries;
        private readonly IEntityLifetimeService entityLifetimeService;

        public AssociationEntryPatcher(IRuntimeScope scope)
        {
            entries = new Lazy<IEntries>(scope.Resolve<IEntries>);
            entityLifetimeService = scope.Resolve<IEntityLifetimeService>();
        }

        public void Execute(IAssocEntry association, string oldPath, string newPath, IPatchResult result)
        {
            // If either id is empty, nothing is changed and nothing is recorded. Only a debug line
            // is logged.
            if (oldPath.IsEmpty() || newPath.IsEmpty())
            {
                Log.Debug($@"HASHING: Skipping {association} because of missing id. Conflicting channel id: '{oldPath}'. Free channel id: '{newPath}'");
                return;
            }
            // The file name is captured before ReplaceFileName, because that call may change
            // association.FileName, and the check below compares old with new.
            string oldFileName = association.FileName;
            association.SelfUrl = association.SelfUrl.Replace(oldPath, newPath);
            var fileNameWasUpdated = ReplaceFileName(association, oldPath, newPath);

            foreach (IAssocEndEntry associationEnd in association.Ends)
            {
                associationEnd.Href = associationEnd.Href.Replace(oldPath, newPath);
                // The end Uid uses only the last path segment with "$" removed. For example, old
                // ".../$x1" and new ".../$x2" replace "x1" with "x2" inside the Uid.
                associationEnd.Uid = associationEnd.Uid.Replace(oldPath.Split('/').Last().Replace("$", string.Empty),
                                                              newPath.Split('/').Last().Replace("$", string.Empty));
            }

            Log.Debug($@"HASHING: Instructed to remove old association merge action '{oldFileName}' and create new merge action for new association entry '{association}'");

            // The debug line above is written even when this early return leaves the patch result
            // untouched.
            if (oldPath == newPath || oldFileName == association.FileName)
            {
                return;
            }

            // If the old file existed at the last commissioning, or result is null, no merge
            // bookkeeping is added.
            if (fileNameWasUpdated && !entityLifetimeService.ExistedLastCommissioning(oldFileName))
            {
                result?.AddMergeActionsToIgnore(oldFileName);
                result?.AddAssocsToAdd(association.FileName);
            }
        }

        private bool ReplaceFileName(IAssocEntry association, string conflictingChannelId, string freeChannelId)
        {
            // A null IEntries gives false, which suppresses the merge bookkeeping in Execute.
            return entries.Value?.UpdateAndReplaceKey(association.FileName, conflictingChannelId, freeChannelId) ?? false;
        }
    }
}
