/*
 * Simulated clock whose time advances at a set factor relative to NowGetter and can be paused, set
 * or re-synchronized to real time. Now = referenceTime + (real time since referenceTime − offset)
 * × factor. Example: after SetFactor(2) at a simulated 10:00:00, five real seconds give 10:00:10.
 * Every change first fixes referenceTime and offset, so the rate change applies only to time
 * elapsed afterwards.
 */
using System;

namespace Sollemex.LogicModule.Editor.Simulation
{
	public class TimeEmitter : ITimeEmitter
	{
		private double factor;

		private bool isPaused;

		private TimeSpan offset;

		private DateTime referenceTime;

		public bool IsStopped
		{
			get
			{
				return this.isPaused;
			}
		}

		public DateTime Now
		{
			get
			{
				if (this.isPaused)
				{
					return this.referenceTime;
				}
				// Subtracting offset leaves the real time that has passed since the last stop,
				// resume, set or factor change.
				return this.referenceTime.Add(TimeSpan.FromMilliseconds((this.NowGetter().Subtract(this.referenceTime) - this.offset).TotalMilliseconds * this.factor));
			}
		}

		public Func<DateTime> NowGetter { get; set; }

		public TimeEmitter()
		{
			this.NowGetter = (() => DateTime.UtcNow);
			this.SyncTime();
		}

		/// <summary>
		/// Converts simulated time to real time. Example: at factor 2, 10 simulated seconds take 5
		/// real seconds.
		/// </summary>
		public TimeSpan GetRealTimeSpan(TimeSpan timeSpan)
		{
			return TimeSpan.FromMilliseconds(timeSpan.TotalMilliseconds / this.factor);
		}

		public void ResumeTime()
		{
			// Real time spent paused is put into offset, so the clock continues from the frozen
			// value without jumping.
			this.offset = this.NowGetter().Subtract(this.referenceTime);
			this.isPaused = false;
		}

		public void SetFactor(double newFactor)
		{
			// The current simulated time is frozen first, so the old factor still applies to time
			// that has already elapsed.
			this.referenceTime = this.Now;
			this.offset = this.NowGetter().Subtract(this.referenceTime);
			this.factor = newFactor;
		}

		public void SetTime(DateTime newTime)
		{
			this.offset = this.NowGetter().Subtract(newTime);
			this.referenceTime = newTime;
		}

		public void StopTime()
		{
			this.referenceTime = this.Now;
			this.offset = this.NowGetter().Subtract(this.referenceTime);
			this.isPaused = true;
		}

		public void SyncTime()
		{
			this.factor = 1.0;
			this.referenceTime = this.NowGetter();
			this.offset = TimeSpan.Zero;
		}
	}
}
