/*
 * Creates XML entries for SDA and application settings under a parent id, and a full access right
 * model for a new user.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using Selsatia.Sollemex.Universal.Types;

    public interface IXmlEntryFactory
    {
        IXmlEntry CreateSdaSettingsXmlEntry(string parentId, QualifiedName qualifiedName, EntityType entityType);

        IXmlEntry CreateApplicationSettingsXmlEntry(string parentId, QualifiedName qualifiedName, EntityType entityType);

        IXmlEntry CreateUserFullAccessRightModel(IXmlEntry newUser);
    }
}
