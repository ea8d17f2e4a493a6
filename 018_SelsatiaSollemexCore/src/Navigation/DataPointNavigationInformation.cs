/*
 * Navigation entry holding a state flag and description fixed at construction, with a GoTo
 * command.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Core.Navigation
{
    public class DataPointNavigationInformation : INavigationInformation
    {
        public DataPointNavigationInformation(bool state = false, string description = "")
        {
            this.State = state;
            this.Description = description;
        }

        public string Description { get; private set; }

        public ICommand GoTo 
        {
            // A new RelayCommand is created on every read, so two reads never return the same
            // command instance.
            get { return new RelayCommand(this.Navigate, false); }
        }

        public bool State { get; private set; }
        
        /// <summary>
        /// Returns the same value as the State property.
        /// </summary>
        public bool GetState()
        {
            return this.State;
        }

        private void Navigate(object o)
        {
            throw new NotImplementedException();
        }
    }
}
