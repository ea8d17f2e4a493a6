/*
 * Turns a device's XML response into an exception describing a failed password change. It returns
 * null when the response is not for a ChangePassword command, has no usable error code, or reports
 * code 0. CreateInstance only builds the exception, and it is up to the caller to throw it.
 */
namespace Selsatia.Sollemex.Core.Exceptions
{
    using System;
    using System.Xml.Linq;

    public class ChangeDevicePasswordException : Exception
    {
        public ChangeDevicePasswordException(string message)
            : base(message)
        {
        }

        public static ChangeDevicePasswordException CreateInstance(XElement responseElement)
        {
            // Both request and error must have child elements. Otherwise the helper returns null
            // and the method ends with null.
            XElement requestElement = ReceiveElement(responseElement, "request", true);
            XElement commandElement = ReceiveElement(requestElement, "command");
            // The command text is compared case-sensitively and must be exactly ChangePassword.
            if (commandElement != null && commandElement.Value.Equals("ChangePassword"))
            {
                XElement errorElement = ReceiveElement(responseElement, "error", true);

                XElement codeElement = ReceiveElement(errorElement, "code");
                int code;
                // A missing code or one that is not an integer also yields null, the same as
                // success.
                if (codeElement != null && int.TryParse(codeElement.Value, out code))
                {
                    if (code != 0)
                    {
                        XElement textElement = ReceiveElement(errorElement, "text");
                        XElement hintElement = ReceiveElement(errorElement, "hint");

                        // For example, an error with code 3, text "x" and no hint gives the
                        // message "Change password failed. Errorcode: 3, Text: x, Hint: .".
                        return new ChangeDevicePasswordException(string.Format("Change password failed. Errorcode: {0}, Text: {1}, Hint: {2}.", code, textElement != null ? textElement.Value : string.Empty,
                            hintElement != null ? hintElement.Value : string.Empty));
                    }

                    // No error, everything went fine
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when the parent is null or has no child elements, or when the child is
        /// missing. When mustHaveElements is true, it also returns null if the child has no
        /// children of its own.
        /// </summary>
        private static XElement ReceiveElement(XElement parentElement, string elementName, bool mustHaveElements = false)
        {
            if (parentElement != null && parentElement.HasElements)
            {
                XElement element = parentElement.Element(elementName);
                if (element != null)
                {
                    // preconditions
                    if (element.HasElements == true || mustHaveElements == false)
                        return element;
                }
            }

            return null;
        }
    }
}
