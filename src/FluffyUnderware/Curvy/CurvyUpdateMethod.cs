namespace FluffyUnderware.Curvy {
	/// <summary>
	/// Sets the update frame
	/// </summary>
	public enum CurvyUpdateMethod
	{
		/// <summary>
		/// Chooses which Unity loop runs the update; FixedUpdate runs at the physics rate.
		/// </summary>
		Update,
		LateUpdate,
		FixedUpdate
	}
}
