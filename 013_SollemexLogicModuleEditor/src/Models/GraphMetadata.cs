/*
 * Plain data holder for one graph entry: an AppDomain number, a Hash string, an active flag and a
 * Uri.
 */
#region Using Directives

using System;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class GraphMetadata
    {
        public int AppDomain { get; set; }

        public string Hash { get; set; }

        public bool IsActive { get; set; }

        public Uri Uri { get; set; }
    }
}
