/*
 * Contract for deriving base, parent and parent-entity URIs from a given URI, along with a parent
 * id and a URI with an appended parameter.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IUriLogicalAnalyser
    {
        Uri GetBaseUri(Uri uri);

        Uri GetParentUri(Uri uri);

        string GetParentId(Uri uri);

        Uri AppendParameter(Uri uri, string name, string value);

        Uri GetParentEntityUri(Uri entityUri);

        IIdObject GetParentEntityUri(IServiceObject child);
    }
}
