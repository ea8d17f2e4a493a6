/*
 * Immutable pair of a key string and its display name, built from the two strings or copied from
 * an IAKey.
 */
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    public class AuthenticationKey
    {
        /// <summary>
        /// A null IAKey does not throw; it yields an instance whose Key and Name are both null.
        /// </summary>
        public AuthenticationKey(IAKey akey) : this(akey?.Key, akey?.Name)
        {
        }

        public AuthenticationKey(string key, string name)
        {
            Key = key;
            Name = name;
        }

        public string Key { get; }
        public string Name { get; }
    }
}
