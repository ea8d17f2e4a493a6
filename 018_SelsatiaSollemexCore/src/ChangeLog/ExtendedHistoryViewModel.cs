/*
 * Renders the opened project's version history as one block of text for the extended history
 * dialog. The constructor walks the history entries in reverse stored order, and
 * AppendPointToHistory writes a multi-line paragraph for each one into a shared StringBuilder. The
 * result is stored in History, which is computed once and is not refreshed afterwards.
 */
namespace Selsatia.Sollemex.Core.ChangeLog
{
    using System.Linq;
    using System.Text;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ChangeLog;
    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Representation of the extended history dialog's view model.
    /// </summary>
    public class ExtendedHistoryViewModel : IExtendedHistoryViewModel
    {
        /// <summary>
        /// The string "DataModelVersion".
        /// </summary>
        private static string dataModelVersionString = "DataModelVersion";

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedHistoryViewModel"/> class.
        /// </summary>
        /// <param name="currentProjectProvider">The current project provider.</param>
        public ExtendedHistoryViewModel(ICurrentProjectProvider currentProjectProvider)
        {
            // The project must already be open here, because the history is read only during
            // construction.
            CreateHistoryString(currentProjectProvider);
        }

        /// <summary>
        /// Gets or sets the history.
        /// </summary>
        /// <value>
        /// The history.
        /// </value>
        public string History { get; set; }

        /// <summary>
        /// Creates the history string.
        /// </summary>
        /// <param name="currentProjectProvider">The current project provider.</param>
        private void CreateHistoryString(ICurrentProjectProvider currentProjectProvider)
        {
            var stringBuilder = new StringBuilder();
            // Reverse puts the last stored entry at the top of the text.
            foreach (var historyPoint in currentProjectProvider.GetCurrentOpenedProject().VersionHistory.HistoryEntries.AsEnumerable().Reverse())
            {
                AppendPointToHistory(historyPoint, stringBuilder);
            }

            // With no history entries, History is an empty string.
            History = stringBuilder.ToString();
        }

        /// <summary>
        /// Appends the text representation of a history point to the given string builder.
        /// </summary>
        /// <param name="historyPoint">The history point.</param>
        /// <param name="stringBuilder">The string builder.</param>
        private void AppendPointToHistory(IProjectVersionHistoryPoint historyPoint, StringBuilder stringBuilder)
        {
            // Actions without a case here are skipped and add no text.
            switch (historyPoint.Action)
            {
                case ProjectVersionHistoryPointActionEnum.Created:
                    // A non-empty description replaces the generic "created" label.
                    var action = string.IsNullOrEmpty(historyPoint.Description)
                        ? Resources.Resources.HistoryActionCreated
                        : historyPoint.Description;
                    // Each paragraph ends with a blank line written as "\r\n" regardless of
                    // platform, and the date and time use the current culture's short formats. The
                    // "DataModelVersion" label is not localized.
                    stringBuilder.Append($"{action}\r\n{Resources.Resources.VersionString} {historyPoint.Version}\r\n{dataModelVersionString}: {historyPoint.DataModelVersion}\r\n{historyPoint.DateTime.ToShortDateString()} {historyPoint.DateTime.ToShortTimeString()}\r\n\r\n");
                    break;

                case ProjectVersionHistoryPointActionEnum.Imported:
                case ProjectVersionHistoryPointActionEnum.Duplicated:
                case ProjectVersionHistoryPointActionEnum.CopiedAndConverted:
                    // The three actions share one layout and differ only in the label chosen here.
                    var description = historyPoint.Action == ProjectVersionHistoryPointActionEnum.Duplicated
                        ? Resources.Resources.HistoryActionDuplicated
                        : historyPoint.Action == ProjectVersionHistoryPointActionEnum.Imported
                            ? Resources.Resources.HistoryActionImported
                            : Resources.Resources.HistoryActionCopieAndConverted;

                    // GenericUpdatedFrom is filled twice, once with the project version pair and
                    // once with the data model version pair, each showing old then new.
                    stringBuilder.Append($"{description}\r\n{string.Format(Resources.Resources.GenericUpdatedFrom, Resources.Resources.VersionString2, historyPoint.OldVersion, historyPoint.NewVersion)}\r\n{string.Format(Resources.Resources.GenericUpdatedFrom, dataModelVersionString, historyPoint.OldDataModelVersion, historyPoint.NewDataModelVersion)}\r\n{historyPoint.DateTime.ToShortDateString()} {historyPoint.DateTime.ToShortTimeString()}\r\n\r\n");
                    break;
                case ProjectVersionHistoryPointActionEnum.Converted:
                    // Conversions show only the data model version change, with no project version
                    // line.
                    stringBuilder.Append($"{Resources.Resources.HistoryActionConverted}\r\n{string.Format(Resources.Resources.GenericUpdatedFrom, dataModelVersionString, historyPoint.OldDataModelVersion, historyPoint.NewDataModelVersion)}\r\n{historyPoint.DateTime.ToShortDateString()} {historyPoint.DateTime.ToShortTimeString()}\r\n\r\n");
                    break;
            }
        }
    }
}
