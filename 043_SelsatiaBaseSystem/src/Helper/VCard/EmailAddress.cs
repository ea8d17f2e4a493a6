namespace Selsatia.BaseSystem.Helper.VCard
{
	/// <summary>
	/// Holds one vCard email entry with its type flags and preference.
	/// </summary>
	public class EmailAddress
	{
		#region Fields

		private string address;
		private HomeWorkTypes homeWorkTypes;
		/// <summary>
		/// Nothing here keeps more than one address of a contact from being marked preferred.
		/// </summary>
		private bool pref;

		#endregion

		#region Properties

		#region IN

		/// <summary>
		/// Email address text.
		/// </summary>
		public string Address {
			get { return this.address; }
			set { this.address = value; }
		}

		/// <summary>
		/// Bit array for email address type.
		/// </summary>
		public HomeWorkTypes HomeWorkTypes {
			get { return this.homeWorkTypes; }
			set { this.homeWorkTypes = value; }
		}

		/// <summary>
		/// Preferred email address.
		/// </summary>
		public bool Pref {
			get { return this.pref; }
			set { this.pref = value; }
		}

		#endregion

		#endregion
	}
}
