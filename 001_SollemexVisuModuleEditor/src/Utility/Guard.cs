/*
 * Throws ArgumentException when a value is null, with either a fixed message or one the caller
 * supplies.
 */
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Prism.Interactivity.InteractionRequest;
using System;

namespace Sollemex.VisuModule.Editor.Utility
{

  public static class Guard
  {
    public static void IsNull(object value)
    {
      if (value == null)
      {
        throw new ArgumentException("Value cannot be NULL!");
      }
    }

    /// <summary>
    /// The caller's message becomes the exception text.
    /// </summary>
    public static void IsNull(object value, string message)
    {
      if (value == null)
      {
        throw new ArgumentException(message);
      }
    }
  }
}
