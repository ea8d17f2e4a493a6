namespace Selsatia.Sollemex.Universal.Interfaces.HelpSystem
{
    /// <summary>
    /// Opens the help page related to the chapter.
    /// </summary>
    public interface IHelpProvider
    {
        /// <summary>
        /// The overload taking urlProvider lets the caller choose how the chapter maps to a page.
        /// </summary>
        void Show(string chapter);
        void Show(IHelpUrlProvider urlProvider, string chapter);
        IHelpBrowserRequest CreateHelpBrowserRequest();
    }
}
