namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    using System;
    using System.Text.RegularExpressions;

    public class LogicalNameValidator : Interfaces.IDeviceNameValidator
    {
        /// <summary>
        /// Regex for Selsatia logicalname
        /// </summary>
        private static readonly Regex IllegalLogicalNameChars = new Regex(@"[^A-Za-z0-9-]");

        /// <summary>
        /// Gets a value indicating whether the name contains only valid characters.
        /// </summary>
        /// <param name="name">The machine name.</param>
        /// <returns>Returns true if the name is valid; otherwise false.</returns>
        public bool IsValid(string name)
        {
            // Null, empty or whitespace-only names are rejected before the regex runs. Example:
            // "Room-12" passes, "Room 12" and "Raum_1" fail.
            return !String.IsNullOrWhiteSpace(name) && !IllegalLogicalNameChars.IsMatch(name);
        }
    }
}
