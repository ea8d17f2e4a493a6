/*
 * Plain data holder for a description and five free-form strings. It raises no change
 * notifications, so bindings do not see later updates.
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
