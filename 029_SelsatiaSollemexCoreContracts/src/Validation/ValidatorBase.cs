using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    using System.Linq;

    /// <summary>
    /// Baseclass for all project validators.
    /// </summary>
    public abstract class ValidatorBase
    {
        /// <summary>
        /// Project validator type
        /// </summary>
        public enum ValidatorTypeEnum
        {
            /// <summary>
            /// The device specific validator type
            /// </summary>
            DeviceSpecific = 0,

            /// <summary>
            /// The independed validator type
            /// </summary>
            Independent = 1
        }

        /// <summary>
        /// The messages container
        /// </summary>
        private readonly SelsatiaObservableViewModelCollection<ValidationMessage> messages =
            new SelsatiaObservableViewModelCollection<ValidationMessage>();

        /// <summary>
        /// Gets the validation log messages.
        /// </summary>
        public IObservableCollection<ValidationMessage> Messages => this.messages;

        /// <summary>
        ///     A filter indicates if a validator should provide its messages.
        ///     The filter may depend on settings or Gds-Backup.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if can validate; otherwise, <c>false</c>.
        /// </returns>
        public bool CanValidate(bool isSyriTro)
        {
            // Only SyriTro or SelsatiaX1 is ever checked from here. Entries for other project
            // types in the configuration never match through this call.
            return ProjectValidatorContextProvider.CanValidate(this.GetType(), isSyriTro ? Projects.ProjectType.SyriTro : Projects.ProjectType.SelsatiaX1);
        }


        /// <summary>
        /// Validates this instance and save all messages to Messages.
        /// </summary>
        public void Validate()
        {
            // Cleared first so Messages holds only the results of the latest run, never leftovers
            // from an earlier one.
            this.messages.Clear();
            this.ValidateInternal();
        }

        /// <summary>
        /// Internal validate logic implementation.
        /// </summary>
        protected abstract void ValidateInternal();

        /// <summary>
        /// Determines whether this instance has a validation error.
        /// </summary>
        /// <returns><c>true</c> if [has error]; otherwise, <c>false</c>.</returns>
        public bool HasError()
        {
            // Only Error-level messages count. Warnings alone never make this true.
            return this.Messages.Any(m => ErrorLevel.Error.Equals(m.Level));
        }

        /// <summary>
        /// Adds the specified validation message.
        /// </summary>
        /// <param name="validationMessage">The validation message.</param>
        protected void Add(ValidationMessage validationMessage)
        {
            this.messages.Add(validationMessage);
        }

        /// <summary>
        /// Removes the specified MSG.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        protected void Remove(ValidationMessage msg)
        {
            this.messages.Remove(msg);
        }
    }
}
