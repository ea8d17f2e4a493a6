/*
 * Maps a help chapter name to the Uri of the help page for that chapter.
 */
using System;

namespace Selsatia.Sollemex.Universal.Interfaces.HelpSystem
{
    public interface IHelpUrlProvider
    {
        Uri GetHelpPath(string helpChapter);
    }
}
