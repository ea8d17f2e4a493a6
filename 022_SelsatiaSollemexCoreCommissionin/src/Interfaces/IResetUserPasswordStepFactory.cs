/*
 * Creates, with no arguments, the step that resets the user password.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IResetUserPasswordStepFactory
    {
        IStep Create();
    }
}
