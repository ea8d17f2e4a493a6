/*
 * Reads one string registry value; the optional defaultValue is null when omitted.
 */
using Microsoft.Win32;

namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    public interface IRegistry
    {
        string GetValue(string keyName, string valueName, string defaultValue = null);
    }
}
