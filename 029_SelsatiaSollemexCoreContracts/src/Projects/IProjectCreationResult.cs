namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
    using System;

    /// <summary>
    /// Outcome of creating a project from JSON, a terminal file or a template. CreatedProject is
    /// null unless the result is OK; Exception is set when an unexpected exception was caught;
    /// Message and Header are text for the user.
    /// </summary>
    public interface IProjectCreationResult
    {
        /// <summary>
        /// Gets the ConversionResultEnum
        /// </summary>
        ConversionResultEnum Result { get; }

        /// <summary>
        /// Gets the created project, when everything is OK, otherwise null
        /// </summary>
        IProjectModel CreatedProject { get; }

        /// <summary>
        /// Gets the result details of the operation
        /// </summary>
        IResultDetails ResultDetails { get; }

        /// <summary>
        /// Gets the exception, when an unexpected exception was catched during the operation
        /// </summary>
        Exception Exception { get; set; }

        /// <summary>
        /// Gets a summary message about the result
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets a message header
        /// </summary>
        string Header { get; }
    }
}
