using System;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Resources;
using Prism.Events;
using log4net;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Properties;
using Selsatia.Sollemex.Universal.Infrastructure;
using System.Windows.Threading;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui
{
    /// <summary>
    /// Code behind of the about box window.
    /// </summary>
    public partial class AboutBox : SelsatiaWindow
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AboutBox" /> class.
        /// </summary>
        public AboutBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutBox"/> class.
        /// </summary>
        /// <param name="aboutBoxViewModel">The about box view model.</param>
        public AboutBox(IAboutBoxViewModel aboutBoxViewModel)
        {
            // The DataContext is set before InitializeComponent so the bindings in the XAML
            // resolve against the view model as soon as they are created.
            DataContext = aboutBoxViewModel;
            InitializeComponent();
        }
    }

    public class AboutBoxModel : IAboutBoxModel
    {
        /// <summary>
        /// The component versions
        /// </summary>
        private readonly IComponentVersions componentVersions;

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutBoxModel"/> class.
        /// </summary>
        /// <param name="componentVersions">The component versions.</param>
        public AboutBoxModel(IComponentVersions componentVersions)
        {
            this.componentVersions = componentVersions;
        }

        /// <summary>
        /// Version of OBVOBEX.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public Version Version
        {
            get
            {
                return this.componentVersions.Obvobex;
            }
        }

        /// <summary>
        /// Version of telerik controls.
        /// </summary>
        /// <value>The version telerik.</value>
        public Version VersionTelerik
        {
            get
            {
                // The Telerik assembly is loaded from the folder of the executing assembly, so it
                // must be shipped next to it. LoadFile throws if the file is missing.
                var workingDirectory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                var telerikAssemblyPath = System.IO.Path.Combine(workingDirectory, "Telerik.Windows.Controls.dll");
                return System.Reflection.Assembly.LoadFile(telerikAssemblyPath)?.GetName().Version;
            }
        }
    }

    /// <summary>
    /// View model for the about box
    /// </summary>
    public interface IAboutBoxViewModel
    {
        /// <summary>
        /// Delete Command for the database
        /// </summary>
        RelayCommand DeleteDatabase { get; }

        /// <summary>
        /// Version of OBVOBEX
        /// </summary>
        /// <value>The version.</value>
        string VersionString { get; }

        /// <summary>
        /// Gets the build version.
        /// </summary>
        /// <value>
        /// The build version.
        /// </value>
        string BuildVersion { get; }

        /// <summary>
        /// Version of telerik controls
        /// </summary>
        /// <value>The version.</value>
        string VersionStringTelerik { get; }

        /// <summary>
        /// Text to the copyright
        /// </summary>
        /// <value>The copyright information Telerik.</value>
        string TelerikCopyrightInfo { get; }
    }

    /// <summary>
    /// View model for the about box.
    /// </summary>
    public class AboutBoxViewModel : IAboutBoxViewModel
    {
        /// <summary>
        /// The about box model
        /// </summary>
        private readonly IAboutBoxModel model;

        /// <summary>
        /// The navigation request performer
        /// </summary>
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        /// <summary>
        /// The current project provider
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;

        /// <summary>
        /// The workbench project service
        /// </summary>
        private readonly IWorkbenchProjectsService workbenchProjectsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AboutBoxViewModel"/> class.
        /// </summary>
        /// <param name="aboutBoxModel">The about box model.</param>
        /// <param name="navigationRequestPerformer">The <see cref="INavigationRequestPerformer"/> to go back after close and delete the database</param>
        /// <param name="currentProjectProvider">Used to close the project which will be deleted</param>
        /// <param name="workbenchProjectsService">Needed for the delete of the persisted project</param>
        public AboutBoxViewModel(IAboutBoxModel aboutBoxModel, INavigationRequestPerformer navigationRequestPerformer, ICurrentProjectProvider currentProjectProvider, IWorkbenchProjectsService workbenchProjectsService)
        {
            this.model = aboutBoxModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.currentProjectProvider = currentProjectProvider;
            this.workbenchProjectsService = workbenchProjectsService;
            // The command body ignores its parameter.
            this.DeleteDatabase = new RelayCommand(param => this.DeleteDatabaseExecute(), false);
        }

        /// <summary>
        /// Delete Command for the database
        /// </summary>
        public RelayCommand DeleteDatabase { get; }

        /// <summary>
        /// Version of OBVOBEX
        /// </summary>
        /// <value>The version.</value>
        public string VersionString
        {
            get
            {
                // Shows the version as three segments; the revision is shown separately as the
                // build number.
                return this.model.Version.ToThreeSegmentsVersionString();
            }
        }

        /// <summary>
        /// Gets the build version.
        /// </summary>
        /// <value>
        /// The build version.
        /// </value>
        public string BuildVersion
        {
            get
            {
                return this.model.Version.Revision.ToString();
            }
        }

        /// <summary>
        /// Version of telerik controls
        /// </summary>
        /// <value>The version.</value>
        public string VersionStringTelerik
        {
            get
            {
                var version = this.model.VersionTelerik;
                // When no Telerik version can be read, a localized error text is shown instead.
                string resultString = version != null ? version.ToString() : Resources.Resources.ErrorGettingVersionInfoFromTelerik;
                return resultString;
            }
        }

        /// <summary>
        /// Text to the copyright
        /// </summary>
        /// <value>The copyright information Telerik.</value>
        public string TelerikCopyrightInfo
        {
            get
            {
                var telerikCopyrightInfo = Resources.Resources.TelerikCopyrightInfo;
                return telerikCopyrightInfo;
            }
        }

        #region member methods

        /// <summary>
        /// Delete Database
        /// </summary>
        private void DeleteDatabaseExecute()
        {
            // The open project is closed first so that no project in use is deleted underneath the
            // UI.
            this.currentProjectProvider.CloseProject();

            // ToList takes a snapshot of the projects, so deleting them does not change the
            // sequence being enumerated.
            foreach (var project in this.workbenchProjectsService.GetProjects().ToList())
            {
                this.workbenchProjectsService.DeleteProject(project.Id.Id);
            }

            // After deleting, the middle region returns to the user projects view, which is now
            // empty.
            this.navigationRequestPerformer.PerformNavigation(ViewNames.UserProjects, "MiddleRegion", null, true);
        }
        #endregion
    }

    /// <summary>
    /// Model for the about box
    /// </summary>
    public interface IAboutBoxModel
    {
        /// <summary>
        /// Version of OBVOBEX
        /// </summary>
        /// <value>The version.</value>
        Version Version { get; }

        /// <summary>
        /// Version of telerik controls
        /// </summary>
        /// <value>The version telerik.</value>
        Version VersionTelerik { get; }
    }
}
