/*
 * Groups the graph and assembly-zip metadata lists with a Version string. The constructor starts
 * both lists empty, so they are non-null until a caller assigns null.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class TableOfContents
    {
        public TableOfContents()
        {
            Graphs = new List<GraphMetadata>();
            AssemblyZips = new List<AssemblyZipMetadata>();
        }

        public IList<AssemblyZipMetadata> AssemblyZips { get; set; }

        public IList<GraphMetadata> Graphs { get; set; }

        public string Version { get; set; }
    }
}
