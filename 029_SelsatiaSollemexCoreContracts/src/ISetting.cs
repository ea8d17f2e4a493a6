using System.ComponentModel;
namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Setting
    /// </summary>
    public interface ISetting : INotifyPropertyChanged
    {
        /// <summary>
        /// Is the setting active.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// ID of the Setting
        /// </summary>
        string SettingsId { get; }
    }
}
