/*
 * Exposes the parsed system dependency entries.
 */
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.ProjectScope
{
    public interface ISystemSettingDependencyParser
    {
        IEnumerable<ISystemDependencySystemEntry> Systems { get; }
    }
}
