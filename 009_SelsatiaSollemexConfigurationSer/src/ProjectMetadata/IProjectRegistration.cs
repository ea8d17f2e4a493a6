using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata
{
    /// <summary>The public interface to the <see cref="ProjectRegistration"/> class.</summary>
    public interface IProjectRegistration
    {
        /// <summary>Occurs when a [new project event] is send to the IPC pipe.</summary>
        event EventHandler<NewProjectEventArgs> NewProjectEvent;

        /// <summary>Occurs when an [updated project event] is send to the IPC pipe.</summary>
        event EventHandler<UpdatedProjectEventArgs> UpdateProjectEvent;

        /// <summary>Occurs when a [deleted project event] is send to the IPC pipe.</summary>
        event EventHandler<DeletedProjectEventArgs> DeleteProjectEvent;
    }
}
