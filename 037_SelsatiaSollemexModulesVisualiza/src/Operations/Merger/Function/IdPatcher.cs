/*
 * Rewrites entity id URIs by plain string replacement: swapping the project id for the current
 * project's, swapping an entity id for a new GUID, or swapping any given substring.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using System;

namespace Selsatia.Sollemex.Modules.Visualization.Operations.Merger.Function
{
    internal class IdPatcher : IIdPatcher
    {
        private readonly ICurrentProjectProvider projectProvider;

        public IdPatcher(ICurrentProjectProvider projectProvider)
        {
            this.projectProvider = projectProvider;
        }

        public IIdObject PatchProjectId(IIdObject idObject)
        {
            // If no current project id is available, the project id is replaced with null, which
            // String.Replace treats as removing it.
            return PatchProjectId(projectProvider.GetCurrentProjectId()?.Id, idObject.UriString);
        }

        /// <summary>
        /// The id object's own Id is replaced by a new GUID string wherever it occurs in the URI.
        /// </summary>
        public IIdObject GenerateNewId(IIdObject idObject) => PatchEntityId(idObject, Guid.NewGuid().ToString());

        public IIdObject PatchEntityId(IIdObject idObject, string newId)
        {
            var parent = idObject.Id;
            return ReplaceId(idObject, parent, newId);
        }
        /// <summary>
        /// Replaces every occurrence in the whole URI, not one segment, so the substring changes
        /// wherever it repeats.
        /// </summary>
        public IIdObject ReplaceId(IIdObject newId, string oldParent, string newParentId) => new IdObject(newId.UriString.Replace(oldParent, newParentId));

        private IIdObject PatchProjectId(string newProjectId, string uri)
        {
            var currentProjectId = new IdObject(uri).GetProjectId();
            return new IdObject(uri.Replace(currentProjectId, newProjectId));
        }
    }
}
