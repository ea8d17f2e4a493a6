/*
 * Turns an ILicenseAddResult into a notifier message whose ErrorLevel callers can inspect.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.Container
{
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using Sollemex.LogicModule.Editor.Controller;
    using Sollemex.LogicModule.Editor.Controller.Container;

    public interface ILicenseServiceResultHandler
    {
        IAsyncResultNotifierMessage CreateResult(ILicenseAddResult addLicenseResult);
    }
}
