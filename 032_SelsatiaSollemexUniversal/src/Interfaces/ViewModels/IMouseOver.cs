/*
 * Carries whether the mouse is over the item, settable so hover state can be written into the view
 * model.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.ViewModels
{
    public interface IMouseOver
    {
        bool IsMouseOver { get; set; }
    }
}
