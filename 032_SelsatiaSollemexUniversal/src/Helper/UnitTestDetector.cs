/*
 * Reports true when any assembly loaded in the current domain has nunit anywhere in its full name,
 * ignoring case.
 */
using System;
using System.Linq;

namespace Selsatia.Sollemex.Universal.Helper
{
    public static class UnitTestDetector
    {
        public static bool IsRunningFromNUnit
            => AppDomain.CurrentDomain.GetAssemblies()
               .Any(a => a.FullName.ToLowerInvariant().Contains("nunit"));
    }
}
