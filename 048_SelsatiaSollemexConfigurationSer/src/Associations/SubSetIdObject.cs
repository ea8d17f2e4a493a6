/*
 * Builds a subset id by joining the main collection id and source id with a dot, for example
 * "M1.S7".
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class SubSetIdObject : IdObject
    {
        public SubSetIdObject(string sourceId, string mainCollectionId) : base(string.Empty, mainCollectionId + "." + sourceId)
        {
        }
    }
}
