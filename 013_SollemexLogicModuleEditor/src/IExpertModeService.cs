/*
 * Declares an expert switch that forces updates of logic nodes whose version is unchanged.
 */
namespace Sollemex.LogicModule.Editor
{
    public interface IExpertModeService
    {
        bool ForceUpdate { get; }
        void ForceUpdateLogicNodesWithSameVersion(bool value);
    }
}
