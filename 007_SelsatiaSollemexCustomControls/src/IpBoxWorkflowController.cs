/*
 * Works out the text and caret position an IP address box should get after one key press. The key
 * is fixed at construction, and ControlWorkflowAndChangeText checks cases in a fixed order. Delete
 * or Backspace keeps the text and puts the caret at the selection start. Space turns every blank
 * into a dot. Finishing a three-digit group at the end of the text, while there are fewer than
 * four groups, appends a dot. Otherwise the text is unchanged. The two IsDotFollowed checks tell a
 * caller whether a dot or a space would land right after an existing dot.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.CustomControls
{
    public class IpBoxWorkflowController
    {
        private readonly Key key;

        public IpBoxWorkflowController(Key key)
        {
            this.key = key;
        }

        public bool IsDotFollowedByDot(string text, int indexOfInspectedChar, string textToInsert)
        {
            return textToInsert == "." && IsLeftCharacterOfInsertIsDot(text, indexOfInspectedChar);
        }

        public bool IsDotFollowedBySpace(string text, int indexOfInspectedKey)
        {
            return key == Key.Space && IsLeftCharacterOfInsertIsDot(text, indexOfInspectedKey);
        }

        public IpBoxWorkflowControllerReturnDto ControlWorkflowAndChangeText(string text, int selectionStartIndex, int selectionLength)
        {
            // Caret index just past the selection, used by the space case and the fall-through
            // case: start 3 and length 2 give 5.
            int cursorNextPositionIndex = selectionStartIndex + selectionLength;

            if (IsDeleteKey())
            {
                return new IpBoxWorkflowControllerReturnDto(text, selectionStartIndex);
            }

            if (IsSpaceKey())
            {
                text = ReplaceBlankWithDot(text);

                return new IpBoxWorkflowControllerReturnDto(text, cursorNextPositionIndex);
            }

            if (IsAddDotAtLastPosition(text, selectionStartIndex))
            {
                text = AddDotAtLastPosition(text);

                return new IpBoxWorkflowControllerReturnDto(text, text.Length);
            }

            return new IpBoxWorkflowControllerReturnDto(text, cursorNextPositionIndex);
        }

        private string AddDotAtLastPosition(string text)
        {
            return $"{text}.";
        }

        private string ReplaceBlankWithDot(string text)
        {
            return text.Replace(" ", ".");
        }

        private bool IsDeleteKey()
        {
            return key == Key.Delete || key == Key.Back;
        }

        private bool IsSpaceKey()
        {
            return key == Key.Space;
        }

        private bool IsAddDotAtLastPosition(string text, int currentCursorPosition)
        {
            bool groupsAre3LongAndLessThan4Groups = false;

            bool isCursorLastPosition = currentCursorPosition == text.Length;
            if (isCursorLastPosition)
            {
                var splittedText = text.Split('.');
                int lenghtOfSplittedText = splittedText.Length;
                // Split always returns at least one element, so this index is valid even for empty
                // text, whose single group has length 0 and gets no dot.
                int lengthOfLastGroup = splittedText[lenghtOfSplittedText - 1].Length;

                groupsAre3LongAndLessThan4Groups = lenghtOfSplittedText < 4 &&
                                                   lengthOfLastGroup == 3;
            }

            return groupsAre3LongAndLessThan4Groups;
        }

        private bool IsLeftCharacterOfInsertIsDot(string text, int indexOfInspectedKey)
        {
            // The index > 0 test stops the lookup from reading position -1 when the inspected
            // position is the start of the text.
            return indexOfInspectedKey > 0 && text[indexOfInspectedKey - 1] == '.';
        }
    }
}
