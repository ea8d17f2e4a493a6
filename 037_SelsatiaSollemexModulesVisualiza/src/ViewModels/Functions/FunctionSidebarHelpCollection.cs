/*
 * Holds a fixed table that maps a function type plus a set of expected parameter values to a help
 * page path. Each key is a FunctionSidebarHelpEntry, which does not override equality, so the
 * dictionary compares keys by reference. The indexer therefore only finds the very instances it
 * hands out through Keys. Callers first filter Keys by function identity, then pick the entry
 * whose parameters match, then read that entry's path.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    /// <summary>
    /// All eight rows describe the same scene function. The first row only needs
    /// LockDefaultSceneType to be True and ignores DefaultSceneType. Every other row needs it to be
    /// False plus one DefaultSceneType value, so at most one row fits a given function. Example:
    /// LockDefaultSceneType "false" with DefaultSceneType "panic" selects the Panic page, because
    /// values are compared ignoring case. The paths are relative; the sidebar help provider passes
    /// them to the help URL provider to build a Uri. ToDictionary cannot hit a duplicate key here,
    /// since each key is a new instance.
    /// </summary>
    public class FunctionSidebarHelpCollection : IFunctionSidebarHelpCollection
    {
        /// <summary>
        /// Function help links.
        /// The key value is the expected parameter/value combination. If these are not found, the parameter/value combination will not be used.
        /// The value is the link to the ingetation manual (absolute link) or embedded link.
        /// </summary>
        private static readonly Dictionary<IFunctionSidebarHelpEntry, string> FunctionHelpLinks = new[]
            {
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "True")}, link=@"main/ObvobexEmbedded/FunctionSceneObvobexDefaults.htm"},
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "False"), new FunctionSidebarHelpParameterEntry("FunctionScene.DefaultSceneType", "None")}, link=@"main/ObvobexEmbedded/FunctionSceneConfiguredNone.htm"},
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "False"), new FunctionSidebarHelpParameterEntry("FunctionScene.DefaultSceneType", "LightingLocal")}, link=@"main/ObvobexEmbedded/FunctionSceneConfiguredLightingLocal.htm"},
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "False"), new FunctionSidebarHelpParameterEntry("FunctionScene.DefaultSceneType", "CoveringLocal")}, link=@"main/ObvobexEmbedded/FunctionSceneConfiguredCoveringLocal.htm"},
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "False"), new FunctionSidebarHelpParameterEntry("FunctionScene.DefaultSceneType", "LightingCoveringLocal")}, link=@"main/ObvobexEmbedded/FunctionSceneConfiguredLightingCoveringLocal.htm"},
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "False"), new FunctionSidebarHelpParameterEntry("FunctionScene.DefaultSceneType", "Panic")}, link=@"main/ObvobexEmbedded/FunctionSceneConfiguredPanic.htm"},
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "False"), new FunctionSidebarHelpParameterEntry("FunctionScene.DefaultSceneType", "FireAlarm")}, link=@"main/ObvobexEmbedded/FunctionSceneConfiguredFireAlarm.htm"},
                new {id = "FunctionScene.Scene",urn = "de.selsatia.schema.functions.FunctionScene", parameter = new FunctionSidebarHelpParameterEntry[]{new FunctionSidebarHelpParameterEntry("FunctionScene.LockDefaultSceneType", "False"), new FunctionSidebarHelpParameterEntry("FunctionScene.DefaultSceneType", "CentralOff")}, link=@"main/ObvobexEmbedded/FunctionSceneConfiguredCentralOff.htm"}
            }
            .ToDictionary(entry => (IFunctionSidebarHelpEntry) new FunctionSidebarHelpEntry(entry.id, entry.urn, entry.parameter), entry => entry.link);

        public IEnumerable<IFunctionSidebarHelpEntry> Keys => FunctionHelpLinks.Keys;

        /// <summary>
        /// Returns null rather than throwing when the entry is not one of this table's own key
        /// instances.
        /// </summary>
        public string this[IFunctionSidebarHelpEntry entry] => !FunctionHelpLinks.ContainsKey(entry) ? null : FunctionHelpLinks[entry];
    }
}
