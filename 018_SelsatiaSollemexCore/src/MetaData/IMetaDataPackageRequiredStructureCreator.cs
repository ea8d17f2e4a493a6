/*
 * Creates the structure that a metadata package requires.
 */
namespace Selsatia.Sollemex.Core.MetaData
{
    public interface IMetaDataPackageRequiredStructureCreator
    {
        void Create();
    }
}
