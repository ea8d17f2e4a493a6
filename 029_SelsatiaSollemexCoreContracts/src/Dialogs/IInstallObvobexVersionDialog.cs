/*
 * Dialog contract that receives the project's Version through SetProjectVersion.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Dialogs
{
  public interface IInstallObvobexVersionDialog : IDialogBase
  {
    void SetProjectVersion(Version projectVersion);
  }
}
