namespace Sollemex.LogicModule.Editor.Controller
{
    using Selsatia.Sollemex.Core.Contracts;

    /// <summary>
    /// The logic module's data point usage: the nodes whose ports take a data point.
    /// </summary>
    public interface ILogicModuleDataPointUsedByController : IDataPointUsedByController
    {
    }
}
