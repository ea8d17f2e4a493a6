using System.Runtime.CompilerServices;

// The module's tests run its internal assistant classes as the registry joins them; Moq mocks their internal interfaces.
[assembly: InternalsVisibleTo("Sollemex.Modules.SyriTro.Tests")]
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
