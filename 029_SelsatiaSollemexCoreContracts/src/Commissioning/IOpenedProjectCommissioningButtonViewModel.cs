/*
 * Holds error, warning and system-setting flags for a commissioning button and opens its popup.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IOpenedProjectCommissioningButtonViewModel
    {
        bool AnySystemSettingActive { get; set; }
        bool HasErrors { get; set; }
        bool HasWarnings { get; set; }
        void ShowCommissioningPopup();
    }
}
