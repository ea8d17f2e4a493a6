/*
 * Top-level converted project: metadata about the exporting tool, project settings, devices, typed
 * elements and users. A flag marks that the project may have validation problems.
 * ConversionResult's Content is a sequence of the IProject interface this class implements.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    public class Project : IProject
    {
        public string ExportToolName { get; internal set; }
        public string ExportToolManufacturer { get; internal set; }
        public string ExportToolVersion { get; internal set; }
        public IProjectSettings Settings { get; internal set; }
        public IEnumerable<IDevice> Devices { get; internal set; }
        public IEnumerable<ITypedElement> TypedElements { get; internal set; }
        public IEnumerable<IUser> Users { get; internal set; }
        public bool ProjectMayHaveValidationProblems { get; internal set; }
    }
}
