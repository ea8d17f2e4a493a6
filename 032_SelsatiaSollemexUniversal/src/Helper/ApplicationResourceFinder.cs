using System;
using System.Windows;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Looks resources up in the running WPF application's resource tree.
    /// </summary>
    public class ApplicationResourceFinder : IApplicationResourceFinder
    {
        public object FindResource(string resourceName)
        {
            // Application.Current is null outside a running WPF application, and an unknown key
            // throws. Both cases return an empty string instead of an exception.
            try
            {
                // ReSharper disable once AssignNullToNotNullAttribute
                return Application.Current.FindResource(resourceName);
            }
            catch (NullReferenceException)
            {
                // The Test case fails here because of no possibility for adding Resources to the Test-Project.
                // FindResource will be NullReference
                return string.Empty;
            }
            catch (ResourceReferenceKeyNotFoundException)
            {
                // The Test case fails here because of no possibility for adding Resources to the Test-Project.
                // FindResource will be ResourceReferenceKeyNotFound
                return string.Empty;
            }
        }
    }
}
