/*
 * A window that lets the user open named dialogs, run the version-mismatch handling of a project
 * open, and raise an exception, with the running component versions on its data context. The
 * private view model takes the Autofac context from the service locator once and reads both
 * versions at construction. It then resolves dialogs and handlers from that context each time a
 * command runs. Closing this window also closes the application's main window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Sollemex.LegacyModule.Project;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Microsoft.Practices.ServiceLocation;
using System.Dynamic;
using System.Runtime.Serialization;
using Autofac;
using Autofac.Core;
using System.ComponentModel;
using System.Xml.Linq;

namespace Sollemex.LegacyModule.Common.View
{
	public partial class TestControls
	{
		/// <summary>
		/// Built as a field initializer, so the service locator must already be configured before
		/// this window is constructed, because the view model's constructor resolves from it.
		/// </summary>
		private TestControlsViewModel viewModel = new TestControlsViewModel();

		public TestControls()
		{
			// Set before InitializeComponent so both lists are non-null by the time the XAML is
			// loaded.
			AvailableTags = new List<string> { "Freddy", "Chucky", "Jason" };
			Tags = new ObservableCollection<string>();

			InitializeComponent();

			// Closing this window closes the main window as well; see TestControlsClosed.
			Closed += TestControlsClosed;

			// The private view model, not this window, becomes the data context.
			DataContext = viewModel;
		}

		public List<string> AvailableTags { get; private set; }

		public ObservableCollection<string> Tags { get; private set; }

		private void TestControlsClosed(object sender, EventArgs e)
		{
			Application.Current.MainWindow.Close();
		}

		private void WindowInitialized(object sender, EventArgs e)
		{
			// Starts the main scroll viewer at its bottom end once the window is initialized.
			scrollviewerMain.ScrollToBottom();
		}

		private class TestControlsViewModel
		{
			/// <summary>
			/// Kept from construction and used by every command to resolve dialogs and handlers
			/// when they run.
			/// </summary>
			private IComponentContext componentContext;

			public TestControlsViewModel()
			{
				componentContext = ServiceLocator.Current.GetInstance<IComponentContext>();

				IComponentVersions versions = componentContext.Resolve<IComponentVersions>();
				// Both versions are captured once as strings; the mismatch command later passes
				// them to ProjectModel.
				ObvobexVersion = versions.Obvobex.ToString();
				DataModelVersion = versions.DataModel.ToString();
			}

			public string DataModelVersion { get; set; }
			public string ObvobexVersion { get; set; }

			public ICommand ShowDialogCommand
			{
				get
				{
					// A new RelayCommand is built on every read of this property. Its parameter is
					// cast to string and used as the registration name passed to ResolveNamed for
					// an IDialogBase.
					return new RelayCommand(dialogName =>
					{
						var dialog = componentContext.ResolveNamed<IDialogBase>((string) dialogName);
						dialog.ShowDialogAsync();
					});
				}
			}

			public ICommand ShowVersionMismatchDialogCommand
			{
				get
				{
					return new RelayCommand(_ =>
					{
						// The open operation is resolved with a ProjectModel holding the current
						// versions as its IDynamicModel constructor argument. It is then asked to
						// handle a version mismatch with a null argument.
						var handler = componentContext.Resolve<IProjectOpenOperation>(new TypedParameter(typeof (IDynamicModel), new ProjectModel(ObvobexVersion, DataModelVersion)));
						handler.HandleVersionMismatch(null);
					});
				}
			}

			public ICommand ThrowUnexpectedExceptionCommand
			{
				get
				{
					// Throws a plain Exception when executed; the command does not catch it.
					return new RelayCommand(_ => { throw new Exception("this is the exception message"); });
				}
			}

			/// <summary>
			/// IDynamicModel that answers only GetMember; every other method throws
			/// NotSupportedException, and the properties keep their default values.
			/// </summary>
			private class ProjectModel : IDynamicModel
			{
				private string dataModelVersion;
				private string obvobexVersion;

				public ProjectModel(string obvobexVersion, string dataModelVersion)
				{
					this.dataModelVersion = dataModelVersion;
					this.obvobexVersion = obvobexVersion;
				}

				public void Dispose()
				{
					throw new NotSupportedException();
				}

				public IEnumerable<IServiceObjectReadOnlyCollection> GetAllChildCollectionsOfSameEntityType()
				{
					throw new NotSupportedException();
				}

				public IServiceObjectReadOnlyCollection GetAssociationCollection(QualifiedName association)
				{
					throw new NotSupportedException();
				}

				public IServiceObjectReadOnlyCollection GetChildCollection(QualifiedName entityType)
				{
					throw new NotSupportedException();
				}

				public object GetMember(string propertyName)
				{
				    // Example: "Version" returns the Obvobex version string and "DataModelVersion"
				    // returns the data-model version string. Any other name yields an empty string
				    // rather than null.
				    switch (propertyName)
				    {
				        case "Version":
				            return this.obvobexVersion;
                        case "DataModelVersion":
				            return this.dataModelVersion;
				    }

					return string.Empty;
				}

				/// <summary>
				/// Declared to satisfy the interface; nothing in this class raises it.
				/// </summary>
				public event PropertyChangedEventHandler PropertyChanged;

				public void GetObjectData(SerializationInfo info, StreamingContext context)
				{
					throw new NotSupportedException();
				}

				public Uri GetUri(QualifiedName qualifiedName)
				{
					throw new NotSupportedException();
				}

				public bool HasChildCollection(QualifiedName child)
				{
					throw new NotSupportedException();
				}

				public bool HasChildModelCollection(QualifiedName entityType)
				{
					throw new NotSupportedException();
				}

				public void Refresh(XElement syndicationXml)
				{
					throw new NotSupportedException();
				}

				public void RemoveCollectionFromLoadedCollections(string collectionId)
				{
					throw new NotSupportedException();
				}

				public void SetMember(string propertyName, object value)
				{
					throw new NotSupportedException();
				}

				public bool TryGetMember(GetMemberBinder binder, out object result)
				{
					throw new NotSupportedException();
				}

				public bool TrySetMember(SetMemberBinder binder, object value)
				{
					throw new NotSupportedException();
				}

				public Uri BaseUri { get; private set; }
				public EntityType Category { get; private set; }
				public DateTime CreationDate { get; private set; }
				public string Etag { get; private set; }
				public IIdObject Id { get; private set; }

				public IEnumerable<IServiceObjectReadOnlyCollection> LoadedChildCollections { get; private set; }

				public IXmlInterpreter XmlInterpreter { get; private set; }
			}
		}
	}
}
