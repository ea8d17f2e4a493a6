/*
 * Holds view-name constants, each string identical to its field name.
 */
namespace Selsatia.Sollemex.Modules.Visualization
{
    public class ViewNames
    {
        public const string FunctionSideBarView = "FunctionSideBarView";
    }
}
