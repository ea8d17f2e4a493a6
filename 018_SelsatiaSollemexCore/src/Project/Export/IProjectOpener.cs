/*
 * Disposable project opener with a settable Authorized flag.
 */
using System;
namespace Selsatia.Sollemex.Core.Project.Export
{
    internal interface IProjectOpener: IDisposable
    {
        bool Authorized { get; set; }
    }
}
