namespace Selsatia.Sollemex.Core.Contracts.ProjectConverter
{
    /// <summary>
    /// Describes all possible type of a result detail.
    /// </summary>
    public enum ResultDetailTypeEnum
    {
        /// <summary>
        /// A log result.
        /// </summary>
        Log,

        /// <summary>
        /// A simple message.
        /// </summary>
        String, 

        /// <summary>
        /// A component mismatch
        /// </summary>
        ComponentMismatch,

        /// <summary>
        /// A plain message (the default of the result details).
        /// </summary>
        Message,

        /// <summary>
        /// An error.
        /// </summary>
        Error,

        /// <summary>
        /// A part of a template that could not be integrated.
        /// </summary>
        IntegrationError,

        /// <summary>
        /// A failure of the project creation.
        /// </summary>
        Failure,

        /// <summary>
        /// An information about the project creation.
        /// </summary>
        Information,

        /// <summary>
        /// A note on components that do not match their package.
        /// </summary>
        ComponentMismatchInfo,

        /// <summary>
        /// A note on the component hierarchy.
        /// </summary>
        ComponentHierarchyInfo,

        /// <summary>
        /// A missing or unmatched device package.
        /// </summary>
        PackageModel,

        /// <summary>
        /// A text of a terminal import.
        /// </summary>
        Text,

        /// <summary>
        /// A file of a file import.
        /// </summary>
        File,

        /// <summary>
        /// A time of a file import.
        /// </summary>
        Time,
    }
}
