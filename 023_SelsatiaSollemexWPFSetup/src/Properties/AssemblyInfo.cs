using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Selsatia.Sollemex.WPFSetup;

// The Burn engine's host loads this assembly and starts the class this attribute names.
[assembly: BootstrapperApplication(typeof(BootstrapperApp))]
