/*
 * Reads the text out of a SecureString through an unmanaged BSTR, and compares two SecureStrings
 * by their decoded text.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Selsatia.Sollemex.Universal.Extensions
{
    public static class SecureStringExtenions
    {
        public static string ToPlainString(this SecureString source)
        {
            var secureString = source;
            var unmanagedString = IntPtr.Zero;

            try
            {
                // The secret is copied into unmanaged memory as a BSTR, and a managed string is
                // then built from that copy.
                unmanagedString = Marshal.SecureStringToBSTR(secureString);
                return Marshal.PtrToStringBSTR(unmanagedString);
            }
            finally
            {
                // Freeing happens in finally, so the unmanaged copy is released even when building
                // the string throws.
                Marshal.FreeBSTR(unmanagedString);
            }
        }

        public static bool StringEquals(this SecureString source, object obj,
                                        StringComparison
                                            comparisonType = StringComparison.InvariantCulture)
        {
            // Returns false when obj is not a SecureString, null included. Otherwise both sides
            // are decoded and compared with comparisonType, which defaults to the invariant
            // culture.
            return obj is SecureString &&
                   ((SecureString)obj).ToPlainString().Equals(source.ToPlainString(), comparisonType);
        }
    }
}
