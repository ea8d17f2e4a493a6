namespace Selsatia.Sollemex.Core.Contracts.Reports
{
    /// <summary>
    /// Builds chapter texts. Each StartSubChapter should be matched by CloseSubChapter, and Clear
    /// resets the state between reports.
    /// </summary>
    public interface IChapterFactory
    {
        /// <summary>
        /// Creates a chapter
        /// </summary>
        /// <param name="text">The name of the Chapter</param>
        string CreateText(string text);

        /// <summary>
        /// Starts a sub chapter
        /// </summary>
        void StartSubChapter();

        /// <summary>
        /// Ends a sub chapter
        /// </summary>
        void CloseSubChapter();

        /// <summary>
        /// Clears this instance
        /// </summary>
        void Clear();
    }
}
