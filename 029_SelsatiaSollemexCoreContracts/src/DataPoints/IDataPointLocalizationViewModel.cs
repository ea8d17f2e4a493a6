/*
 * Exposes localized names for the type, value type and subtype as read-only strings, and is
 * disposable.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointLocalizationViewModel : IDisposable
   {
      string TypeName { get; }

      string ValueTypeName { get; }

      string ValueSubtypeName { get; }
   }
}
