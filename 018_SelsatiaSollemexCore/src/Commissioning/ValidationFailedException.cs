/*
 * Exception for a failed project validation. Its Message and ToString are both rebuilt from the
 * carried validation messages, so neither returns the message passed to the constructor.
 */
using Selsatia.Sollemex.Core.Contracts.Validation;
using System;
using System.Collections.Generic;
using System.Text;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class ValidationFailedException : Exception
    {
        public ValidationFailedException(string message, IEnumerable<ValidationMessage> errorMessages) : base(message)
        {
            ErrorMessages = errorMessages;
        }

        public IEnumerable<ValidationMessage> ErrorMessages { get; }

        public override string Message => BuildErrorString();

        public override string ToString()
        {
            return BuildErrorString();
        }

        private string BuildErrorString()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("Project Validation Failed:");
            foreach (var validationMessage in ErrorMessages)
            {
                // Writes one line per message as Source : Text under a header line; with no
                // messages only the header remains.
                stringBuilder.Append(validationMessage.Source).Append(" : ").AppendLine(validationMessage.Text);
            }
            return stringBuilder.ToString();
        }
    }
}
