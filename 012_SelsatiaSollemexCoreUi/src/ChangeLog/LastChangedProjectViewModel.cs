/*
 * Mirrors the LastChanged timestamp of a last-changed-project model for binding and shows it only
 * when it holds a set date. The value is copied at construction. After that it is refreshed
 * through a weak property-changed listener registered for the model's LastChanged.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeLog
{
    using System;
    using System.Windows;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ChangeLog;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Prism.Mvvm;

    /// <inheritdoc cref="ILastChangedProjectViewModel" />
    public class LastChangedProjectViewModel : BindableBase, ILastChangedProjectViewModel, IWeakEventListener
    {
        private readonly ILastChangedProjectModel model;
        /// <summary>
        /// Local copy of the model's timestamp, replaced only through the LastChanged setter.
        /// </summary>
        private DateTime lastChanged;

        /// <inheritdoc />
        public LastChangedProjectViewModel(ILastChangedProjectModel model, IWeakPropertyChangedEventManagerProvider propertyChangedEventManagerProvider)
        {
            this.model = model;
            this.lastChanged = model.LastChanged;
            propertyChangedEventManagerProvider.AddListener(this.model, this, () => this.model.LastChanged);
        }

        /// <inheritdoc />
        public DateTime LastChanged
        {
            get => this.lastChanged;
            set
            {
                this.lastChanged = value;
                this.RaisePropertyChanged(nameof(this.LastChanged));
                // IsVisible is computed from LastChanged, so its change is raised along with it.
                this.RaisePropertyChanged(() => this.IsVisible);
            }
        }

        /// <inheritdoc />
        public bool IsVisible => this.LastChanged.Year != 1;

        /// <inheritdoc />
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is System.ComponentModel.PropertyChangedEventArgs && sender is ILastChangedProjectModel)
            {
                // Assigning through the setter raises both LastChanged and IsVisible.
                this.LastChanged = ((ILastChangedProjectModel)sender).LastChanged;
            }

            // Returns true for every event, including ones that fail the type checks above.
            return true;
        }
    }
}
