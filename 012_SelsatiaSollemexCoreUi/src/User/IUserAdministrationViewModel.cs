namespace Selsatia.Sollemex.Core.Ui.User
{
    /// <summary>
    /// The user administration page.
    /// </summary>
    public interface IUserAdministrationViewModel
    {
    }
}
