/*
 * Persists installer information through the common-information file: it creates a default file
 * and directory from a model, serializes a model, or deserializes one back into a concrete model.
 */
using Selsatia.Sollemex.Core.CommonInformation;
using Selsatia.Sollemex.Core.Contracts;
namespace Selsatia.Sollemex.Core.Interfaces.CommonInformation
{
    public interface IInstallerInformationModelSerializer : ICommonInformationSerializer
    {
        void CreateDefaultFileAndDirectory(IInstallerInformationModel model);

        InstallerInformationModel Deserialize();

        void SerializeObject(IInstallerInformationModel model);
    }
}
