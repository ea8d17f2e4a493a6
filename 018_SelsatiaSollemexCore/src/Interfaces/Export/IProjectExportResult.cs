/*
 * Carries an Exception as part of a project export result.
 */
using System;

namespace Selsatia.Sollemex.Core.Interfaces.Export
{
    public interface IProjectExportResult
    {
        Exception Exception
        {
            get;
        }
    }
}
