/*
 * Base for workbench tiles that are not projects. Subclasses must supply PrimarySortMember and
 * OpenViewCommand. The date sort keys return a fixed minimum value, and all five project commands
 * (export, duplicate, new window) return null.
 */
namespace Selsatia.Sollemex.Core.Ui.Project.Management
{
    using System;
    using System.Windows.Input;

    using Selsatia.Sollemex.Core.Contracts.Projects;

    public abstract class WorkbenchItemViewModelBase : IWorkbenchItemViewModelBase
    {
        public abstract int PrimarySortMember { get; }

        /// <summary>
        /// This is virtual, so a tile may supply a name key, but neither tile shown overrides it.
        /// </summary>
        public virtual string SortMemberName => string.Empty;

        /// <summary>
        /// Every tile derived from this class reports DateTime.MinValue here and below, so they all
        /// tie on both date keys.
        /// </summary>
        public DateTime SortMemberCreationDate => DateTime.MinValue;

        public DateTime SortMemberLastChanged => DateTime.MinValue;

        public abstract ICommand OpenViewCommand { get; }

        public ICommand ExportWithPasswordsCommand => null;

        public ICommand ExportWithoutPasswordsCommand => null;

        public ICommand OpenProjectInNewWindowCommand => null;

        public ICommand DuplicateProjectCommand => null;

        public ICommand DuplicateProjectAsNewCommand => null;
    }
}
