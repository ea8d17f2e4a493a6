/*
 * Reports whether an import merges into the current project, and creates disposable objects.
 */
using System;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    public interface IImportContext
    {
        bool IsMergingIntoCurrentProject
        {
            get;
        }

        IDisposable Create();
    }
}
