/*
 * Plain data holder pairing an Id and a Uri with a sequence of AppDomains integers; it has no
 * logic.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class AssemblyZipMetadata
    {
        public IEnumerable<int> AppDomains { get; set; }

        public string Id { get; set; }

        public Uri Uri { get; set; }
    }
}
