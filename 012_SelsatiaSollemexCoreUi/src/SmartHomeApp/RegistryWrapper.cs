/*
 * Reads a registry value through the static Registry API behind IRegistry, casting the result to
 * string.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    using Microsoft.Win32;

    internal class RegistryWrapper : IRegistry
    {
        public string GetValue(string keyName, string valueName, string defaultValue = null)
        {
            return (string)Registry.GetValue(keyName, valueName, defaultValue);
        }
    }
}
