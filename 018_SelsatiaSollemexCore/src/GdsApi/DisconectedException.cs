/*
 * An exception that carries only a message, which it hands to the base Exception.
 */
using System;

namespace Selsatia.Sollemex.Core.GdsApi
{
  internal class DisconectedException : Exception
  {
    public DisconectedException(string s)
      : base(s)
    {
    }
  }
}
