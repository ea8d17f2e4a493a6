namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    /// <summary>
    /// General constants being used during project creation. 
    /// </summary>
    public static class ProjectCreationConstants
    {
        /// <summary>
        /// The parameter identifier.
        /// </summary>
        public const string ParameterIdentifiers = "<Identifier>";

        /// <summary>
        /// The alternative parameter identifier.
        /// </summary>
        public const string AlternativeParameterPrefix = "<Alt>";
    }
}
