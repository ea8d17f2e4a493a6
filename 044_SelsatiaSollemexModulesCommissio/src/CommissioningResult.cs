namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
    /// <summary>
    /// Enthält Informationen in Bezug auf das Commissioning.
    /// </summary>
    public class CommissioningResult
    {
        /// <summary>
        /// Parameterless result means success with an empty text, so callers reading Information
        /// never get null here.
        /// </summary>
        public CommissioningResult()
        {
            this.Level = ErrorLevel.Success;
            this.Information = string.Empty;
        }

        public CommissioningResult(ErrorLevel level, string text)
        {
            this.Level = level;
            // Text is stored unchecked and may be null; level is not range-checked either.
            this.Information = text;
        }
        /// <summary>
        /// Ergibt die Fehlerschwere.
        /// </summary>
        public ErrorLevel Level { get; private set; }
    
        /// <summary>
        /// Ergibt die Information als Text.
        /// </summary>
        public string Information { get; private set; }
    }
}
