/*
 * Carries the severity of a message about an asynchronous result as an InfoMessageEventLevel.
 */
namespace Sollemex.LogicModule.Editor.ViewModels.Container
{
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Sollemex.LogicModule.Editor.Controller;

    public interface IAsyncResultNotifierMessage
    {
        InfoMessageEventLevel ErrorLevel { get; }
    }
}
