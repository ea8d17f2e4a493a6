namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Common members of workbench tiles. Tiles are sorted by PrimarySortMember first, then by
    /// name, then by creation date, and last by last changed date. The commands offer export,
    /// opening and duplication.
    /// </summary>
    public interface IWorkbenchItemViewModelBase
    {
        /// <summary>
        /// The DefaultCalculation of the primary sorting value
        /// </summary>
        int PrimarySortMember { get; }

        /// <summary>
        /// This Property will Calculate the Secondary Sorting key for the Projects
        /// </summary>
        string SortMemberName { get; }

        /// <summary>
        /// Calculation of the third sorting member which is the creationdate
        /// </summary>
        DateTime SortMemberCreationDate { get; }

        /// <summary>
        /// Calculation of the fourth sorting member which is the last changed date
        /// </summary>
        DateTime SortMemberLastChanged { get; }

        /// <summary>
        /// Command to open project view
        /// </summary>
        ICommand OpenViewCommand { get; }

        /// <summary>
        /// Command to export project 
        /// </summary>
        ICommand ExportWithPasswordsCommand { get; }

        /// <summary>
        /// Command to export project without password
        /// </summary>
        ICommand ExportWithoutPasswordsCommand { get; }

        /// <summary>
        /// Open project in new window
        /// </summary>
        ICommand OpenProjectInNewWindowCommand { get; }

        /// <summary>
        /// Duplicate project
        /// </summary>
        ICommand DuplicateProjectCommand { get; }

        /// <summary>
        /// Duplicate project as new project
        /// </summary>
        ICommand DuplicateProjectAsNewCommand { get; }
    }
}
