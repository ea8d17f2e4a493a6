/*
 * A view model part that exposes one editable email address string.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
    public interface IEmailAddressViewModel
    {
        string EmailAddress { get; set; }
    }
}
