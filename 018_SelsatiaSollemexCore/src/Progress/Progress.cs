using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Mvvm;
using System;

namespace Selsatia.Sollemex.Core.Progress
{
    public class Progress : NotifyBindableBase, IProgress
    {
        private bool isRunning;
        private int value;

        /// <summary>
        /// This event is triggered when a Progress changed (new ProgressValue). It is important to know that the Progress is scaled 0-100
        /// So the subscriber should know the maximum of the values (for example 90% in a certain module).
        /// </summary>
        public event Action<int> OnValueChanged;

        public Progress()
        {

        }

        public Progress(Action<int> onValueChanged)
        {
            OnValueChanged += onValueChanged;
        }
        public bool IsRunning
        {
            get { return isRunning; }
            set
            {
                isRunning = value;
                this.RaisePropertyChanged(() => this.IsRunning);
            }
        }

        public int Value
        {
            get { return value; }
            set
            {
                this.value = value;
                this.RaisePropertyChanged(() => this.Value);
                // Subscribers are notified on every set, even when the value is unchanged, after
                // PropertyChanged is raised.
                this.OnValueChanged?.Invoke(this.Value);
            }
        }
    }
}
