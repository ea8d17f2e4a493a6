/*
 * Installer contact details, such as company, name, address lines and phone numbers, each settable
 * and raising change notifications. Besides ISerializable, it offers a parameterless
 * SerializeObject that needs no caller-supplied serialization context.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IInstallerInformationModel : ISerializable, INotifyPropertyChanged
    {
        string CompanyName { get; set; }
        string Name { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string Address3 { get; set; }
        string TelephoneNumber { get; set; }
        string FaxNumber { get; set; }
        string MobileNumber { get; set; }
        string Email { get; set; }
        string WebAddress { get; set; }

        void SerializeObject();
    }
}
