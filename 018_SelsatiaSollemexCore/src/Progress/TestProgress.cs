namespace Selsatia.Sollemex.Core.Progress
{
    /// <summary>
    /// Simple progress class used in the unit tests.
    /// </summary>
    public class TestProgress : Progress
    {
        /// <summary>
        /// Sets the value before the running flag, so OnValueChanged fires during construction
        /// before IsRunning is set.
        /// </summary>
        public TestProgress(int value, bool isRunning)
        {
            this.Value = value;
            this.IsRunning = isRunning;
        }

        public void SetValue(int value)
        {
            this.Value = value;
        }

        public void SetRunning(bool value)
        {
            this.IsRunning = value;
        }
    }
}
