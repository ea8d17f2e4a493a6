/*
 * Pairs two outcomes of one operation, a node zip-extraction result and a license-add result, and
 * exposes both read-only.
 */
namespace Sollemex.LogicModule.Editor.Licensing
{
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Sollemex.LogicModule.Editor.Controller;
    using Sollemex.LogicModule.Editor.Controller.Container;

    public interface INodePackageContainerServiceResult
    {
        INodeLibraryControllerExtractZipFilesResult NodeExtractionResult { get; }

        ILicenseAddResult AddLicenseResult { get; }
    }
}
