/*
 * Dynamic view model for a project part. It rejects any model whose category is not ProjectPart,
 * and it exposes save and create-device commands together with the name for a new device, which
 * starts as the default resource text.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Resources;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class ProjectPartViewModel : DynamicViewModelBase
    {
        private RelayCommand saveCommand;
        private RelayCommand createDeviceCommand;
        private string newDeviceName = Resources.DefaultTextNewDevice;

        public ProjectPartViewModel(IDynamicModel model)
            : base(model)
        {
        }

        public string NewDeviceName
        {
            get { return this.newDeviceName; }
            set { this.newDeviceName = value; }
        }

        public RelayCommand SaveProjectPartCommand
        {
            // Each command is created on the first read and then cached. Its can-execute method
            // returns true, so the command is always enabled.
            get { return this.saveCommand ?? (this.saveCommand = new RelayCommand(x => this.Save(), x => CanSave())); }
        }

        public RelayCommand CreateDeviceCommand
        {
            get
            {
                return this.createDeviceCommand ??
                       (this.createDeviceCommand = new RelayCommand(x => CreateDevice(), x => CanCreateDevice()));
            }
        }

        /// <summary>
        /// Sealed, so derived classes cannot override this hook; the empty body subscribes to
        /// nothing.
        /// </summary>
        protected override sealed void SubscribeToEventAggregator()
        {
        }

        /// <summary>
        /// Checks the model it is given. A category other than ProjectPart throws
        /// DynamicViewModelTypeException, whose message names this view model and its current
        /// Model.
        /// </summary>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            if (newModel.Category != EntityType.ProjectPart)
            {
                throw new DynamicViewModelTypeException(string.Format(Resources.DynamicViewModelTypeExceptionText, this, this.Model));
            }
        }

        private static bool CanCreateDevice()
        {
            return true;
        }

        private static bool CanSave()
        {
            return true;
        }

        private static void CreateDevice()
        {
        }

        private void Save()
        {
        }
    }
}
