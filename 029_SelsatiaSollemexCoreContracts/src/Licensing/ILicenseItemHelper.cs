/*
 * Turns devices and license results into display values: grouping info with a command, validity
 * and status text, and a highlight flag.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
  using System.Windows.Input;

  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Universal.Model;

  public interface ILicenseItemHelper
  {
    /// <summary>
    /// toolTip defaults to null and may be omitted.
    /// </summary>
    IGroupingNameWithCommand GetGroupingInfo(IPhysicalDeviceModel deviceModel, MacAddress macAddress, ICommand command, string toolTip = null);

    string GetValidityFromResult(ILicenseInformationResult licenseInformationResult);

    string GetStatusFromResult(ILicenseInformationResult licenseInformationResult);

    bool GetStatusHighlighted(ILicenseInformationResult licenseInformationResult);
  }
}
