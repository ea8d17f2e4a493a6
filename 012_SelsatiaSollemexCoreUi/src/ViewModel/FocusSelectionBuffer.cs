/*
 * Holds an element name and an id object as bindable properties that views can watch. The reset
 * methods clear the backing fields without any change notification, so bound views keep showing
 * the old values until the next set.
 */
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Prism.Events;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class FocusSelectionBuffer : BindableBase, IFocusSelectionBuffer
    {
        #region Private Fields

        private string elementName;
        private IIdObject id;

        #endregion

        #region Public Properties
        
        public string ElementName
        {
            get { return this.elementName; }

            set
            {
                this.SetProperty(ref this.elementName, value);
                // Raised again after SetProperty, so listeners get a notification even when the
                // value was unchanged.
                this.RaisePropertyChanged(nameof(this.ElementName));
            }
        }

        public IIdObject Id
        {
            get { return this.id; }

            set
            {
                this.SetProperty(ref this.id, value);
                // The extra notification for Id is handed to Dispatch.Action at
                // DispatcherPriority.Normal rather than raised inline.
                Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => this.RaisePropertyChanged(nameof(this.Id)), DispatcherPriority.Normal);
            }
        }

        public void ResetId()
        {
            this.id = null;
        }

        public void ResetElementName()
        {
            this.elementName = null;
        }

        #endregion
    }
}
