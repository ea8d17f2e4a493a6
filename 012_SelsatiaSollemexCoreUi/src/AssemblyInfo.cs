using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

[assembly: AssemblyConfiguration("")]
[assembly: AssemblyFileVersion("5.0.0.8044")]
[assembly: AssemblyInformationalVersion("4.0.2.0+8977784468a9851db7a962a69f8a6f2fcc7ab96d")]
[assembly: AssemblyProduct("Sollemex.Core.Ui")]
[assembly: AssemblyTitle("Sollemex.Core.Ui")]
[assembly: AssemblyVersion("5.0.0.0")]
[assembly: ComVisible(false)]
[assembly: NeutralResourcesLanguage("de")]
