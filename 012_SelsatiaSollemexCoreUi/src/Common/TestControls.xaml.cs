/*
 * Shows a window for trying out controls. Its data context is a private view model that reads two
 * component versions from the Autofac container, which it gets through the service locator. The
 * view model offers commands that open a dialog registered under a given name, build a stub
 * project model carrying the two version strings, or throw an exception. The stub fills the
 * project interfaces with fixed values, and its members do nothing or return null, false or empty
 * results. Closing this window also closes the application's main window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.ServiceLocation;
using System.Windows;

namespace Selsatia.Sollemex.Core.Ui.Common
{
    using Exception = System.Exception;
    /// <summary>
    ///     A testcontrol for all of our controls
    /// </summary>
    public partial class TestControls : Window
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the service locator must
        /// already be set up when this window is constructed, because the view model's constructor
        /// reads from it.
        /// </summary>
        private readonly TestControlsViewModel viewModel = new TestControlsViewModel();

        /// <summary>
        ///     Initializes a new instance of the <see cref="TestControls" /> class.
        /// </summary>
        public TestControls()
        {
            // Both collections and the data context are assigned before InitializeComponent, so
            // they already exist when the markup is loaded and its bindings attach.
            AvailableTags = new List<string> {"Freddy", "Chucky", "Jason"};
            // Starts empty, and an ObservableCollection reports each addition and removal to the
            // controls bound to it.
            Tags = new ObservableCollection<string>();

            Closed += TestControlsClosed;

            DataContext = viewModel;

            InitializeComponent();
        }

        /// <summary>
        ///     Gets the available tags.
        /// </summary>
        /// <value>
        ///     The available tags.
        /// </value>
        public List<string> AvailableTags { get; private set; }

        /// <summary>
        ///     Gets the selected tags.
        /// </summary>
        /// <value>
        ///     The selected tags.
        /// </value>
        public ObservableCollection<string> Tags { get; private set; }

        private void TestControlsClosed(object sender, EventArgs e)
        {
            // Closes whichever window Application.Current.MainWindow currently refers to, not this
            // test window.
            Application.Current.MainWindow.Close();
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Scrolls the scroll viewer named in the markup down to its bottom end.
            scrollviewerMain.ScrollToBottom();
        }

        private class TestControlsViewModel
        {
            private readonly IComponentContext componentContext;

            public TestControlsViewModel()
            {
                // The container is kept in a field because ShowDialogCommand resolves dialogs from
                // it later, each time it runs, not only here.
                componentContext = ServiceLocator.Current.GetInstance<IComponentContext>();
                var componentVersions = componentContext.Resolve<IComponentVersions>();

                // Both versions are turned into strings once, here, so later reads of the
                // properties give these snapshot values.
                ObvobexVersion = componentVersions.Obvobex.ToString();
                DataModelVersion = componentVersions.DataModel.ToString();
            }

            public string DataModelVersion { get; set; }

            public string ObvobexVersion { get; set; }

            /// <summary>
            /// The property is expression-bodied, so each read builds a new RelayCommand. The
            /// parameter is cast to string, so a non-string parameter throws InvalidCastException.
            /// The string is the registration name of the dialog to resolve and show.
            /// </summary>
            public System.Windows.Input.ICommand ShowDialogCommand => new RelayCommand(
                dialogName => componentContext.ResolveNamed<IDialogBase>((string) dialogName).ShowDialogAsync());

            /// <summary>
            /// Builds a stub project model from the two version strings that the constructor read.
            /// </summary>
            public System.Windows.Input.ICommand ShowVersionMismatchDialogCommand => new RelayCommand(
                _ => new ProjectModel(ObvobexVersion, DataModelVersion));

            /// <summary>
            /// Running this command throws an Exception with a fixed message out of the execute
            /// delegate.
            /// </summary>
            public System.Windows.Input.ICommand ThrowUnexpectedExceptionCommand =>
                new RelayCommand(_ => throw new Exception("this is the exception message"));

            /// <summary>
            /// Stub project model that keeps the two version strings only for GetMember. The
            /// constructor sets fixed sample values, and the methods do nothing or return null,
            /// false or empty results.
            /// </summary>
            private sealed class ProjectModel : DeferredModelEventsBase, IProjectModel, IProjectVersion
            {
                private readonly string dataModelVersion;
                private readonly string obvobexVersion;

                /// <summary>
                /// The Obvobex version comes first and the data-model version second, in the same
                /// order as the call in ShowVersionMismatchDialogCommand.
                /// </summary>
                public ProjectModel(string obvobexVersion, string dataModelVersion)
                {
                    this.dataModelVersion = dataModelVersion;
                    this.obvobexVersion = obvobexVersion;

                    // The Version-typed DataModelVersion and Version properties get fixed values
                    // here. They are separate from the version strings passed in, so the two kinds
                    // of version can differ.
                    ForeignUrnAssociationCollection = new QualifiedName[] {};
                    DataModelVersion = new Version("1.3.3.7");
                    Version = new Version("1.2.3.4");
                    // Created is set to the smallest DateTime, while LastChanged and LastModified
                    // take the local time at construction.
                    Created = DateTime.MinValue;
                    EntityName = "Entity Name";
                    CurrentProjectBackground = new string[] { };
                    LastChanged = DateTime.Now;
                    LastModified = DateTime.Now;
                    Password = "password";
                    UseProjectPasswordAsDevicePassword = false;
                    // This XElement constructor takes an XName, so a non-empty element name is
                    // used for the empty stub element.
                    RestDataModel = new System.Xml.Linq.XElement("RestDataModel");
                    // The ports are stored as strings, not numbers.
                    VpnUserPort = "80";
                    VpnInstallerPort = "81";
                    VpnServerName = "localhost";
                    PortalHostName = "portal.example";
                }

                /// <summary>
                /// Within this class, the event is raised only through OnPropertyChanged.
                /// </summary>
                public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

                public IProjectVersionHistory VersionHistory { get; set; }

                public Uri BaseUri { get; private set; }

                public EntityType Category { get; private set; }

                public DateTime CreationDate { get; private set; }

                public string[] CurrentProjectBackground { get; set; }

                public Version DataModelVersion { get; set; }

                public string EntityName { get; set; }

                public string Etag { get; private set; }

                public ConfigurationServiceClient.Contracts.IIdObject Id { get; set; }

                public bool UseProjectPasswordAsDevicePassword { get; set; }

                public DateTime LastChanged { get; set; }

                /// <summary>
                /// Returns the same fixed text for every instance.
                /// </summary>
                public string Author => "Example Software Inc.";

                /// <summary>
                /// Created, LastModified and ForeignUrnAssociationCollection are get-only, so they
                /// can be assigned only in the constructor.
                /// </summary>
                public DateTime Created { get; }

                public DateTime LastModified { get; }

                public string Latitude { get; set; }

                public string Longitude { get; set; }

                public int TimeZoneId { get; set; }

                public bool UseSelsatiaPortal { get; set; }

                public bool UseOpenVPN { get; set; }

                public string PortalPassword { get; set; }

                public string PortalServer { get; set; }

                public int UpdateInterval { get; set; }

                public IEnumerable<ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection>
                    LoadedChildCollections { get; private set; }

                public string Password { get; set; }

                public System.Xml.Linq.XElement RestDataModel { get; set; }

                public Version Version { get; set; }

                public ConfigurationServiceClient.Contracts.IXmlInterpreter XmlInterpreter { get; private set; }

                public string LogicalName { get; set; }

                /// <summary>
                /// Every instance reports an empty prefix and the Deep separator group.
                /// </summary>
                public string AddressingSchemePrefix => string.Empty;

                public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup =>
                    AddressingSchemePreSeparatorGroup.Deep;

                public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; }

                public string VpnUserPort { get; set; }

                public string VpnInstallerPort { get; set; }

                public string VpnServerName { get; set; }

                public bool NtpActive { get; set; }

                public string NtpServerAddress { get; set; }

                public bool IsRemoteAccessActive { get; set; }

                public bool IsSdaActive { get; set; }

                public string SdaShortConnectorId { get; set; }

                public string SdaAuthorizationKey { get; set; }

                public string SdaAuthorizationKeyName { get; set; }

                public bool SdaAutoConnect { get; set; }

                public bool TrustedIntercom { get; set; }

                public bool SyriTro { get; set; }

                public bool SyriTroAssistantFinished { get; set; }

                public bool RecommendedUpdatesAlways { get; set; }

                public string SdaDeviceName { get; set; }

                public string PortalHostName { get; set; }

                /// <summary>
                /// Ignores the URN, so ForeignUrnAssociationCollection stays the empty array set in
                /// the constructor.
                /// </summary>
                public void SetForeignUrn(string urn)
                {
                }

                public void Dispose()
                {
                }

                public IEnumerable<ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection>
                    GetAllChildCollectionsOfSameEntityType()
                {
                    // Returns null rather than an empty sequence, so a caller that enumerates the
                    // result must check for null first.
                    return null;
                }

                public ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection GetAssociationCollection(
                    QualifiedName association)
                {
                    return null;
                }

                public ConfigurationServiceClient.Contracts.IServiceObjectReadOnlyCollection GetChildCollection(
                    QualifiedName entityType)
                {
                    return null;
                }

                /// <summary>
                /// "Version" returns the installed Obvobex version and "DataModelVersion" the installed
                /// data-model version, both as strings. Any other name returns an empty string
                /// rather than null, so callers never receive null here.
                /// </summary>
                public object GetMember(string propertyName)
                {
                    // Matching is exact and case-sensitive. For example, "version" falls through
                    // to the default branch and gets an empty string.
                    switch (propertyName)
                    {
                        case "Version":
                            return obvobexVersion;
                        case "DataModelVersion":
                            return dataModelVersion;
                        default:
                            return string.Empty;
                    }
                }

                public void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                          System.Runtime.Serialization.StreamingContext context)
                {
                }

                public Uri GetUri(QualifiedName qualifiedName)
                {
                    return new Uri(string.Empty);
                }

                public bool HasChildCollection(QualifiedName child)
                {
                    // Reports no child collections for any name, which fits GetChildCollection
                    // returning null.
                    return false;
                }

                public bool HasChildModelCollection(QualifiedName entityType)
                {
                    return false;
                }

                public void NotifyProperty(System.Linq.Expressions.Expression<Func<object>> property)
                {
                }

                public void Refresh(System.Xml.Linq.XElement syndicationXml)
                {
                }

                public void RemoveCollectionFromLoadedCollections(string collectionId)
                {
                }

                /// <summary>
                /// Values passed here are discarded, so a later GetMember still returns the
                /// constructor's version strings or an empty string.
                /// </summary>
                public void SetMember(string propertyName, object value)
                {
                }

                public bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
                {
                    // Reports every member as not found and sets the result to null.
                    result = null;
                    return false;
                }

                public bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value)
                {
                    // Refuses every dynamic assignment and stores nothing.
                    return false;
                }

                /// <summary>
                /// The action is not stored, so no change notification ever reaches it.
                /// </summary>
                public void SetNotifyPropertyChangeAction(Action raisePropertyChangedEVents)
                {
                }

                public void ClearBufferedDeferredChangeEvents()
                {
                }

                public void RaiseBufferedDeferredChangeEvents()
                {
                }

                private void OnPropertyChanged([CallerMemberName] string propertyName = null)
                {
                    // The null-conditional call skips raising the event when nothing subscribes.
                    // CallerMemberName fills in the calling member's name when no name is passed.
                    PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
