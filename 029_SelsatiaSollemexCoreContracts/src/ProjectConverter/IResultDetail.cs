namespace Selsatia.Sollemex.Core.Contracts.ProjectConverter
{
    /// <summary>
    /// Describes an result detail.
    /// </summary>
    public interface IResultDetail
    {
        /// <summary>
        /// Gets the type.
        /// </summary>
        ResultDetailTypeEnum Type { get; }

        /// <summary>
        /// Converts the content of the detail.
        /// </summary>
        /// <typeparam name="TContent">The type of the content.</typeparam>
        TContent Content<TContent>() where TContent : class;
    }
}
