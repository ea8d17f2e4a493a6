/*
 * Carries the text and caret index chosen for one key press; both are set only by the constructor.
 */
namespace Selsatia.Sollemex.CustomControls
{
    public class IpBoxWorkflowControllerReturnDto
    {
        public IpBoxWorkflowControllerReturnDto(string text, int cursorPositionIndex)
        {
            Text = text;
            CursorPositionIndex = cursorPositionIndex;
        }

        public string Text { get; private set; }
        public int CursorPositionIndex { get; private set; }
    }
}
