using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.ChangeLog.Model
{
    /// <summary>
    /// Represents the last change that occured in a project.
    /// </summary>
    public interface ILastChangedProjectModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Time of the last change. Property-change notifications announce updates.
        /// </summary>
        DateTime LastChanged { get; }
    }
}
