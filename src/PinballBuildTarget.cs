/// <summary>
/// Pinball build target.  Since these are flags we can check for multiple build targets at the same time.
/// </summary>
[System.Flags]
public enum PinballBuildTarget
{
	/// <summary>
	/// Each target is its own bit, so iOS | Android is 6 and (target &amp; PinballBuildTarget.iOS)
	/// != 0 tests one bit; Other is 1 so that 0 means no target.
	/// </summary>
	Other			= 1,
	iOS				= 2,
	Android 		= 4,
	WebCyveTro	= 8,
	WebStandalone   = 16,
	WebSytario 	= 32,
}
