/*
 * A plain data holder with six settable strings: a first description and five info lines. It has
 * no behavior.
 */
namespace Selsatia.Sollemex.ViewModel
{
    public class UserInformationViewModel
    {
        public string FirstDescription { get; set; }
        public string Info1 { get; set; }
        public string Info2 { get; set; }
        public string Info3 { get; set; }
        public string Info4 { get; set; }
        public string Info5 { get; set; }
    }
}
