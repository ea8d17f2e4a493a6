/*
 * Declares a single Execute method taking a project id and an optional gotoUserProject flag that
 * is false by default.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Sollemex.LegacyModule.Contracts.Project
{
    public interface ICloseProjectManager
    {
        void Execute(IIdObject projectId, bool gotoUserProject = false);
    }
}
