/*
 * Runs major-change handling on a project's entries, using the old data model version and the
 * component versions, and returns an IMajorChangesResult.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using System;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IMajorChangeService
    {
        IMajorChangesResult RunHandler(IList<IEntry> entries, string projectId, Version oldDataModelVersion,
            IComponentVersions componentVersions);
    }
}
