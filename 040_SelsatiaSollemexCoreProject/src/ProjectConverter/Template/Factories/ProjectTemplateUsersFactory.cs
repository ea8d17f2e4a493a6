/*
 * Converts the template's user list into creation users on the project, collecting problems in the
 * validation result rather than throwing. CreateItems goes through CreateUsers, whose lazy
 * iterator calls TryCreateUser for each template user. One login-name set is shared by all those
 * calls, so the name validator can give each login a value not yet taken. Users without an Id or
 * without a non-blank name are left out with an error, while an adjusted login only raises a
 * warning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using Selsatia.Sollemex.Universal.Types;
using IUser = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IUser;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Factories
{
    /// <summary>
    /// Part factory for <see cref="IProjectTemplateValidationResult"/>s IUsers
    /// </summary>
    public class ProjectTemplateUsersFactory : IProjectTemplatePartFactory
    {
        private readonly IPropertyValidator nameValidator;

        /// <summary>
        /// Instantiate a new instance
        /// </summary>
        public ProjectTemplateUsersFactory(IPropertyValidator nameValidator)
        {
            this.nameValidator = nameValidator;
        }

        /// <inheritdoc cref="IProjectTemplatePartFactory"/>
        public void CreateItems(IProjectTemplateValidationResult validation, IConfiguration configuration, IProject project) => CreateUsers(validation, configuration, project);

        private void CreateUsers(IProjectTemplateValidationResult validation, IConfiguration configuration, IProject project)
        {
            try
            {
                // Only the concrete creation project has a settable Users; other project types get
                // a type-mismatch error.
                if (project is ProjectCreation.Models.Project creationProject)
                {
                    var loginNames = new HashSet<string>();
                    // ToArray runs the lazy iterator here, inside the try, so every TryCreateUser
                    // call and its validation entries happen before Users is assigned;
                    // configuration.Users is passed straight in as the params array.
                    creationProject.Users = CreateUsers(validation, loginNames, configuration.Users)?.ToArray() ?? new IUser[0];
                }
                else
                {
                    validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericProjectTypeDoesNotMatch)
                        .Replace("{Type}", ProjectTemplateConverterResource.CreationTypeUser)
                        .Build());
                    validation.IsValid = false;
                }
            }
            catch (Exception exception)
            {
                // Any exception during creation becomes a validation error with IsValid false, so
                // the caller never sees it thrown.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.GenericCreationExceptionOccured)
                    .Replace("{Type}", ProjectTemplateConverterResource.CreationTypeUser)
                    .Replace(exception)
                    .Build());
                validation.IsValid = false;
            }
        }

        /// <summary>
        /// Yields only the users that pass TryCreateUser, in template order; the failed ones have
        /// already been reported by TryCreateUser.
        /// </summary>
        private IEnumerable<IUser> CreateUsers(IProjectTemplateValidationResult validation, HashSet<string> loginNames, params Models.IUser[] users )
        {
            foreach (var user in users)
            {
                if (TryCreateUser(validation, user, loginNames, out var item))
                {
                    yield return item;
                }
            }
        }

        private bool TryCreateUser(IProjectTemplateValidationResult validation, Models.IUser template, HashSet<string> loginNames, out IUser user)
        {
            if (template.Id.HasValue && !string.IsNullOrWhiteSpace(template.Name))
            {
                // A null or empty login is replaced by the default logical name for an
                // administrator user, whatever the template's role, before the validator makes it
                // unique against loginNames.
                var login = nameValidator.CreateLogicalName(loginNames, !string.IsNullOrEmpty(template.Login) ? template.Login : LogicalNameDefaultMapping.GetLogicalName(EntityType.User, UserRole.Administrator.ToString()));
                // Any change to the login raises a warning naming the new login; e.g. a template
                // with no login always gets this warning, since the generated login can never
                // equal null.
                if (!login.Equals(template.Login))
                {
                    validation.Details.AddWarn(new MessageBuilder(ProjectTemplateConverterResource.UserLogionNameIsNotValid).Replace(template).Replace("{NewLogin}", login).Build());
                    validation.HasWarnings = true;
                }

                // Recorded so that later users cannot be given this login.
                loginNames.Add(login);
                // A role string that the converter does not turn into a UserRole yields
                // Administrator.
                user = new ProjectCreation.Models.User
                {
                    Id = template.Id.GetValueOrDefault(),
                    Name = template.Name,
                    Login = login,
                    Role = UserRoleConverter.ConvertFromString(template.Role) is UserRole role ? role : UserRole.Administrator
                };
            }
            else
            {
                user = null;
                // No user is created; the error is built from the template and the whole
                // validation becomes invalid.
                validation.Details.AddError(new MessageBuilder(ProjectTemplateConverterResource.UserCreationFailure).Replace(template).Build());
                validation.IsValid = false;
            }

            // True exactly when a user was built, since only the failure branch assigns null.
            return user != null;
        }

        private static readonly TypeConverter UserRoleConverter = TypeDescriptor.GetConverter(typeof(UserRole)); // is used to parse the value given in the template
    }
}
