/*
 * One tips-and-tricks entry: its text and a relay command that shows it.
 */
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
    public interface ITipsAndTricksViewModel
    {
        string Text { get; }

        RelayCommand ShowTipsAndTricksCommand { get; }
    }
}
