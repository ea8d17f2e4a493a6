/*
 * Returns an int of feature information for a feature id and an item id.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface IExtensionPackageMetaInformationProvider
    {
        int GetFeatureInfo(
            string featureId,
            string itemId);
    }
}
