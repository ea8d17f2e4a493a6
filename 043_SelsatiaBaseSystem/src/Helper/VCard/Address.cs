namespace Selsatia.BaseSystem.Helper.VCard
{
	/// <summary>
	/// Holds one vCard postal address; every part may be null, and no property checks its value.
	/// </summary>
	public class Address
	{
		#region Properties

		#region IN

		/// <summary>
		/// HomeWorkTypes may combine flags, so one address can be both home and work.
		/// </summary>
		private HomeWorkTypes homeWorkType;

        /// <summary>
        /// Bit array for address type.
        /// </summary>
        public HomeWorkTypes HomeWorkType
		{
			get { return homeWorkType; }
			set { homeWorkType = value; }
		}

		private string po;

        /// <summary>
        /// Post office box.
        /// </summary>
        public string PO
		{
			get { return po; }
			set { po = value; }
		}

		private string ext;

        /// <summary>
        /// Extended address.
        /// </summary>
		public string Ext
		{
			get { return ext; }
			set { ext = value; }
		}

		private string street;

        /// <summary>
        /// Street.
        /// </summary>
		public string Street
		{
			get { return street; }
			set { street = value; }
		}

		private string locality;

        /// <summary>
        /// Locality.
        /// </summary>
		public string Locality
		{
			get { return locality; }
			set { locality = value; }
		}

		private string region;

        /// <summary>
        /// Region.
        /// </summary>
		public string Region
		{
			get { return region; }
			set { region = value; }
		}

		private string postcode;

        /// <summary>
        /// Postal code.
        /// </summary>
		public string Postcode
		{
			get { return postcode; }
			set { postcode = value; }
		}

		private string country;

        /// <summary>
        /// Country name.
        /// </summary>
		public string Country
		{
			get { return country; }
			set { country = value; }
		}

		#endregion

		#endregion
	}
}
