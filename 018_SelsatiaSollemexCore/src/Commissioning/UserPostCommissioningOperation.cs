/*
 * After commissioning, clears the reset-password flag on every user of the current project and
 * records the change in the change log. The devices passed to Perform are not used.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class UserPostCommissioningOperation : IPostCommissioningOperation
    {
        private readonly ICurrentProjectProvider currentProjectProvider;

        public UserPostCommissioningOperation(ICurrentProjectProvider currentProjectProvider)
        {
            this.currentProjectProvider = currentProjectProvider;
        }

        public void Perform(IRepository repository, IEnumerable<IPhysicalDeviceModel> devices)
        {
            ResetPasswordFlag(repository);
        }

        private void ResetPasswordFlag(IRepository repository)
        {
            var openedProject = currentProjectProvider.GetCurrentOpenedProject();
            var usersList = repository.GetChildCollection<IUserModel>(openedProject, QualifiedName.Users).ToList();

            // Counted before the loop below clears the flags, because reading them afterwards
            // would find none set.
            bool multipleUserFound = usersList.Count(usr => usr.ResetPassword) > 1;
            // One flagged user gives that user's name with false; two or more give "Multiple
            // users" with true; none also gives "Multiple users" with false.
            string firstUserNameWithPasswordReset = multipleUserFound ? "Multiple users" : usersList.FirstOrDefault(usr => usr.ResetPassword)?.EntityName ?? "Multiple users";

            foreach (var user in usersList)
            {
                if (user.ResetPassword)
                {
                    user.ResetPassword = false;
                    repository.Update(user);
                }
            }

            // Saves even when no user was changed, passing the change-log key and the name element
            // built above.
            repository.SaveChanges("ChangeLogUpdateUserResetPassword", false, new LocalizationElement(firstUserNameWithPasswordReset, multipleUserFound));
        }
    }
}
