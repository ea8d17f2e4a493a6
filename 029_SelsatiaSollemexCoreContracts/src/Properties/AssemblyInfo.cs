using System.Runtime.CompilerServices;

// Core implements and registers the internal contracts that Core.Commissioning consumes.
[assembly: InternalsVisibleTo("Sollemex.Core")]
[assembly: InternalsVisibleTo("Sollemex.Core.Commissioning")]
