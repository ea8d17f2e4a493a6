namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Password box for a PIN: it takes digits only.
    /// </summary>
    public class SelsatiaPinbox : SelsatiaPasswordBox
    {
        public SelsatiaPinbox()
        {
            NumericPassword = true;
        }
    }
}
