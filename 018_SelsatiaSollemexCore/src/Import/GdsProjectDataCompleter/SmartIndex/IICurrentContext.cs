using System;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    /// <summary>
    /// The merge state of an <see cref="IImportContext"/> that lasts until it is disposed.
    /// </summary>
    public interface IICurrentContext : IDisposable
    {
    }
}
