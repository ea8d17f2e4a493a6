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
        ComponentMismatch
    }
}
