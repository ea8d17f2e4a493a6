namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// Describes a visualization user model.
    /// </summary>
    public interface IUser
    {
        /// <summary>
        /// Gets the identifier of the user.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the login of the user.
        /// </summary>
        string Login { get; }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the role of the user.
        /// </summary>
        string Role { get; }
    }
}
