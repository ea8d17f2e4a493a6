/*
 * Shared base for common-information serializers, exposing the file location as three strings.
 */
namespace Selsatia.Sollemex.Core.Interfaces.CommonInformation
{
    public interface ICommonInformationSerializer
    {
        string CommonInformationFilePath { get; }

        string CommonInformationPath { get; }

        string FileName { get; }
    }
}
