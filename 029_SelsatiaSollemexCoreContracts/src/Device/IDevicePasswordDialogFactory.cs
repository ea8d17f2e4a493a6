/*
 * Password dialogs: an asynchronous authorization check, optionally against the factory password,
 * and a password change.
 */
using System.Threading.Tasks;

using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDevicePasswordDialogFactory
    {
        Task<MessageDialogCommand> CheckAuthorizationAsync(bool checkFactoryPassword);

        Task ChangePassword();
    }
}
