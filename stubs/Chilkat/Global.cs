// Stand-in for Chilkat.Global (the Chilkat library's unlock object), with the members Sollemex.Core calls.
// This stand-in holds no purchased unlock code and accepts none: UnlockBundle always fails and UnlockStatus
// stays 0, so callers that require an unlocked library keep refusing.
namespace Chilkat
{
	public class Global
	{
		/// <summary>0: not unlocked. The stand-in never reaches another status.</summary>
		public int UnlockStatus { get; private set; }

		public string LastErrorText { get; private set; } = string.Empty;

		public bool UnlockBundle(string unlockCode)
		{
			this.UnlockStatus = 0;
			this.LastErrorText = "Stand-in library: no unlock code is accepted.";
			return false;
		}
	}
}
