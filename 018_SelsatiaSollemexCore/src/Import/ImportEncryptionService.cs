/*
 * Opens a project archive stream as entries and builds the project model from the single project
 * XML entry. It then may set a password, write it into that entry and encrypt the entries with it.
 * The entries are saved back, and the stream's bytes are returned in a Result. One path takes the
 * password from a device. The other prompts for a new one, but only for SyriTro projects that have
 * none. Cached project password information is cleared after encryption.
 */
using System;
using System.IO;
using System.Security;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Project;

using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Import
{
	internal class ImportEncryptionService : IImportEncryptionService
	{
		private readonly IDualTecArtifactsEncryptionService dualTecArtifactsEncryptionService;
		private readonly IModelXmlFactory modelXmlFactory;
		private readonly IProjectPasswordService projectPasswordService;
		/// <summary>
		/// Builds the entries view over a stream; both Execute methods pass this class's name as
		/// the second argument.
		/// </summary>
		private readonly Func<MemoryStream, string, IEntries> entriesCreator;
		private readonly IEntryEncryptionService entryEncryptionService;
		private readonly IDevicePasswordService devicePasswordService;
		private readonly IRepositoryFactory repositoryFactory;
		private readonly IDialogService dialogService;
		/// <summary>
		/// Builds the password dialog view model from the project, a dialog configuration and a
		/// flag; AskForNewPassword passes AddPassword and true.
		/// </summary>
		private readonly Func<IProjectModel, PasswordDialogConfiguration, bool, IProjectPasswordEnterDialogViewModel> createDialogViewModel;

		public ImportEncryptionService(Func<MemoryStream, string, IEntries> entriesCreator, IDualTecArtifactsEncryptionService dualTecArtifactsEncryptionService, IModelXmlFactory modelXmlFactory, IProjectPasswordService projectPasswordService, IEntryEncryptionService entryEncryptionService,
			IDevicePasswordService devicePasswordService, IRepositoryFactory repositoryFactory, IDialogService dialogService, Func<IProjectModel, PasswordDialogConfiguration, bool, IProjectPasswordEnterDialogViewModel> createDialogViewModel)
		{
			this.dualTecArtifactsEncryptionService = dualTecArtifactsEncryptionService;
			this.modelXmlFactory = modelXmlFactory;
			this.projectPasswordService = projectPasswordService;
			this.entryEncryptionService = entryEncryptionService;
			this.devicePasswordService = devicePasswordService;
			this.repositoryFactory = repositoryFactory;
			this.dialogService = dialogService;
			this.createDialogViewModel = createDialogViewModel;
			this.entriesCreator = entriesCreator;
		}

		public IImportEncryptionResult ExecuteWithDevicePassword(MemoryStream projectStream, string deviceId)
		{
			Result result = new Result();
			IEntries entries = this.entriesCreator(projectStream, nameof(ImportEncryptionService));

			IProjectModel projectModel = this.GetProjectModel(entries);
			result.ProjectIsPasswordProtected = this.projectPasswordService.HasPassword(projectModel);

			// A device password replaces the project password only when the project already has
			// one. Otherwise Password stays null.
			result.Password = result.ProjectIsPasswordProtected ? this.CreateNewPassword(projectModel, entries, deviceId): null;

			// Runs on both branches, so an unprotected project reaches EncryptEntries with a null
			// password.
			this.EncryptEntries(entries, result);

			// The bytes are read from projectStream only after Save, so EncryptedProject reflects
			// whatever Save wrote into that stream.
			entries.Save();
			result.EncryptedProject = projectStream.ToArray();

			this.projectPasswordService.ClearCachedProjectInformation();

			return result;
		}

		/// <summary>
		/// Only SyriTro projects that have no password yet are prompted. All other projects are
		/// saved and returned unchanged, with Canceled left false.
		/// </summary>
		public IImportEncryptionResult ExecuteAndAskForNewPassword(MemoryStream zipStream)
		{
			Result result = new Result();
			IEntries entries = this.entriesCreator(zipStream, nameof(ImportEncryptionService));

			IProjectModel projectModel = this.GetProjectModel(entries);
			if (projectModel.SyriTro && !this.projectPasswordService.HasPassword(projectModel))
			{
				result.ProjectIsPasswordProtected = true;
				result.Password = this.AskForNewPassword(projectModel, entries);

				// Authorized is simply Password != null. If no password was cached after the
				// dialog, the project is not encrypted, Canceled is set, and the entries are still
				// saved and returned.
				if (result.Authorized)
				{
					this.EncryptEntries(entries, result);
					this.projectPasswordService.ClearCachedProjectInformation();
				}
				else
				{
					result.Canceled = true;
				}
			}

			entries.Save();
			result.EncryptedProject = zipStream.ToArray();

			return result;
		}

		private void EncryptEntries(IEntries entries, Result result)
		{
			// Both encryption services receive the same entries and password, with the artifacts
			// service running first.
			this.dualTecArtifactsEncryptionService.Execute(entries, result.Password);
			this.entryEncryptionService.EncryptEntries(entries, result.Password);
		}

		private SecureString AskForNewPassword(IProjectModel projectModel, IEntries entries)
		{
			// The dialog is opened through the dialog service; the resulting password is then read
			// back from the password service's cache rather than from the dialog.
			this.dialogService?.ShowDialogWithViewModelAsync<IPasswordEnterDialogViewModel>(
				this.createDialogViewModel?.Invoke(projectModel, PasswordDialogConfiguration.AddPassword, true));

			IEntry projectXml = this.GetProjectXml(entries);
			// The model's Password value is written into the "Password" element of the project XML
			// entry, and that entry is saved so the archive carries it.
			projectXml?.SetElementValue("Password", projectModel.Password);
			projectXml?.Save();

			return this.projectPasswordService?.GetCachedPassword(projectModel);
		}

		private IProjectModel GetProjectModel(IEntries entries)
		{
			IEntry projectXml = this.GetProjectXml(entries);

			// The model is created from the project entry's XML document, keyed by the entry's
			// object id.
			return (IProjectModel)this.modelXmlFactory.CreateServiceObject(EntityType.Project, projectXml.Document, projectXml.Key.IdObject);
		}

		private IEntry GetProjectXml(IEntries entries)
		{
			// Single throws when the archive has no project entry or more than one, so both
			// Execute methods require exactly one.
			return entries.Entries.Single(entry => QualifiedName.Projects.Equals(entry.GetQualifiedName));
		}

		private SecureString CreateNewPassword(IProjectModel projectModel, IEntries entries, string deviceId)
		{
			this.devicePasswordService.GetPassword(deviceId).ToPlainString();

			// To use the new Password the repository, which is used in SollemexViewHolder, must be updated
			// Therefore create a new repository which will be used in SetProjectPassword method.
			using (IRepository repository = this.repositoryFactory?.CreateRepository())
			{
				// The device password is fetched as plain text and applied to the model through a
				// newly created repository, which is disposed right after the call.
				this.projectPasswordService.SetProjectPassword(projectModel, this.devicePasswordService.GetPassword(deviceId).ToPlainString(), repository);
			}

			IEntry projectXml = this.GetProjectXml(entries);
			projectXml?.SetElementValue("Password", projectModel.Password);
			projectXml?.Save();

			// The returned SecureString is the one the password service cached for this project
			// after SetProjectPassword.
			return this.projectPasswordService?.GetCachedPassword(projectModel);
		}

		/// <summary>
		/// Encrypted only checks that EncryptedProject is set. Both Execute methods always set it,
		/// so it is true even when nothing was encrypted.
		/// </summary>
		private class Result : IImportEncryptionResult
		{
			public bool Encrypted => this.EncryptedProject != null;

			public byte[] EncryptedProject { get; set; }

			public bool ProjectIsPasswordProtected { get; set; }

			public bool Authorized => this.Password != null;

			public SecureString Password { get; set; }

			public bool Canceled { get; set; }

			/// <summary>
			/// Each call wraps the stored array in a new MemoryStream. It throws if
			/// EncryptedProject is null.
			/// </summary>
			public MemoryStream GetEncryptedProject()
			{
				return new MemoryStream(this.EncryptedProject);
			}
		}
	}
}
