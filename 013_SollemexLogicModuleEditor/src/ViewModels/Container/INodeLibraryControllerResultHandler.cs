/*
 * Turns a node zip-extraction result into a notifier message; the caller also states whether a
 * node of the same kind may be overwritten.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.Container
{
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Sollemex.LogicModule.Editor.Controller;
    using Sollemex.LogicModule.Editor.Controller.Container;

    public interface INodeLibraryControllerResultHandler
    {
        IAsyncResultNotifierMessage CreateResult(INodeLibraryControllerExtractZipFilesResult nodeExtractionResult, bool canOverwriteSameNode);
    }
}
