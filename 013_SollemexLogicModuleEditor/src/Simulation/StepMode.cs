/*
 * Lists four simulation modes; Stopped is the first member, so it is the default value.
 */
namespace Sollemex.LogicModule.Editor.Simulation
{
    public enum StepMode
    {
        Stopped,

        Running,

        StepMode,

        EventMode
    }
}
