/*
 * Holds the current license information result, and through INotifyPropertyChanged lets bindings
 * observe when it changes.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    public interface ILogicNodeLicenseStatusService : INotifyPropertyChanged
    {
        ILicenseInformationResult LicenseInformationResult { get; set; }   
    }
}
