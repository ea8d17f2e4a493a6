/*
 * Derives from Telerik's RadNumericUpDown, adding no members or behavior of its own.
 */
using Telerik.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    public class SelsatiaNumericUpDown : RadNumericUpDown
    {
        public SelsatiaNumericUpDown()
        {
        }
    }
}
