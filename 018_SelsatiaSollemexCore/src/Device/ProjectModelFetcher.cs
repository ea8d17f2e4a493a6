/*
 * Picks the project model out of the archive entries. Entries typed as Project are built through
 * the model factory, and only results that are IProjectModel are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
    internal class ProjectModelFetcher : IProjectModelFetcher
    {
        private readonly IModelXmlFactory modelFactory;

        public ProjectModelFetcher(IModelXmlFactory modelFactory)
        {
            this.modelFactory = modelFactory;

        }

        public IProjectModel Get(IEnumerable<IEntry> zipFileEntries)
        {
            // Single throws unless exactly one project model results, for example when there are
            // no Project entries or there are two.
            return zipFileEntries.Where((IEntry entry) => EntityType.Project.Equals(entry.EntityType))
                .Select((IEntry entry) => this.modelFactory.CreateServiceObject(entry.EntityType, entry.Document, entry.IdObject))
                .OfType<IProjectModel>().Single();
        }
    }
}
