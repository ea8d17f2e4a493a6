using System;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using JetBrains.Annotations;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    /// <summary>
    /// This class describes the result of the project creation.
    /// </summary>
    [UsedImplicitly]
    public class ProjectCreationResult : IProjectCreationResult
    {
        /// <summary>
        /// Describes the result of the project creation.
        /// </summary>
        [UsedImplicitly]
        public ConversionResultEnum Result { get; internal set; }

        /// <summary>
        /// The new created project.
        /// This property will be als set in case of an error.
        /// </summary>
        [UsedImplicitly]
        public IProjectModel CreatedProject { get; internal set; }

        /// <summary>
        /// This property contains detailed information about the project creation.
        /// </summary>
        public IResultDetails ResultDetails { get; internal set; }

        /// <summary>
        /// The message description a reason for the error state.
        /// </summary>
        public string Message { get; internal set; }

        /// <summary>
        /// This property describes the header.
        /// </summary>
        public string Header { get; internal set; }

        /// <summary>
        /// Unlike the other properties, this setter is public, so code outside the assembly can
        /// attach the exception.
        /// </summary>
        public Exception Exception { get; set; }

        public override string ToString()
        {
            // Null properties are formatted as empty text, so each missing part leaves a blank
            // line between separators instead of throwing.
            return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}", base.ToString(), Environment.NewLine, Header, Environment.NewLine, Message, Environment.NewLine, ResultDetails, Environment.NewLine, Exception);
        }
    }
}
