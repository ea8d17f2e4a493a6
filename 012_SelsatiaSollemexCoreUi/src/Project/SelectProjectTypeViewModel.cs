/*
 * Lets the user pick a project type. The command's parameter is read as a string, and the four
 * known names are mapped to ProjectType values. For a match, the selection window is closed and
 * the view controller is asked to show the create-project window for that type. Any other
 * parameter, including null or a non-string, does nothing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Ui.Properties;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    public class SelectProjectTypeViewModel : ISelectProjectTypeViewModel
    {
        private readonly IViewController viewController;

        public SelectProjectTypeViewModel(IViewController viewController)
        {
            this.viewController = viewController;
            SelectSystemCommand = new RelayCommand(ShowCreateProjectScreen);
        }

        public ICommand SelectSystemCommand { get; }

        public string ButtonContent => Properties.Resources.ButtonSelectProjectTypeCaption;


        private void ShowCreateProjectScreen(object param)
        {
            var projectTypeResxConstant = param as string;

            // Matching is exact and case-sensitive, so a parameter such as "syritro" matches no
            // case and no window opens.
            switch (projectTypeResxConstant)
            {
                case "SyriTro":
                    OpenCreateNewProjectWithSystemType(ProjectType.SyriTro);
                    break;
                case "SelsatiaX1":
                    OpenCreateNewProjectWithSystemType(ProjectType.SelsatiaX1);
                    break;
                case "As2":
                    OpenCreateNewProjectWithSystemType(ProjectType.As2);
                    break;
                case "Dcs":
                    OpenCreateNewProjectWithSystemType(ProjectType.Dcs);
                    break;
            }
        }

        private void OpenCreateNewProjectWithSystemType(ProjectType projectType)
        {
            // close the window before showing the new one
            viewController.CloseSelectProjectTypeWindow();
            // The chosen type is handed to the view controller, which opens the create-project
            // window for it.
            viewController.ShowCreateNewProject(projectType);
        }

        private string GetAssemblyDirectory()
        {
            // CodeBase is a file URI, so its path is unescaped, for example %20 becomes a space,
            // before the directory name is taken.
            UriBuilder uri = new UriBuilder(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }
    }
}
