/*
 * Wraps an INodeMetadataModel for display with a localized name, a bitmap icon, a help chapter and
 * a license type. It also has a settable enabled flag and add-converter command.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.ComponentModel;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Sollemex.LogicModule.Editor.Contracts.Public;

    public interface INodeMetadataViewModel : INotifyPropertyChanged
    {
        string LocalizedName { get; }

        BitmapImage BitmapImage { get; }

        ICommand AddConverterCommand { get; set; }

        INodeMetadataModel Model { get; }

        bool IsEnabled { get; set; }

        string HelpChapter { get; }

        string LicenseType { get; }
    }
}
