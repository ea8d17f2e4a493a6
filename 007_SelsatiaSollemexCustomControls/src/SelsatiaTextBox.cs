namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Text box of the program's views with a hint text while empty, and the base of the special
    /// input boxes.
    /// </summary>
    public class SelsatiaTextBox : SelsatiaHintTextBox
    {
    }
}
