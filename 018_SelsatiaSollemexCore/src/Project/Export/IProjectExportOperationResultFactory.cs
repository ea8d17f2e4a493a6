/*
 * Creates project export results for the default state, for a success with its file path, or for a
 * failure from an exception.
 */
using Selsatia.Sollemex.Core.Project.Managment;
using System;
namespace Selsatia.Sollemex.Core.Project.Export
{
    internal interface IProjectExportOperationResultFactory
    {
        IProjectExportOperationResult CreateDefault();
        IProjectExportOperationResult CreateSuccess(string filePath);
        IProjectExportOperationResult CreateFailure(System.Exception exception);
    }
}
