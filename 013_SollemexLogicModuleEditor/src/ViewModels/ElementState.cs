/*
 * Lists four visual states; Normal is the first member, so it is the default value.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    public enum ElementState
    {
        Normal,

        Dimmed,

        Highlighted,

        Selected
    }
}
