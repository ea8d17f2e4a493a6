/*
 * Edits the title and country of the first address of the currently opened project. Both values
 * are shown as translated text, and each change is written back through a fresh repository. The
 * constructor loads the address, fills one map per field from stored key to translated text, and
 * selects the entries that match the model. Picking a display text maps it back to its key; if
 * that key differs from the model, the model is updated and saved at once. Observers on the model
 * push outside changes back into the selections, and the key comparison keeps these from saving a
 * second time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Input;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.Interfaces.Project;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public class CustomerDataViewModel : ValidatableBindableBase, ICustomerDataViewModel
    {
        private readonly IRepositoryFactory repositoryFactory;

        private string selectedCountry;

        private string selectedTitle;

        public CustomerDataViewModel(IRepositoryFactory repositoryFactory, ICurrentProjectProvider projectProvider)
        {
            this.repositoryFactory = repositoryFactory;
            // This repository only reads the address and is disposed before any editing; each save
            // opens its own repository in SaveToModel.
            using(IRepository repository = repositoryFactory.CreateRepository())
            {
                IObservableCollection<IAddressModel> childCollection =
                    repository.GetChildCollection<IAddressModel>(
                        projectProvider.GetCurrentOpenedProject(),
                        Selsatia.Sollemex.Universal.Types.QualifiedName.Addresses);
                // Model is the first address, or null when the collection is null or empty.
                this.Model = childCollection?.FirstOrDefault();
            }

            // Without an address the constructor stops here, so both maps stay empty and SaveModel
            // stays null.
            if(this.Model == null)
            {
                return;
            }

            // Each initializer selects its entry straight away. That runs the save path once with
            // an unchanged key, so nothing is written.
            this.InitializeTitles();
            this.InitializeCountries();
            this.SaveModel = new RelayCommand(_ => this.SaveToModel(), false);
        }

        public ICommand SaveModel { get; }

        public IAddressModel Model { get; }

        /// <summary>
        /// Maps stored key to translated text. The view selects by text, and the setters map back
        /// by searching the values.
        /// </summary>
        public IDictionary<string, string> TranslatedTitles { get; private set; } = new Dictionary<string, string>();

        public IDictionary<string, string> TranslatedCountries { get; private set; } = new Dictionary<string, string>();

        public string SelectedTitle
        {
            get => this.selectedTitle;
            set
            {
                this.selectedTitle = value;
                this.RaisePropertyChanged(nameof(SelectedTitle));
                // Runs after the change notification; a text that is not among the values makes
                // First throw.
                this.SaveTitleToModel(value);
            }
        }

        public string SelectedCountry
        {
            get => this.selectedCountry;
            set
            {
                this.selectedCountry = value;
                this.RaisePropertyChanged(nameof(SelectedCountry));
                this.SaveCountryToModel(value);
            }
        }

        public bool IsVisible => true;

        public string Title => Resources.Resources.CustomerData;

        public string AutomationId => "CustomerDataView";

        private void InitializeCountries()
        {
            // Keys are the resource names of the country resource set, which are the values kept
            // in Model.Country; entries are ordered by translated name.
            this.TranslatedCountries =
                this.GetResourceSet()
                    .OfType<DictionaryEntry>()
                    .OrderBy(e => e.Value)
                    .ToDictionary(e => (string)e.Key, e => (string)e.Value);

            // A Model.Country that is not a key in the map throws KeyNotFoundException, both here
            // and in the observer below.
            this.SelectedCountry = this.TranslatedCountries[this.Model.Country];

            // When Model.Country changes, the selection follows it; the resulting
            // SaveCountryToModel finds the same key and skips the save.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.Country, _ =>
                                                                                 {
                                                                                     this.SelectedCountry =
                                                                                         this.TranslatedCountries
                                                                                             [this.Model.Country];
                                                                                 }, false).Register(this);
        }

        private void InitializeTitles()
        {
            // Titles are these two fixed keys, translated through the general resource manager.
            foreach(string title in new[] { "Mr", "Ms" })
            {
                this.TranslatedTitles.Add(title, Resources.Resources.ResourceManager.GetString(title));
            }

            // Replaces the dictionary filled above with one built from its entries sorted by
            // translated text.
            this.TranslatedTitles = this.TranslatedTitles.OrderBy(e => e.Value)
                                        .ToDictionary(e => e.Key, e => e.Value);

            this.SelectedTitle = this.TranslatedTitles[this.Model.Title];

            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.Title, _ =>
                                                                              {
                                                                                  this.SelectedTitle =
                                                                                      this.TranslatedTitles
                                                                                          [this.Model.Title];
                                                                              }, false).Register(this);
        }

        /// <summary>
        /// Saves the whole address, not just the changed field, under the label passed to
        /// SaveChanges.
        /// </summary>
        private void SaveToModel()
        {
            using(IRepository repository = this.repositoryFactory.CreateRepository())
            {
                repository.Update(this.Model);
                repository.SaveChanges("ChangeLogContactChanged");
            }
        }

        private void SaveTitleToModel(string value)
        {
            if(this.Model != null)
            {
                // This is a reverse lookup by value, so if two titles translate to the same text,
                // the first in sorted order wins. For example, selecting the translation of Ms
                // yields the key Ms, which is written only if Model.Title is not already Ms.
                string modelValue = this.TranslatedTitles.First(kvp => kvp.Value.Equals(value)).Key;
                if(this.Model.Title != modelValue)
                {
                    this.Model.Title = modelValue;
                    this.SaveToModel();
                }
            }
        }

        private void SaveCountryToModel(string value)
        {
            if(this.Model != null)
            {
                string modelValue = this.TranslatedCountries.First(kvp => kvp.Value.Equals(value)).Key;
                if(this.Model.Country != modelValue)
                {
                    this.Model.Country = modelValue;
                    this.SaveToModel();
                }
            }
        }

        private ResourceSet GetResourceSet()
        {
            ResourceSet resourceSet = Resources_Countries.ResourceManager.GetResourceSet(
                CultureInfo.CurrentUICulture,
                true,
                true);

            // Falls back to en-US when the current UI culture yields no resource set or an empty
            // one. With tryParents true, parent cultures are already tried before this check.
            if(resourceSet?.OfType<DictionaryEntry>().IsEmpty() ?? true)
            {
                resourceSet = Resources_Countries.ResourceManager.GetResourceSet(new CultureInfo("en-US"), true, true);
            }

            return resourceSet;
        }
    }
}
