/*
 * Keeps one on/off flag in a static field, so every instance reads and writes the same value;
 * constructing with true turns it on and disposing turns it off.
 */
namespace Selsatia.Sollemex.Core.Project
{
	using System;

	using Selsatia.Sollemex.Core.Contracts;

	internal class CacheProjectPasswordContext : ICacheProjectPasswordContext, IDisposable
	{
		private static bool active;

		public CacheProjectPasswordContext()
		{
		}

		public CacheProjectPasswordContext(bool enterContext)
		{
			this.Active = enterContext;
		}

		public bool Active
		{
			get
			{
				return active;
			}

			set
			{
				active = value;
			}
		}

		public void Dispose()
		{
			this.Active = false;
		}
	}
}
