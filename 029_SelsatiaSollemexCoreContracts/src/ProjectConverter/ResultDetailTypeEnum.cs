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
        /// A note on the component hierarchy of a device import.
        /// </summary>
        ComponentHierarchyInfo,

        /// <summary>
        /// A simple message: the default of the converters' details. Another name of <see cref="String"/>.
        /// </summary>
        Message = String,

        /// <summary>
        /// A message shown by a terminal import. Another name of <see cref="String"/>.
        /// </summary>
        Text = String,

        /// <summary>
        /// A message shown by a file import. Another name of <see cref="String"/>.
        /// </summary>
        File = String,

        /// <summary>
        /// A message of a template import, written to the import report. Another name of <see cref="String"/>.
        /// </summary>
        Error = String,

        /// <summary>
        /// A message on a template part that could not be read or integrated. Another name of <see cref="String"/>.
        /// </summary>
        IntegrationError = String,

        /// <summary>
        /// A message on a missing or unmatched device package. Another name of <see cref="String"/>.
        /// </summary>
        PackageModel = String,

        /// <summary>
        /// A logged detail shown by a file import. Another name of <see cref="Log"/>.
        /// </summary>
        Time = Log,

        /// <summary>
        /// A component of a device import that is offline or not supported. Another name of <see cref="ComponentMismatch"/>.
        /// </summary>
        ComponentMismatchInfo = ComponentMismatch,

        /// <summary>
        /// A component mismatch, shown as failed entry of a device import. Another name of <see cref="ComponentMismatch"/>.
        /// </summary>
        Failure = ComponentMismatch,

        /// <summary>
        /// A note shown as information of a device import. Another name of <see cref="ComponentHierarchyInfo"/>.
        /// </summary>
        Information = ComponentHierarchyInfo,
    }
}
