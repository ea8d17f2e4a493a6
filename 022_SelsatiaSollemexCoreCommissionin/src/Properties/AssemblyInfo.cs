using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Sollemex.Core.Commissioning.Tests")]
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
