/*
 * Holds the reported old and new values of one data point, its value state, and an optional error
 * code, text and hint. The error code defaults to "0", which HasError treats as no error.
 */
using System.Text;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class GdsDataPointValue
    {
        public GdsDataPointValue(string id, string urn, string oldValue, string newValue, string valueState, string code = "0", string text = null, string hint = null)
        {
            Id = id;
            Urn = urn;
            OldValue = oldValue;
            NewValue = newValue;
            ValueState = valueState;
            ErrorCode = code;
            ErrorText = text;
            ErrorHint = hint;
        }

        public string ErrorCode { get; private set; }

        public string ErrorHint { get; private set; }

        /// <summary>
        ///     Textual description of the reason for the error
        /// </summary>
        public string ErrorText { get; private set; }

        public string Id { get; private set; }

        public string NewValue { get; private set; }

        public string OldValue { get; private set; }

        /// <summary>
        ///     Use this URN for querying the actual state of the datapoint. For instance: GET http://192.168.86.20/api/datapoints/140:1.2.1.1.10
        /// </summary>
        public string Urn { get; private set; }

        public string ValueState { get; private set; }

        public bool HasError
        {
            // Compares the string exactly: a null code or "00" both count as an error.
            get { return ErrorCode != "0"; }
        }

        /// <summary>
        /// Writes the base type name followed by Id, NewValue, OldValue, ValueState and Urn on
        /// separate lines; the error fields are left out.
        /// </summary>
        public override string ToString()
        {
            var stb = new StringBuilder();
            stb.AppendLine(base.ToString());
            stb.AppendLine(string.Format("Id: {0} ", Id));
            stb.AppendLine(string.Format("NewValue: {0} ", NewValue));
            stb.AppendLine(string.Format("OldValue: {0} ", OldValue));
            stb.AppendLine(string.Format("ValueState: {0} ", ValueState));
            stb.AppendLine(string.Format("Urn: {0} ", Urn));
            return stb.ToString();
        }

    }
}
