/*
 * Creates, with no arguments, the step that asks for a password.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IAskForPasswordStepFactory
    {
        IStep Create();
    }
}
