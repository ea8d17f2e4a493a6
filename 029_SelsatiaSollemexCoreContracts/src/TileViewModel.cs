/*
 * View model for a tile that opens a view when its command runs. OpenCommand asks the navigation
 * performer to show ViewName in the region named MiddleRegion, passing NavigationParameter and,
 * when the tile is built from a settings model, that model's id. Whether the tile is enabled comes
 * from the base class. Completion comes from an optional callback that receives the Autofac
 * context. The tile image is looked up by resource name in an icon dictionary loaded on first use.
 */
using System;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Resources;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class TileViewModel : TileViewModelBase, ITileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IComponentContext componentContext;
        /// <summary>
        /// Stays null until TileImageBrush is first read, and is reused after that.
        /// </summary>
        private ResourceDictionary iconDictionary;

        /// <summary>
        /// The command reads this property when it runs, so filling or replacing it after
        /// construction still affects the navigation.
        /// </summary>
        public IDictionary<string, string> NavigationParameter { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Used when there is no settings model: navigation passes null as the id, and IsEnabled is
        /// always true because the base model stays null.
        /// </summary>
        public TileViewModel(INavigationRequestPerformer navigationRequestPerformer, IComponentContext componentContext)
        {
            if (navigationRequestPerformer == null)
            {
                throw new ArgumentNullException(nameof(navigationRequestPerformer));
            }

            this.navigationRequestPerformer = navigationRequestPerformer;
            this.componentContext = componentContext;

            OpenCommand = new RelayCommand(
                param =>
                {
                    this.navigationRequestPerformer.PerformNavigationWithParameters(ViewName, "MiddleRegion", null, false, NavigationParameter);
                },
                true);
        }

        public TileViewModel(
            IApplicationSettingsModel model,
            INavigationRequestPerformer navigationRequestPerformer,
            IComponentContext componentContext)
                : base(model)
        {
            // The base constructor has already run with this model; it tolerates null, so this
            // check is what rejects a missing model.
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (navigationRequestPerformer == null)
            {
                throw new ArgumentNullException(nameof(navigationRequestPerformer));
            }

            this.navigationRequestPerformer = navigationRequestPerformer;
            this.componentContext = componentContext;

            OpenCommand = new RelayCommand(
                param =>
            {
                // Model.Id is read each time the command executes, not when the command is
                // created.
                this.navigationRequestPerformer.PerformNavigationWithParameters(ViewName, "MiddleRegion", Model.Id, false, NavigationParameter);
            },
            true);
        }

        public bool IsFinished
        {
            // True when no callback is set. Otherwise the callback decides, receiving the context
            // passed to the constructor, which is stored without a null check.
            get { return IsModuleFinished == null || IsModuleFinished(componentContext); }
        }

        public Func<IComponentContext, bool> IsModuleFinished { get; set; }

        /// <summary>
        /// These strings are read from the resource class on every access and raise no change
        /// notification.
        /// </summary>
        public string MenuOpenString
        {
            get { return Resources.Resources.MenuOpenString; }
        }

        public string Loading
        {
            get { return Resources.Resources.Loading; }
        }

        public ICommand OpenCommand { get; }

        public string TileName { get; set; }

        public string TileDescription { get; set; }

        public Brush TileImageBrush
        {
            get
            {
                // The dictionary is loaded from a relative URI into the style assembly, once per
                // tile instance.
                if (iconDictionary == null)
                {
                    iconDictionary = new ResourceDictionary
                    {
                        Source =
                            new Uri("/Sollemex.Style;component/ResourceDictionaries/DictionaryIcons.xaml",
                                UriKind.RelativeOrAbsolute)
                    };
                }

                // A missing key, or a resource that is not a Brush, yields null instead of an
                // exception.
                return iconDictionary[TileImageRessourceName] as Brush;
            }
        }

        public string ViewName { get; set; }

        public string TileImageRessourceName { get; set; }

        public int SortIndex { get; set; }

        /// <summary>
        /// The icon key is the tile image resource name.
        /// </summary>
        public string IconResourceKey => TileImageRessourceName;
    }
}
