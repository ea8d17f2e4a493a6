/*
 * A window that only loads its XAML-defined content in the constructor and has no logic of its
 * own.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Resources;
using log4net;
using System.Windows;

namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    public partial class ProjectMustBeCopiedDialog : SelsatiaWindow
    {
        public ProjectMustBeCopiedDialog()
        {
            InitializeComponent();
        }
    }
}
