namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System;
   
    /// <summary>
    /// The last changed project view model interface.
    /// </summary>
    public interface ILastChangedProjectViewModel
    {
        /// <summary>
        /// Gets or sets the last changed.
        /// </summary>
        DateTime LastChanged { get; set; }
    }
}
