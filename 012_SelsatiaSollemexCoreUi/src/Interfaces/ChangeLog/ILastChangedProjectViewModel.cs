using System;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.ChangeLog
{
	/// <summary>
	/// Holds informations about the last change to any object inside a project.
	/// </summary>
	public interface ILastChangedProjectViewModel
	{
		/// <summary>
		/// Gets or sets the date when the last modification was made in the current project.
		/// </summary>
		/// <value>The last modification date when the last modification was made in the current project.</value>
		DateTime LastChanged { get; set; }
	}
}
