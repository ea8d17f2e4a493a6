/*
 * Finds the Smart Home app executable by reading the InstallLocation value from one of two
 * uninstall registry keys and appending the executable file name.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    internal class SmartHomeAppRegistryService : ISmartHomeAppRegistryService
    {
        private static readonly string X64RegistryKey =
            @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{D1471252-8985-4AAB-B6DF-7338CFEA1837}_is1";

        private static readonly string X86RegistryKey =
            @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{9555D796-C5DA-429F-AF9C-80F045B8E46A}_is1";

        private static readonly string RegistryInstallLocation = "InstallLocation";
        private static readonly string ExeName = "Selsatia Smart Home.exe";

        private IRegistry registry;

        public SmartHomeAppRegistryService(IRegistry registry)
        {
            this.registry = registry;
        }

        public string GetSmartHomeAppPath()
        {
            // The 64-bit key is read first. The WOW6432Node key is consulted only when the first
            // lookup returns null.
            var path = registry.GetValue(X64RegistryKey, RegistryInstallLocation) ??
                       registry.GetValue(X86RegistryKey, RegistryInstallLocation);

            if (path != null)
            {
                // Plain concatenation with no separator added, so InstallLocation must already end
                // with a backslash; "C:\App\" becomes "C:\App\Selsatia Smart Home.exe".
                return path + ExeName;
            }

            // Null when neither key holds InstallLocation. SmartHomeAppService answers that by
            // showing the installation dialog.
            return null;
        }
    }
}
