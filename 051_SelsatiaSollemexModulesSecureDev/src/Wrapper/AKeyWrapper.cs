/*
 * Adapts a library AKey to IAKey. Key and Name are null while none is set, and Equals compares the
 * wrapped AKey objects.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using LibSdaClient;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper
{
    public class AKeyWrapper : IAKey
    {
        public AKey AKey { get; set; }

        public string Key => AKey?.Key;
        public string Name => AKey?.Name;

        public bool Equals(IAKey value)
        {
            return AKey.Equals(((AKeyWrapper)value).AKey);
        }
    }
}
