/*
 * Exposes the installer information model to a view, with a save command that writes the model's
 * current values to the shared file through the model's serializer.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.CommonInformation
{
    public class InstallerInformationViewModel : IInstallerInformationViewModel
    {
        public InstallerInformationViewModel(IInstallerInformationModel model)
        {
            Model = model;
            SaveCommand = new RelayCommand(_ => Save(), false);
        }

        public IInstallerInformationModel Model { get; }

        public ICommand SaveCommand { get; }

        private void Save()
        {
            Model.SerializeObject();
        }
    }
}
