/*
 * Creates, with no arguments, the backup identifier step.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IBackupIdentifierStepFactory
    {
        IStep Create();
    }
}
