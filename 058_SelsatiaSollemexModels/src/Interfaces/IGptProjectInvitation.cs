namespace Selsatia.Sollemex.Models.Interfaces
{
    using System;
    using Selsatia.Sollemex.Core.Project.Managment;

    /// <summary>
    /// Interface for a gpt project invitation
    /// </summary>
    public interface IGptProjectInvitation : IGptStartUpProject
    {
        /// <summary>
        /// Gets or sets the invitator of a project.
        /// </summary>
        /// <value>
        /// The invitator.
        /// </value>
        string Invitator { get; set; }

        /// <summary>
        /// Gets or sets the invitation date.
        /// </summary>
        /// <value>
        /// The invitation date.
        /// </value>
        DateTime InvitationDate { get; set; }
    }
}
