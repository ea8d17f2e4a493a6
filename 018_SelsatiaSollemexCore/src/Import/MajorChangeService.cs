/*
 * Upgrades imported entries by running one keyed handler per major data-model version between the
 * project's version and the target, in ascending order, all on the same shared entry list. Handler
 * results are merged into one MajorChangesResult that collects warnings and a from-to record of
 * each converted step. An error status stops the run with an exception.
 */
using System;
using System.Collections.Generic;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Exceptions;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeService : IMajorChangeService
    {
        private readonly IIndex<int, IMajorChangeHandler> majorChangeHandlers;

        public MajorChangeService(IIndex<int, IMajorChangeHandler> majorChangeHandlers)
        {
            this.majorChangeHandlers = majorChangeHandlers;
        }

        /// <summary>
        /// Starts the import major change handler.
        /// </summary>
        /// <param name="entries">The entries.</param>
        /// <param name="projectId">The project identifier.</param>
        /// <param name="oldDataModelVersion">The old data model version.</param>
        /// <param name="componentVersions">The component versions.</param>
        /// <exception cref="ProjectImportChangeHandlerException"></exception>
        public IMajorChangesResult RunHandler(
            IList<IEntry> entries,
            string projectId,
            Version oldDataModelVersion,
            IComponentVersions componentVersions)
        {
            var result = new MajorChangesResult();

            // The target major is exclusive, majors 10 to 29 are skipped, and 9 converts straight
            // to 30. Example: old 8.2 with target 31 runs handlers 8, 9 and 30, recording 8.2→9.0,
            // 9.0→30.0 and 30.0→31.0.
            for (var majorVersion = oldDataModelVersion.Major; majorVersion < componentVersions.DataModel.Major; majorVersion++)
            {
                if (majorVersion <= 9 || majorVersion >= 30)
                {
                    var majorChangeResult = majorChangeHandlers[majorVersion].Execute(entries, projectId);
                    result.UpdateStatus(majorChangeResult.Status);

                    if (majorChangeResult.Status == MajorChangeResultStatus.Error)
                    {
                        // The status is merged before throwing, but the exception ends the run, so
                        // no later handler executes and earlier handlers may already have changed
                        // the entries.
                        throw new ProjectImportChangeHandlerException(majorChangeHandlers[majorVersion].GetType().Name, majorChangeResult.Message);
                    }

                    if (majorChangeResult.Status == MajorChangeResultStatus.Warning)
                    {
                        result.Warnings.Add(majorChangeResult.Message);
                    }

                    var from = oldDataModelVersion.Major == majorVersion ? oldDataModelVersion : new Version(majorVersion, 0);
                    var to = new Version(majorVersion == 9 ? 30 : majorVersion + 1, 0);
                    result.ConvertedVersions.Add(from, to);
                }
            }

            return result;
        }
    }
}
