using System.Runtime.CompilerServices;

// The host manager reads the internal Definitions; the tests reach the internal resources.
[assembly: InternalsVisibleTo("Selsatia.Service.HostManager")]
[assembly: InternalsVisibleTo("Selsatia.Service.Configuration.Tests")]
