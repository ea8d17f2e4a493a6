namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Navigation;

    /// <summary>
    ///     The parameter class for validation errors and warnings.
    /// </summary>
    public class ValidationMessage
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ValidationMessage" /> class.
        /// </summary>
        /// <param name="source">The source that sends the validation message.</param>
        public ValidationMessage(string source)
            : this(source, ErrorLevel.Warning, string.Empty, (IEnumerable<INavigationRequest>)null)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ValidationMessage" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="level">The level.</param>
        /// <param name="text">The text.</param>
        /// <param name="link">The link.</param>
        public ValidationMessage(string source, ErrorLevel level, string text, IEnumerable<INavigationRequest> link) : this(source, null, level, text, link)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ValidationMessage" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="sourceId">The source id.</param>
        /// <param name="level">The level.</param>
        /// <param name="text">The text.</param>
        /// <param name="link">The link.</param>
        public ValidationMessage(string source, string sourceId, ErrorLevel level, string text, IEnumerable<INavigationRequest> link)
        {
            // SourceId is null when the four-argument link constructor is used. The single-source
            // constructor gives a Warning with empty text and no links.
            this.Source = source;
            this.SourceId = sourceId;
            this.Level = level;
            this.Text = text;
            this.Links = link;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ValidationMessage" /> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="level">The level.</param>
        /// <param name="text">The text.</param>
        /// <param name="dialogAction">The dialog action.</param>
        public ValidationMessage(string source, ErrorLevel level, string text, Action dialogAction)
        {
            // This constructor leaves SourceId and Links null. The other constructors leave
            // DialogAction null.
            this.Source = source;
            this.Level = level;
            this.Text = text;
            this.DialogAction = dialogAction;
        }

        /// <summary>
        ///     Gets the validation message source.
        /// </summary>
        /// <value>The source.</value>
        public string Source { get; }

        /// <summary>
        ///     Gets the validation message source id.
        /// </summary>
        /// <value>The source id.</value>
        public string SourceId { get; }

        /// <summary>
        ///     Gets the error level.
        /// </summary>
        /// <value>The level.</value>
        public ErrorLevel Level { get; }

        /// <summary>
        ///     Gets the error message text.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; }

        /// <summary>
        ///     Gets the navigation request link to the source.
        /// </summary>
        /// <value>The link.</value>
        public IEnumerable<INavigationRequest> Links { get; }

        /// <summary>
        ///     Gets the dialog action.
        /// </summary>
        /// <value>The dialog action.</value>
        public Action DialogAction { get; }

        /// <summary>
        ///     Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Example: "Level: Error:Address missing".
            return $"Level: {this.Level}:{this.Text}";
        }

        /// <summary>
        /// Determines whether the specified value is equal to the current instance.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if equal, <c>false</c> otherwise.</returns>
        public override bool Equals(object value)
        {
            // Equality compares Text only. Source, SourceId, level, links and action are ignored,
            // so messages with the same text from different sources count as equal. A null Text on
            // this instance throws here.
            if (!(value is ValidationMessage toCompare))
            {
                return false;
            }

            return this.Text.Equals(toCompare.Text);
        }
    }
}
