/*
 * Wraps the Windows SetThreadExecutionState call behind INativeMethods, so callers depend only on
 * the interface. The call returns the previous execution state, or zero on failure.
 */
using Selsatia.Sollemex.Core.Contracts;
using System;
using System.Runtime.InteropServices;

namespace Selsatia.Sollemex.Core.Helper
{
  public class NativeMethodsWrapper : INativeMethods
  {
    public const UInt32 ES_CONTINUOUS = 2147483648;
    public const UInt32 ES_SYSTEM_REQUIRED = 1;

    public UInt32 SetThreadExecutionState(uint flags) => NativeMethodsWrapper.NativeMethods.SetThreadExecutionState(flags);

    internal static class NativeMethods
    {
      [DllImport("kernel32.dll", CharSet = CharSet.None, ExactSpelling = false, EntryPoint = "SetThreadExecutionState")]
      public static extern UInt32 SetThreadExecutionState(UInt32 flags);
    }
  }
}
