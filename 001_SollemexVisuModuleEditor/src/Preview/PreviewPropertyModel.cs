/*
 * Presents a selected menu item's id, name and type for the property panel, with validation that
 * rejects an empty name. The constructor copies the values once and then listens weakly to the
 * item's Name changes, so the shown name follows renames made elsewhere. Edits to this model's
 * Name are not written back to the item.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Selsatia.Sollemex.Universal.Interfaces;

using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Properties;

namespace Sollemex.VisuModule.Editor.Preview
{
    using System.Windows.Input;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class PreviewPropertyModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public static readonly RoutedUICommand SavePropertyCommand = new RoutedUICommand();

        private string name;

        public event PropertyChangedEventHandler PropertyChanged;

        public PreviewPropertyModel(MenuItem selectedItem)
        {
            Id = selectedItem.Id;
            Name = selectedItem.Name;
            Type = MenuItemTypesExtensions.ConvertToString(selectedItem.MenuItemType);
            // PropertyChangedEventManager holds this listener by a weak reference, so the menu
            // item's event does not keep the model alive.
            PropertyChangedEventManager.AddHandler(selectedItem, HandlePropertyChanged, "Name");
        }

        public IIdObject Id { get; private set; }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        public string Type { get; set; }

        public string Error { get; private set; }

        public string this[string columnName]
        {
            get
            {
                // Validation for IDataErrorInfo: only the name column is checked, without regard
                // to case, and a null, empty or whitespace name returns the mandatory-name message
                // and also stores it in Error.
                if (string.IsNullOrEmpty(columnName))
                {
                    return null;
                }

                if (columnName.ToLowerInvariant() == "name")
                {
                    if (string.IsNullOrEmpty(this.Name) || string.IsNullOrWhiteSpace(this.Name))
                    {
                        this.Error = Resources.PreviewPropertyModelNameMandatory;
                        return this.Error;
                    }
                }

                return null;
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                // The sender is the menu item that was passed to the constructor, so the cast
                // holds.
                Name = ((MenuItem)sender).Name;
            }
        }
    }
}
