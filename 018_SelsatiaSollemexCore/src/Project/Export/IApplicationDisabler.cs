using System;

namespace Selsatia.Sollemex.Core.Project.Export
{
    /// <summary>
    /// Keeps the main window disabled until it is disposed.
    /// </summary>
    internal interface IApplicationDisabler : IDisposable
    {
    }
}
