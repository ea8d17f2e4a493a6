using System;
using System.Globalization;
using System.Linq.Expressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.CopyPaste;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Ui.Buildings.CopyPaste
{
    using Localization = Selsatia.Sollemex.Resources.Resources;

    /// <summary>
    /// Builds paste results and keeps a running count of duplicated items. Because of that state,
    /// each instance should serve a single paste.
    /// </summary>
    public class CopyPasteResultFactory : ICopyPasteResultFactory
    {
        #region properties
        private int DuplicationCount { get; set; }
        #endregion

        #region methods
        #endregion

        #region overridden
        /// <summary>
        /// The exception is not used. Every failure gets the same generic message.
        /// </summary>
        public ICopyPasteResult CreateFailure(System.Exception exception = null)
        {
            return new CopyPasteResult
            {
                Message = Localization.DuplicateError
            };
        }

        public ICopyPasteResult CreateFailure(IRestrictionResult restrictionResult)
        {                      
            // A restriction that gives no message falls back to the generic failure. Otherwise the
            // restriction text is appended to the hint text.
            if (string.IsNullOrEmpty(restrictionResult.RestrictionErrorMessage))
            {
                return CreateFailure();
            }

            return new CopyPasteResult
            {
                Message = Localization.DuplicateErrorWithHint + restrictionResult.RestrictionErrorMessage
            };
        }

        public ICopyPasteResult CreateResult()
        {
            return new CopyPasteResult
            {
                HasError = DuplicationCount == 0,
                Message = GetMessage(),
                DuplicationCount = DuplicationCount
            };
        }

        /// <summary>
        /// The object passed in is ignored. Only the count goes up.
        /// </summary>
        public void Duplicated(IServiceObject serviceObject)
        {
            DuplicationCount++;
        }

        public IHistoryElement CreateHistoryElement()
        {
            // The history key is the resource name, not its text, and the count is passed as an
            // invariant-culture string. For 3 items the key is "CopyPasteResult" with the argument
            // "3".
            return new CopyPasteHistoryElement(PropertyNameResolver.GetPropertyName(() => Localization.CopyPasteResult), DuplicationCount);
        }
        #endregion

        #region helper
        private string GetMessage()
        {
            return string.Format(Localization.CopyPasteResult, DuplicationCount);
        }
        #endregion
        
        #region internal classes
        private class CopyPasteResult : ICopyPasteResult
        {
            public CopyPasteResult()
            {
                // Every result starts out as an error. Only CreateResult can clear the flag.
                HasError = true;
            }

            /// <summary>
            /// Value indicating whether Result says to have an error while copy pasting.
            /// Even if there is no exception indicating it, constraints might have not been meet.
            /// Check <see cref="Message"/> for user specific message to give effective information about what might be wrong.
            /// </summary>
            public bool HasError { get; internal set; }
            /// <summary>
            /// User Friendly message which might be presented to the user (if initial HasErrors value returned via call to paste is true).
            /// NO technical Descriptions.
            /// </summary>
            public string Message { get; set; }
            public int DuplicationCount { get; internal set; }
        }

        private class CopyPasteHistoryElement : IHistoryElement
        {
            public CopyPasteHistoryElement(string historyKey, int duplicationCount)
            {
                HistoryKey = historyKey;
                LocalizationElements = new[] { new LocalizationElement(duplicationCount.ToString(CultureInfo.InvariantCulture), false) };
            }

            public string HistoryKey { get; }

            public LocalizationElement[] LocalizationElements { get; }
        }
        #endregion
    }
}
