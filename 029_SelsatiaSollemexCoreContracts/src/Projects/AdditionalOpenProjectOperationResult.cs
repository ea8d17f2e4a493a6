namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// The additional open project operation result class.
    /// </summary>
    public class AdditionalOpenProjectOperationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalOpenProjectOperationResult"/> class.
        /// </summary>
        /// <param name="needsInternalReopen">The open project needs internal reopen.</param>
        /// <param name="suppressOpenProject">Some errors may occur on the open validation call. The system is in a valid state after this call, so the caller should not re open the project.</param>
        /// <param name="errorMessage">The error message.</param>
        public AdditionalOpenProjectOperationResult(bool needsInternalReopen = false, bool suppressOpenProject = false, string errorMessage = "")
        {
            // The defaults mean no reopen, no suppression and an empty (not null) error message.
            // The two flags are independent, and nothing here stops both being true.
            this.NeedsInternalReopen = needsInternalReopen;
            this.SuppressOpenProject = suppressOpenProject;
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Gets a value indicating whether [needs internal reopen].
        /// </summary>
        /// <value>
        /// <c>true</c> if the project reopen in only needed for internal implementation details; otherwise, <c>false</c>.
        /// </value>
        public bool NeedsInternalReopen { get; }

        /// <summary>
        /// Gets a value indicating whether suppress open project.
        /// </summary>
        /// <value>
        /// The suppress open project.
        /// </value>
        /// <remarks>Some errors may occur on the open validation call. The system is in a valid state after this call, so the caller should not re open the project.</remarks>
        public bool SuppressOpenProject { get; }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; }
    }
}
