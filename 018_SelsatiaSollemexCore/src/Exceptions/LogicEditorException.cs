/*
 * Abstract base for logic editor exceptions. Besides the message, it carries a title, a subtitle
 * and a fixed four-slot array of extra text for a dialog to show.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Exceptions
{
    /// <summary>
    /// For displaying a dialog with rich text
    /// </summary>
    public abstract class LogicEditorException : ExpectedException
    {
        /// <summary>
        /// The array always has four elements, all initially null, and callers fill slots 0 to 3 by
        /// index; only the array reference is read-only.
        /// </summary>
        private readonly string[] additionalInformation = new string[4];

        protected LogicEditorException()
            : base()
        {
        }

        protected LogicEditorException(string message)
            : base(message)
        {
        }

        protected LogicEditorException(string message, Exception exception)
            : base(message, exception)
        {
        }

        /// <summary>
        /// Title, Subtitle and AdditionalInformation are not read back here, so after
        /// deserialization the title and subtitle are null and all four slots are null.
        /// </summary>
        protected LogicEditorException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
        }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string[] AdditionalInformation
        {
            get
            {
                return additionalInformation;
            }
        }
    }
}
