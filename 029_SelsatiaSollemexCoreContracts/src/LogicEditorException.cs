/*
 * Abstract base for logic editor errors treated as expected exceptions, adding a title, a subtitle
 * and four slots of extra text.
 */
using System;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Universal.Exceptions;

namespace Selsatia.Sollemex.Core.Contracts {
    public abstract class LogicEditorException : ExpectedException
    {
        /// <summary>
        /// Created per instance with four entries, all null until a caller fills them through
        /// AdditionalInformation, which hands out this same array.
        /// </summary>
        private readonly string[] additionalInformation = new string[4];

        protected LogicEditorException() { }

        protected LogicEditorException(string message) : base(message) { }

        protected LogicEditorException(string message, Exception exception) : base(message, exception) { }

        protected  LogicEditorException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context) { }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string[] AdditionalInformation => additionalInformation;
    }
}
