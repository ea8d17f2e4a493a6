/*
 * Ties the common information storage to InstallerInformation.bin and casts what the base reads
 * back to InstallerInformationModel. The static Deserialize(Stream) reads a given stream and lets
 * its exceptions reach the caller. Deserialize() reads the shared file and returns null when
 * reading fails.
 */
using System.IO;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.CommonInformation;

namespace Selsatia.Sollemex.Core.CommonInformation
{
    public class InstallerInformationModelSerializer : CommonInformationSerializer, IInstallerInformationModelSerializer
    {
        public override string FileName => "InstallerInformation.bin";

        public static InstallerInformationModel Deserialize(Stream file)
        {
            return (InstallerInformationModel)DeserializeInternal(file);
        }

        public void CreateDefaultFileAndDirectory(IInstallerInformationModel model)
        {
            base.CreateDefaultFileAndDirectory(model);
        }

        public InstallerInformationModel Deserialize()
        {
            return (InstallerInformationModel)DeserializeInternal();
        }

        public void SerializeObject(IInstallerInformationModel model)
        {
            SerializeInternal(model);
        }
    }
}
