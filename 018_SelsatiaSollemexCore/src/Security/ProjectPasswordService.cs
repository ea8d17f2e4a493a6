/*
 * Manages project passwords: it stores a hash on the project model and checks entered passwords
 * against that hash. It caches the last set or verified password for a single project, identified
 * by its LogicalName. GetCachedPassword hands that password only to the project it belongs to.
 * Changing a password runs every registered re-encryption service with the cached old password,
 * and only then hashes and caches the new one. A closed-project event clears the cache unless the
 * cache context is active.
 */
using System;
using System.Net;
using System.Security;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

using Prism.Events;

using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Security
{
    using System.Collections.Generic;

    internal class ProjectPasswordService : IProjectPasswordService
    {
        private readonly Func<string, ICryptographyHelper> cryptographyHelperCreator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly ICacheProjectPasswordContext context;
        private readonly IEnumerable<IReEncryptionService> reencryptionService;
        /// <summary>
        /// Holds one project's password at a time; projectId records which project it belongs to,
        /// and the two are always set and cleared together.
        /// </summary>
        private SecureString cachedPassword;
        private string projectId;

        public ProjectPasswordService(Func<string, ICryptographyHelper> cryptographyHelperCreator,
                                      ICurrentProjectProvider currentProjectProvider,
                                      IEventAggregator eventAggregator,
                                      ICacheProjectPasswordContext context,
                                      IEnumerable<IReEncryptionService> reencryptionService)
        {
            this.cryptographyHelperCreator = cryptographyHelperCreator;
            this.currentProjectProvider = currentProjectProvider;
            this.context = context;
            this.reencryptionService = reencryptionService;

            if (eventAggregator != null)
            {
                var closingProjectEvent = eventAggregator.GetEvent<ClosedProjectEvent>();
                closingProjectEvent?.Subscribe(this.OnClosingProject);
            }
        }

        #region Project

        public void SetProjectPassword(IProjectModel project, string password, IRepository repository)
        {
            // Only the hash is kept on the model, while the plaintext is cached as a SecureString.
            project.Password = Encrypt(password);
            this.CacheProjectPassword(project, password.ToSecureString());
        }

        public void ChangeProjectPassword(IProjectModel project, string newPassword, IRepository repository)
        {
            // Order matters here, because cachedPassword still holds the old password until
            // SetProjectPassword below replaces it. Swapping the two calls would hand the new
            // password to the re-encrypters as the old one.
            this.reencryptionService?.ForEach(
                reEncrypter =>
                    reEncrypter.Execute(cachedPassword, newPassword.ToSecureString(), project, repository));
            this.SetProjectPassword(project, newPassword, repository);
        }

        #endregion

        #region Password

        public SecureString GetCachedPassword()
        {
            if (this.HasCurrentProjectPassword())
            {
                var currentProject = this.CurrentOpenedProject();
                return this.GetCachedPassword(currentProject);
            }

            return null;
        }

        public SecureString GetCachedPassword(IProjectModel project)
        {
            if (project != null && this.projectId != null)
            {
                // For example, with the cache set for project "A", asking for "A" returns the
                // password and asking for "B" returns null.
                return project.LogicalName != this.projectId ? null : this.cachedPassword;
            }

            return null;
        }

        public bool ShouldReplaceDevicePassword()
        {
            // A null current project yields false through the == true comparison.
            return CurrentOpenedProject()?.UseProjectPasswordAsDevicePassword == true;
        }

        #endregion

        #region Verify password

        public bool VerifyProjectPassword(IProjectModel project, string password)
        {
            var correct = this.CreateCryptographyHelper().ComparePassword(project.Password, password);
            if (correct)
            {
                this.CacheProjectPassword(project, password.ToSecureString());
            }

            return correct;
        }

        public bool IsAuthorized(IProjectModel project)
        {
            if (this.HasPassword(project))
            {
                // NetworkCredential turns the cached SecureString into the plain string that
                // ComparePassword takes.
                var designDevicePassword = new NetworkCredential("device", cachedPassword);
                return this.CreateCryptographyHelper()?.ComparePassword(project.Password,
                                                                        designDevicePassword.Password) == true;
            }

            // A project without a password counts as authorized.
            return true;
        }

        public bool HasPassword(IProjectModel project)
        {
            return !string.IsNullOrEmpty(project?.Password);
        }

        public bool HasCurrentProjectPassword()
        {
            var currentProject = this.CurrentOpenedProject();
            return this.HasPassword(currentProject);
        }

        #endregion

        public void ClearCachedProjectInformation()
        {
            cachedPassword = null;
            projectId = null;
        }

        private string Encrypt(string password)
        {
            return this.CreateCryptographyHelper()?.HashPassword(password, null);
        }

        private ICryptographyHelper CreateCryptographyHelper()
        {
            // Hashing and comparing use a helper created with null instead of a password.
            return this.cryptographyHelperCreator?.Invoke(null);
        }

        private IProjectModel CurrentOpenedProject()
        {
            return this.currentProjectProvider?.GetCurrentOpenedProject();
        }

        private void CacheProjectPassword(IProjectModel project, SecureString password)
        {
            this.cachedPassword = password;
            this.projectId = project.LogicalName;
        }

        private void OnClosingProject(SelsatiaEventArgs selsatiaEventArgs)
        {
            // While the cache context is active, closing a project keeps the cached password and
            // project id.
            if (!this.context.Active)
            {
                this.ClearCachedProjectInformation();
            }
        }
    }
}
