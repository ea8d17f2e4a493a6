using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using System;

namespace Selsatia.Sollemex.Core.Ui.Project.Operations
{


/// <summary>
/// Message dialog shown when a project has a newer version than the installed Obvobex component; it has
/// a single default OK command.
/// </summary>
public class InstallObvobexVersionDialog : MessageDialogViewModel, IInstallObvobexVersionDialog
{
    private readonly IComponentVersions componentVersions;

    /// <summary>
    /// Initializes a new instance of the <see cref="InstallObvobexVersionDialog"/> class.
    /// </summary>
    /// <param name="dialogService">dialog service</param>
    /// <param name="componentVersions" >component versions</param>
    public InstallObvobexVersionDialog(
        IDialogService dialogService,
        IComponentVersions componentVersions)
        : base(dialogService)
    {
        this.componentVersions = componentVersions;
        this.Title = Resources.Resources.Project_has_a_newer_Version_Titel;
        this.Commands.Add(new MessageDialogCommand(this.Close, Resources.Resources.Ok, isDefault: true));
    }

    public void SetProjectVersion(Version projectVersion)
    {
        // SetProjectVersion must be called before showing, since Content is only filled here; the
        // format string takes the project version first, then the installed Obvobex version.
        this.Content = string.Format(Resources.Resources.Project_has_a_newer_Version_Content, projectVersion.ToShortString(), this.componentVersions.Obvobex.ToShortString());
    }

    /// <summary>
    /// Explicit interface implementation so IDialogBase callers reach the base Close.
    /// </summary>
    void IDialogBase.Close(MessageDialogCommand result)
    {
        base.Close(result);
    }
}
}
