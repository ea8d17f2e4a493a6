/*
 * Holds a description and five information strings as settable properties, with no logic of its
 * own.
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
