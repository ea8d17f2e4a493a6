/*
 * Tracks an icon-change popup's open state and content, and can open it.
 */
namespace Selsatia.Sollemex.Core.Contracts.ChangeIcon
{
    public interface IChangeIconControlViewModel
    {
        bool IsChangeIconPopUpOpen { get; set; }

        IChangeIconContent ChangeIconContent { get; }

        void OpenPopup();
    }
}
