/*
 * Internal targets for back navigation; None is the default value zero.
 */
namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    internal enum BackNavigationType
    {
        None,

        ProjectOverview,

        AlarmOverview,

        LogicOverview
    }
}
