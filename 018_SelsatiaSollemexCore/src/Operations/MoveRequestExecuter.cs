/*
 * Moves a service object into a target collection at a given position by building a relative
 * operations/move request and running it through the object cache. The source and target URIs are
 * reduced to their base-trimmed form and placed in the query string together with the smart index.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.Core.Interfaces.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Operations
{
    public class MoveRequestExecuter : IMoveRequestExecuter
    {
        private readonly IObjectCache objectCache;
        private readonly IServiceConnector service;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", MessageId = "System.String.ToLower", Justification = "not called within this library")]
        public MoveRequestExecuter(IServiceConnector service, IObjectCache objectCache)
        {
            this.service = service;
            this.objectCache = objectCache;
        }

        /// <summary>
        /// Throws ArgumentException when the moving id is null or the smart index is null or empty;
        /// both checks run before any URI is built.
        /// </summary>
        public void Execute(IIdObject movingServiceObjectId, string dropTargetSmartIndex, IIdObject targetCollectionId)
        {
            if (movingServiceObjectId == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The argument movingObject can not be null."));
            }

            if (string.IsNullOrEmpty(dropTargetSmartIndex))
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.InvariantCulture, 
                        "The argument dropTargetSmartIndex can not be null or empty"));
            }

            var movingRestUri = RestUri.FromUri(movingServiceObjectId.Uri);
            var targetRestUri = RestUri.FromUri(targetCollectionId.Uri);

            // For example, a smart index of 3 yields operations/move?srcurl=<trimmed
            // source>&target=<trimmed target>&smartindex=3, with the values appended as they are.
            var moveCommandString = "operations/move?srcurl=" + movingRestUri.TrimBase()
                                    + "&target=" + targetRestUri.TrimBase()
                                    + "&smartindex=" + dropTargetSmartIndex;

            var moveToRequestUri = new Uri(moveCommandString, UriKind.Relative);

            // The connector builds the request from the relative string and the object cache
            // executes it, so the move goes through the cache rather than straight to the service.
            this.objectCache.ExecuteServiceRequest(this.service.Create(moveToRequestUri.ToString()));
        }
    }
}
