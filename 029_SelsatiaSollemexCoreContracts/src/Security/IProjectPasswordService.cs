using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Security;

namespace Selsatia.Sollemex.Core.Contracts.Security
{
   /// <summary>
   /// Contains methods related to saving, loading and verifiying passwords for projects.
   /// </summary>
   public interface IProjectPasswordService
   {
      /// <summary>
      /// Sets the project password of the given project. Overrides an already existing password.
      /// </summary>
      /// <param name="project">The project which needs a password.</param>
      /// <param name="password">The password that should be set.</param>
      /// <param name="repository">The repository on which operation should be executed. Can be <code>null</code>.</param>
      void SetProjectPassword(IProjectModel project, string password, IRepository repository);

      /// <summary>
      /// This overload takes no project, unlike GetCachedPassword(IProjectModel) below. A
      /// SecureString is returned so the password is not held as a plain managed string.
      /// </summary>
      SecureString GetCachedPassword();

      /// <summary>
      /// Returns whether or not the given project needs a password.
      /// </summary>
      /// <param name="project">The project that should be checked if it needs a password.</param>
      /// <returns><code>true</code> if password is needed, otherwise <code>false</code>.</returns>
      bool HasPassword(IProjectModel project);

      /// <summary>
      /// Returns whether or not the current selected project needs a password.
      /// </summary>
      /// <returns><code>true</code> if password is needed, otherwise <code>false</code>.</returns>
      bool HasCurrentProjectPassword();

      /// <summary>
      /// Tells callers whether device passwords should be replaced; this contract states no
      /// conditions for that decision.
      /// </summary>
      bool ShouldReplaceDevicePassword();

      /// <summary>
      /// Verifies if the given password is the valid password for the given project.
      /// </summary>
      /// <param name="project">The project for which the pasword should be checked</param>
      /// <param name="password">The password which should be checked.</param>
      /// <returns><code>true</code> if the password is correct, otherwise <code>false</code>.</returns>
      bool VerifyProjectPassword(IProjectModel project, string password);

      /// <summary>
      /// Returns whether or not the security module of the given project is authorized.
      /// </summary>
      /// <param name="project">The project for which the status should be checked.</param>
      /// <returns><code>true</code> if security module is authorized, otherwise <code>false</code>.</returns>
      bool IsAuthorized(IProjectModel project);

      /// <summary>
      /// Gets the cached, valid password of the given project.
      /// </summary>
      /// <param name="project">The project for which the password should be get.</param>
      SecureString GetCachedPassword(IProjectModel project);

      /// <summary>
      /// Changes the password of the given project.
      /// </summary>
      /// <param name="project">The project of which the password should be changed.</param>
      /// <param name="newPassword">The new password of the project.</param>
      /// <param name="repository">The repository on which operation should be executed. Can be <code>null</code>.</param>
      void ChangeProjectPassword(IProjectModel project, string newPassword, IRepository repository);

      /// <summary>
      /// Drops cached project data such as cached passwords, so later calls to GetCachedPassword
      /// cannot return a value left over from an earlier project.
      /// </summary>
      void ClearCachedProjectInformation();
   }
}
