namespace GoogleMobileAds.Api {
	/// <summary>
	/// Specifies ad position on screen.
	/// </summary>
	public enum AdPosition {
		/// <summary>
		/// Display the ad at the top of the screen.
		/// </summary>
		Top = 0,
		
		/// <summary>
		/// Display the ad at the bottom of the screen.
		/// </summary>
		Bottom = 1
	}
	
	/// <summary>
	/// Specifies the gender for the ad request.
	/// </summary>
	public enum Gender {
		/// <summary>
		/// Unknown is 0, the default when no gender is set.
		/// </summary>
		Unknown = 0,
		Male = 1,
		Female = 2
	}
}
