/*
 * Defines the error raised when a node library fails to load; it fills the title, subtitle and
 * detail lines from localized resources around the inner exception's message.
 */
namespace Sollemex.LogicModule.Editor.Exceptions
{
    using System;
    using System.Globalization;

    using Selsatia.Sollemex.Core.Contracts;

    using Properties;

    public class NodeAssemblyLoadException : LogicEditorException
    {
        public NodeAssemblyLoadException()
        {
        }

        public NodeAssemblyLoadException(Exception innerException)
            : base(Resources.ErrorWhileLoadingLibrary, innerException)
        {
            if (innerException == null)
            {
                throw new ArgumentNullException("innerException");
            }

            this.Title = Resources.ErrorWhileLoadingLibrary;
            this.Subtitle = Resources.ErrorWhileLoadingLibraryNode;
            // Slot 0 gets the inner message formatted for the current UI culture and slot 2 a
            // pointer to the log file; slot 1 is not written here.
            this.AdditionalInformation[0] = string.Format(CultureInfo.CurrentUICulture, Resources.InnerErrorMessageFormatString, innerException.Message);
            this.AdditionalInformation[2] = Resources.CheckLogfile;
        }
    }
}
