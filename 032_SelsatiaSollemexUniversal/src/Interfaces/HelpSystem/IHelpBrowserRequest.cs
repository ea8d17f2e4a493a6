namespace Selsatia.Sollemex.Universal.Interfaces.HelpSystem
{
    /// <summary>
    /// Request to the browser to open the help page.
    /// </summary>
    public interface IHelpBrowserRequest
    {
        /// <summary>
        /// chapter identifies the help page to open.
        /// </summary>
        void OpenHelp(string chapter);
    }
}
